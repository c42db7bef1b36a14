/*
 * Sends one command to a device over a serial port using Modbus ASCII framing, and fills the
 * command with the reply. SendCommand takes the shared connector for serialOptions.Port from
 * AppManager's PortList, creating and opening it when needed. It builds the binary frame from the
 * command's header and data section, appends an LRC, and hex-encodes the result between ':' and CR
 * LF before writing it. The hex reply is then decoded back to bytes and checked. Exception
 * replies, LRC mismatches and rejected data sections are retried; timeouts close the port at once.
 * Close is the matching teardown for the same shared port.
 */
using Solriro.Drivers;
using Solriro.Models;
using ConetCommon.Logs;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model.Managers;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace HGEngineeringTool.Drivers.HGT
{
	/// <summary>
	/// <para>HG-T用ASCII通信クラス</para>
	/// <para>通常はこのクラスをインスタンス化して使う</para>
	/// </summary>
	public class HGModbusAsciiComm : IHGComm
	{
		/// <summary>
		/// (無指定時の)Unit ID
		/// </summary>
		public int TargetControllerId { get; set; } = int.MaxValue;

		/// <summary>
		/// Passed to each newly created CdcConnector; it is separate from the local retry counter
		/// in SendCommand.
		/// </summary>
		private const uint CdcRetryCount = 3;
		private readonly byte unitId;
		private readonly SerialOptions serialOptions;

		/// <summary>
		/// ASCII通信オブジェクト作る
		/// </summary>
		/// <param name="serialOptions">シリアルオプション</param>
		public HGModbusAsciiComm(SerialOptions serialOptions)
		{
			this.serialOptions = serialOptions;
			// The cast keeps only the low 8 bits of DeviceAddress, e.g. 300 becomes 44.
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
			// Locks the same dictionary as SendCommand, so a port cannot be closed in the middle
			// of another instance's exchange.
			lock (AppManager.Instance.PortList)
			{
				if (AppManager.Instance.PortList.ContainsKey(serialOptions.Port) && AppManager.Instance.PortList[serialOptions.Port].IsOpen)
				{
					var port = AppManager.Instance.PortList[serialOptions.Port];
					port.Close();
					// Removing the entry makes the next SendCommand create a new connector rather
					// than reopen this one.
					AppManager.Instance.PortList.Remove(serialOptions.Port);
				}
			}
		}

		/// <summary>
		/// HGT ASCII通信でコマンドを送信する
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
				// The whole exchange holds the PortList lock, so commands from every instance
				// sharing the dictionary run one at a time, even those on other ports.
				lock (AppManager.Instance.PortList)
				{
					if (!AppManager.Instance.PortList.ContainsKey(serialOptions.Port))
					{
						// Connectors are shared by port name across instances; the first sender on
						// a port creates it.
						AppManager.Instance.PortList.Add(serialOptions.Port, new CdcConnector(CdcRetryCount, 8, 3000));
					}

					var port = AppManager.Instance.PortList[serialOptions.Port];
					if (!port.IsOpen)
					{
						if (!port.Open(serialOptions.Port, serialOptions.Baundrate, serialOptions.DataBit, serialOptions.ParityBit, serialOptions.StopBit))
						{
							return false;
						}

						// After a fresh open the first write waits 2 seconds; an already open port
						// skips this wait.
						Thread.Sleep(2000);
					}

					// 送受信処理の応答エラー等のリトライを制御
					var retryCount = 3;
					// Each pass rebuilds the frame from the command, so a retry resends the same
					// request; timeouts leave by returning, and the other errors by decrementing
					// retryCount.
					while (true)
					{
						// リトライ回数が上限に達した場合はタイムアウトエラー
						if (retryCount <= 0)
						{
							// command.Result keeps the code set by the last failed attempt.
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

						//------------------
						//--送信処理
						//--LRC演算
						byte lrc = CalculateLrc(frame, 0, frame.Length);

						// フレームにLRCを結合する
						var framebyte = frame.Concat(new byte[] { lrc });

						// Each byte, LRC included, becomes two uppercase hex characters, e.g. 0x01
						// 0x03 0xFC gives "0103FC".
						var frameHex = BitConverter.ToString(framebyte.ToArray()).Replace("-", string.Empty);
						var frameHexbytes = new char[frameHex.Length];
						frameHexbytes = frameHex.ToCharArray();

						// The three extra bytes hold the ':' start mark and the CR LF end, so 3
						// frame bytes give 6 characters in a 9-byte buffer.
						var communication = new byte[frameHex.Length + 3];
						communication[0] = 0x3A;
						int index = 1;
						foreach (var c in frameHexbytes)
						{
							communication[index] = (byte)c;
							index++;
						}
						communication[communication.Length - 2] = 0x0D;
						communication[communication.Length - 1] = 0x0A;

						//--送信
						port.Write(communication);

						//------------------
						//--受信処理
						//--応答ヘッダの取得
						var response = port.Read(7);
						// A timeout is not retried: the port is purged and closed, and the call
						// fails.
						if (response == null)
						{
							port.ComPurge();
							ConetLog.Print(LogLevels.Error, LogTypes.Connect, "通信タイムアウトが発生");
							command.Result = CommandBase.CommandResultTypes.Timeout;
							port.Close();
							return false;
						}
						else
						{
							// The seven characters are ':' plus three hex pairs; substrings from
							// index 1 skip the colon and give the unit ID, the function code and a
							// third byte, which is the exception code or the value GetResponseSize
							// reads.
							var re = System.Text.Encoding.ASCII.GetString(response);
							response = new byte[3];
							response[0] = Convert.ToByte(re.Substring(1, 2), 16);
							response[1] = Convert.ToByte(re.Substring(3, 2), 16);
							response[2] = Convert.ToByte(re.Substring(5, 2), 16);
						}

						//--例外レスポンスの判定
						if (response[1] == frame[1] + 0x80)
						{
							// An exception reply echoes the request function code with 0x80 added,
							// e.g. 0x03 comes back as 0x83, and its third byte is the Modbus
							// exception code.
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
							// ComCalibrationExecution fails on the first error reply; other
							// commands use up one of the three attempts.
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
						// Reads replyLength * 2 characters but decodes only replyLength - 1 bytes,
						// leaving the last two characters undecoded; e.g. replyLength 6 reads 12
						// characters and decodes 5 bytes, the last of them the LRC.
						var responseDataSection = port.Read(replyLength * 2);
						if (responseDataSection == null)
						{
							port.ComPurge();
							ConetLog.Print(LogLevels.Error, LogTypes.Connect, "通信タイムアウトが発生");
							command.Result = CommandBase.CommandResultTypes.Timeout;
							port.Close();
							return false;
						}
						else
						{
							var re = System.Text.Encoding.ASCII.GetString(responseDataSection);
							responseDataSection = new byte[replyLength - 1];
							for (int i = 0; i < replyLength - 1; i++)
							{
								responseDataSection[i] = Convert.ToByte(re.Substring(i * 2, 2), 16);
							}
						}

						// Header and decoded bytes are joined so the LRC can be checked over the
						// whole reply.
						var combineddata = new byte[response.Length + responseDataSection.Length];
						Buffer.BlockCopy(response, 0, combineddata, 0, response.Length);
						Buffer.BlockCopy(responseDataSection, 0, combineddata, response.Length, responseDataSection.Length);

						//--LRC検証
						byte lrcCheck = CalculateLrc(combineddata, 0, combineddata.Length - 1);
						// The received LRC is the last byte and must equal the LRC recomputed over
						// every byte before it.
						if (combineddata[combineddata.Length - 1] != lrcCheck)
						{
							port.ComPurge();
							command.Result = CommandBase.CommandResultTypes.LRCError;
							if (command is ComCalibrationExecution)
							{
								return false;   // ワンショットキャリブレーションだけリトライしない
							}
							else
							{
								retryCount--;
								continue;
							}
						}

						//--データセクションの検査・受信処理を抜ける
						dataSection = new byte[replyLength - 2];
						// The data handed to SetDataSection drops the 3 header bytes and the
						// trailing LRC.
						Buffer.BlockCopy(responseDataSection, 0, dataSection, 0, dataSection.Length);

						// A false return from the command counts as a bad reply and is retried
						// like an LRC error.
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
								return false;   // ワンショットキャリブレーションだけリトライしない
							}
							else
							{
								retryCount--;
								continue;
							}
						}
					}

					command.Result = CommandBase.CommandResultTypes.OkResponse;
					return true;
				}
			}
			catch (Exception e)
			{
				ConetLog.Print(LogLevels.Error, LogTypes.Connect, "通信エラー: " + e.ToString());
				// Any exception, including one from the command's own methods, purges and closes
				// the shared port.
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
			// Prints both the ASCII text and the dash-separated hex of the bytes; Conditional
			// DEBUG drops calls from other builds.
			Console.WriteLine(System.Text.Encoding.ASCII.GetString(communication));
			Console.WriteLine(BitConverter.ToString(communication));
		}

		/// <summary>
		/// LRCを計算する
		/// </summary>
		/// <param name="data">対象データ</param>
		/// <param name="index">開始インデックス</param>
		/// <param name="size">バイト数</param>
		/// <returns>LRC値</returns>
		private byte CalculateLrc(byte[] data, int index, int size)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}

			// 加算
			byte sum = 0;
			// The loop runs while i differs from size, so it sums data[index] through data[size -
			// 1], wrapping at 256.
			for (int i = index; i != size; i++)
			{
				sum = (byte)(sum + data[i]);
			}

			// Two's complement算出
			sum = (byte)(~sum + 1);

			// Two's complement of the 8-bit sum, e.g. bytes 0x01 and 0x03 sum to 0x04 and give
			// 0xFC, so all bytes plus the LRC add to zero modulo 256.
			return sum;
		}
	}
}
