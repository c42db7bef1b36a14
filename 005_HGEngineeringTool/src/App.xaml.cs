using System.Windows;

namespace HGEngineeringTool
{
    /// <summary>
    /// アプリケーションの開始と終了
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 終了後に再起動するかどうか（表示言語の変更時に設定される）
        /// </summary>
        public static bool RestartAfterExit { get; set; }
    }
}
