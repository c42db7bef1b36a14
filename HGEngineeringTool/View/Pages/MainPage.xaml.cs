/*
 * A page whose code-behind only stops its inner frame from going back, forward or refreshing, so
 * the frame changes page solely through new navigations.
 */
using System.Windows.Controls;
using System.Windows.Navigation;

namespace HGEngineeringTool.View.Pages
{
    /// <summary>
    /// MainPageVmと関連付けられるメインページ
    /// </summary>
    public partial class MainPage : Page
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// フレームごとのナビゲーションを防止
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Frame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // NavigationMode.New is the only mode let through.
            if (e.NavigationMode == NavigationMode.Back || e.NavigationMode == NavigationMode.Forward || e.NavigationMode == NavigationMode.Refresh)
                e.Cancel = true;
        }
    }
}
