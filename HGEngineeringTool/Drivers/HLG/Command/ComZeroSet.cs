/*
 * Sends a zero-set command to register 4000 as a single-register write of 1 or 0, and accepts any
 * reply. There is only a write constructor. In simulation the flag is handed to ComObject.Instance
 * for the given serial number.
 */
using Solriro.Drivers;
using System.Collections.Generic;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComZeroSet : CommandBase
    {
        private static Dictionary<string, bool> mockZeroSet = new Dictionary<string, bool>();
        public bool IsZeroSetOn { get; private set; }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="isZeroSetOn"></param>
        public ComZeroSet(bool isZeroSetOn)
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 4000;
            RegisterCount = 1;
            IsZeroSetOn = isZeroSetOn;
        }

        public override bool SetData(byte[] data)
        {
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            // This check always passes, because the only constructor chooses this function code.
            if (CodeType == FunctionCodeTypes.PresetSingleRegister)
            {
                // Sends 1 or 0.
                SetRegister(result, 0, IsZeroSetOn ? 1 : 0);
            }

            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            ComObject.Instance.SetHLG2ZeroSet(serialNo, IsZeroSetOn);
        }
    }
}
