namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 光軸調整結果が現れたときのタイプ
    /// </summary>
    public enum OpticalAxisAdjustmentStatus : byte
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerOpticalAxisAdjustmentStatusNormal")]
        Normal = 1,
        /// <summary>
        /// ボトム
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerOpticalAxisAdjustmentStatusBottom")]
        Bottom = 2,
        /// <summary>
        /// トップ
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerOpticalAxisAdjustmentStatusTop")]
        Top = 3,
        /// <summary>
        /// なし
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerOpticalAxisAdjustmentStatusNone")]
        None = 4,
        /// <summary>
        /// 多い
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerOpticalAxisAdjustmentStatusMany")]
        Many = 5,
        /// <summary>
        /// 少ない
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerOpticalAxisAdjustmentStatusFew")]
        Few = 6,
        /// <summary>
        /// 汚い
        /// </summary>
        [Utilities.Attributes.EnumDisplayName("ControllerOpticalAxisAdjustmentStatusDirty")]
        Dirty = 7
    }
}
