/*
 * Reads or writes an on/off inversion flag in holding register 182. The read constructor asks for
 * the register, and SetData turns it into IsReverse. The write constructor takes the flag, which
 * GetData sends as 1 or 0. DummyResponse simulates the device with a static table per serial
 * number, which starts at false for a serial number never written and is updated by each simulated
 * write.
 */
using Solriro.Drivers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComOrganicElExtinctionInversionMode : CommandBase
    {
        /// <summary>
        /// The table is static, so it outlives each command object and is shared by all of them.
        /// </summary>
        private static Dictionary<string, bool> mockOrganicElExtinctionInversionMode = new Dictionary<string, bool>();
        public bool IsReverse { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComOrganicElExtinctionInversionMode()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 182;
            RegisterCount = 1;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="isReverse"></param>
        public ComOrganicElExtinctionInversionMode(bool isReverse)
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 182;
            RegisterCount = 1;
            IsReverse = isReverse;
        }

        public override bool SetData(byte[] data)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                // Bytes 3 and 4 are the register's high and low bytes. They are swapped on a
                // little-endian host so that ToUInt16 sees them in the right order.
                var receiveData = new byte[2];
                receiveData[0] = data[3];
                receiveData[1] = data[4];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(receiveData);

                // Any nonzero register value counts as true, not only 1.
                IsReverse = BitConverter.ToUInt16(receiveData, 0) != 0;
            }
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            if (CodeType == FunctionCodeTypes.PresetSingleRegister)
            {
                SetRegister(result, 0, IsReverse ? 1 : 0);
            }

            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                if (!mockOrganicElExtinctionInversionMode.ContainsKey(serialNo))
                {
                    mockOrganicElExtinctionInversionMode.Add(serialNo, false);
                }
                IsReverse = mockOrganicElExtinctionInversionMode[serialNo];
            }
            else
            {
                if (!mockOrganicElExtinctionInversionMode.ContainsKey(serialNo))
                {
                    mockOrganicElExtinctionInversionMode.Add(serialNo, IsReverse);
                }
                else
                {
                    mockOrganicElExtinctionInversionMode[serialNo] = IsReverse;
                }
            }
        }
    }
}
