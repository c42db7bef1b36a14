/*
 * Code-behind for the PX controller setting page's templates, relaying point grid and area mode
 * events to PXControllerSettingTabPageVm. Grid selection changes are mirrored into the
 * ObservableCollection<PXPoint> held in the grid's Tag, and a single selected row also becomes the
 * view model's SelectedPointItem. Editing and key events are passed through unchanged. Choosing an
 * area mode redraws the area as an oval or a polygon.
 */
using HGEngineeringTool.Drivers.PX.Commnad;
using HGEngineeringTool.Model;
using HGEngineeringTool.ViewModel.Pages;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HGEngineeringTool.View.Pages
{
    /// <summary>
    /// PXControllerSettingTabPageVmのビュー
    /// </summary>
    public partial class PXControllerSettingTabPage : ResourceDictionary
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PXControllerSettingTabPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ポイント一覧の選択をVMの選択ポイント（挿入・削除の対象）に反映する
        /// </summary>
        private void PointGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var grid = (DataGrid)sender;
            // Both checks must pass or the event is ignored entirely. A grid whose Tag holds no
            // PXPoint collection never has its selection mirrored.
            if (grid.DataContext is PXControllerSettingTabPageVm vm && grid.Tag is ObservableCollection<PXPoint> selectedPointItems)
            {
                // Only the change reported by the event is applied, removals first, instead of
                // rebuilding from SelectedItems. Switching a single selection from A to B removes
                // A and then adds B.
                foreach (PXPoint point in e.RemovedItems)
                {
                    selectedPointItems.Remove(point);
                }
                foreach (PXPoint point in e.AddedItems)
                {
                    selectedPointItems.Add(point);
                }
                // 1点だけ選択したときはグラフ上の選択ポイントにもする
                if (grid.SelectedItems.Count == 1 && vm.SelectedPointItem != grid.SelectedItem)
                {
                    // With several rows selected the graph selection is left as it was. Selecting
                    // A and then Ctrl-clicking B gives a count of 2, so SelectedPointItem stays A.
                    // The inequality check avoids re-setting a value that is already current.
                    vm.SelectedPointItem = (PXPoint)grid.SelectedItem;
                }
            }
        }

        /// <summary>
        /// Passes the grid and the original args object to the view model, so whatever it does to
        /// the args affects the grid's own edit.
        /// </summary>
        private void PointGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            ((PXControllerSettingTabPageVm)((FrameworkElement)sender).DataContext).OnBeginningEdit(sender, e);
        }

        /// <summary>
        /// Same pass-through as the beginning of an edit, for the end of a cell edit.
        /// </summary>
        private void PointGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            ((PXControllerSettingTabPageVm)((FrameworkElement)sender).DataContext).OnCellEditEnding(sender, e);
        }

        /// <summary>
        /// Preview keys reach the view model before the grid handles them, with the same args
        /// object the grid raised.
        /// </summary>
        private void PointGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ((PXControllerSettingTabPageVm)((FrameworkElement)sender).DataContext).PreviewKeyDown(sender, e);
        }

        /// <summary>
        /// エリア設定方式を選んだら、その方式でエリアを描く
        /// </summary>
        private void AreaSettingMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only once a controller is loaded and a mode was actually added, so clearing the
            // selection does nothing. The mode is read from vm.AreaSettingMode, not from
            // e.AddedItems: Arc runs ChangeOvalCommand, and every other mode runs
            // ChangePolygonCommand.
            if (((FrameworkElement)sender).DataContext is PXControllerSettingTabPageVm vm && vm.PXController != null && e.AddedItems.Count > 0)
            {
                (vm.AreaSettingMode == AreaSettingModes.Arc ? vm.ChangeOvalCommand : vm.ChangePolygonCommand).Execute(null);
            }
        }
    }
}
