/*
 * Reads or writes two signed 32-bit thresholds, A and B, held in the four holding registers
 * starting at 158. The parameterless constructor builds a read that SetData decodes. The two-int
 * constructor builds a multiple-register write whose payload GetData fills. DummyResponse
 * simulates both cases against a static store keyed by serial number.
 */
using System;
using System.Collections.Generic;

namespace HGEngineeringTool.Drivers.HLG.Command
{
	/// <summary>
	/// しきい値 コマンド
	/// </summary>
	public class ComThreshold : CommandBase
	{
		/// <summary>
		/// しきい値 コマンドを作成する
		/// </summary>
		public ComThreshold()
		{
			CodeType = FunctionCodeTypes.ReadHoldingRegister;
			StartAddres = 158;
			RegisterCount = 4;
		}

		/// <summary>
		/// しきい値 コマンドを作成する
		/// </summary>
		public ComThreshold(int thresholdA, int thresholdB)
		{
			CodeType = FunctionCodeTypes.ForceMultipleRegisters;
			StartAddres = 158;
			RegisterCount = 4;
			ThresholdA = thresholdA;
			ThresholdB = thresholdB;
		}

		/// <summary>
		/// しきい値A
		/// </summary>
		public int ThresholdA { get; private set; }

		/// <summary>
		/// しきい値B
		/// </summary>
		public int ThresholdB { get; private set; }

		/// <summary>
		/// 設定値を指定されているデータをセットする
		/// </summary>
		/// <param name="data">データ</param>
		/// <returns>true:成功 / false:失敗</returns>
		public override bool SetData(byte[] data)
		{
			if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
			{
				byte[] bytesThresholdA = new byte[4];
				// A comes from reply bytes 3 to 6 and B from bytes 7 to 10, each big-endian, e.g.
				// FF FF 8A D0 gives -30000.
				bytesThresholdA[0] = data[3];
				bytesThresholdA[1] = data[4];
				bytesThresholdA[2] = data[5];
				bytesThresholdA[3] = data[6];

				byte[] bytesThresholdB = new byte[4];
				bytesThresholdB[0] = data[7];
				bytesThresholdB[1] = data[8];
				bytesThresholdB[2] = data[9];
				bytesThresholdB[3] = data[10];

				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(bytesThresholdA);
					Array.Reverse(bytesThresholdB);
				}

				ThresholdA = BitConverter.ToInt32(bytesThresholdA, 0);
				ThresholdB = BitConverter.ToInt32(bytesThresholdB, 0);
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
				// High word first, as SetData reads them: A into registers 158-159, B into 160-161.
				SetRegister(command, 0, ThresholdA >> 16);
				SetRegister(command, 1, ThresholdA);
				SetRegister(command, 2, ThresholdB >> 16);
				SetRegister(command, 3, ThresholdB);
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
				if (!mockThresholds.ContainsKey(serialNo))
				{
					// A serial number not seen before starts at 30000 and -30000.
					mockThresholds.Add(serialNo, new int[] { 30000, -30000 });
				}

				ThresholdA = mockThresholds[serialNo][0];
				ThresholdB = mockThresholds[serialNo][1];
			}
			else
			{
				if (!mockThresholds.ContainsKey(serialNo))
				{
					mockThresholds.Add(serialNo, new int[] { ThresholdA, ThresholdB });
				}
				else
				{
					// The stored array is updated in place, so later simulated reads of this
					// serial number return the written values.
					mockThresholds[serialNo][0] = ThresholdA;
					mockThresholds[serialNo][1] = ThresholdB;
				}
			}
		}

		/// <summary>
		/// Static, so every instance shares it.
		/// </summary>
		static Dictionary<string, int[]> mockThresholds = new Dictionary<string, int[]>();
	}
}
