/*
 * Reads or writes the on/off preset flag in register 1128. With Code WD the flag is sent as 0 or 1
 * in the low byte of a word. With any other code the register is read back, and a nonzero low byte
 * means on. The binary path uses GetDataSection and SetDataSection, and the text path uses GetData
 * and SetData. DummyResponse fills PresetState without a reply.
 */
using System;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 프리세트 설정 명령
    /// </summary>
    [Serializable]
    public class ComPreset : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 프리세트 활성화 여부 (On=True, Off=False)
        /// </summary>
        public bool PresetState { get; set; }

        #endregion

        /// <summary>
        /// 프리세트 설정 명령 생성자
        /// </summary>
        public ComPreset()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 1128;
            LastWordNo = 1128;
            StartAddres = 1128;
            RegisterCount = 1;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => Code == CommandCodeTypes.WD ? FunctionCodeTypes.PresetSingleRegister : FunctionCodeTypes.ReadHoldingRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];

            if (Code == CommandCodeTypes.WD)
            {
                // GetBytes of a bool is one byte, 0 or 1. It goes into bBuffer[1], the low byte of
                // the word sent high byte first, while bBuffer[0] stays 0.
                var bOutputMode = BitConverter.GetBytes(PresetState);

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
                // The reversal is done in place on the caller's array. A reply {0x00, 0x01}
                // becomes {0x01, 0x00}, and ToBoolean then reads the former low byte at index 0 as
                // true.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(data);

                PresetState = BitConverter.ToBoolean(data, 0);
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] bBuffer;

            if (Code == CommandCodeTypes.WD)
            {
                bBuffer = CreateCommandBuffer(4);

                // ToString of a one-byte array is two hex digits, "01" or "00", so true is sent as
                // the data text "0100".
                var bOutputMode = BitConverter.ToString(BitConverter.GetBytes(PresetState)).ToCharArray();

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

                // Any nonzero low byte reads as true, not only 1.
                PresetState = Convert.ToBoolean(mode);
            }

            return true;
        }

        public override void DummyResponse()
        {
            // The flag comes from the first element of UniqueRandomArray(0, 1, 1), and a nonzero
            // element gives true.
            var data = UniqueRandomArray(0, 1, 1).ToArray();
            PresetState = Convert.ToBoolean(data[0]);
        }

        #endregion

    }
}
