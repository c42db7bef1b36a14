/*
 * Keeps the left column of the settings table at half the width of propStack. It writes that width
 * to the page view model whenever the grid resizes or a new data context arrives.
 */
using System.Windows;
using System.Windows.Controls;
using HGEngineeringTool.ViewModel.Pages;

namespace HGEngineeringTool.View.Pages
{
    /// <summary>
    /// HLGControllerSettingTabPage
    /// </summary>
    public partial class HLGControllerSettingTabPage : Page
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HLGControllerSettingTabPage()
        {
            InitializeComponent();
        }

        #region --- Handler ---

        /// <summary>
        /// グリッドが更新された際のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustPropGridSize();
        }

        /// <summary>
        /// データコンテキストが更新された際のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Recomputing on a data context change gives a newly assigned view model the current
            // width at once.
            AdjustPropGridSize();
        }

        #endregion

        #region --- Private Function ---

        /// <summary>
        /// 設定用テーブルの表示の調節
        /// </summary>
        private void AdjustPropGridSize()
        {
            HLGControllerSettingTabPageVm pageVm;
            // Nothing happens when the data context is not an HLGControllerSettingTabPageVm.
            if ((pageVm = DataContext as HLGControllerSettingTabPageVm) != null)
            {
                var width = propStack.ActualWidth - 2;
                // For example, a propStack 402 pixels wide gives 400, so the left column is set to
                // 200 pixels.
                pageVm.GridColWidthLeft = new GridLength(width * 0.50, GridUnitType.Pixel);
            }
        }

        #endregion
    }
}
