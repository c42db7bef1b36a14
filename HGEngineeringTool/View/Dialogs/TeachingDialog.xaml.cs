/*
 * Code-behind for a teaching page hosted in a Window. On load it sets up the window and picks the
 * first keyboard focus from the teaching mode. Size handlers keep the content grid in step with
 * the page and keep the three threshold columns in proportion. Reset, mode changes and splitter
 * drags are passed to the TeachingDialogVm in DataContext, and a mode change also runs the reset
 * path. Height changes of a stack panel are carried over to the window's minimum height.
 */
using SolveRex.Utilities.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HGEngineeringTool.View.Dialogs {
    /// <summary>
    /// TeachingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TeachingDialog : Page {
        public TeachingDialog() {
            InitializeComponent();
        }

        private void Page_Loaded( object sender, RoutedEventArgs e ) {
            var window = TreeHelper.FindVisualParent<Window>( this );
            window.Title = Title;
            window.MinWidth = 870;
            window.MinHeight = 576;

            // Mode index 0 focuses allowance; any other mode focuses canselButton.
            if ( cmbTeachingMode.SelectedIndex == 0 ) {
                Keyboard.Focus( allowance );
            } else {
                Keyboard.Focus( canselButton );
            }
        }

        /// <summary>
        /// The content area follows the page, leaving 32 units of width and 76 of height outside
        /// it.
        /// </summary>
        private void Page_SizeChanged( object sender, SizeChangedEventArgs e ) {
            gridContentArea.Width = ActualWidth - 32;
            gridContentArea.Height = ActualHeight - 76;
        }

        private void GridThresholdArea_SizeChanged( object sender, SizeChangedEventArgs e ) {
            // width1 is an equal third of the grid width left after both splitter widths. With a
            // width of 664 and two splitters 2 wide, width1 is 220.
            var width1 = ( gridThresholdArea.ActualWidth - ( gridSplitter1.Width + gridSplitter2.Width ) ) / 3;
            // Columns 0 and 4 may vary by width1/4.4, and column 2 by twice that. With width1 at
            // 220, columns 0 and 4 range from 170 to 270 and column 2 from 120 to 320.
            gridThresholdArea.ColumnDefinitions[0].MinWidth = width1 - width1 / 4.4;
            gridThresholdArea.ColumnDefinitions[0].MaxWidth = width1 + width1 / 4.4;
            gridThresholdArea.ColumnDefinitions[2].MinWidth = width1 - ( width1 / 4.4 ) * 2;
            gridThresholdArea.ColumnDefinitions[2].MaxWidth = width1 + ( width1 / 4.4 ) * 2;
            gridThresholdArea.ColumnDefinitions[4].MinWidth = width1 - width1 / 4.4;
            gridThresholdArea.ColumnDefinitions[4].MaxWidth = width1 + width1 / 4.4;
        }

        private void BtnReset_Click( object sender, RoutedEventArgs e ) {
            // Fixes the three columns at equal widths, then runs the reset command and recomputes
            // the limits. Only after that does it return the columns to equal star widths, so they
            // go on sharing space as the grid resizes.
            var width = ( gridThresholdArea.ActualWidth - ( gridSplitter1.Width + gridSplitter2.Width ) ) / 3;
            gridThresholdArea.ColumnDefinitions[0].Width = new GridLength( width );
            gridThresholdArea.ColumnDefinitions[2].Width = new GridLength( width );
            gridThresholdArea.ColumnDefinitions[4].Width = new GridLength( width );
            ( (ViewModel.Dialogs.TeachingDialogVm)DataContext ).ResetCommand.Execute( null );
            // Passing null works here because the handler reads neither sender nor e.
            GridThresholdArea_SizeChanged( null, null );
            gridThresholdArea.ColumnDefinitions[0].Width = new GridLength( 1, GridUnitType.Star );
            gridThresholdArea.ColumnDefinitions[2].Width = new GridLength( 1, GridUnitType.Star );
            gridThresholdArea.ColumnDefinitions[4].Width = new GridLength( 1, GridUnitType.Star );
        }

        private void StackPanel_SizeChanged( object sender, SizeChangedEventArgs e ) {
            // The window's minimum height follows the panel's height change. When the panel
            // shrinks, the content grid and the window lose the same amount, so a drop from 120 to
            // 80 lowers all three by 40.
            if ( e.HeightChanged ) {
                var parent = TreeHelper.FindVisualParent<Window>( this );
                var marginHeight = e.NewSize.Height - e.PreviousSize.Height;
                parent.MinHeight += marginHeight;
                if ( marginHeight < 0 ) {
                    gridContentArea.Height += marginHeight;
                    parent.Height += marginHeight;
                }
            }
        }

        /// <summary>
        /// DataContext must be a TeachingDialogVm or the cast throws. After the command runs, the
        /// raised Click sends control through BtnReset_Click.
        /// </summary>
        private void CmbTeachingMode_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
            ( (ViewModel.Dialogs.TeachingDialogVm)DataContext ).ChahgedTeachingModeCommand.Execute( null );
            btnReset.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );
        }

        /// <summary>
        /// しきい値エリアのスプリッター操作をViewModelに渡す
        /// </summary>
        private void GridSplitter_DragStarted( object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e ) {
            ( (ViewModel.Dialogs.TeachingDialogVm)DataContext ).DragStartedCommand.Execute( e );
        }

        /// <summary>
        /// Hands the drag arguments to the view model unchanged, as DragStarted does.
        /// </summary>
        private void GridSplitter_DragDelta( object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e ) {
            ( (ViewModel.Dialogs.TeachingDialogVm)DataContext ).DragDeltaCommand.Execute( e );
        }

        /// <summary>
        /// Ends the drag in the view model with the completion arguments.
        /// </summary>
        private void GridSplitter_DragCompleted( object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e ) {
            ( (ViewModel.Dialogs.TeachingDialogVm)DataContext ).DragCompletedCommand.Execute( e );
        }
    }
}
