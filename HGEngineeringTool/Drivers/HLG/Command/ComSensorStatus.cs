using Solriro.Drivers;
using System;

namespace HGEngineeringTool.Drivers.HLG.Command
{
	/// <summary>
	/// センサー状態モニタ コマンド
	/// </summary>
	public class ComSensorStatus : CommandBase
	{
		/// <summary>
		/// センサー状態モニタ コマンドを作成する (要求時)
		/// </summary>
		public ComSensorStatus()
		{
			// Read form: status register 252, one register.
			CodeType = FunctionCodeTypes.ReadHoldingRegister;
			StartAddres = 252;
			RegisterCount = 1;
		}

		/// <summary>
		/// レーザー設定 コマンドを作成する
		/// </summary>
		public ComSensorStatus(bool isLaser)
		{
			// Write form: single coil 10 switches the laser; RegisterCount is left unset here.
			CodeType = FunctionCodeTypes.ForceSingleCoil;
			StartAddres = 10;
			IsCoilOn = isLaser;
		}

		/// <summary>
		/// 検出状態
		/// </summary>
		public HLGStatus State { get; private set; }

		/// <summary>
		/// 設定値を指定されているデータをセットする
		/// </summary>
		/// <param name="data">データ</param>
		/// <returns>true:成功 / false:失敗</returns>
		public override bool SetData(byte[] data)
		{
			// Unlike the other commands this decodes for both forms, so a coil write reply also
			// overwrites State from data[3..4].
			byte[] bytes = new byte[2];
			bytes[0] = data[3];
			bytes[1] = data[4];
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			State = (HLGStatus)BitConverter.ToInt16(bytes, 0);

			return true;
		}

		/// <summary>
		/// 送信データを取得する
		/// </summary>
		/// <returns>送信データ</returns>
		public override byte[] GetData()
		{
			return CreateCommandBuffer();
		}

		/// <summary>
		/// ダミーのレスポンスを返す
		/// </summary>
		/// <param name="serialNo">シリアル番号</param>
		public override void DummyResponse(string serialNo)
		{
			// Offline, a read takes the state from the simulated device keyed by serial number; a
			// write stores the laser flag there.
			if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
			{
				State = (HLGStatus)ComObject.Instance.GetHLG2SensorState(serialNo);
			}
			else
			{
				ComObject.Instance.SetHLG2IsLaser(serialNo, IsCoilOn);
			}
		}
	}
}
