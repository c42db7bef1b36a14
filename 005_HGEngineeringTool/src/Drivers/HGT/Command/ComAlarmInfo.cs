using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 測定値のアラーム情報読み出しコマンド（0が有効な測定値）
    /// </summary>
    [Serializable]
    public class ComAlarmInfo : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// アラーム情報
        /// </summary>
        public byte AlarmInfo { get; private set; }

        #endregion

        /// <summary>
        /// アラーム情報読み出しコマンド生成
        /// </summary>
        public ComAlarmInfo()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            // One read-only register, 3274; its low byte is the alarm information.
            FirstWordNo = 3274;
            LastWordNo = 3274;
            StartAddres = 3274;
            RegisterCount = 1;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.ReadHoldingRegister;

        public override bool SetDataSection(byte[] data)
        {
            AlarmInfo = data[1];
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

            // The first pair is the low byte.
            AlarmInfo = Convert.ToByte(Encoding.ASCII.GetString(data, ResponseDataIndex, 2), 16);
            return true;
        }

        public override void DummyResponse()
        {
            AlarmInfo = 0;
        }

        #endregion
    }
}
