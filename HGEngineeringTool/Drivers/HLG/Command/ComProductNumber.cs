/*
 * Reads a product code from two holding registers starting at 304 and keeps only its lowest four
 * bits. The simulated reply always gives 0.
 */
using Solriro.Drivers;
using System;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComProductNumber : CommandBase
    {
        public int ProductCode { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComProductNumber()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 304;
            RegisterCount = 2;
        }

        public override bool SetData(byte[] data)
        {
            var receiveData = new byte[4];
            receiveData[0] = data[3];
            receiveData[1] = data[4];
            receiveData[2] = data[5];
            receiveData[3] = data[6];

            if (BitConverter.IsLittleEndian)
                Array.Reverse(receiveData);

            // The four bytes are read high byte first, so the masked nibble is the low nibble of
            // the second register. For example, 00 00 00 2A gives 0x0A, which is 10.
            ProductCode = BitConverter.ToInt32(receiveData, 0) & 0x0F;
            return true;
        }

        public override byte[] GetData()
        {
            return CreateCommandBuffer();
        }

        public override void DummyResponse(string serialNo)
        {
            ProductCode = 0;
        }
    }
}
