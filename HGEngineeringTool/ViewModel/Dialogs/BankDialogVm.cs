/*
 * Lets the user load or save one bank of settings on the selected device. The constructor casts
 * the selected device to ISetting and uses its concrete type to fill Banks and pick the first
 * selection. HG controllers get Bank1 to Bank3 and start at Bank1. HLG controllers also get
 * BankFullInitialized, listed first, and start at the controller's own SelectedBank. Load and save
 * each ask for a Yes/No confirmation, show a splash, and run ReadBank or WriteBank on a worker
 * task. They report a communication error if the call returns false, then close the splash and the
 * dialog. The host must assign the message, splash and close delegates before any command runs,
 * because they are called without null checks.
 */
using Solriro.Models;
using static Solriro.Types.ConetEnums;
using ConetCommon.Utilities.Attributes;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SolveRex;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// プリセット読込／保存ダイアログ
    /// </summary>
    /// <seealso cref="Dialogs.IDialogVm" />
    public class BankDialogVm : ViewModelBase, IDialogVm
    {
        #region プロパティ

        /// <summary>
        /// 選択デバイス
        /// </summary>
        private readonly ISetting controller;

        /// <summary>
        /// 選択されたプリセット番号
        /// </summary>
        private BankNumbers selectedBank;

        /// <summary>
        /// プリセット番号リスト
        /// </summary>
        public List<BankNumbers> Banks { get; private set; } = new List<BankNumbers>();

        #endregion

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BankDialogVm()
        {
            ReadBankCommand = new DelegateCommand(ExecuteBankLoadCommandAsync);
            WriteBankCommand = new DelegateCommand(ExecuteBankSaveCommandAsync);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);

            // An explicit cast throws InvalidCastException if the selected device does not
            // implement ISetting. A null device passes the cast as null and matches no case below.
            controller = (ISetting)AppManager.Instance.SelectedDevice;
            // Any other ISetting type matches no case. Banks then stays empty and selectedBank
            // keeps the enum's default value.
            switch (controller)
            {
                // HG-T用
                case HGController hgController:
                    selectedBank = BankNumbers.Bank1;

                    Banks.Add(BankNumbers.Bank1);
                    Banks.Add(BankNumbers.Bank2);
                    Banks.Add(BankNumbers.Bank3);

                    break;

                // HLG-SCV用
                case HLGController hlgController:
                    // The HLG selection starts from the bank the controller already holds, so the
                    // selector opens on that bank and not on a fixed one.
                    selectedBank = hlgController.SelectedBank;

                    Banks.Add(BankNumbers.BankFullInitialized);
                    Banks.Add(BankNumbers.Bank1);
                    Banks.Add(BankNumbers.Bank2);
                    Banks.Add(BankNumbers.Bank3);

                    break;
            }
        }

        #region コマンドプロパティ

        /// <summary>
        /// プリセット読込ボタン押下コマンド
        /// </summary>
        public DelegateCommand ReadBankCommand { get; private set; }

        /// <summary>
        /// プリセット保存ボタン押下コマンド
        /// </summary>
        public DelegateCommand WriteBankCommand { get; private set; }

        /// <summary>
        /// キャンセルボタン押下コマンド
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        #endregion コマンドプロパティ

        #region IDialogVm 実装

        /// <summary>
        /// ダイアログを閉じるデリゲート
        /// </summary>
        public Action CloseDialogWindow { get; set; }

        /// <summary>
        /// 選択されたプリセット
        /// </summary>
        public BankNumbers SelectedBank
        {
            get
            {
                return selectedBank;
            }
            set
            {
                selectedBank = value;

                // Raises the change notification so a bound selector stays in step when the value
                // is set from code.
                OnPropertyChanged<BankNumbers>(() => SelectedBank);
            }
        }

        /// <summary>
        /// プリセットの機能が有効かどうか
        /// </summary>
        public bool IsBankSetting
        {
            // Only the two supported controller types enable bank handling. Any other type, and a
            // null controller, give false.
            get
            {
                switch (controller)
                {
                    // HG-T用
                    case HGController hgController:
                        return true;

                    // HLG-SCV用
                    case HLGController hlgController:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// プリセット番号設定値
        /// </summary>
        public string BankSettingText
        {
            get
            {
                switch (controller)
                {
                    // HG-T用
                    case HGController hgController:
                        // Shows the display label of the device's current bank setting value, not
                        // the bank chosen in this dialog.
                        return EnumDisplayNameBaseAttribute.GetLabel(hgController.DisplaySettings.BankSetting);

                    // HLG-SCV用
                    case HLGController hlgController:
                        return EnumDisplayNameBaseAttribute.GetLabel(hlgController.DisplaySettings.BankSetting);

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// ダイアログ表示デリゲート
        /// </summary>
        public Func<string, MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }

        /// <summary>
        /// スプラッシュ画面表示デリゲート
        /// </summary>
        public Action<string, Action> ShowSplash { get; set; }

        /// <summary>
        /// スプラッシュ画面非表示デリゲート
        /// </summary>
        public Action CloseSplash { get; set; }

        /// <summary>
        /// ダイアログを表示するデリゲート
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { get; set; }

        /// <summary>
        /// ダイアログが開く直前によばれるメソッド
        /// </summary>
        public void EnterDialog()
        {
            // 何もしない
        }

        /// <summary>
        /// ダイアログが閉じる直前によばれるメソッド
        /// </summary>
        public void ExitDialog()
        {
            // 何もしない
        }

        /// <summary>
        /// 選択デバイスが変更されたとき
        /// </summary>
        public void SelectedDeviceChanged()
        {
            // 本ダイアログ表示中は、選択デバイスを変更できないため間違えて使用されたときに気がつくようにログを出力している。
            ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Warn, ConetCommon.Logs.LogTypes.User1, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// プリセット読込ボタン押下コマンドデリゲート
        /// </summary>
        private async void ExecuteBankLoadCommandAsync()
        {
            // Builds the confirmation text by putting the label of the chosen bank into the
            // resource format string.
            var confirm = string.Format(Resources.MsgBankLoad, EnumDisplayNameBaseAttribute.GetLabel(SelectedBank));

            // Any answer other than Yes, including closing the message box, returns before the
            // device is touched.
            if (ShowMessageDialog(confirm, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            ShowSplash(Resources.MsgReadingSetting, null);

            // 1秒待つタスク（早すぎるとオーバーレイがチラチラして画面がうるさいため）
            var sleepTask = Task.Run(() => { Thread.Sleep(1000); });

            // The read runs alongside the one-second sleep, and both are awaited. The splash
            // therefore stays up for at least about a second: a 200 ms read still shows it for
            // about 1000 ms, while a 3 s read shows it for about 3 s.
            var commandTask = Task.Run(() =>
            {
                // SelectedBank is read when the worker task runs, on the worker thread.
                return controller.ReadBank(SelectedBank);
            });

            await Task.WhenAll(sleepTask, commandTask);

            // The error message is shown while the splash is still open. The splash and the dialog
            // then close whatever the result.
            if (!commandTask.Result)
            {
                ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.Ok);
            }

            CloseSplash();
            CloseDialogWindow();
        }

        /// <summary>
        /// プリセット保存ボタン押下コマンドデリゲート
        /// </summary>
        private async void ExecuteBankSaveCommandAsync()
        {
            var confirm = string.Format(Resources.MsgBankSave, EnumDisplayNameBaseAttribute.GetLabel(SelectedBank));
            if (ShowMessageDialog(confirm, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            ShowSplash(Resources.MsgWritingSetting, null);

            // Save has no minimum wait, so its splash closes as soon as WriteBank returns.
            var task = Task.Run(() =>
            {
                return controller.WriteBank(SelectedBank);
            });

            await Task.WhenAll(task);

            // Result is read only after the await, so it does not block the UI thread.
            if (!task.Result)
            {
                ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.Ok);
            }

            CloseSplash();
            CloseDialogWindow();
        }

        /// <summary>
        /// キャンセルボタン押下コマンドデリゲート
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Cancel closes the dialog without reading or writing any bank.
            CloseDialogWindow();
        }

        #endregion
    }
}
