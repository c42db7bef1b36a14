/*
 * Code-behind for a page shown inside a Window. Its only logic runs on load and sets up that host
 * window.
 */
using SolveRex.Utilities.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.View.Dialogs {
    /// <summary>
    /// PasswordInitDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PasswordInitDialog : Page {
        public PasswordInitDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the page Title to the host window found through TreeHelper, and sets the window's
        /// minimum size to 416 wide by 316 high.
        /// </summary>
        private void Page_Loaded( object sender, RoutedEventArgs e ) {
            var window = TreeHelper.FindVisualParent<Window>( this );
            window.Title = Title;
            window.MinWidth = 416;
            window.MinHeight = 316;
        }
    }
}
