/*
 * Builds the command that writes a zero word to register 2728 to start optical axis adjustment.
 * Like the matching end command, it has two forms. The binary form is a two-byte word from
 * GetDataSection, given only for Code WD. The text form is a frame from GetData with "0000" as
 * data. SetDataSection and SetData pass replies straight to the base class.
 */
using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 광축 조정 시작 명령
    /// </summary>
    [Serializable]
    public class ComOpticalAxisAdjustmentStart : CommandBase
    {
        /// <summary>
        /// 광축 조정 시작 명령 생성자
        /// </summary>
        public ComOpticalAxisAdjustmentStart()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 2728;
            LastWordNo = 2728;
            StartAddres = 2728;
            RegisterCount = 1;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.PresetSingleRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];

            // Only WD produces a buffer. For any other code null is returned, and the caller must
            // not send it.
            if (Code == CommandCodeTypes.WD)
            {
                bBuffer[0] = 0x00;
                bBuffer[1] = 0x00;
            }
            else
                return null;
            
            return bBuffer;
        }

        public override bool SetDataSection(byte[] data)
        {
            return base.SetDataSection(data);
        }

        public override byte[] GetData()
        {
            var bBuffer = CreateCommandBuffer(4);

            // Writing '0' four times sends a zero word as hex text, matching the two zero bytes of
            // the binary form.
            bBuffer[17] = 0x30;
            bBuffer[18] = 0x30;
            bBuffer[19] = 0x30;
            bBuffer[20] = 0x30;

            WriteFotter(ref bBuffer);

            return bBuffer;
        }

        public override bool SetData(byte[] data)
        {
            if (!base.SetData(data))
                return false;

            return true;
        }

        #endregion

    }
}
