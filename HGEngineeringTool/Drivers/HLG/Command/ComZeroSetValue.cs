/*
 * Reads a signed 32-bit zero-set value from two holding registers starting at 255. The first
 * register is the low word, so data[5..6] go before data[3..4] in the big-endian decode, and
 * registers 0x0000 and 0x0001 give 65536. In simulation the value comes from ComObject.Instance
 * for the serial number.
 */
using Solriro.Drivers;
using System;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComZeroSetValue : CommandBase
    {
        public int ZeroSetValue { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComZeroSetValue()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 255;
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

            ZeroSetValue = BitConverter.ToInt32(receiveData, 0);
            return true;
        }

        public override byte[] GetData()
        {
            return CreateCommandBuffer();
        }

        public override void DummyResponse(string serialNo)
        {
            ZeroSetValue = ComObject.Instance.GetHLG2ZeroSetValue(serialNo);
        }
    }
}
