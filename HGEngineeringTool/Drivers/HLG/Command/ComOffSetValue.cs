/*
 * Reads or writes a signed 32-bit offset held in two holding registers starting at 156, with the
 * low word in the first register. The simulated device keeps the value in ComObject.Instance for
 * each serial number. A simulated read returns it, and a simulated write stores it.
 */
using Solriro.Drivers;
using System;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComOffSetValue : CommandBase
    {
        public int OffSetValue { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComOffSetValue()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 156;
            RegisterCount = 2;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="offSetValue"></param>
        public ComOffSetValue(int offSetValue)
        {
            CodeType = FunctionCodeTypes.ForceMultipleRegisters;
            StartAddres = 156;
            RegisterCount = 2;
            OffSetValue = offSetValue;
        }

        public override bool SetData(byte[] data)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                var receiveData = new byte[4];
                // The words are reordered to high then low before the big-endian decode, so
                // registers 0x0001 and 0x0002 give 0x00020001, which is 131073.
                receiveData[0] = data[5];
                receiveData[1] = data[6];
                receiveData[2] = data[3];
                receiveData[3] = data[4];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(receiveData);

                OffSetValue = BitConverter.ToInt32(receiveData, 0);
            }
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();

            if (CodeType == FunctionCodeTypes.ForceMultipleRegisters)
            {
                // Low word first, the order SetData reads.
                SetRegister(result, 0, OffSetValue);
                // The arithmetic shift keeps the sign, so -1 is sent as 0xFFFF in both registers.
                SetRegister(result, 1, OffSetValue >> 16);
            }

            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                OffSetValue = ComObject.Instance.GetHLG2OffSetValue(serialNo);
            }
            else
            {
                ComObject.Instance.SetHLG2OffSetValue(serialNo, OffSetValue);
            }
        }
    }
}
