/*
 * Reads register 2730 and takes the optical axis adjustment status from the top three bits of its
 * word. A binary reply passes through SetDataSection and a text reply through SetData, and both
 * set AxisAdjustmentStatus. The request itself carries no data. GetData builds a frame with an
 * empty data part, and GetDataSection defers to the base class.
 */
using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 광축 조정 상태 확인 명령
    /// </summary>
    [Serializable]
    public class ComOpticalAxisAdjustmentState : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 광축 조정 상태
        /// </summary>
        public OpticalAxisAdjustmentStatus AxisAdjustmentStatus { get; private set; }

        #endregion

        /// <summary>
        /// 광축 조정 상태 확인 명령 생성자
        /// </summary>
        public ComOpticalAxisAdjustmentState()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 2730;
            LastWordNo = 2730;
            StartAddres = 2730;
            RegisterCount = 1;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.ReadHoldingRegister;

        public override byte[] GetDataSection()
        {
            return base.GetDataSection();
        }

        public override bool SetDataSection(byte[] data)
        {
            if (Code == CommandCodeTypes.RD)
            {
                // The word arrives high byte first. On a little-endian host, reversing the
                // caller's array in place moves the high byte to index 1. Its top three bits,
                // shifted down by 5, are word bits 13 to 15.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(data);

                AxisAdjustmentStatus = (OpticalAxisAdjustmentStatus) (data[1] >> 5);
            }

            return true;
        }

        public override byte[] GetData()
        {
            var bBuffer = CreateCommandBuffer(0);

            WriteFotter(ref bBuffer);

            return bBuffer;
        }

        public override bool SetData(byte[] data)
        {
            if (!base.SetData(data))
                return false;

            // Characters 6-7 are the low byte and 8-9 the high byte, in hex. Example: "00A0" gives
            // low 0x00 and high 0xA0, so the word is 0xA000, and (0xA000 >> 13) & 7 = 5. A non-hex
            // character makes Convert throw FormatException.
            var rData = 0;
            var nIndex = 6;

            rData = Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            rData = rData << 4;
            nIndex++;
            rData |= Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            nIndex++;

            int rData1 = 0;
            rData1 = Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            rData1 = rData1 << 4;
            nIndex++;
            rData1 |= Convert.ToInt32(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            nIndex++;

            rData1 = rData1 << 8;
            rData1 |= rData;

            AxisAdjustmentStatus = (OpticalAxisAdjustmentStatus)((rData1 >> 13) & 0b111);

            return true;
        }

        #endregion

    }
}
