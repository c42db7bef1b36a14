/*
 * Exchanges binary frames with a PX device over USB-CDC, one command at a time under a lock on the
 * instance. Unlike the HG-T class it owns its connector, and it rebuilds the connector whenever a
 * command asks for a different CdcTimeout. A response is read in two parts: first a fixed header
 * whose size field gives the parameter length, then those parameter bytes plus the CRC. The header
 * is checked against the sent frame, the end code and, for fixed-size commands, the expected size.
 * The CRC is then recomputed, and only a frame that passes every check reaches the command's
 * SetData. Each failure after the write goes through Fail, which purges the receive buffer and
 * logs the message.
 */
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Drivers.PX.Commnad;
using Solriro.Drivers;
using Solriro.Models;
using System;
using System.Linq;

namespace HGEngineeringTool.Drivers.PX
{
    /// <summary>
    /// PX用通信クラス（USB-CDC）
    /// コマンドの電文を送り、ヘッダー8バイト＋パラメータ＋CRC16の返信をSetDataに渡します。
    /// </summary>
    public class PXComm
    {
        //CDC通信失敗時のリトライ回数
        private const uint CdcRetryCount = 3;

        /// <summary>
        /// シリアル情報
        /// </summary>
        private readonly SerialOptions serialOptions;

        /// <summary>
        /// ポート
        /// </summary>
        private CdcConnector port;

        /// <summary>
        /// 現在のポートのタイムアウト(ms)
        /// </summary>
        private int portTimeout;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serialOptions">シリアル情報</param>
        public PXComm(SerialOptions serialOptions)
        {
            this.serialOptions = serialOptions;
        }

        /// <summary>
        /// ポートを閉じる
        /// </summary>
        public void Close()
        {
            // Monitor locks are re-entrant, so SendCommand can call Close while it already holds
            // this lock.
            lock (this)
            {
                if (port != null && port.IsOpen)
                {
                    // The connector object is kept after closing, so the next SendCommand reopens
                    // it unless the command's timeout differs.
                    port.Close();
                }
            }
        }

        /// <summary>
        /// 送信したコマンドに対して返信を取得する
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <returns>OK: true, NG: false</returns>
        public bool SendCommand(CommandBase command)
        {
            lock (this)
            {
                try
                {
                    // A command with a longer timeout (save, clear) gets a connector of its own timeout.
                    if (port == null || portTimeout != command.CdcTimeout)
                    {
                        Close();
                        port = new CdcConnector(CdcRetryCount, 8, (uint)command.CdcTimeout);
                        portTimeout = command.CdcTimeout;
                    }
                    // Open is tried only when the port is closed. An open failure returns false
                    // without logging and without purging.
                    if (!port.IsOpen && !port.Open(serialOptions.Port, serialOptions.Baundrate, serialOptions.DataBit, serialOptions.ParityBit, serialOptions.StopBit))
                    {
                        return false;
                    }

                    var send = command.GetData();
                    port.Write(send);

                    var header = port.Read(CommandBase.HeaderSize);
                    if (header == null)
                    {
                        return Fail("通信タイムアウトが発生");
                    }
                    // The first two bytes must echo the sent frame and the end-code field must be
                    // zero, or the reply counts as an error response. BitConverter reads the field
                    // in the machine's byte order.
                    if (header[0] != send[0] || header[1] != send[1] || BitConverter.ToUInt16(header, CommandBase.EndCodeIndex) != 0)
                    {
                        return Fail("異常応答: " + BitConverter.ToString(header));
                    }

                    // The parameter size taken from the header decides how many more bytes to
                    // read.
                    int size = BitConverter.ToUInt16(header, CommandBase.ParameterSizeIndex);
                    // Commands marked variable-size accept any length. All other commands must
                    // match ReceiveParameterSize exactly, or the rest is never read.
                    if (!command.IsVariableReceiveParameterSize && size != command.ReceiveParameterSize)
                    {
                        return Fail("データ長の異常発生");
                    }

                    // The second read takes the parameters and the CRC together, so a short reply
                    // times out here.
                    var rest = port.Read((uint)(size + CommandBase.CRCSize));
                    if (rest == null)
                    {
                        return Fail("通信タイムアウトが発生");
                    }

                    var received = header.Concat(rest).ToArray();
                    // The CRC covers every byte except the last CRCSize bytes. The two computed
                    // bytes must equal the last two received bytes in the same order.
                    var crc = CRCHelper.GetCRC(received, 0, received.Length - CommandBase.CRCSize, 0xFFFF);
                    if (received[received.Length - 2] != crc[0] || received[received.Length - 1] != crc[1])
                    {
                        return Fail("CRCエラー");
                    }

                    if (!command.SetData(received))
                    {
                        return Fail("SetDataで想定外の受信バイトが発生");
                    }
                    return true;
                }
                catch (Exception excpt)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.Debag, "通信エラー: " + excpt.ToString());
                    // An exception closes the port but keeps the connector, so the next send tries
                    // to reopen it. Unlike Fail, this path does not purge.
                    Close();
                    return false;
                }
            }
        }

        /// <summary>
        /// 受信バッファを捨ててエラーを記録する
        /// </summary>
        private bool Fail(string message)
        {
            // port is always set here, because Fail is called only after the connector has been
            // created and written to.
            port.ComPurge();
            ConetLog.Print(LogLevels.Error, LogTypes.Debag, message);
            return false;
        }
    }
}
