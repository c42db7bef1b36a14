/*
 * Sends MEWTOCOL text frames to HG-T units over a serial connector shared through
 * AppManager.Instance.PortList, keyed by port name, so every instance on the same port reuses one
 * connector. Every open, write and read runs under a lock on that dictionary, which serialises
 * traffic across all ports. A send opens the port on first use, applies this unit's address and
 * TargetControllerId, writes the frame, and reads a six-character header. From the header it works
 * out how many characters remain, then hands the joined response to the command's SetData.
 * Command.Result records a timeout, an error response, success or an exception.
 */
using Solriro.Drivers;
using Solriro.Models;
using ConetCommon.Logs;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model.Managers;
using System;
using System.Linq;
using System.Threading;

namespace HGEngineeringTool.Drivers.HGT
{
	/// <summary>
	/// <para>HG-T用MEWTOCOL通信クラス</para>
	/// <para>コマンドのGetDataで作った電文を送り、CRまでの返信をSetDataに渡す</para>
	/// </summary>
	public class HgSerialPort : IHGComm
	{
		/// <summary>
		/// (無指定時の)Unit ID
		/// </summary>
		public int TargetControllerId { get; set; } = int.MaxValue;

		private const uint CdcRetryCount = 3;
		private readonly byte unitId;
		private readonly SerialOptions serialOptions;

		/// <summary>
		/// MEWTOCOL通信オブジェクトを作る
		/// </summary>
		/// <param name="serialOptions">シリアルオプション</param>
		public HgSerialPort(SerialOptions serialOptions)
		{
			this.serialOptions = serialOptions;
			// The device address is narrowed to a byte, so only its low eight bits are kept.
			this.unitId = (byte)this.serialOptions.DeviceAddress;
		}

		/// <summary>
		/// シリアルポートをクローズする
		/// </summary>
		public void Close()
		{
			lock (AppManager.Instance.PortList)
			{
				// An entry is closed and removed only while its port is still open. An entry whose
				// port is already closed stays in the list, and the next send reopens it.
				if (AppManager.Instance.PortList.ContainsKey(serialOptions.Port) && AppManager.Instance.PortList[serialOptions.Port].IsOpen)
				{
					AppManager.Instance.PortList[serialOptions.Port].Close();
					AppManager.Instance.PortList.Remove(serialOptions.Port);
				}
			}
		}

		/// <summary>
		/// MEWTOCOLでコマンドを送信する
		/// </summary>
		/// <param name="command">送信するコマンド</param>
		/// <returns>成功はtrue/失敗はfalse</returns>
		public bool SendCommand(CommandBase command)
		{
			try
			{
				lock (AppManager.Instance.PortList)
				{
					if (!AppManager.Instance.PortList.ContainsKey(serialOptions.Port))
					{
						// One connector is created per port name and stays shared until Close
						// removes it.
						AppManager.Instance.PortList.Add(serialOptions.Port, new CdcConnector(CdcRetryCount, 8, 3000));
					}
					var port = AppManager.Instance.PortList[serialOptions.Port];
					if (!port.IsOpen)
					{
						if (!port.Open(serialOptions.Port, serialOptions.Baundrate, serialOptions.DataBit, serialOptions.ParityBit, serialOptions.StopBit))
						{
							return false;
						}
						// The code waits two seconds after a fresh open, before the first frame is
						// written.
						Thread.Sleep(2000);
					}

					// The target is applied to the command before its frame is built and written.
					command.SetUnitId(unitId, TargetControllerId);
					port.Write(command.GetData());

					// '%' + 局番2 + '$'/'!' + コード2 を先に受信する
					var header = port.Read(6);
					byte[] rest = null;
					if (header != null)
					{
						// This is the number of registers the command spans. For example,
						// FirstWordNo 3256 and LastWordNo 3266 give 11.
						var words = command.LastWordNo - command.FirstWordNo + 1;
						// 正常応答('$')は読み出しデータ(1ワード4文字) + BCC2 + CR、異常応答('!')はエラーコード2文字が先頭6文字に入り残りはBCC2 + CR
						var restLength = header[3] == '$' ? (command.Code == CommandBase.CommandCodeTypes.RD ? words * 4 : 0) + 3 : 3;
						rest = port.Read((uint)restLength);
					}
					// A null header skips the second read, so a timeout on either read ends here.
					if (rest == null)
					{
						port.ComPurge();
						ConetLog.Print(LogLevels.Error, LogTypes.Connect, "通信タイムアウトが発生");
						command.Result = CommandBase.CommandResultTypes.Timeout;
						// After a timeout the port is closed, but its entry stays in PortList, so
						// the next send reopens the same connector.
						port.Close();
						return false;
					}

					// SetData receives the header and the rest joined into one array, which is the
					// whole response. A false return counts as an error response and leaves the
					// port open.
					if (!command.SetData(header.Concat(rest).ToArray()))
					{
						port.ComPurge();
						command.Result = CommandBase.CommandResultTypes.ErrorResponse;
						ConetLog.Print(LogLevels.Error, LogTypes.Connect, "異常応答: " + System.Text.Encoding.ASCII.GetString(header.Concat(rest).ToArray()));
						return false;
					}

					command.Result = CommandBase.CommandResultTypes.OkResponse;
					return true;
				}
			}
			catch (Exception e)
			{
				ConetLog.Print(LogLevels.Error, LogTypes.Connect, "通信エラー: " + e.ToString());
				command.Result = CommandBase.CommandResultTypes.Exception;
				// This Close also removes the shared entry, so the next send on this port creates
				// a new connector.
				Close();
				return false;
			}
		}
	}
}
