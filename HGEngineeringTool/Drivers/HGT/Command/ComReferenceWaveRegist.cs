/*
 * Builds the command that writes a zero word to register 2732 to register the reference wave.
 * GetDataSection gives two zero bytes for Code WD and null for any other code. GetData gives a
 * frame whose data is "0000". The reply is checked only by the base class, and nothing is stored.
 */
using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 기준 웨이브 등록 명령
    /// </summary>
    [Serializable]
    public class ComReferenceWaveRegist : CommandBase
    {
        /// <summary>
        /// 기준 웨이브 등록 명령 생성자
        /// </summary>
        public ComReferenceWaveRegist()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 2732;
            LastWordNo = 2732;
            StartAddres = 2732;
            RegisterCount = 1;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.PresetSingleRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];

            // Only WD produces a data section. Other codes return null, which callers need to
            // handle.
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

            // Four ASCII '0' characters (0x30) encode the zero word as text, in the room
            // CreateCommandBuffer(4) provides.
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
