/*
 * The main application window. Its code-behind forwards rendering and closing to MainWindowVm. On
 * load, when the window is larger than the primary screen's work area, it moves the window to the
 * work area's top-left corner. The overlay is shown from construction, and the taskbar side found
 * by GetTaskBarLocation decides which offset is applied.
 */
using SolveRex.UserControls;
using HGEngineeringTool.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace HGEngineeringTool.View
{
    public partial class MainWindow : Window
    {
        enum TaskBarLocation
        {
            TOP, BOTTOM, LEFT, RIGHT
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // The overlay is visible from the start, and nothing in this file hides it.
            overlay.ControlVisibility = true;
        }

        /// <summary>
        /// 画面描画後処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            MainWindowVm vm = (MainWindowVm)DataContext;
            vm.ContentRendered(sender, e);
        }

        /// <summary>
        /// 画面終了前処理（保存・書込み確認はViewModelのClosingCommandで行う）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MainWindowVm vm = (MainWindowVm)DataContext;
            // The CancelEventArgs is passed to the command as its parameter, so the view model can
            // set Cancel to keep the window open.
            vm.ClosingCommand.Execute(e);
        }

        /// <summary>
        /// ロード完了時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var workAreaHeight = SystemParameters.WorkArea.Height;
            var WorkAreaWidth = SystemParameters.WorkArea.Width;
            // Repositioning happens only when the window is taller or wider than the work area; a
            // window that fits keeps its position.
            if (workAreaHeight < this.Height || WorkAreaWidth < this.Width)
            {
                if (GetTaskBarLocation() == TaskBarLocation.LEFT)
                {
                    this.Top = 0;
                    // With the taskbar on the left, the work area starts at screen width minus
                    // work area width. For example, a 1920-wide screen with an 1860-wide work area
                    // gives Left = 60.
                    this.Left = screenWidth - WorkAreaWidth;
                }
                else if (GetTaskBarLocation() == TaskBarLocation.TOP)
                {
                    // With the taskbar on top, the work area starts below it. For example, a
                    // screen height of 1080 and a work area height of 1040 give Top = 40, just
                    // below the bar.
                    this.Top = screenHeight - workAreaHeight;
                    this.Left = 0;
                }
                else
                {
                    // For a bottom or right taskbar the work area begins at the screen origin, so
                    // 0,0 is its top-left corner.
                    this.Top = 0;
                    this.Left = 0;
                }
            }
        }

        /// <summary>
        /// タスクバーの位置を取得
        /// </summary>
        /// <returns>TaskBarLocation</returns>
        private TaskBarLocation GetTaskBarLocation()
        {
            var result = TaskBarLocation.BOTTOM;
            // A working area as wide as the screen means the bar is at the top or bottom. A top
            // edge above zero means top; otherwise the BOTTOM default stays.
            if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width == System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
            {
                if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Top > 0)
                {
                    //Top
                    result = TaskBarLocation.TOP;
                }
            }
            else
            {
                // A narrower working area means the bar is at a side: a left edge above zero means
                // left, otherwise right. These values come from the Windows Forms Screen class,
                // while MainWindow_Loaded uses WPF SystemParameters.
                if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Left > 0)
                {
                    //Left
                    result = TaskBarLocation.LEFT;
                }
                else
                {
                    //Right
                    result = TaskBarLocation.RIGHT;
                }
            }
            return result;
        }

        /// <summary>
        /// フレームごとのナビゲーションを防止
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Back, forward and refresh are cancelled, so only new navigations change the frame's
            // page.
            if (e.NavigationMode == NavigationMode.Back || e.NavigationMode == NavigationMode.Forward || e.NavigationMode == NavigationMode.Refresh ) 
                e.Cancel = true;
        }
    }
}
