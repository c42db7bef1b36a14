/*
 * Builds a write to address 0x4003, next to the 0x4000–0x4002 codes ComParameterSave uses. It
 * carries only a 16-bit start address and a 16-bit byte count. No reply payload is expected,
 * SetData accepts any reply, and DummyResponse does nothing.
 */
using System;
using Solriro.Drivers;
using ConetCommon.Utilities.Helpers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    public class ComSystemDataSave : CommandBase
    {
        const int StartAddressLength = 2;
        const int DataSizeLength = 2;

        ushort startAddress;
        ushort dataSize;

        public ComSystemDataSave(ushort address, ushort size)
        {

            CodeType = CommandCodeTypes.WD;
            FirstWordNo = 0x4003;
            // The address word takes bytes 8–9 and the size word bytes 10–11, so the CRC lands at
            // 12 and 13.
            ParameterSize = StartAddressLength + DataSizeLength;
            ReceiveParameterSize = 0x0000;
            startAddress = address;
            dataSize = size;

        }

        public override bool SetData(byte[] data)
        {
            return true;
        }

        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();
            // Both values are split in machine byte order, low byte first on little-endian hosts.
            byte[] startBytes = BitConverter.GetBytes(startAddress);
            byte[] sizeBytes = BitConverter.GetBytes(dataSize);
            buffer[0x08] = startBytes[0];
            buffer[0x09] = startBytes[1];
            buffer[0x0A] = sizeBytes[0];
            buffer[0x0B] = sizeBytes[1];
            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);

            // CRC設定
            buffer[0x08 + ParameterSize] = crc[0];
            buffer[0x08 + ParameterSize + 1] = crc[1];

            return buffer;
        }

        public override void DummyResponse(string serialNo)
        {
        }
    }
}
