/*
 * Opens a serial or USB-CDC port with retries, then sends raw bytes and reads replies of an exact
 * length by polling. Open builds the port from the enum settings and stores it in serialPort.
 * IsOpen, ComPurge, Write and Read all use that field, so Open must succeed before Write or Read
 * is called. Close releases the port and clears the field, and Open closes any earlier port first.
 * The same intervalMs paces both the retry waits in Open and the polling in Read, and timeoutMs
 * bounds both the port's own timeouts and Read's total wait.
 */
using ConetCommon.Logs;
using Solriro.Types;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Solriro.Drivers
{
    /// <summary>
    /// シリアル / USB-CDC ポートの送受信クラス
    /// </summary>
    public class CdcConnector
    {
        /// <summary>
        /// Extra attempts after the first failed open; 0 means a single attempt.
        /// </summary>
        private readonly uint retryCount;
        private readonly int intervalMs;
        private readonly uint timeoutMs;
        private SerialPort serialPort;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="retryCount">オープン失敗時のリトライ回数</param>
        /// <param name="intervalMs">受信待ち・リトライの間隔(ms)</param>
        /// <param name="timeoutMs">送受信のタイムアウト(ms)</param>
        public CdcConnector(uint retryCount, int intervalMs, uint timeoutMs)
        {
            this.retryCount = retryCount;
            this.intervalMs = intervalMs;
            this.timeoutMs = timeoutMs;
        }

        /// <summary>
        /// ポートが開いているか
        /// </summary>
        public bool IsOpen
        {
            get { return serialPort != null && serialPort.IsOpen; }
        }

        /// <summary>
        /// ポートを開く（失敗時は retryCount 回まで開き直す）
        /// </summary>
        /// <returns>成功: true, 失敗: false</returns>
        public bool Open(string port, ConetEnums.Baudrates baudrate, ConetEnums.DataBits dataBits, ConetEnums.ParityBits parityBits, ConetEnums.StopBits stopBits)
        {
            // Closing first means a repeated Open never leaves two ports held at once.
            Close();
            // 列挙名の数字がボーレート (BAUD_9600 -> 9600)
            int rate;
            // Keeps only the digit characters of the enum name, so BAUD_9600 gives 9600. If no
            // digits remain, or the number does not fit in an int, parsing fails and 9600 is used.
            if (!int.TryParse(new string(baudrate.ToString().Where(char.IsDigit).ToArray()), out rate))
            {
                rate = 9600;
            }

            // Tries retryCount + 1 times. With retryCount 2, attempts run at i = 0, 1 and 2,
            // sleeping after the first two failures, then logging and returning false after the
            // third.
            for (uint i = 0; ; i++)
            {
                // A new SerialPort is built on every attempt. Enum values that do not match fall
                // back to 8 data bits, no parity and one stop bit.
                var sp = new SerialPort(port, rate)
                {
                    DataBits = dataBits == ConetEnums.DataBits.SEVEN ? 7 : 8,
                    Parity = parityBits == ConetEnums.ParityBits.ODD ? Parity.Odd : parityBits == ConetEnums.ParityBits.EVEN ? Parity.Even : Parity.None,
                    StopBits = stopBits == ConetEnums.StopBits.TWO ? StopBits.Two : StopBits.One,
                    ReadTimeout = (int)timeoutMs,
                    WriteTimeout = (int)timeoutMs,
                };
                try
                {
                    sp.Open();
                    serialPort = sp;
                    return true;
                }
                catch (Exception e)
                {
                    // The failed port is disposed before any retry, so serialPort only ever holds
                    // a port that opened.
                    sp.Dispose();
                    if (i >= retryCount)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.Connect, "ポートを開けません " + port + ": " + e.Message);
                        return false;
                    }
                    Thread.Sleep(intervalMs);
                }
            }
        }

        /// <summary>
        /// ポートを閉じる
        /// </summary>
        public void Close()
        {
            if (serialPort != null)
            {
                // Nulling the field makes IsOpen false and lets Close be called again without
                // effect.
                serialPort.Close();
                serialPort = null;
            }
        }

        /// <summary>
        /// 送受信バッファを破棄する
        /// </summary>
        public void ComPurge()
        {
            if (IsOpen)
            {
                serialPort.DiscardInBuffer();
                serialPort.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// 送信
        /// </summary>
        public void Write(byte[] data)
        {
            serialPort.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 指定バイト数を受信する
        /// </summary>
        /// <param name="length">受信バイト数</param>
        /// <returns>受信データ（必ず length バイト）。タイムアウト時は null</returns>
        public byte[] Read(uint length)
        {
            var data = new byte[length];
            int offset = 0;
            var watch = Stopwatch.StartNew();
            // The timeout counts from the start of the call, not per chunk, and is checked only
            // when nothing is waiting, so data that keeps arriving is read to the end. Example:
            // with length 10, 4 bytes queued and then 6 more, two reads fill offsets 0 to 3 and 4
            // to 9.
            while (offset < length)
            {
                int available = serialPort.BytesToRead;
                if (available > 0)
                {
                    // Reading at most the bytes still missing keeps offset from passing length
                    // even when more is queued.
                    offset += serialPort.Read(data, offset, Math.Min(available, (int)length - offset));
                }
                else if (watch.ElapsedMilliseconds >= timeoutMs)
                {
                    // Bytes already received are dropped, so callers get null rather than a short
                    // array.
                    return null;
                }
                else
                {
                    Thread.Sleep(intervalMs);
                }
            }
            return data;
        }
    }
}
