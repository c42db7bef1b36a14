using System;
using System.IO;

namespace ConetCommon.Utilities.Helpers
{
    /// <summary>
    /// アプリケーションのフォルダ. Everything lives under the folder of the executable:
    /// System (settings), System\Cache (product database and images), Documents (manual).
    /// </summary>
    public class AppPath
    {
        private static readonly Lazy<AppPath> instance = new Lazy<AppPath>(() => new AppPath());

        private AppPath()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            SystemPath = Path.Combine(baseDirectory, "System");
            PortalCachePath = Path.Combine(SystemPath, "Cache");
            PortalProductImgPath = Path.Combine(PortalCachePath, "_System", "ProductImg");
            ManualPath = Path.Combine(baseDirectory, "Documents", "Manual.pdf");
            IODDDeviceSelectItemsFilePath = Path.Combine(SystemPath, "IODDDeviceSelectItems.xml");
            Directory.CreateDirectory(SystemPath);
        }

        /// <summary>
        /// インスタンス
        /// </summary>
        public static AppPath Instance => instance.Value;

        /// <summary>
        /// システムフォルダ (設定ファイル)
        /// </summary>
        public string SystemPath { get; }

        /// <summary>
        /// キャッシュフォルダ (Default.db, 製品画像)
        /// </summary>
        public string PortalCachePath { get; }

        /// <summary>
        /// 製品画像フォルダ
        /// </summary>
        public string PortalProductImgPath { get; }

        /// <summary>
        /// マニュアルPDF
        /// </summary>
        public string ManualPath { get; }

        /// <summary>
        /// IODD選択履歴ファイル
        /// </summary>
        public string IODDDeviceSelectItemsFilePath { get; }
    }
}
