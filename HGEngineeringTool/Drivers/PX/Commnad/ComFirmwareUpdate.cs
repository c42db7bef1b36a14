/*
 * Two write commands for a firmware transfer. ComFirmwareUpdateMode sends a 16-bit mode word to
 * address 0x2A00. ComFirmwareUpdate sends one chunk of image bytes together with its 16-bit offset
 * to 0x2A05. Both place their parameters from byte 8 onward, append a CRC after them, and return
 * true from SetData without reading the reply. Their DummyResponse methods do nothing.
 */
using System;
using System.Linq;
using Solriro.Drivers;
using ConetCommon.Utilities.Helpers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    ///  ファームウェアアップロードモード：2A00
    /// </summary>
    public class ComFirmwareUpdateMode : CommandBase
    {
        /// <summary>
        /// コマンドデータの設定
        /// </summary>
        /// <param name="mode">モードタイプ</param>
        public ComFirmwareUpdateMode(FirmwareUpdateModeTypes mode)
        {
            FirstWordNo = 0x2A00;
            CodeType = CommandCodeTypes.WD;
            // The mode travels as one 16-bit word, so the parameter area is 2 bytes and the CRC
            // sits at bytes 10 and 11.
            ParameterSize = 2;
            Mode = mode;
        }

        public FirmwareUpdateModeTypes Mode { get; set; }

        /// <summary>
        /// コマンドの結果データの変更
        /// </summary>
        /// <param name="data">結果コマンド配列</param>
        /// <returns></returns>
        public override bool SetData(byte[] data)
        {
            return true;
        }

        /// <summary>
        /// コマンドデータの取得
        /// </summary>
        /// <returns>送信コマンド配列</returns>
        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();

            if (CodeType == CommandCodeTypes.WD)
            {
                // Mode is cast to UInt16 and written in machine byte order, low byte first on
                // little-endian hosts.
                buffer[0x08] = BitConverter.GetBytes((UInt16)Mode)[0];
                buffer[0x09] = BitConverter.GetBytes((UInt16)Mode)[1];
            }

            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);

            // CRC設定
            buffer[8 + ParameterSize] = crc[0];
            buffer[8 + ParameterSize + 1] = crc[1];

            return buffer;
        }

        /// <summary>
        /// 仮値の作成
        /// </summary>
        /// <param name="serialNo">シリアル番号</param>
        public override void DummyResponse(string serialNo)
        {
        }
    }

    /// <summary>
    /// ファームウェアデータの更新：0x2a05
    /// </summary>
    public class ComFirmwareUpdate : CommandBase
    {
        /// <summary>
        /// コマンドデータの設定
        /// </summary>
        /// <param name="offset">オフセット</param>
        /// <param name="data">ファームウェアデータ</param>
        public ComFirmwareUpdate(UInt16 offset, byte[] data)
        {
            FirstWordNo = 0x2a05;
            CodeType = CommandCodeTypes.WD;
            // The parameter area is the 2-byte offset plus the chunk. A 128-byte chunk gives
            // ParameterSize 130, payload at bytes 10 to 137, and CRC at 138 and 139. A null data
            // array throws ArgumentNullException here.
            ParameterSize = 2 + data.Count();
            Data = data;
            Offset = offset;
        }

        /// <summary>
        /// Holds the caller's array itself, so any changes made to it before GetData runs are what
        /// gets sent.
        /// </summary>
        public byte[] Data { get; set; }
        public UInt16 Offset { get; set; }

        /// <summary>
        /// データの受信
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool SetData(byte[] data)
        {
            return true;
        }

        /// <summary>
        /// データの送信
        /// </summary>
        /// <returns></returns>
        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();

            if (CodeType == CommandCodeTypes.WD)
            {
                buffer[0x08] = BitConverter.GetBytes(Offset)[0];
                buffer[0x09] = BitConverter.GetBytes(Offset)[1];
                // Chunk bytes follow the offset word directly, starting at byte 0x0A.
                for (int i = 0; i < Data.Count(); i++)
                {
                    buffer[0x0A + i] = Data[i];
                }
            }

            // The CRC is taken from byte 0 over buffer.Length - 2 bytes with seed 0xffff, and is
            // placed right after the chunk.
            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);

            // CRC設定
            buffer[8 + ParameterSize] = crc[0];
            buffer[8 + ParameterSize + 1] = crc[1];

            return buffer;
        }

        /// <summary>
        /// 仮値の作成
        /// </summary>
        /// <param name="serialNo">シリアル番号</param>
        public override void DummyResponse(string serialNo)
        {
        }
    }
}
