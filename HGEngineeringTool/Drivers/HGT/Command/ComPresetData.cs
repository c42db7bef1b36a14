/*
 * Reads or writes the preset data type in register 1132, with Code WD writing PresetDataType and
 * any other code reading it. The binary path swaps the enum's two bytes so the word goes out high
 * byte first. The text path sends only the low byte's hex digits followed by "00". A text reply is
 * read back from its first two data characters only. DummyResponse sets PresetDataTypes.Normal.
 */
using System;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 프리세트 데이터 설정 명령
    /// </summary>
    [Serializable]
    public class ComPresetData : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 프리세트 데이터
        /// </summary>
        public PresetDataTypes PresetDataType { get; set; }

        #endregion

        /// <summary>
        /// 프리세트 데이터 설정 명령 생성자
        /// </summary>
        public ComPresetData()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 1132;
            LastWordNo = 1132;
            StartAddres = 1132;
            RegisterCount = 1;
        }

        #region Implementation of Command

        /// <summary>
        /// WD selects a single-register write, and anything else a holding-register read.
        /// </summary>
        protected override FunctionCodeTypes CodeType => Code == CommandCodeTypes.WD ? FunctionCodeTypes.PresetSingleRegister : FunctionCodeTypes.ReadHoldingRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];

            if (Code == CommandCodeTypes.WD)
            {
                // With a value of 2, GetBytes gives {02, 00} on a little-endian host. The swap
                // stores {00, 02}, high byte first.
                var bOutputMode = BitConverter.GetBytes((short)PresetDataType);

                bBuffer[0] = bOutputMode[1];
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
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(data);

                PresetDataType = (PresetDataTypes)BitConverter.ToInt16(data, 0);
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] bBuffer;

            if (Code == CommandCodeTypes.WD)
            {
                bBuffer = CreateCommandBuffer(4);

                // ToString yields "LL-HH", and characters 0 and 1 are the low byte. The high byte
                // is replaced by "00", so a value of 2 becomes "0200".
                var bOutputMode = BitConverter.ToString(BitConverter.GetBytes((short)PresetDataType)).ToCharArray();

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
                // Characters 6 and 7 hold the low byte in hex, so "0200" gives 2. Any high byte in
                // characters 8 and 9 is not read.
                var nIndex = 6;

                var mode = Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                mode = Convert.ToByte(mode << 4);
                nIndex++;
                mode |= Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);

                PresetDataType = (PresetDataTypes)mode;
            }

            return true;
        }

        public override void DummyResponse()
        {
            PresetDataType = PresetDataTypes.Normal;
        }

        #endregion

    }
}
