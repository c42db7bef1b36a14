namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 状態ビット２
    /// </summary>
    public enum Status2
    {
        /// <summary>
        /// なし
        /// </summary>
        Non,
        /// <summary>
        /// 光軸調整実行
        /// </summary>
        ExecuteOpticalAxisAdjustment,

        /// <summary>
        /// 校正実行
        /// </summary>
        ExecuteCalibration
    }
}
