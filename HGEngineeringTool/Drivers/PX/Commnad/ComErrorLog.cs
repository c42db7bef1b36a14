/*
 * Reads twenty 64-byte log records in one read from word address 0x1A02 and exposes each record as
 * a PX300SystemLog that formats itself as a delimited text row. The constructor fills ErrorLogs
 * with empty records, because SetData copies reply bytes into those existing arrays instead of
 * replacing them. GetData builds a request with no parameters and a CRC. DummyResponse writes
 * fixed bytes into part of the first record. Label gives a header row, and ToString gives one row
 * per record; both use the current culture's list separator, so together they form a table.
 */
using System;
using System.Globalization;
using System.Text;
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// システムログデータ
    /// </summary>
    public class ComErrorLog : CommandBase
    {
        public ComErrorLog()
        {
            FirstWordNo = 0x1A02;
            CodeType = CommandCodeTypes.RD;
            ParameterSize = 0;
            // 1280 is 20 records × 64 bytes, which is exactly the span SetData slices out of the
            // reply.
            ReceiveParameterSize = 1280;
            // Each slot must already hold a record before SetData runs, because SetData writes
            // into ErrorLogs[i].Data and never creates a record.
            for (int i = 0; i < ErrorLogs.Length; i++)
            {
                ErrorLogs[i] = new PX300SystemLog();
            }
        }

        public PX300SystemLog[] ErrorLogs { get; private set; } = new PX300SystemLog[20];

        public override bool SetData(byte[] data)
        {

            if (CodeType == CommandCodeTypes.RD)
            {
                // Record i occupies reply bytes 8 + 64·i through 8 + 64·i + 63. For i = 3 that is
                // bytes 200 to 263. The reply must therefore be at least 1288 bytes long, or
                // indexing throws IndexOutOfRangeException.
                for (int i = 0; i < 20; i++)
                {
                    for (int j = 0; j < 64; j++)
                    {
                        ErrorLogs[i].Data[j] = data[8 + 64 * i + j];
                    }
                }
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();

            // The CRC is computed from byte 0 with count buffer.Length - 2 and seed 0xffff. Its
            // two bytes go right after the parameter area, and with ParameterSize 0 that is bytes
            // 8 and 9.
            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);

            // CRC設定
            buffer[8 + ParameterSize] = crc[0];
            buffer[8 + ParameterSize + 1] = crc[1];

            return buffer;
        }

        public override void DummyResponse(string serialNo)
        {
            // Sets fixed values in the first 14 bytes of record 0 only. Every other record, and
            // every later byte, keeps whatever it held.
            ErrorLogs[0].Data[0] = 0x01;
            ErrorLogs[0].Data[1] = 0x00;
            ErrorLogs[0].Data[2] = 0x02;
            ErrorLogs[0].Data[3] = 0x00;
            ErrorLogs[0].Data[4] = 0x00;
            ErrorLogs[0].Data[5] = 0x00;
            ErrorLogs[0].Data[6] = 0x03;
            ErrorLogs[0].Data[7] = 0x00;
            ErrorLogs[0].Data[8] = 0x00;
            ErrorLogs[0].Data[9] = 0x00;
            ErrorLogs[0].Data[10] = 0x04;
            ErrorLogs[0].Data[11] = 0x0F;
            ErrorLogs[0].Data[12] = 0x0F;
            ErrorLogs[0].Data[13] = 0xFF;
        }

        public class PX300SystemLog
        {
            public PX300SystemLog()
            {
                Data = new byte[64];
            }

            public byte[] Data { get; set; }

            /// <summary>
            /// The header row's 16 cells line up one to one with the 16 fields ToString emits, and
            /// it ends in a newline like each data row.
            /// </summary>
            public string Label
            {
                get
                {
                    string label = string.Empty;
                    // ListSeparator follows the thread's culture, for example a comma under en-US.
                    // Header and rows must therefore be built under the same culture to share a
                    // delimiter.
                    string listSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;
                    label = "エラー要因" + listSeparator;
                    label += "起動時間" + listSeparator;
                    label += "起動回数" + listSeparator;
                    label += "エラー要因" + listSeparator;
                    label += "PD温度" + listSeparator;
                    label += "PLD電源DAC値" + listSeparator;
                    label += "(reserved)" + listSeparator;
                    label += "PDスライスレベル" + listSeparator;
                    label += "スキャン周期" + listSeparator;
                    label += "モータドライバPWM" + listSeparator;
                    label += "モータドライバRPM" + listSeparator;
                    label += "モータドライバFG" + listSeparator;
                    label += "PhotoInt周期" + listSeparator;
                    label += "PhotoInt周期" + listSeparator;
                    label += "PhotoInt歯No" + listSeparator;
                    label += "Reserved" + "\n";
                    return label;

                }
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                string listSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;

                // Uses machine byte order: an unsigned 16-bit code at bytes 0–1, then unsigned
                // 32-bit counters at bytes 2–5 and 6–9. These are printed zero-padded to 5, 10 and
                // 10 digits.
                ushort errorCode = BitConverter.ToUInt16(Data, 0);
                uint startTime = BitConverter.ToUInt32(Data, 2);
                uint startCount = BitConverter.ToUInt32(Data, 6);

                sb.Append(errorCode.ToString("D5"));
                sb.Append(listSeparator);

                sb.Append(startTime.ToString("D10"));
                sb.Append(listSeparator);

                sb.Append(startCount.ToString("D10"));
                sb.Append(listSeparator);

                // Two-byte fields are printed high byte first. With byte 10 = 0x34 and byte 11 =
                // 0x12 the cell reads "1234", the pair's little-endian word in hex.
                sb.Append(Data[11].ToString("X2"));
                sb.Append(Data[10].ToString("X2"));
                sb.Append(listSeparator);

                sb.Append(Data[13].ToString("X2"));
                sb.Append(Data[12].ToString("X2"));
                sb.Append(listSeparator);

                // Bytes 14 through 17 are single-byte fields, and each gets its own cell.
                sb.Append(Data[14].ToString("X2"));
                sb.Append(listSeparator);
                sb.Append(Data[15].ToString("X2"));
                sb.Append(listSeparator);
                sb.Append(Data[16].ToString("X2"));
                sb.Append(listSeparator);
                sb.Append(Data[17].ToString("X2"));
                sb.Append(listSeparator);
                sb.Append(Data[19].ToString("X2"));
                sb.Append(Data[18].ToString("X2"));
                sb.Append(listSeparator);

                sb.Append(Data[21].ToString("X2"));
                sb.Append(Data[20].ToString("X2"));
                sb.Append(listSeparator);


                sb.Append(Data[23].ToString("X2"));
                sb.Append(Data[22].ToString("X2"));
                sb.Append(listSeparator);

                sb.Append(Data[25].ToString("X2"));
                sb.Append(Data[24].ToString("X2"));
                sb.Append(listSeparator);

                sb.Append(Data[27].ToString("X2"));
                sb.Append(Data[26].ToString("X2"));
                sb.Append(listSeparator);

                sb.Append(Data[29].ToString("X2"));
                sb.Append(Data[28].ToString("X2"));
                sb.Append(listSeparator);
 

                // Ends the row with bytes 26 through 59 as one unbroken run of 68 hex digits with
                // no separators.
                for (int i = 0; i < 34; i++)
                {
                    sb.Append(Data[26 + i].ToString("X2"));
                }

                sb.Append("\n");

                return sb.ToString();
            }
        }
    }
}
