/*
 * Reads or writes the sampling cycle, held as a 16-bit value in the single holding register 150
 * and mapped to SamplingCycleTypes. The parameterless constructor builds a read that SetData
 * decodes. The typed constructor builds a PresetSingleRegister write whose value GetData places in
 * command bytes 4 and 5.
 */
using System;

namespace HGEngineeringTool.Drivers.HLG.Command
{
	/// <summary>
	/// サンプリング周期 コマンド
	/// </summary>
	public class ComSamplingCycle : CommandBase
	{
		/// <summary>
		/// サンプリング周期 コマンドを作成する
		/// </summary>
		public ComSamplingCycle()
		{
			CodeType = FunctionCodeTypes.ReadHoldingRegister;
			StartAddres = 150;
			RegisterCount = 1;
		}

		/// <summary>
		/// サンプリング周期 コマンドを作成する
		/// </summary>
		public ComSamplingCycle(SamplingCycleTypes type)
		{
			CodeType = FunctionCodeTypes.PresetSingleRegister;
			StartAddres = 150;
			RegisterCount = 1;
			SamplingCycle = type;
		}

		/// <summary>
		/// サンプリングのタイプ
		/// </summary>
		public SamplingCycleTypes SamplingCycle { get; private set; }

		/// <summary>
		/// 設定値を指定されているデータをセットする
		/// </summary>
		/// <param name="data">データ</param>
		/// <returns>true:成功 / false:失敗</returns>
		public override bool SetData(byte[] data)
		{
			if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
			{
				byte[] bytes = new byte[2];
				// Bytes 3 and 4 of the reply are the big-endian register value; a write reply is
				// not decoded.
				bytes[0] = data[3];
				bytes[1] = data[4];
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(bytes);
				}
				SamplingCycle = (SamplingCycleTypes)BitConverter.ToInt16(bytes, 0);
			}

			return true;
		}

		/// <summary>
		/// 送信データを取得する
		/// </summary>
		/// <returns>送信データ</returns>
		public override byte[] GetData()
		{
			byte[] command = CreateCommandBuffer();
			if (CodeType == FunctionCodeTypes.PresetSingleRegister)
			{
				// Both branches put the high byte at index 4 and the low byte at 5, e.g. value 3
				// gives 0x00 then 0x03.
				if (BitConverter.IsLittleEndian)
				{
					command[4] = BitConverter.GetBytes((short)SamplingCycle)[1];
					command[5] = BitConverter.GetBytes((short)SamplingCycle)[0];
				}
				else
				{
					command[4] = BitConverter.GetBytes((short)SamplingCycle)[0];
					command[5] = BitConverter.GetBytes((short)SamplingCycle)[1];
				}
			}

			return command;
		}

		/// <summary>
		/// ダミーのレスポンスを返す
		/// </summary>
		/// <param name="serialNo">シリアル番号</param>
		public override void DummyResponse(string serialNo)
		{
		}
	}
}
