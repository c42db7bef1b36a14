/*
 * Reads or writes the OFF delay of one zone set and area as a signed 16-bit word. The read address
 * is 0x1190 and the write address 0x2190, each plus zoneSetNo * 3 + areaNo. DummyResponse
 * exchanges the value with ComObject.Instance under the serial number.
 */
using System;
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// 0x1190~0x11AD:遅延OFF時間
    ///  0x2190~0x21AD:OFF遅延時間
    /// </summary>
    public class ComOffDelayTime : CommandBase
    {
        /// <summary>
        /// Kept only so DummyResponse can address ComObject.Instance by the same zone set and area
        /// as the device address.
        /// </summary>
        short zoneSetNo;
        short areaNo;

        public short OffDelayTime { get; private set; }

        public ComOffDelayTime(short zoneSetNo, short areaNo)
        {
            this.zoneSetNo = zoneSetNo;
            this.areaNo = areaNo;
            CodeType = CommandCodeTypes.RD;
            // Zone set 4, area 0 reads word 0x1190 + 12 = 0x119C, and set 9, area 2 reaches
            // 0x11AD.
            FirstWordNo = (short)(0x1190 + zoneSetNo * 3 + areaNo);
            ReceiveParameterSize = 2;
        }

        public ComOffDelayTime(short zoneSetNo, short areaNo, short value)
        {
            this.zoneSetNo = zoneSetNo;
            this.areaNo = areaNo;
            OffDelayTime = value;
            CodeType = CommandCodeTypes.WD;
            FirstWordNo = (short)(0x2190 + zoneSetNo * 3 + areaNo);
            ParameterSize = 2;
        }

        public override bool SetData(byte[] data)
        {

            if (CodeType == CommandCodeTypes.RD)
            {
                // Only reads decode the reply. After a write, OffDelayTime keeps the value the
                // caller supplied.
                OffDelayTime = BitConverter.ToInt16(data, 8);
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();

            if (CodeType == CommandCodeTypes.WD)
            {
                // The low byte goes to byte 8 and the high byte to byte 9 on little-endian hosts,
                // followed by the CRC at 10 and 11.
                buffer[0x08] = BitConverter.GetBytes(OffDelayTime)[0];
                buffer[0x09] = BitConverter.GetBytes(OffDelayTime)[1];
            }

            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);

            // CRC設定
            buffer[8 + ParameterSize] = crc[0];
            buffer[8 + ParameterSize + 1] = crc[1];

            return buffer;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == CommandCodeTypes.RD)
            {
                OffDelayTime = ComObject.Instance.GetPXOffDelayTime(serialNo, zoneSetNo, areaNo);
            }
            else if (CodeType == CommandCodeTypes.WD)
            {
                ComObject.Instance.SetPXOffDelayTime(serialNo, zoneSetNo, areaNo, OffDelayTime);
            }
        }
    }
}
