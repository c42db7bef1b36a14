/*
 * Sends a single-register write of 1 to register 5000 and treats any reply as success.
 */
using System;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComRestart : CommandBase
    {
        public ComRestart()
        {
            // RegisterCount is left at 0, which a single-register write does not use.
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 5000;
        }



        public override bool SetData(byte[] data)
        {
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            SetRegister(result, 0, 1);

            return result;
        }
    }
}
