namespace HGEngineeringTool.ViewModel
{
    /// <summary>
    /// ユニットを追加してるときのタイプ
    /// </summary>
    public enum AddUnitTypes
    {
        /// <summary>
        /// OnLine
        /// </summary>
        Online,
        /// <summary>
        /// OffLine
        /// </summary>
        Offline,
        /// <summary>
        /// OnLineとオフライン両方のタイプ
        /// </summary>
        OnlineOffline
    }
}
