/*
 * Reads or writes a luminance mode in holding register 181. SetData decodes a read reply into
 * Mode, and a write request carries the mode given to its constructor. DummyResponse simulates the
 * device with a static table keyed by serial number. In that table a serial number never written
 * reads as LuminanceModes.Mid, and each simulated write replaces the stored mode.
 */
using Solriro.Drivers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComOrganicElExtinctionluminance : CommandBase
    {
        private static Dictionary<string, LuminanceModes> mockOrganicElExtinctionluminance = new Dictionary<string, LuminanceModes>();
        public LuminanceModes Mode { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComOrganicElExtinctionluminance()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 181;
            RegisterCount = 1;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="mode"></param>
        public ComOrganicElExtinctionluminance(LuminanceModes mode)
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 181;
            RegisterCount = 1;
            Mode = mode;
        }

        public override bool SetData(byte[] data)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                // data[3] and data[4] are the register's high and low bytes, and they are reversed
                // on a little-endian host before decoding.
                var receiveData = new byte[2];
                receiveData[0] = data[3];
                receiveData[1] = data[4];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(receiveData);

                // The register is read unsigned and cast to the enum with no range check, so a
                // value with no named mode is kept as a bare number.
                Mode = (LuminanceModes)BitConverter.ToUInt16(receiveData, 0);
            }
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            if (CodeType == FunctionCodeTypes.PresetSingleRegister)
            {
                // Low 16 bits of the mode.
                SetRegister(result, 0, (int)Mode);
            }

            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                if (!mockOrganicElExtinctionluminance.ContainsKey(serialNo))
                {
                    mockOrganicElExtinctionluminance.Add(serialNo, LuminanceModes.Mid);
                }
                Mode = mockOrganicElExtinctionluminance[serialNo];
            }
            else
            {
                if (!mockOrganicElExtinctionluminance.ContainsKey(serialNo))
                {
                    // The first write for a serial number adds it to the table, and later writes
                    // overwrite it.
                    mockOrganicElExtinctionluminance.Add(serialNo, Mode);
                }
                else
                {
                    mockOrganicElExtinctionluminance[serialNo] = Mode;
                }
            }
        }
    }
}
