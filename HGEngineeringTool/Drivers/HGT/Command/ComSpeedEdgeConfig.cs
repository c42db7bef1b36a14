using System;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 速度エッジ設定コマンド（書き込み専用、ロギング開始時に有効にする）
    /// </summary>
    [Serializable]
    public class ComSpeedEdgeConfig : ComSettingValue
    {
        /// <summary>
        /// 速度エッジ設定コマンド生成
        /// </summary>
        /// <param name="isEnabled">有効(true)／無効(false)</param>
        public ComSpeedEdgeConfig(bool isEnabled) : base(3276)
        {
            // One register, 3276: 1 enables, 0 disables.
            Code = CommandCodeTypes.WD;
            Value = isEnabled ? 1 : 0;
        }
    }
}
