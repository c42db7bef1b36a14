/*
 * Reads or writes the output mode in register 1052, with Code choosing the direction: WD writes
 * OutputMode, and any other code reads it. GetDataSection and SetDataSection carry the value as a
 * binary word, high byte first. GetData and SetData carry it as hex text in a frame, low byte
 * first. DummyResponse sets OutputModes.NO without any device reply.
 */
using System;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 출력 상태 설정 명령
    /// </summary>
    [Serializable]
    public class ComOutputMode : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 출력 상태
        /// </summary>
        public OutputModes OutputMode { get; set; }

        #endregion

        /// <summary>
        /// 출력 상태 설정 명령 생성자
        /// </summary>
        public ComOutputMode()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 1052;
            LastWordNo = 1052;
            StartAddres = 1052;
            RegisterCount = 1;
        }

        #region Implementation of Command

        /// <summary>
        /// WD maps to a single-register write, and every other code is treated as a read.
        /// </summary>
        protected override FunctionCodeTypes CodeType => Code == CommandCodeTypes.WD ? FunctionCodeTypes.PresetSingleRegister : FunctionCodeTypes.ReadHoldingRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];

            if (Code == CommandCodeTypes.WD)
            {
                var bOutputMode = BitConverter.GetBytes((short)OutputMode);

                // The bytes are swapped so the word goes out high byte first. With mode 3,
                // GetBytes gives {03, 00} on a little-endian host, and the buffer becomes {00,
                // 03}.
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

                OutputMode = (OutputModes) BitConverter.ToInt16(data, 0);
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] bBuffer;

            if (Code == CommandCodeTypes.WD)
            {
                bBuffer = CreateCommandBuffer(4);

                // BitConverter.ToString gives "LL-HH", and only the low byte's two digits are
                // copied, followed by "00". Example: mode 3 gives "03-00", so the data text is
                // "0300".
                var bOutputMode = BitConverter.ToString(BitConverter.GetBytes((short)OutputMode)).ToCharArray();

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
                // Only characters 6 and 7, the low byte, are parsed, so "0300" gives mode 3. The
                // high-byte characters are ignored.
                var nIndex = 6;

                var mode = Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                mode = Convert.ToByte(mode << 4);
                nIndex++;
                mode |= Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);

                OutputMode = (OutputModes)mode;
            }

            return true;
        }

        public override void DummyResponse()
        {
            OutputMode = OutputModes.NO;
        }

        #endregion

    }
}
