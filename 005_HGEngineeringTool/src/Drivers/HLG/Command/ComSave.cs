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
            // Only the first two of the four int bytes are used, in host order.
            var value = BitConverter.GetBytes(1);

            result[2] = value[0];
            result[3] = value[1];

            return result;
        }
    }
}
