/*
 * Reads the reference wave registration status from register 2734 and stores it in
 * ReferenceWaveRegistState. The request has no data part. A binary reply is read as a whole 16-bit
 * word, while a text reply is read from its low byte only. DummyResponse reports
 * ReferenceWaveRegistStatus.Done without asking the device.
 */
using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 기준 웨이브 등록 상태 확인 명령
    /// </summary>
    [Serializable]
    public class ComReferenceWaveRegistState : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 기준 웨이브 등록 상태
        /// </summary>
        public ReferenceWaveRegistStatus ReferenceWaveRegistState { get; private set; }

        #endregion

        /// <summary>
        /// 기준 웨이브 등록 상태 확인 명령 생성자
        /// </summary>
        public ComReferenceWaveRegistState()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 2734;
            LastWordNo = 2734;
            StartAddres = 2734;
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
                // The reply word arrives high byte first. On a little-endian host, reversing the
                // caller's array in place lets ToInt16 read it correctly, so {0x00, 0x02} gives 2.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(data);

                ReferenceWaveRegistState = (ReferenceWaveRegistStatus)BitConverter.ToInt16(data, 0);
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

            // Only characters 6 and 7, the low byte, are parsed, so a status must fit in one byte.
            // "0200" gives 2, and a non-hex character throws FormatException.
            var nIndex = 6;

            var mode = Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            mode = Convert.ToByte(mode << 4);
            nIndex++;
            mode |= Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);

            ReferenceWaveRegistState = (ReferenceWaveRegistStatus)mode;

            return true;
        }

        public override void DummyResponse()
        {
            ReferenceWaveRegistState = ReferenceWaveRegistStatus.Done;
        }

        #endregion

    }
}
