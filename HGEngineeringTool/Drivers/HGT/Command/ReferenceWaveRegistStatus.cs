namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 反射型参照波Dataの登録状態の情報
    /// </summary>
    public enum ReferenceWaveRegistStatus : byte
    {
        /// <summary>
        /// 登録完了
        /// </summary>
        Done,
        /// <summary>
        /// 登録失敗
        /// </summary>
        Failure,
        /// <summary>
        /// 登録中
        /// </summary>
        Registering,
        /// <summary>
        /// 未登録
        /// </summary>
        Unregistered,
    }
}
