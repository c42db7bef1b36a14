/*
 * Reads or writes the output mode word. The parameterless constructor makes a read of address
 * 0x1003, and the OutputModes constructor makes a write to 0x2003. The mode travels as a 16-bit
 * word, and DummyResponse exchanges it with ComObject.Instance.
 */
using System;
using Solriro.Drivers;
using HGEngineeringTool.Drivers.HGT.Command;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    public class ComOutputMode : CommandBase
    {
        public OutputModes OutputMode { get; private set; }

        public ComOutputMode(OutputModes mode)
        {
            FirstWordNo = 0x2003;
            CodeType = CommandCodeTypes.WD;
            OutputMode = mode;
            ParameterSize = 2;
        }

        public ComOutputMode()
        {
            FirstWordNo = 0x1003;
            CodeType = CommandCodeTypes.RD;
            ReceiveParameterSize = 2;
        }

        public override bool SetData(byte[] data)
        {
            if (CodeType == CommandCodeTypes.RD)
            {
                // Converts any 16-bit value, whether or not it is defined in OutputModes, because
                // Enum.ToObject does not validate.
                OutputMode = (OutputModes)Enum.ToObject(typeof(OutputModes), BitConverter.ToInt16(data, 8));
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();

            if (CodeType == CommandCodeTypes.WD)
            {
                // The mode is narrowed to its low byte before widening, so byte 8 carries that low
                // byte and byte 9 is always 0.
                buffer[0x08] = BitConverter.GetBytes((Int16)(byte)OutputMode)[0];
                buffer[0x09] = BitConverter.GetBytes((Int16)(byte)OutputMode)[1];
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
                // Uses the same low-byte narrowing as GetData on both the read side and the write
                // side.
                OutputMode = (OutputModes)(byte)ComObject.Instance.GetPXOutputMode(serialNo);
            }
            else
            {
                ComObject.Instance.SetPXOutputMode(serialNo, (Int16)(byte)OutputMode);
            }
        }
    }
}
