/*
 * Builds a one-shot single-register write whose only content is the value in slot 0; SetData
 * succeeds without looking at the reply.
 */
using System;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    /// <summary>
    /// Writes 1 to register 3000. The reply is not decoded.
    /// </summary>
    public class ComSave : CommandBase
    {
        public ComSave()
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 3000;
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
