using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// ティーチング用の測定値読み出しコマンド（測定値と同じ形式で、レジスタ3272～3273）
    /// </summary>
    [Serializable]
    public class ComNormalValue : ComMeasuredValue
    {
        /// <summary>
        /// ティーチング用の測定値読み出しコマンド生成
        /// </summary>
        public ComNormalValue()
        {
            FirstWordNo = 3272;
            LastWordNo = 3273;
            StartAddres = 3272;
        }
    }
}
