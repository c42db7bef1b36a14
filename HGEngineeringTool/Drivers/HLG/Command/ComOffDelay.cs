/*
 * Reads or writes the off-delay level at holding register 164. SetData decodes a read reply into
 * OffDelay. A write request gets the level from its constructor, and GetData places it in the
 * single register. DummyResponse simulates the device with a static table keyed by serial number.
 * A simulated read returns the stored level, or Off for a serial number never written, and a
 * simulated write stores the level, replacing any earlier one.
 */
using Solriro.Drivers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComOffDelay : CommandBase
    {
        private static Dictionary<string, OffDelayLevels> mockOffDelay = new Dictionary<string, OffDelayLevels>();
        public OffDelayLevels OffDelay { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComOffDelay()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 164;
            RegisterCount = 1;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="offDelay"></param>
        public ComOffDelay(OffDelayLevels offDelay)
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 164;
            RegisterCount = 1;
            OffDelay = offDelay;
        }

        /// <summary>
        /// Only a read reply is decoded; the reply to a write request is accepted without being
        /// read.
        /// </summary>
        public override bool SetData(byte[] data)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                var receiveData = new byte[2];
                receiveData[0] = data[3];
                receiveData[1] = data[4];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(receiveData);

                // The register is read as a signed 16-bit value, so 0xFFFF becomes level -1.
                OffDelay = (OffDelayLevels)BitConverter.ToInt16(receiveData, 0);
            }
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            if (CodeType == FunctionCodeTypes.PresetSingleRegister)
            {
                // Only the low 16 bits of the enum value are sent.
                SetRegister(result, 0, (int)OffDelay);
            }

            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                if (!mockOffDelay.ContainsKey(serialNo))
                {
                    mockOffDelay.Add(serialNo, OffDelayLevels.Off);
                }
                OffDelay = mockOffDelay[serialNo];
            }
            else
            {
                if (!mockOffDelay.ContainsKey(serialNo))
                {
                    mockOffDelay.Add(serialNo, OffDelay);
                }
                else
                {
                    mockOffDelay[serialNo] = OffDelay;
                }
            }
        }
    }
}
