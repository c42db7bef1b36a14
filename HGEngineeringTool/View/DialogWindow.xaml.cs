/*
 * Hosts a dialog page in its own window and hands that page's view model the callbacks it uses to
 * close the window, show message dialogs, show and close a splash, and open a nested dialog
 * window. Each of these keeps the overlay control visible while something sits on top.
 * MessageDialog and SplashDialog windows are hidden by setting their opacity to zero rather than
 * by closing them, so they can be shown again afterwards. The splash field holds at most one
 * splash at a time. The dialogWindow field is set only while a nested dialog is open, and
 * CloseSplash checks it before hiding the overlay.
 */
using SolveRex;
using SolveRex.Dialogs;
using SolveRex.UserControls;
using HGEngineeringTool.ViewModel;
using HGEngineeringTool.ViewModel.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace HGEngineeringTool.View
{
    public partial class DialogWindow : Window
    {
        #region --- メンバ変数 ---

        /// <summary>
        /// スプラッシュ
        /// </summary>
        private SplashDialog splash;

        #endregion
        #region --- 初期化 ---

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pageVm">表示するページのVM</param>
        /// <param name="visibility">ダイアログのキャプションボタンの表示</param>
        public DialogWindow(IDialogVm pageVm, TitleBar.ButtonVisibility visibility = TitleBar.ButtonVisibility.Close)
        {
            // InitializeComponent must run before titleBar and DataContext are used below.
            InitializeComponent();

            // キャプションを表示するかの設定
            titleBar.CaptionButtonVisibility = visibility;

            // ダイアログ用ページを設定
            DialogWindowVm vm = (DialogWindowVm)DataContext;
            vm.DialogPageVm = pageVm;

            // ダイアログ用アクションを設定
            pageVm.CloseDialogWindow = CloseDialogWindow;
            // The page calls back into this window through these delegates, so its view model can
            // open dialogs and splashes without holding a reference to the view.
            pageVm.ShowMessageDialog = ShowMessageDialog;
            pageVm.ShowSplash = ShowSplash;
            pageVm.CloseSplash = CloseSplash;
            pageVm.ShowDialogWindow = ShowDialogWindow;
        }

        #region メッセージダイアログ

        /// <summary>
        /// メッセージダイアログ表示
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        /// <param name="type">ダイアログ種類</param>
        /// <returns></returns>
        public virtual MessageBoxResult ShowMessageDialog(string message, MessageDialog.MessageTypes type)
        {
            // スプラッシュ、メッセージダイアログを全て非表示
            WindowCollection wc = Application.Current.Windows;
            List<Window> closeWindows = new List<Window>();
            foreach (Window w in wc)
            {
                if (w is MessageDialog || w is SplashDialog)
                {
                    // Only windows at full opacity are hidden and recorded, so the loop after the
                    // dialog restores exactly these and leaves windows that were already hidden as
                    // they were.
                    if (w.Opacity == 1)
                    {
                        w.Opacity = 0;
                        w.ShowInTaskbar = false;
                        closeWindows.Add(w);
                    }
                }
            }

            // メッセージダイアログ用にオーバーレイを表示
            overlay.ControlVisibility = true;

            // 表示
            var result = MessageDialog.ShowDialog(type, message, Application.Current.MainWindow);

            // オーバーレイを非表示に
            overlay.ControlVisibility = false;

            // 非表示にしたスプラッシュ、メッセージダイアログを全て再表示
            foreach (Window w in closeWindows)
            {
                // This runs only after MessageDialog.ShowDialog has returned, so the hidden
                // windows come back once the user has answered.
                w.Opacity = 1;
                w.ShowInTaskbar = true;
            }

            return result;
        }

        #endregion
        #region スプラッシュ

        /// <summary>
        /// スプラッシュ表示
        /// </summary>
        /// <param name="message">メッセージ</param>
        public virtual void ShowSplash(string message, Action cancelAction)
        {
            // A second call while a splash is open does nothing, so the message and cancelAction
            // of that call are dropped.
            if (splash != null)
                return;

            // スプラッシュ、メッセージダイアログを全て非表示
            foreach (Window w in Application.Current.Windows)
                if (w is MessageDialog || w is SplashDialog)
                {
                    // Unlike ShowMessageDialog, this hides every MessageDialog and SplashDialog
                    // window whatever its current opacity, and does not record which ones it hid.
                    w.Opacity = 0;
                    w.ShowInTaskbar = false;
                }

            // スプラッシュ,メッセージダイアログ用にオーバーレイを表示
            overlay.ControlVisibility = true;

            // スプラッシュ表示
            splash = new SplashDialog(Application.Current.MainWindow)
            {
                Topmost = true
            };
            // The splash stays open until CloseSplash is called, and cancelAction is handed to
            // SplashDialog.
            splash.Show(message, cancelAction);
        }

        /// <summary>
        /// スプラッシュ閉じる
        /// </summary>
        public virtual void CloseSplash()
        {
            // With no splash open, the close is skipped, but the windows and the overlay below are
            // still restored.
            if (splash != null)
            {
                splash.Close();
                splash = null;
            }

            // 非表示にしたスプラッシュ、メッセージダイアログを全て再表示
            foreach (Window w in Application.Current.Windows)
                if (w is MessageDialog || w is SplashDialog)
                {
                    // Every MessageDialog and SplashDialog window is set back to full opacity,
                    // including any that were already hidden before ShowSplash ran.
                    w.Opacity = 1;
                    w.ShowInTaskbar = true;
                }

            // ダイアログウィンドウが設定されていない場合のみオーバーレイを非表示
            if (dialogWindow == null)
            {
                // While a nested dialog window is open its overlay must stay up, so the overlay is
                // hidden here only when dialogWindow is null.
                overlay.ControlVisibility = false;
            }
        }

        #endregion
        #region ダイアログ

        /// <summary>
        /// ダイアログ表示
        /// </summary>
        /// <param name="dwVm">表示するダイアログのVM</param>
        public virtual void ShowDialogWindow(IDialogVm dwVm)
        {
            // ダイアログ表示
            dialogWindow = new DialogWindow(dwVm, TitleBar.ButtonVisibility.Close) { Owner = this };
            // Invoke waits for the block to finish at Loaded priority, and ShowDialog inside it
            // blocks until the nested dialog closes. The lines after this call therefore run only
            // once that dialog is gone.
            dialogWindow.Dispatcher.Invoke(new Action(() =>
            {
                // オーバーレイを表示
                overlay.ControlVisibility = true;

                dialogWindow.ShowDialog();

                // オーバーレイを非表示
                overlay.ControlVisibility = false;
            }), DispatcherPriority.Loaded);
            // This brings this window back to the front, then clears dialogWindow so that
            // CloseSplash may hide the overlay again.
            Activate();
            dialogWindow = null;
        }
        #endregion

        #endregion
        #region --- 公開関数 ---

        /// <summary>
        /// ダイアログ閉じる
        /// </summary>
        public void CloseDialogWindow()
        {
            // This closes this window and hands activation back to its owner, which
            // ShowDialogWindow sets.
            Close();
            Owner.Activate();

            #region 強制前面表示

            // Setting Topmost on and straight off raises the owner above other windows without
            // leaving it pinned on top.
            Owner.Topmost = true;
            Owner.Topmost = false;
            Owner.Focus();

            #endregion
        }

        #endregion
        #region --- ハンドラ ---

        /// <summary>
        /// フレームごとのナビゲーションを防止
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Only back, forward and refresh are cancelled, so the frame changes page only on new
            // navigations and cannot return to a journal entry.
            if (e.NavigationMode == NavigationMode.Back || e.NavigationMode == NavigationMode.Forward || e.NavigationMode == NavigationMode.Refresh)
                e.Cancel = true;
        }
        #endregion
    }
}
