using System;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 測定値読み出しコマンド
    /// </summary>
    [Serializable]
    public class ComMeasuredValue : CommandBase
    {
        #region Implementation of Command Property

        /// <summary>
        /// 測定値（1が0.0001mm）
        /// </summary>
        public int MeasuredValue { get; private set; }

        #endregion

        /// <summary>
        /// 測定値読み出しコマンド生成
        /// </summary>
        public ComMeasuredValue()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            // A 32-bit value spans registers 3270 (low word) and 3271 (high word).
            FirstWordNo = 3270;
            LastWordNo = 3271;
            StartAddres = 3270;
            RegisterCount = 2;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.ReadHoldingRegister;

        public override bool SetDataSection(byte[] data)
        {
            // Low word first, each word high byte first.
            MeasuredValue = (data[2] << 24) | (data[3] << 16) | (data[0] << 8) | data[1];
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

            // The pairs come lowest byte first: "78563412" is 0x12345678.
            var bytes = Enumerable.Range(0, 4).Select(i => Convert.ToByte(Encoding.ASCII.GetString(data, ResponseDataIndex + i * 2, 2), 16)).ToArray();
            MeasuredValue = BitConverter.ToInt32(bytes, 0);
            return true;
        }

        /// <summary>
        /// 模擬ユニットの測定値：5mm
        /// </summary>
        public override void DummyResponse()
        {
            MeasuredValue = 50000;
        }

        #endregion
    }
}
