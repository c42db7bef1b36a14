using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// ティーチング用の測定値読み出しコマンド（測定値と同じ形式で、レジスタ3272～3273）
    /// </summary>
    [Serializable]
    public class ComNormalValue : ComSettingValue
    {
        /// <summary>
        /// ティーチング用の測定値読み出しコマンド生成
        /// </summary>
        public ComNormalValue() : base(3272, 2)
        {
            // The simulated unit reports 5mm.
            DummyValue = 50000;
        }
    }
}
