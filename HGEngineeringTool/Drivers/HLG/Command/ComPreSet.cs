/*
 * Reads or writes the on/off preset flag held in bit 0 of holding register 3. SetData decodes a
 * read from that bit alone. A write sends the whole register as 1 or 0, so the other 15 bits are
 * sent as 0. DummyResponse simulates the device with a static table per serial number, which reads
 * false until a simulated write stores a value.
 */
using Solriro.Drivers;
using System.Collections.Generic;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComPreSet : CommandBase
    {
        public bool IsPreSetOn { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComPreSet()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 0x0003;
            RegisterCount = 1;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        public ComPreSet(bool isPreSetOn)
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 0x0003;
            RegisterCount = 1;
            IsPreSetOn = isPreSetOn;
        }
        private static Dictionary<string, bool> mockPreSet = new Dictionary<string, bool>();
        /// <summary>
        /// Selects bit 0, the only bit SetData looks at.
        /// </summary>
        const byte PreSetBitMask = 0b_0000_0001;

        public override bool SetData(byte[] data)
        {
            // b0:PreSet機能:0:Off 1:On

            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                // data[4] is the register's low byte, after the byte count and the high byte; only
                // bit 0 of it is tested, so any other bits set there are ignored.
                var receiveData = new byte[1];
                receiveData[0] = data[4];

                IsPreSetOn = (receiveData[0] & PreSetBitMask) != 0;
            }
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            if (CodeType == FunctionCodeTypes.PresetSingleRegister)
            {
                // A register value of 1 sets bit 0, which is the bit SetData tests.
                SetRegister(result, 0, IsPreSetOn ? 1 : 0);
            }
            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            if(CodeType == FunctionCodeTypes.ReadHoldingRegister )
            {
                if (!mockPreSet.ContainsKey(serialNo))
                {
                    // A serial number read before any write is seeded with false.
                    mockPreSet.Add(serialNo, false);
                }
                IsPreSetOn = mockPreSet[serialNo];
            }
            else
            {
                if (!mockPreSet.ContainsKey(serialNo))
                {
                    mockPreSet.Add(serialNo, IsPreSetOn);
                }
                else
                {
                    mockPreSet[serialNo] = IsPreSetOn;
                }
            }
        }
    }
}
