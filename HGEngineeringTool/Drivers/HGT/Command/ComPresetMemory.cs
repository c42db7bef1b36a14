/*
 * Reads or writes the save/clear flag for the preset data table in register 1134. With Code WD,
 * true (save) or false (clear) is written as 1 or 0 in the low byte of a word. Any other code
 * reads the register, and a nonzero low byte is taken as save. Binary words pass through
 * GetDataSection and SetDataSection, and hex text frames through GetData and SetData.
 * DummyResponse resets the flag to false.
 */
using System;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 프리세트 데이터 테이블 저장
    /// </summary>
    [Serializable]
    public class ComPresetMemory : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 프리세트 데이터 테이블 저장 여부 (Save=True, Clear=False)
        /// </summary>
        public bool PresetMemory { get; set; }

        #endregion

        /// <summary>
        /// 프리세트 데이터 테이블 저장 명령 생성자
        /// </summary>
        public ComPresetMemory()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 1134;
            LastWordNo = 1134;
            StartAddres = 1134;
            RegisterCount = 1;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => Code == CommandCodeTypes.WD ? FunctionCodeTypes.PresetSingleRegister : FunctionCodeTypes.ReadHoldingRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];

            if (Code == CommandCodeTypes.WD)
            {
                // The single byte from GetBytes(bool) lands in bBuffer[1], the low half of a word
                // sent high byte first, while bBuffer[0] remains 0.
                var bOutputMode = BitConverter.GetBytes(PresetMemory);

                bBuffer[1] = bOutputMode[0];
            }
            else
                return null;

            return bBuffer;
        }

        public override bool SetDataSection(byte[] data)
        {
            if (Code == CommandCodeTypes.RD)
            {
                // Reversing the caller's array in place turns a reply {0x00, 0x01} into {0x01,
                // 0x00}, so index 0 holds the low byte that ToBoolean reads.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(data);

                PresetMemory = BitConverter.ToBoolean(data, 0);
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] bBuffer;

            if (Code == CommandCodeTypes.WD)
            {
                bBuffer = CreateCommandBuffer(4);

                // One byte converts to "01" or "00". Save is sent as "0100" and clear as "0000".
                var bOutputMode = BitConverter.ToString(BitConverter.GetBytes(PresetMemory)).ToCharArray();

                bBuffer[17] = (byte)bOutputMode[0];
                bBuffer[18] = (byte)bOutputMode[1];
                bBuffer[19] = 0x30;
                bBuffer[20] = 0x30;
            }
            else
                bBuffer = CreateCommandBuffer(0);

            WriteFotter(ref bBuffer);

            return bBuffer;
        }

        public override bool SetData(byte[] data)
        {
            if (!base.SetData(data))
                return false;

            if (Code == CommandCodeTypes.RD)
            {
                var nIndex = 6;

                var mode = Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                mode = Convert.ToByte(mode << 4);
                nIndex++;
                mode |= Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);

                // Convert.ToBoolean treats any nonzero byte as true, so a reply of "0200" also
                // reads as save.
                PresetMemory = Convert.ToBoolean(mode);
            }

            return true;
        }

        public override void DummyResponse()
        {
            PresetMemory = false;
        }

        #endregion

    }
}
