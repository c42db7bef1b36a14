/*
 * Shows the error items of the device passed to the constructor. ErrorItems returns the ErrorItems
 * collection of an HGController, PXController or HLGController, chosen by the device's runtime
 * type, and null for any other device. The device is kept for the dialog's whole life and read on
 * every get. The only command closes the dialog.
 */
using ConetCommon.Logs;
using DordeLin;
using SolveRex;
using static SolveRex.MessageDialog;
using HGEngineeringTool.Model;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// お知らせ！ダイアログが表示する際のViewModel。
    /// </summary>
    public class NotificationDialogVm: ViewModelBase, IDialogVm
    {
        /// <summary>
        /// Set once by the constructor and never replaced.
        /// </summary>
        private ConetDevice conetDevice;
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public NotificationDialogVm(ConetDevice conetDevice)
        {
            this.conetDevice = conetDevice;
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
        }


        /// <summary>
        /// OKボタン用。
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// ダイアログを閉じるアクション。
        /// </summary>
        public Action CloseDialogWindow { get; set; }
        /// <summary>
        /// メッセージダイアログを表示するアクション。
        /// 1引数目：メッセージ
        /// 2引数目：種別
        /// </summary>
        public Func<string, MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }
 
        /// <summary>
        /// スプラッシュスクリーンを表示するアクション。
        /// 1引数目：文言
        /// 2引数目：キャンセルボタンが押された際のアクション。
        /// </summary>
        public Action<string, Action> ShowSplash { get; set; }

        /// <summary>
        /// スプラッシュスクリーンを閉じるアクション。
        /// </summary>
        public Action CloseSplash { get; set; }

        /// <summary>
        /// 他のダイアログを起動するアクション。
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { get; set; }
        /// <summary>
        /// エラーアイテム
        /// </summary>
        public ObservableCollection<DeviceErrorItem> ErrorItems
        {
            get
            {
                // The types are tested in order and the first match wins; the view binds to
                // whatever collection that controller exposes.
                if (conetDevice is HGController)
                {
                    return ((HGController)conetDevice).ErrorItems;
                }
                else if (conetDevice is PXController)
                {
                    return ((PXController)conetDevice).ErrorItems;
                }
                else if (conetDevice is HLGController)
                {
                    return ((HLGController)conetDevice).ErrorItems;
                }

                // Reached for any other device type and also for a null device, because the is
                // test is false for null, so the bound list shows nothing.
                return null;
            }
        }

        /// <summary>
        /// ダイアログが開く前に呼ばれます。
        /// </summary>
        public void EnterDialog()
        {
        }

        /// <summary>
        /// ダイアログが閉じる前に呼ばれます。
        /// </summary>
        public void ExitDialog()
        {
        }

        /// <summary>
        /// 選択されたコンテローラがかわった際に呼ばれます。
        /// </summary>
        public void SelectedDeviceChanged()
        {
        }
        /// <summary>
        /// OKボタンコマンド実行。
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Only closes the window; no state is changed.
            CloseDialogWindow();
        }
    }
}
