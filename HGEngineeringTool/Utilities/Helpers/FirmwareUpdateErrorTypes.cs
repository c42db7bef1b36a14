using System.Runtime.CompilerServices;

namespace HGEngineeringTool.Utilities.Helpers
{
    /// <summary>
    /// ファームウェアアップデート失敗のタイプ
    /// </summary>
    public enum FirmwareUpdateErrorTypes
    {
        /// <summary>
        /// なし
        /// </summary>
        Non,
        /// <summary>
        /// ファイルが見つかりません
        /// </summary>
        FileNotFound,
        /// <summary>
        /// 受理できませんでした
        /// </summary>
        NotAccepted,
        /// <summary>
        /// コネクトしていません
        /// </summary>
        NotConnect,
        /// <summary>
        /// モード変更失敗
        /// </summary>
        ModeChangeFailed,
        /// <summary>
        /// サイズ設定失敗
        /// </summary>
        SetSizeCRCFailed,
        /// <summary>
        /// ファームウェア書き込み失敗
        /// </summary>
        WriteFailed = 6,
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = 65535
    }
}
