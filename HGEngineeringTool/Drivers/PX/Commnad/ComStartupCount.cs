/*
 * Reads an unsigned 32-bit count from address 0x1A01 into StatuupCount. It sits between 0x1A00,
 * which ComStartupTime reads, and 0x1A02, which ComErrorLog reads. The request carries no
 * parameters. DummyResponse sets a fixed count of 100.
 */
using System;
using Solriro.Drivers;
using ConetCommon.Utilities.Helpers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// 表示灯の起動/消灯回数を取得後
    /// </summary>
    public class ComStartupCount : CommandBase
    {
        /// <summary>
        /// 起動回数
        /// </summary>
        public uint StatuupCount { get; private set; }

        public ComStartupCount()
        {
            FirstWordNo = 0x1A01;
            CodeType = CommandCodeTypes.RD;
            // Four reply bytes, because the count spans two 16-bit words.
            ReceiveParameterSize = 4;
        }


        /// <summary>
        /// コマンドの結果データの変更
        /// </summary>
        /// <param name="data">結果コマンド配列</param>
        /// <returns></returns>
        public override bool SetData(byte[] data)
        {

            if (CodeType == CommandCodeTypes.RD)
            {
                // Bytes 8 to 11 are read as UInt32 in machine byte order, so the reply must be at
                // least 12 bytes long.
                StatuupCount = BitConverter.ToUInt32(data, 8);
            }


            return true;
        }

        /// <summary>
        /// コマンドデータの取得
        /// </summary>
        /// <returns>送信コマンド配列</returns>
        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();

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

            StatuupCount = 100;
        }
    }

}
