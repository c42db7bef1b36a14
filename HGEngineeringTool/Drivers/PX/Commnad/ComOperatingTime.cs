/*
 * Reads an unsigned 32-bit counter starting at word address 8 into OperatingTime, and has no write
 * form. GetData sends only the header and CRC with no parameters. SetData decodes the reply, and
 * DummyResponse sets a fixed value.
 */
using System;
using ConetCommon.Utilities.Helpers;
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// 出力動作時間：0x0008 -0x0009
    /// </summary>
    public class ComOperatingTime : CommandBase
    {
        /// <summary>
        /// 出力動作時間：0-99999[0.1s]
        /// </summary>
        public uint OperatingTime { get; private set; }

        /// <summary>
        /// 動作時間を読み出すためのコンストラクタ
        /// </summary>
        public ComOperatingTime()
        {
            FirstWordNo = 8;
            CodeType = CommandCodeTypes.RD;
            // Four bytes, because the value spans two consecutive 16-bit words.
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
                // An unsigned 32-bit value from reply bytes 8 to 11 in machine byte order. The
                // 0–99999 range is not enforced; in 0.1 s steps, 99999 means 9999.9 s.
                OperatingTime = BitConverter.ToUInt32(data, 8);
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

            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2,0xffff);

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

            // A fixed 100, which is 10.0 s in the 0.1 s unit.
            OperatingTime = 100;
        }
    }
}
