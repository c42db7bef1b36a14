/*
 * Sends one Modbus RTU command over a serial connector that is kept in
 * AppManager.Instance.PortList by port name, with every access under that dictionary's lock.
 * SendCommand finds or creates the connector and opens it if needed. It then builds the frame from
 * the command's header and data section, appends a CRC and writes it. It reads a 3-byte header,
 * checks for an exception reply, reads the rest of the reply using the size the command computes,
 * verifies the CRC and passes the data section back to the command. Close closes the connector and
 * drops it from the dictionary, so the next SendCommand builds a new one.
 */
using Solriro.Drivers;
using Solriro.Models;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model.Managers;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace HGEngineeringTool.Drivers.HGT
{
	/// <summary>
	/// <para>HG-T用RTU通信クラス</para>
	/// <para>通常はこのクラスをインスタンス化して使う</para>
	/// </summary>
	public class HGModbusRtuComm : IHGComm
	{
		/// <summary>
		/// (無指定時の)Unit ID
		/// </summary>
		public int TargetControllerId { get; set; } = int.MaxValue;

		/// <summary>
		/// Passed to the CdcConnector as its own retry count, separate from the three frame retries
		/// in SendCommand.
		/// </summary>
		private const uint CdcRetryCount = 3;
		private readonly byte unitId;
		private readonly SerialOptions serialOptions;

		/// <summary>
		/// RTU通信オブジェクトを作る
		/// </summary>
		/// <param name="serialOptions">シリアルオプション</param>
		public HGModbusRtuComm(SerialOptions serialOptions)
		{
			this.serialOptions = serialOptions;
			// Cast to a byte once here, then handed to every command through SetUnitId before each
			// frame is built.
			this.unitId = (byte)this.serialOptions.DeviceAddress;
		}

		/// <summary>
		/// シリアルポートをクローズする
		/// </summary>
		/// <remarks>
		/// 34x で使っているポート（Bundleを選択したポート)を強制的に閉じる。
		/// 基本的に絶対にここを使わないとダメ
		/// </remarks>
		public void Close()
		{
			// Locks the same object as SendCommand, so a close cannot interleave with a transfer
			// in progress.
			lock (AppManager.Instance.PortList)
			{
				if (AppManager.Instance.PortList.ContainsKey(serialOptions.Port) && AppManager.Instance.PortList[serialOptions.Port].IsOpen)
				{
					var port = AppManager.Instance.PortList[serialOptions.Port];
					port.Close();
					AppManager.Instance.PortList.Remove(serialOptions.Port);
				}
			}
		}

		/// <summary>
		/// HGT RTU通信でコマンドを送信する
		/// </summary>
		/// <param name="command">送信するコマンド</param>
		/// <returns>成功はtrue/失敗はfalse</returns>
		/// <remarks>
		/// Result (実行結果)に結果が入力され、返信データはSetDataSectionで設定される。
		/// </remarks>
		public bool SendCommand(CommandBase command)
		{
			try
			{
				lock (AppManager.Instance.PortList)
				{
					if (!AppManager.Instance.PortList.ContainsKey(serialOptions.Port))
					{
						// Shared per port name with the ASCII class, so both modes use the same
						// connector for a port.
						AppManager.Instance.PortList.Add(serialOptions.Port, new CdcConnector(CdcRetryCount, 8, 3000));
					}
					var port = AppManager.Instance.PortList[serialOptions.Port];
					// Opening happens only when the connector is closed, so the 2 s wait is paid
					// only after a fresh open or after an earlier failure closed the port.
					if (!port.IsOpen)
					{
						if (!port.Open(serialOptions.Port, serialOptions.Baundrate, serialOptions.DataBit, serialOptions.ParityBit, serialOptions.StopBit))
						{
							return false;
						}
						Thread.Sleep(2000);
					}

					// 送受信処理の応答エラー等のリトライを制御
					var retryCount = 3;
					// Each pass rebuilds and resends the whole frame. An exception reply, a CRC
					// mismatch or rejected data each use up one of the 3 retries, while a timeout
					// ends the call at once.
					while (true)
					{
						// リトライ回数が上限に達した場合はエラー
						if (retryCount <= 0)
						{
							// On exhaustion, Result keeps the value set by the last failed pass.
							port.ComPurge();
							ConetLog.Assert(false, LogTypes.Connect, "受信処理のリトライ回数が上限に達しました");
							port.Close();
							return false;
						}

						// データセクション部の取得
						var dataSection = command.GetDataSection();
						// 共通通信プロトコルコマンドを作成
						command.SetUnitId(unitId, TargetControllerId);
						var frame = command.CreateModbusCommandHeader();
						if (dataSection != null)
						{
							// データセクションを設定した場合は、コマンドにデータを付与する
							frame = frame.Concat(dataSection).ToArray();
						}

						//送信処理
						// CRCをFrameに結合
						var crc = CRCHelper.GetCRCModbus(frame, 0, frame.Length);
						// The CRC bytes are appended in the order GetCRCModbus returns them, the
						// same order the reply check compares.
						var commandFrame = frame.Concat(crc).ToArray();

						//--送信
						port.Write(commandFrame);

						//--応答ヘッダの取得
						var response = port.Read(3);
						// A null read is treated as a timeout; closing the port means the next
						// call reopens it and waits again.
						if (response == null)
						{
							port.ComPurge();
							ConetLog.Print(LogLevels.Error, LogTypes.Connect, "通信タイムアウトが発生");
							command.Result = CommandBase.CommandResultTypes.Timeout;
							port.Close();
							return false;
						}

						//--例外レスポンスの判定
						if (response[1] == commandFrame[1] + 0x80)
						{
							// An exception reply carries the request's function code plus 0x80,
							// for example 0x83 for 0x03, and its third byte is the exception code.
							switch (response[2])
							{
								case 0x01:
									command.Result = CommandBase.CommandResultTypes.FunctionCodeError;    // エラーコード
									break;
								case 0x02:
									command.Result = CommandBase.CommandResultTypes.DataAddressError;     // 不正なアドレス
									break;
								case 0x03:
									command.Result = CommandBase.CommandResultTypes.DataValueError;       // 不正なデータ
									break;
								case 0x04:
									command.Result = CommandBase.CommandResultTypes.CommandNotPossible;   // 処理不能
									break;
								default:
									command.Result = CommandBase.CommandResultTypes.ErrorResponse;        // ここには来ないはず
									break;
							}
							port.ComPurge();
							ConetLog.Print(LogLevels.Error, LogTypes.Connect, "例外レスポンス: " + command.Result.ToString());
							// For calibration execution, Result keeps the exception code and the
							// call ends after a single attempt.
							if (command is ComCalibrationExecution)
							{
								return false;       // ワンショットキャリブレーションだけリトライしない
							}
							else
							{
								retryCount--;
								continue;
							}
						}

						//--データセクションの受信

						var replyLength = command.GetResponseSize(response);
						// In RTU the remaining bytes are read raw, with the 2-byte CRC as their
						// last two.
						var responseDataSection = port.Read(replyLength);
						if (responseDataSection == null)
						{
							port.ComPurge();
							ConetLog.Print(LogLevels.Error, LogTypes.Connect, "通信タイムアウトが発生");
							command.Result = CommandBase.CommandResultTypes.Timeout;
							port.Close();
							return false;
						}

						// Header and body are joined so the CRC can be checked over the whole
						// reply.
						var combineddata = new byte[response.Length + responseDataSection.Length];
						Buffer.BlockCopy(response, 0, combineddata, 0, response.Length);
						Buffer.BlockCopy(responseDataSection, 0, combineddata, response.Length, responseDataSection.Length);

						//--CRC検証

						var crcCheck = CRCHelper.GetCRCModbus(combineddata, 0, combineddata.Length - 2);
						// The CRC is computed over everything except the last two bytes. For
						// example, with replyLength 7 the reply is 10 bytes, and the CRC of the
						// first 8 is compared with bytes 8 and 9.
						if (combineddata[combineddata.Length - 2] != crcCheck[0] ||
							combineddata[combineddata.Length - 1] != crcCheck[1])
						{
							port.ComPurge();
							command.Result = CommandBase.CommandResultTypes.CRCError;
							if (command is ComCalibrationExecution)
							{
								return false;       // ワンショットキャリブレーションだけリトライしない
							}
							else
							{
								retryCount--;
								continue;
							}
						}

						//--データセクションの検査・受信処理を抜ける
						dataSection = new byte[replyLength - 2];
						// Only the body is kept, without the 3 header bytes or the 2 CRC bytes;
						// replyLength 7 gives a 5-byte data section.
						Buffer.BlockCopy(responseDataSection, 0, dataSection, 0, dataSection.Length);

						// A false return means the command rejected the data, and that spends a
						// retry like a CRC error does.
						if (command.SetDataSection(dataSection))
						{
							break;
						}
						else
						{
							// 例外エラー
							port.ComPurge();
							command.Result = CommandBase.CommandResultTypes.ErrorResponse;
							ConetLog.Print(LogLevels.Error, LogTypes.Connect, "SetDataSectionで想定外の受信バイトが発生");
							if (command is ComCalibrationExecution)
							{
								return false;       // ワンショットキャリブレーションだけリトライしない
							}
							else
							{
								retryCount--;
								continue;
							}
						}
					}

					// Result is set to OK only after SetDataSection has accepted the data and the
					// loop has exited.
					command.Result = CommandBase.CommandResultTypes.OkResponse;
					return true;
				}
			}
			catch (Exception e)
			{
				ConetLog.Print(LogLevels.Error, LogTypes.Connect, "通信エラー: " + e.ToString());
				// As in the ASCII class, PortList is read here outside the lock that guarded the
				// try block.
				AppManager.Instance.PortList[serialOptions.Port].ComPurge();
				command.Result = CommandBase.CommandResultTypes.Exception;
				AppManager.Instance.PortList[serialOptions.Port].Close();
				return false;
			}
		}

		/// <summary>
		/// コンソールに文字列を表示する
		/// </summary>
		/// <param name="communication">コンソールに表示するバイト列</param>
		[Conditional("DEBUG")]
		private static void ConsoleWriteLine(byte[] communication)
		{
			Console.WriteLine(System.Text.Encoding.ASCII.GetString(communication));
		}
	}
}
