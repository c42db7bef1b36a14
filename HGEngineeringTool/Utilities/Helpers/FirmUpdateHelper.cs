/*
 * Flashes a PXController from an Intel HEX file and computes file checksums. Update decodes the
 * data records into one contiguous image of at most 65535 bytes, pads it with 0xFF to a multiple
 * of 4 and runs CRCHelper.GetCRC32 over it. It then takes the controller into update mode, sends
 * size and CRC, writes 1024-byte blocks and leaves update mode, returning the first failure as an
 * error type. Other device types are logged through ConetLog.Assert and rejected.
 */
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Model;
using System;
using System.IO;
using System.Linq;
using System.Threading;

using ConetCommon.Utilities;

namespace HGEngineeringTool.Utilities.Helpers
{
    /// <summary>
    /// ファームアップヘルパー
    /// </summary>
    public static class FirmUpdateHelper
    {
        private const int CommandRetryCount = 5;
        /// <summary>
        /// Update checks for update mode up to 5 times, sleeping 1000 ms before each check, so the
        /// wait lasts roughly 5 seconds at most.
        /// </summary>
        private const int CommandRetrySpan = 1000;

        /// <summary>
        /// Holds the integer percentage of bytes written in the latest Update. It is not reset when
        /// a new run starts, so it keeps the old value until the first block goes out.
        /// </summary>
        public static double Progress { get; private set; } = 0;

        public static FirmwareUpdateErrorTypes Update(ConetDevice dev, string filename)
        {
            // サイズを計算
            byte[] bytes = new byte[65536];
            // size is compared with ushort.MaxValue before every increment, so it stops at 65535
            // instead of wrapping to 0, and the image never overruns the 65536-byte buffer.
            ushort size = 0;

            // CRCの初期値
            uint crc = 0xFFFFFFFF;

            if (dev is PXController pxController)
            {
                // ファイルを開きバイナリに変換する
                try
                {
                    // ファイルオープン
                    using (StreamReader reader = new StreamReader(filename))
                    {
                        string buff;

                        // In an Intel HEX line, characters 7 and 8 are the record type. Only type
                        // 00 data records are kept, and their addresses are ignored, so data is
                        // concatenated in file order. A line shorter than 9 characters throws and
                        // ends as Unknown.
                        while ((buff = reader.ReadLine()) != null)
                        {
                            // リニアアドレス要求レコードは無視する
                            if (buff.Substring(7, 2) == "00")
                            {
                                // アドレス指定を無視してバイナリに置き換える
                                buff = buff.Substring(9);
                                // After the first 9 characters are dropped, the last two are the
                                // record checksum, which the loop skips. For example,
                                // ":0400000001020304F2" yields bytes 01 02 03 04.
                                for (int i = 0; i < buff.Length - 2; i += 2)
                                {
                                    // 16進文字列を8ビット符号なし整数に変換
                                    if (size == ushort.MaxValue)
                                    {
                                        return FirmwareUpdateErrorTypes.Unknown;
                                    }
                                    // A non-hex pair makes Convert.ToByte throw FormatException,
                                    // which the general catch turns into Unknown.
                                    bytes[size++] = Convert.ToByte(buff.Substring(i, 2), 16);
                                }
                            }
                        }
                    }
                }
                catch (FileNotFoundException)
                {
                    return FirmwareUpdateErrorTypes.FileNotFound;
                }
                catch (UnauthorizedAccessException)
                {
                    return FirmwareUpdateErrorTypes.NotAccepted;
                }
                catch (Exception)
                {
                    return FirmwareUpdateErrorTypes.Unknown;
                }

                // 後から追加したことにより間が抜けた部分はFFで埋める
                while (size % 4 != 0)
                {
                    // For example, an image of 1030 bytes gets two 0xFF bytes and becomes 1032.
                    if (size == ushort.MaxValue)
                    {
                        return FirmwareUpdateErrorTypes.Unknown;
                    }
                    bytes[size++] = 0xFF;
                }

                // 4byte毎にCRCを計算
                crc = BitConverter.ToUInt32(CRCHelper.GetCRC32(bytes, 0, size, crc), 0);

                // アップデートモードに移行する
                if (!pxController.ToUpdateMode(true))
                {
                    return FirmwareUpdateErrorTypes.NotConnect;
                }

                // アップデートモードになるまで待つ
                for (int i = 0; i < CommandRetryCount; i++)
                {
                    // The sleep comes before the check, so at least one second passes even when
                    // the controller switches at once. The check after the loop decides the
                    // result.
                    Thread.Sleep(CommandRetrySpan);
                    if (pxController.IsUpdateMode())
                    {
                        break;
                    }
                }
                if (!pxController.IsUpdateMode())
                {
                    return FirmwareUpdateErrorTypes.ModeChangeFailed;
                }

                // CRC及びサイズを送信する
                if (!pxController.SetFirmSize(size, crc))
                {
                    return FirmwareUpdateErrorTypes.SetSizeCRCFailed;
                }

                // バイナリを1024byteずつ送信する
                int start = 0;
                UInt16 blockSize = 0;

                while (size - start != 0)
                {
                    // With size 2500, the blocks are 1024, 1024 and 452 bytes at offsets 0, 1024
                    // and 2048. Integer division makes Progress 40, 81 and 100. An empty image
                    // skips this loop entirely.
                    if (size - start > 1024)
                    {
                        blockSize = 1024;
                    }
                    else
                    {
                        blockSize = (UInt16)(size - start);
                    }

                    // 書き込む
                    if (!pxController.WriteFirm((UInt16)start, bytes.Skip(start).Take(blockSize).ToArray()))
                    {
                        // NG
                        return FirmwareUpdateErrorTypes.WriteFailed;
                    }

                    // 累積する
                    start += blockSize;

                    // パーセンテージ計算
                    Progress = start * 100 / size;
                }

                // 再起動する
                if (!pxController.ToUpdateMode(false))
                {
                    return FirmwareUpdateErrorTypes.ModeChangeFailed;
                }
            }
            else
            {
                ConetLog.Assert(false, LogTypes.Common,
                    "未対応のデバイスです");

                return FirmwareUpdateErrorTypes.Unknown;
            }

            // OK
            return FirmwareUpdateErrorTypes.Non;
        }

        public static string GetFileCRC(ConetDevice dev, string filename)
        {
            if (dev is PXController pxController)
            {
                byte[] bytes = new byte[10240];
                uint crc = 0xFFFFFFFF;
                int readLength;

                // ファイルを開きバイナリに変換する
                using (FileStream fileStream =
                    new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    // 10KByte毎に計算する
                    do
                    {
                        // Read returns 0 at end of file, which ends the loop after one last CRC
                        // call over zero bytes.
                        readLength = fileStream.Read(bytes, 0, bytes.Length);
                        crc = BitConverter.ToUInt32(CRCHelper.GetCRC32(bytes, 0, readLength, crc), 0);
                    } while (readLength != 0);
                }

                // Update sends the CRC register uninverted over the decoded image; this method
                // instead hashes the raw file bytes and inverts the result. "X" adds no padding,
                // so 0x0012ABCD prints as 12ABCD.
                return ((~crc) & 0xFFFFFFFF).ToString("X");
            }
            else
            {
                ConetLog.Assert(false, LogTypes.Common,
                    "未対応のデバイスです");

                return string.Empty;
            }
        }
    }
}
