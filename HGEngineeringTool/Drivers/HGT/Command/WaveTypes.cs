namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 波形のタイプ
    /// </summary>
    public enum WaveTypes : byte
    {
        /// <summary>
        /// 反射型参照波
        /// </summary>
        ReferenceWave = 0x00,
        /// <summary>
        /// 光軸調整波
        /// </summary>
        OpticalAxisAdjustmentWave = 0x10,
        /// <summary>
        /// 通常検出波
        /// </summary>
        NormalWave = 0x11,
        /// <summary>
        /// ピンチェック波
        /// </summary>
        PinWave = 0x12,
        /// <summary>
        /// 加工判定波
        /// </summary>
        ProcessInspectionWave = 0x13,
        /// <summary>
        /// NG波１
        /// </summary>
        Ng1Wave = 0x20,
        /// <summary>
        /// NG波２
        /// </summary>
        Ng2Wave = 0x21
    }
}
