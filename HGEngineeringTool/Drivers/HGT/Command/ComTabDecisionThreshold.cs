/*
 * Reads or writes the 32-bit TAB decision threshold across registers 2572 and 2573, with Code WD
 * writing ThresholdValue and any other code reading it. The value is split into a low word and a
 * high word, with the low word sent first. In the binary form each word is high byte first, and in
 * the hex text frame each word is low byte first. The read methods undo exactly what the write
 * methods do. DummyResponse sets 10000.
 */
using System;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// TAB 판정 문턱 값 설정 명령
    /// </summary>
    [Serializable]
    public class ComTabDecisionThreshold : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 문턱 값
        /// </summary>
        public int ThresholdValue { get; set; }

        #endregion

        /// <summary>
        /// TAB 판정 문턱 값 설정 명령 생성자
        /// </summary>
        public ComTabDecisionThreshold()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 2572;
            LastWordNo = 2573;
            StartAddres = 2572;
            RegisterCount = 2;
        }

        #region Implementation of Command

        /// <summary>
        /// Two registers need the multiple-register write for WD. Every other code reads.
        /// </summary>
        protected override FunctionCodeTypes CodeType => Code == CommandCodeTypes.WD ? FunctionCodeTypes.ForceMultipleRegisters : FunctionCodeTypes.ReadHoldingRegister;

        public override byte[] GetDataSection()
        {
            var bBuffer = new byte[DataSectionSize];

            if (Code == CommandCodeTypes.WD)
            {
                // Example: 10000 is 0x00002710, and GetBytes gives {10, 27, 00, 00} on a
                // little-endian host. The buffer becomes {27, 10, 00, 00}: low word 0x2710, then
                // high word 0, each high byte first.
                var bData = BitConverter.GetBytes(ThresholdValue);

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
                // The two words are swapped, giving {00, 00, 27, 10}. Reversing this on a
                // little-endian host gives {10, 27, 00, 00}, which ToInt32 reads as 10000.
                var Data = new byte[4];
                Data[0] = data[2];
                Data[1] = data[3];
                Data[2] = data[0];
                Data[3] = data[1];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(Data);

                ThresholdValue = BitConverter.ToInt32(Data, 0);
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] bBuffer;

            if (Code == CommandCodeTypes.WD)
            {
                bBuffer = CreateCommandBuffer(8);
                // ToString yields "B0-B1-B2-B3", and the copied indexes skip the dashes. For
                // 10000, "10-27-00-00" is sent as "10270000".
                var bData = BitConverter.ToString(BitConverter.GetBytes(ThresholdValue)).ToCharArray();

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
                // Tracing "10270000" from index 6: wData = 0x10 and wData1 = 0x27, so the low word
                // is 0x2710. Then wData2 = 0x00 and wData3 = 0x00, so the high word is 0. A
                // non-hex character throws FormatException.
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

                // The high word is shifted left 16 bits and OR-ed with the low word: (0 << 16) |
                // 0x2710 = 10000.
                ThresholdValue = (wData3 << 16) | wData1;
            }

            return true;
        }

        public override void DummyResponse()
        {
            ThresholdValue = 10000;
        }

        #endregion

    }
}
