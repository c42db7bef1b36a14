/*
 * Reads a signed 32-bit measured value from two holding registers at address 250: GetData builds
 * the request, and SetData decodes the reply.
 */
using System;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComMeasuredValue : CommandBase
    {
        public ComMeasuredValue()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 250;
            RegisterCount = 2;

        }
        public Int32 MeasuredValue { get; private set; }

        public override bool SetData(byte[] data)
        {
            // Bytes 5-6 become the high word and bytes 3-4 the low word, each big-endian; e.g. 00
            // 01 00 00 gives 1. Needs at least 7 bytes.
            var reversedData = new byte[4];
            reversedData[0] = data[5];
            reversedData[1] = data[6];
            reversedData[2] = data[3];
            reversedData[3] = data[4];
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(reversedData);
            }
            MeasuredValue = BitConverter.ToInt32(reversedData, 0);

            return true;
        }

        public override byte[] GetData()
        {
            return base.CreateCommandBuffer();
        }

        public override void DummyResponse(string serialNo)
        {
            // Sets the value without decoding a reply.
            MeasuredValue = Solriro.Drivers.ComObject.Instance.GetHLG2MeasuredValue(serialNo);
        }

    }
}
