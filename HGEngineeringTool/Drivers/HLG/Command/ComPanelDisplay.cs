/*
 * Reads or writes the panel display digit type at holding register 183. SetData turns a read reply
 * into Type. A write request sends the type from its constructor through GetData. For simulation,
 * a static table per serial number returns HLGDigitTypes.Digit3 until a simulated write stores
 * another type.
 */
using Solriro.Drivers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComPanelDisplay : CommandBase
    {
        /// <summary>
        /// The table is shared by every instance and is kept for the life of the process, so
        /// simulated writes persist between commands.
        /// </summary>
        private static Dictionary<string, HLGDigitTypes> mockPanelDisplay = new Dictionary<string, HLGDigitTypes>();
        public HLGDigitTypes Type { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComPanelDisplay()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 183;
            RegisterCount = 1;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="type"></param>
        public ComPanelDisplay(HLGDigitTypes type)
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 183;
            RegisterCount = 1;
            Type = type;
        }

        /// <summary>
        /// Only a read reply is decoded, and the reply to a write is accepted unread.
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

                // The register is decoded as a signed 16-bit value, so register values above
                // 0x7FFF become negative enum values.
                Type = (HLGDigitTypes)BitConverter.ToInt16(receiveData, 0);
            }
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            if (CodeType == FunctionCodeTypes.PresetSingleRegister)
            {
                // Low 16 bits of the type.
                SetRegister(result, 0, (int)Type);
            }

            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                if (!mockPanelDisplay.ContainsKey(serialNo))
                {
                    mockPanelDisplay.Add(serialNo, HLGDigitTypes.Digit3);
                }
                Type = mockPanelDisplay[serialNo];
            }
            else
            {
                if (!mockPanelDisplay.ContainsKey(serialNo))
                {
                    mockPanelDisplay.Add(serialNo, Type);
                }
                else
                {
                    mockPanelDisplay[serialNo] = Type;
                }
            }
        }
    }
}
