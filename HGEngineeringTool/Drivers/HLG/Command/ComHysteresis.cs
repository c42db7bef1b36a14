/*
 * Reads or writes one 32-bit hysteresis value held in holding registers 162 and 163. The
 * parameterless constructor builds a read whose reply SetData decodes. The int constructor builds
 * a multiple-register write whose payload GetData fills. DummyResponse plays either part against a
 * static store keyed by serial number.
 */
using System;
using System.Collections.Generic;

namespace HGEngineeringTool.Drivers.HLG.Command
{
	/// <summary>
	/// ヒステリシス値 コマンド
	/// </summary>
	public class ComHysteresis : CommandBase
	{
		/// <summary>
		/// ヒステリシス値 コマンドを作成する
		/// </summary>
		public ComHysteresis()
		{
			CodeType = FunctionCodeTypes.ReadHoldingRegister;
			StartAddres = 162;
			RegisterCount = 2;
		}

		/// <summary>
		/// ヒステリシス値 コマンドを作成する
		/// </summary>
		public ComHysteresis(int hysteresis)
		{
			CodeType = FunctionCodeTypes.ForceMultipleRegisters;
			StartAddres = 162;
			RegisterCount = 2;
			Hysteresis = hysteresis;
		}

		/// <summary>
		/// ヒステリシス値
		/// </summary>
		public int Hysteresis { get; private set; }

		/// <summary>
		/// 設定値を指定されているデータをセットする
		/// </summary>
		/// <param name="data">データ</param>
		/// <returns>true:成功 / false:失敗</returns>
		public override bool SetData(byte[] data)
		{
			if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
			{
				byte[] bytes = new byte[4];
				// Reply bytes 3 to 6 are read big-endian, e.g. 00 00 01 2C gives 300; a write
				// reply is not decoded but still reports success.
				bytes[0] = data[3];
				bytes[1] = data[4];
				bytes[2] = data[5];
				bytes[3] = data[6];
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(bytes);
				}
				Hysteresis = BitConverter.ToInt32(bytes, 0);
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
			if (CodeType == FunctionCodeTypes.ForceMultipleRegisters)
			{
				// High word first, the order SetData reads.
				SetRegister(command, 0, Hysteresis >> 16);
				SetRegister(command, 1, Hysteresis);
			}

			return command;
		}

		/// <summary>
		/// ダミーのレスポンスを返す
		/// </summary>
		/// <param name="serialNo">シリアル番号</param>
		public override void DummyResponse(string serialNo)
		{
			if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
			{
				// A serial number that was never written reads back 1.
				if (!mockHysteresis.ContainsKey(serialNo))
				{
					mockHysteresis.Add(serialNo, 1);
				}

				Hysteresis = mockHysteresis[serialNo];
			}
			else
			{
				if (!mockHysteresis.ContainsKey(serialNo))
				{
					// A write records the value, so later simulated reads of this serial number
					// return it.
					mockHysteresis.Add(serialNo, Hysteresis);
				}
				else
				{
					mockHysteresis[serialNo] = Hysteresis;
				}
			}
		}

		/// <summary>
		/// Static, so every instance shares the simulated values for each serial number.
		/// </summary>
		static Dictionary<string, int> mockHysteresis = new Dictionary<string, int>();
	}
}
