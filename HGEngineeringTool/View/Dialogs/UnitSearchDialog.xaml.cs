/*
 * Code-behind for a search page hosted in a Window. On load it sets up the window, and a button
 * opens an address popup.
 */
using SolveRex.Utilities.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.View.Dialogs {
    /// <summary>
    /// UnitSearchDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class UnitSearchDialog : Page {
        public UnitSearchDialog() {
            InitializeComponent();
        }

        private void Page_Loaded( object sender, RoutedEventArgs e ) {
            var window = TreeHelper.FindVisualParent<Window>( this );
            window.Title = Title;
            window.MinWidth = 600;
            window.MinHeight = 400;
            // With resizing turned off the user cannot drag the window's size, so the 600 by 400
            // minimum only limits sizes set from code.
            window.ResizeMode = ResizeMode.NoResize;
        }

        private void BtnAddress_Click( object sender, RoutedEventArgs e ) {
            // Only opens addressPopup; nothing here closes it.
            addressPopup.IsOpen = true;
        }
    }
}
