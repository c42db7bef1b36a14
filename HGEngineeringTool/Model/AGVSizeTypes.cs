namespace HGEngineeringTool.Model
{
    /// <summary>
    /// AGVサイズのタイプ
    /// </summary>
    public enum AgvSizeTypes
    {
        /// <summary>
        /// 1辺の長さ
        /// </summary>
        SideLength,
        /// <summary>
        ///  前辺の長さ
        /// </summary>
        FrontLength,
        /// <summary>
        /// フロント側面までの長さ
        /// </summary>
        FrontToLidarLength,
        /// <summary>
        /// 側面側板ま前の長さ
        /// </summary>
        SideToLidarLength
    }

}
