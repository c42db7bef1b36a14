/*
 * Sends a parameterless write whose address selects the scope: 0x4000 for All, 0x4001 for Zone,
 * and 0x4002 otherwise. GetData only appends the CRC to the command buffer. SetData and
 * DummyResponse are not overridden here.
 */
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    public class ComParameterSave : CommandBase
    {
        public ComParameterSave(SavingScope scope = SavingScope.All)
        {
            if (scope == SavingScope.All)
            {
                // All and Zone set longer CdcTimeout values, 10000 and 7000. The remaining scope
                // keeps its starting value.
                CdcTimeout = 10000;
                FirstWordNo = 0x4000;
            }
            else if (scope == SavingScope.Zone)
            {
                CdcTimeout = 7000;
                FirstWordNo = 0x4001;
            }
            else
            {
                FirstWordNo = 0x4002;
            }

            CodeType = CommandCodeTypes.WD;
            ParameterSize = 0;
        }
       
        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();
            // With ParameterSize 0, the CRC bytes go straight after the 8 leading bytes, at
            // positions 8 and 9.
            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);
            // CRC設定
            buffer[8 + ParameterSize] = crc[0];
            buffer[8 + ParameterSize + 1] = crc[1];
            return buffer;
        }
    }
}
