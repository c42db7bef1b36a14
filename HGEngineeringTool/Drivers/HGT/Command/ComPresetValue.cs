/*
 * Reads or writes the 32-bit preset value held across registers 1130 and 1131, with Code WD
 * writing PresetValue and any other code reading it. Both forms send the low word before the high
 * word. In the binary form each word is high byte first, and in the hex text frame each word is
 * low byte first. The split and the reassembly mirror each other, so a value written by
 * GetDataSection or GetData is recovered by SetDataSection or SetData. DummyResponse sets 0.
 */
using System;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 프리세트 값 설정 명령
    /// </summary>
    [Serializable]
    public class ComPresetValue : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 프리세트 값
        /// </summary>
        public int PresetValue { get; set; }

        #endregion

        /// <summary>
        /// 프리세트 값 설정 명령 생성자
        /// </summary>
        public ComPresetValue()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 1130;
            LastWordNo = 1131;
            StartAddres = 1130;
            RegisterCount = 2;
        }

        #region Implementation of Command

        /// <summary>
        /// Because two registers are written, WD uses the multiple-register write instead of the
        /// single-register one.
        /// </summary>
        protected override FunctionCodeTypes CodeType => Code == CommandCodeTypes.WD ? FunctionCodeTypes.ForceMultipleRegisters : FunctionCodeTypes.ReadHoldingRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];

            if (Code == CommandCodeTypes.WD)
            {
                // Example: 70000 is 0x00011170, and GetBytes gives {70, 11, 01, 00} on a
                // little-endian host. The buffer becomes {11, 70, 00, 01}: low word 0x1170, then
                // high word 0x0001, each high byte first.
                var bData = BitConverter.GetBytes(PresetValue);

                bBuffer[0] = bData[1];
                bBuffer[1] = bData[0];
                bBuffer[2] = bData[3];
                bBuffer[3] = bData[2];
            }
            else
                return null;

            return bBuffer;
        }

        public override bool SetDataSection(byte[] data)
        {
            if (Code == CommandCodeTypes.RD)
            {
                // The low and high words are swapped back, giving {00, 01, 11, 70}. Reversing this
                // on a little-endian host gives {70, 11, 01, 00}, and ToInt32 reads that as 70000.
                var Data = new byte[4];
                Data[0] = data[2];
                Data[1] = data[3];
                Data[2] = data[0];
                Data[3] = data[1];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(Data);
                
                PresetValue = BitConverter.ToInt32(Data, 0);
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] bBuffer;

            if (Code == CommandCodeTypes.WD)
            {
                bBuffer = CreateCommandBuffer(8);
                // ToString gives "B0-B1-B2-B3", and indexes 0, 1, 3, 4, 6, 7, 9, 10 are the digits
                // without dashes. For 70000, "70-11-01-00" is sent as "70110100".
                var bData = BitConverter.ToString(BitConverter.GetBytes(PresetValue)).ToCharArray();

                bBuffer[17] = (byte)bData[0];
                bBuffer[18] = (byte)bData[1];
                bBuffer[19] = (byte)bData[3];
                bBuffer[20] = (byte)bData[4];
                bBuffer[21] = (byte)bData[6];
                bBuffer[22] = (byte)bData[7];
                bBuffer[23] = (byte)bData[9];
                bBuffer[24] = (byte)bData[10];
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
                // Parsing "70110100" from index 6: wData = 0x70 and wData1 = 0x11, so the low word
                // is 0x1170. Then wData2 = 0x01 and wData3 = 0x00, so the high word is 0x0001.
                // Each pair is one byte, low byte first within a word.
                var nIndex = 6;
                
                int wData = 0;

                wData = Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                wData = wData << 4;
                nIndex++;
                wData |= Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                nIndex++;

                int wData1 = 0;
                wData1 = Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                wData1 = wData1 << 4;
                nIndex++;
                wData1 |= Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                nIndex++;

                wData1 = wData1 << 8;
                wData1 |= wData;

                int wData2 = 0;

                wData2 = Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                wData2 = wData2 << 4;
                nIndex++;
                wData2 |= Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                nIndex++;

                int wData3 = 0;
                wData3 = Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                wData3 = wData3 << 4;
                nIndex++;
                wData3 |= Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
                nIndex++;

                wData3 = wData3 << 8;
                wData3 |= wData2;

                // The high word is shifted up 16 bits and joined with the low word: (0x0001 << 16)
                // | 0x1170 = 70000.
                PresetValue = (wData3 << 16) | wData1;
            }

            return true;
        }

        public override void DummyResponse()
        {
            PresetValue = 0;
        }

        #endregion

    }
}
