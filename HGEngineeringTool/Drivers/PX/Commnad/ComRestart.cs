/*
 * Builds a parameterless write to address 0x2A02, in the same 0x2Axx group as the firmware mode
 * and chunk commands. The request is just the command buffer with a CRC at bytes 8 and 9. SetData
 * accepts any reply, and DummyResponse does nothing.
 */
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    public class ComRestart : CommandBase
    {
        public ComRestart()
        {
            FirstWordNo = 0x2A02;
            CodeType = CommandCodeTypes.WD;
            ParameterSize = 0;
        }

        /// <summary>
        /// コマンドの結果データの変更
        /// </summary>
        /// <param name="data">結果コマンド配列</param>
        /// <returns></returns>
        public override bool SetData(byte[] data)
        {
            // Returns true for any reply without reading it.
            return true;
        }

        /// <summary>
        /// コマンドデータの取得
        /// </summary>
        /// <returns>送信コマンド配列</returns>
        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();

            // The CRC uses seed 0xffff over buffer.Length - 2 bytes starting at byte 0.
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

            
        }
    }
}
