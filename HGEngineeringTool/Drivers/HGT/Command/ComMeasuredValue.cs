using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 測定値読み出しコマンド（1が0.0001mm、符号付き）
    /// </summary>
    [Serializable]
    public class ComMeasuredValue : ComSettingValue
    {
        /// <summary>
        /// 測定値読み出しコマンド生成
        /// </summary>
        public ComMeasuredValue() : base(3270, 2)
        {
            // A 32-bit value spans registers 3270 (low word) and 3271 (high word); the simulated
            // unit reports 5mm.
            DummyValue = 50000;
        }
    }
}
