using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 기준 웨이브 정보 확인 명령
    /// </summary>
    [Serializable]
    public class ComReferenceWaveInfo : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 대상 웨이브
        /// </summary>
        public WaveTypes TargetWave { get; set; }

        /// <summary>
        /// 시작 포인트
        /// </summary>
        public byte FirstPoint { get; private set; }

        /// <summary>
        /// 끝 포인트
        /// </summary>
        public byte EndPoint { get; private set; }

        #endregion

        /// <summary>
        /// 기준 웨이브 정보 확인 명령 생성자
        /// </summary>
        public ComReferenceWaveInfo()
        {
            // Uses the extension header, unlike the other commands here.
            Header = HeaderTypes.Extension;
            CommandDataCode = DataCodeTypes.Data;
            // Two registers, 2890 to 2891, are read; only the first two response bytes are used.
            FirstWordNo = 2890;
            LastWordNo = 2891;
            StartAddres = 2890;
            RegisterCount = 2;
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
                var Data = new byte[4];
                Data[0] = data[2];
                Data[1] = data[3];
                Data[2] = data[0];
                Data[3] = data[1];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(Data);

                var usData = BitConverter.ToInt16(Data, 0);

                // The high byte of the word is the first point and the low byte the end point.
                FirstPoint = Convert.ToByte((usData & 0xFF00) >> 8);
                EndPoint = Convert.ToByte(usData & 0x00FF);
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

            var nIndex = 8;

            // A word is sent low byte first, so the second hex pair (the high byte) is the first
            // point and the first pair the end point; the second register's characters are not
            // parsed.
            var firstPoint = Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            firstPoint = Convert.ToByte(firstPoint << 4);
            nIndex++;
            firstPoint |= Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            FirstPoint = firstPoint;
            nIndex = 6;

            var endPoint = Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            endPoint = Convert.ToByte(endPoint << 4);
            nIndex++;
            endPoint |= Convert.ToByte(Encoding.ASCII.GetString(data, nIndex, 1), 16);
            EndPoint = endPoint;

            return true;
        }

        public override void DummyResponse()
        {
            FirstPoint = 0;
            EndPoint = 0xFF;
        }

        #endregion

    }
}
