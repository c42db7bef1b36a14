/*
 * Code-behind for a page hosted in a Window. Its load handler passes the page Title on to that
 * window.
 */
using SolveRex.Utilities.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.View.Dialogs {
    /// <summary>
    /// PasswordInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PasswordInputDialog : Page {
        public PasswordInputDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// Finds the host window through TreeHelper and sets its minimum size to 432 wide by 144
        /// high.
        /// </summary>
        private void Page_Loaded( object sender, RoutedEventArgs e ) {
            var window = TreeHelper.FindVisualParent<Window>( this );
            window.Title = Title;
            window.MinWidth = 432;
            window.MinHeight = 144;
        }
    }
}
