/*
 * Code-behind for the controller setting page's templates. It passes the start and the end of a
 * slider drag to one command each on the slider's ControllerSettingTabPageVm.
 */
using HGEngineeringTool.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace HGEngineeringTool.View.Pages
{
    /// <summary>
    /// ControllerSettingTabPageVmのビュー
    /// </summary>
    public partial class ControllerSettingTabPage : ResourceDictionary
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ControllerSettingTabPage()
        {
            // InitializeComponent loads the XAML dictionary whose sliders use the two private
            // handlers below. Both handlers cast hard, so each slider's DataContext must be a
            // ControllerSettingTabPageVm or an InvalidCastException is thrown.
            InitializeComponent();
        }

        /// <summary>
        /// 判定レベル・判定フィルタのスライダー操作開始をVMに渡す
        /// </summary>
        private void Slider_DragStarted(object sender, DragStartedEventArgs e)
        {
            ((ControllerSettingTabPageVm)((FrameworkElement)sender).DataContext).SliderDragStartedCommand.Execute(null);
        }

        /// <summary>
        /// スライダー操作終了（確定）をVMに渡す
        /// </summary>
        private void Slider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ((ControllerSettingTabPageVm)((FrameworkElement)sender).DataContext).SliderDragCompletedCommand.Execute(null);
        }
    }
}
