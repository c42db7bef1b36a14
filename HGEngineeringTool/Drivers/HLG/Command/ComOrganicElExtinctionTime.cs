/*
 * Reads or writes an unsigned 16-bit time setting in holding register 180. SetData decodes a read
 * reply into Time. A write request carries the time given to its constructor, and GetData puts it
 * in the register. In simulation a static table keyed by serial number holds the time, which
 * starts at 30 for a serial number not yet written and is replaced by each simulated write.
 */
using Solriro.Drivers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComOrganicElExtinctionTime : CommandBase
    {
        private static Dictionary<string, UInt16> mockOrganicElExtinctionTime = new Dictionary<string, UInt16>();
        public UInt16 Time { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComOrganicElExtinctionTime()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 180;
            RegisterCount = 1;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="time"></param>
        public ComOrganicElExtinctionTime(UInt16 time)
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 180;
            RegisterCount = 1;
            Time = time;
        }

        public override bool SetData(byte[] data)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                var receiveData = new byte[2];
                receiveData[0] = data[3];
                receiveData[1] = data[4];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(receiveData);

                // The register is read unsigned, so the full range from 0 to 65535 comes back
                // unchanged.
                Time = BitConverter.ToUInt16(receiveData, 0);
            }
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            if (CodeType == FunctionCodeTypes.PresetSingleRegister)
            {
                // Time widens to int without change, and all 16 bits fit the register, so nothing
                // is lost.
                SetRegister(result, 0, Time);
            }

            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                if (!mockOrganicElExtinctionTime.ContainsKey(serialNo))
                {
                    mockOrganicElExtinctionTime.Add(serialNo, 30);
                }
                Time = mockOrganicElExtinctionTime[serialNo];
            }
            else
            {
                if (!mockOrganicElExtinctionTime.ContainsKey(serialNo))
                {
                    // A write before any read creates the entry, so a later read returns the
                    // written time rather than 30.
                    mockOrganicElExtinctionTime.Add(serialNo, Time);
                }
                else
                {
                    mockOrganicElExtinctionTime[serialNo] = Time;
                }
            }
        }
    }
}
