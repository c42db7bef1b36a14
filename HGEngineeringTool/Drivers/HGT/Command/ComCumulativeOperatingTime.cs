using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 累計稼働時間読み出しコマンド（2レジスタ）
    /// </summary>
    [Serializable]
    public class ComCumulativeOperatingTime : ComSettingValue
    {
        /// <summary>
        /// 累計稼働時間読み出しコマンドを作成する
        /// </summary>
        /// <param name="isHead">ヘッドの稼働時間ならtrue、コントローラの稼働時間ならfalse</param>
        public ComCumulativeOperatingTime(bool isHead) : base(isHead ? 3406 : 3404, 2)
        {
            // Registers 3404-3405 hold the controller's time and 3406-3407 the head's.
            DummyValue = isHead ? 80 : 120;
        }

        /// <summary>
        /// 累計稼働時間
        /// </summary>
        public int OperatingTime => Value;
    }
}
