namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// ファームウェアアップデートモード
    /// </summary>
    public enum FirmwareUpdateModeTypes
    {
        /// <summary>
        /// ロード
        /// </summary>
        Load = 1,
        /// <summary>
        /// セーブ
        /// </summary>
        Save = 2
    }
}
