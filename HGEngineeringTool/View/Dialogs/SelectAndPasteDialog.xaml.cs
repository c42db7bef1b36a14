/*
 * Code-behind for a page inside a Window. On load it sets the window title and minimum size, and
 * it resizes two content grids to follow the page's size.
 */
using SolveRex.Utilities.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.View.Dialogs {
    /// <summary>
    /// SelectAndPasteDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectAndPasteDialog : Page {
        public SelectAndPasteDialog() {
            InitializeComponent();
        }

        private void Page_Loaded( object sender, RoutedEventArgs e ) {
            var window = TreeHelper.FindVisualParent<Window>( this );
            window.Title = Title;
            window.MinWidth = 568;
            window.MinHeight = 552;
        }

        /// <summary>
        /// Both grids stay 32 units narrower than the page, and the paste grid leaves 366 units of
        /// height outside it. A page 568 wide and 552 high gives 536 by 186.
        /// </summary>
        private void Page_SizeChanged( object sender, SizeChangedEventArgs e ) {
            gridPasteContent.Width = ActualWidth - 32;
            gridPasteContent.Height = ActualHeight - 366;
            gridTargetContent.Width = ActualWidth - 32;
        }

    }
}
