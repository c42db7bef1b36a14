/*
 * Reads the operating time as a 32-bit value from two holding registers starting at 329, low word
 * first, in the same word order ComOffSetValue uses. There is only a read request. Its simulated
 * reply takes one value from ComObject.Instance and ignores the serial number.
 */
using Solriro.Drivers;
using System;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComOperatingTime : CommandBase
    {
        public int OperatingTime { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComOperatingTime()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 329;
            RegisterCount = 2;
        }

        public override bool SetData(byte[] data)
        {
            var receiveData = new byte[4];
            receiveData[0] = data[5];
            receiveData[1] = data[6];
            receiveData[2] = data[3];
            receiveData[3] = data[4];

            if (BitConverter.IsLittleEndian)
                Array.Reverse(receiveData);

            // ToInt32 is signed, so values of 0x80000000 and above come back negative.
            OperatingTime = BitConverter.ToInt32(receiveData, 0);
            return true;
        }

        public override byte[] GetData()
        {
            return CreateCommandBuffer();
        }

        public override void DummyResponse()
        {
            OperatingTime = ComObject.Instance.GetHLG2OperationTime();
        }
    }
}
