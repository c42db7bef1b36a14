/*
 * Sends a parameterless command whose address selects what is cleared: 0x5000 for All, 0x5001 for
 * ZoneData, and 0x5002 for any other type. It is built as a read with no reply payload. The two
 * named scopes also raise CdcTimeout.
 */
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    public class ComParameterClear : CommandBase
    {
        public ComParameterClear(PXParameterClearType type = PXParameterClearType.All)
        {

            if (type == PXParameterClearType.All)
            {
                // 10000 for a full clear and 7000 for zone data. Other types keep the CdcTimeout
                // they start with.
                CdcTimeout = 10000;
                FirstWordNo = 0x5000;
            }
            else if (type == PXParameterClearType.ZoneData)
            {
                CdcTimeout = 7000;
                FirstWordNo = 0x5001;
            }
            else
            {
                FirstWordNo = 0x5002;
                
            }

            // No payload comes back, so SetData has nothing to decode and just returns true.
            ReceiveParameterSize = 0;
            CodeType = CommandCodeTypes.RD;

        }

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

            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);

            // CRC設定
            buffer[8 + ParameterSize] = crc[0];
            buffer[8 + ParameterSize + 1] = crc[1];

            return buffer;
        }
    }
}
