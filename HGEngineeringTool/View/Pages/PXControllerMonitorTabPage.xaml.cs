/*
 * A monitor page that lets the user drag the Guide element across the board canvas with mouse or
 * touch. It keeps the guide inside the board and out of a corner strip sized by ZoneSetBorder.
 * Guide is positioned by Canvas Right and Bottom offsets, so every computed x and y is a distance
 * from the board's right and bottom edges. A left-button press starts the drag and captures the
 * mouse, each move recomputes and clamps the offsets, and the release ends the drag. The static
 * PXLoggingGraph.MoveFlag is raised for the length of the drag.
 */
using HGEngineeringTool.UserControls.PXLoggingGraph;
using HGEngineeringTool.ViewModel.Pages;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HGEngineeringTool.View.Pages
{
    /// <summary>
    /// PXControllerMonitorTabPageのコードビハインド
    /// </summary>
    public partial class PXControllerMonitorTabPage : Page
    {
        #region --- メンバ変数 ---

        /// <summary>
        /// ドラック中か否かのフラグ
        /// </summary>
        private bool isDrag = false;
        /// <summary>
        /// タブレット対応
        /// </summary>
        private Point dragOffset;
        /// <summary>
        /// The board position of the pointer at the last move that was clamped only to the board.
        /// The corner-strip case compares against it to choose which edge to hold the guide
        /// against. It starts at 0,0 before the first move.
        /// </summary>
        private Point prePoint;

        #endregion
        #region --- 初期化 ---

        /// <summary>
        /// PXControllerMonitorTabPageのコンストラクタ
        /// </summary>
        public PXControllerMonitorTabPage()
        {
            InitializeComponent();
        }

        #endregion
        #region --- Handler ---

        /// <summary>
        /// サイズ変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Spec : 画面サイズが変更されたときに右下へ移動
            Canvas.SetRight(Guide, 0);
            // Offsets of zero put the guide flush with the board's bottom-right corner and discard
            // any dragged position.
            Canvas.SetBottom(Guide, 0);
        }

        /// <summary>
        /// ComboBoxが開いたらデータリスト更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoggingFileComboBox_DropDownOpened(object sender, EventArgs e)
        {
            PXControllerMonitorTabPageVm vm = (PXControllerMonitorTabPageVm)DataContext;
            // The sender and event args are passed to the view model unchanged.
            vm.LoggingFileComboBoxOpened(sender, e);
        }

        /// <summary>
        /// Guideマウス（タッチパネル）が押されたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void Guide_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a UIElement sender starts a drag. dragOffset is the grab point inside the
            // guide, which MouseMove uses so the guide does not jump under the pointer.
            if (sender is UIElement ele)
            {
                // ドラッグフラグを立てる．
                isDrag = true;
                // MoveFlag is static, so it is raised on the PXLoggingGraph type as a whole while
                // the guide is dragged, and lowered again on button up.
                PXLoggingGraph.MoveFlag = true;
                // クリックされた位置をオフセットとして保持する．
                dragOffset = e.GetPosition(ele);
                // マウスをキャプチャする．
                ele.CaptureMouse();
            }
        }

        /// <summary>
        /// Guideマウス（タッチパネル）を離したときのイベントハンドラ
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void Guide_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Capture is released only while a drag is in progress, which matches the capture
            // taken on button down.
            if (isDrag)
            {
                // ドラッグ中なら，マウスのキャプチャを解除する．
                (sender as UIElement).ReleaseMouseCapture();
                // ドラッグフラグをたたむ．
                isDrag = false;
                PXLoggingGraph.MoveFlag = false;
            }
        }

        /// <summary>
        /// Guideマウス（タッチパネル）を動かしたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void Guide_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves are ignored unless a drag started on button down.
            if (isDrag)
            {
                // マウスポインタの位置を取得
                var nowPoint = Mouse.GetPosition(board);
                // ドラッグ対象のUIElement
                var ele = sender as UIElement;
                // 移動先の位置を算出する．
                double x = board.ActualWidth - nowPoint.X + dragOffset.X - Guide.Width - Guide.Margin.Right;
                // The pointer minus dragOffset is the guide's left and top in the board, so x and
                // y are the gaps to the right and bottom edges. For example, board width 800,
                // pointer X 300, grab offset 20, Guide width 100 and right margin 0 give x = 420,
                // which leaves the guide's left edge at 280; y is found the same way from heights.
                double y = board.ActualHeight - nowPoint.Y + dragOffset.Y - Guide.Height - Guide.Margin.Bottom;

                // When x is below ZoneSetBorder's width and y passes the next test as well, the
                // guide would enter the strip that spans ZoneSetBorder's width from the board's
                // right edge and ZoneSetBorder's height from the top edge.
                if (x < ZoneSetBorder.ActualWidth)  // 領域外(ZoneSetの左側)のとき.
                {
                    if (y > board.ActualHeight - ZoneSetBorder.ActualHeight - Guide.Height - Guide.Margin.Top - Guide.Margin.Bottom)  // 領域外(ZoneSetの上側)のとき.
                    {
                        // 移動量を算出する（左右/上下）
                        var dragOffsetX = board.ActualWidth - prePoint.X + dragOffset.X - Guide.Width - Guide.Margin.Right;
                        var dragOffsetY = board.ActualHeight - prePoint.Y + dragOffset.Y - Guide.Height - Guide.Margin.Bottom;
                        // dragOffsetX and dragOffsetY are the offsets the previous pointer
                        // position would give. The guide is held against whichever inner edge of
                        // the strip that position was nearer to.
                        if (Math.Abs(ZoneSetBorder.ActualWidth - dragOffsetX) < Math.Abs(board.ActualHeight - ZoneSetBorder.ActualHeight - Guide.Height - Guide.Margin.Top - Guide.Margin.Bottom - dragOffsetY))  // 左右の移動量が小さいとき.
                        {
                            // Held against the strip's left edge, x is fixed at the strip width
                            // and only y follows the pointer, clamped to the board.
                            x = ZoneSetBorder.ActualWidth;
                            if (y < 0)
                            {
                                y = 0;
                            }
                            if (y > board.ActualHeight - Guide.Height - Guide.Margin.Top - Guide.Margin.Bottom)
                            {
                                y = board.ActualHeight - Guide.Height - Guide.Margin.Top - Guide.Margin.Bottom;
                            }
                        }
                        else  // 上下の移動量が小さいとき.
                        {
                            if (x < 0)
                            {
                                x = 0;
                            }
                            if (x > board.ActualWidth - Guide.Width - Guide.Margin.Left - Guide.Margin.Right)
                            {
                                x = board.ActualWidth - Guide.Width - Guide.Margin.Left - Guide.Margin.Right;
                            }
                            // Held against the strip's bottom edge, x follows the pointer within
                            // the board and y is fixed at the strip's lower limit.
                            y = board.ActualHeight - ZoneSetBorder.ActualHeight - Guide.Height - Guide.Margin.Top - Guide.Margin.Bottom;
                        }

                        Canvas.SetRight(ele, x);
                        Canvas.SetBottom(ele, y);
                        // This returns without updating prePoint, so later moves inside the strip
                        // keep comparing against the last position outside it.
                        return;
                    }
                }

                // Outside the strip, x and y are clamped to the range from 0 up to the board size
                // minus the guide's size and margins, which keeps the whole guide on the board.
                if (x < 0)
                {
                    x = 0;
                }
                if (x > board.ActualWidth - Guide.Width - Guide.Margin.Left - Guide.Margin.Right)
                {
                    x = board.ActualWidth - Guide.Width - Guide.Margin.Left - Guide.Margin.Right;
                }
                if (y < 0)
                {
                    y = 0;
                }
                if (y > board.ActualHeight - Guide.Height - Guide.Margin.Top - Guide.Margin.Bottom)
                {
                    y = board.ActualHeight - Guide.Height - Guide.Margin.Top - Guide.Margin.Bottom;
                }
                // 計算した移動先の位置へ移動する．
                Canvas.SetRight(ele, x);
                Canvas.SetBottom(ele, y);

                // 計算結果を保持
                prePoint = nowPoint;
            }
        }

        #endregion
    }
}
