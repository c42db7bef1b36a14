/*
 * Builds a single-register write that puts the value in slot 0 of the base request buffer, and
 * accepts any reply as success.
 */
using System;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    /// <summary>
    /// Writes 1 to register 6000. The reply is not decoded.
    /// </summary>
    public class ComResetSetting : CommandBase
    {
        public ComResetSetting()
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 6000;
        }



        public override bool SetData(byte[] data)
        {
            // Never reads data, so a null or empty reply still passes.
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();
            // Index 0 is the first register of the request.
            SetRegister(result, 0, 1);

            return result;
        }
    }
}
