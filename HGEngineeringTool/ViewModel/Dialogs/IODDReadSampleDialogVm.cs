/*
 * Lets the user import IODD files into the shared IODDManager.Instance registry, see the
 * registered keys in a drop list and delete the selected one. An import picks a file and asks the
 * manager for its register state: an older or newer registered version needs confirmation, an
 * already registered file is refused with a message, and a new file goes straight to registration.
 * RegisteredList is rebuilt from the manager on each read, so after each change to the registry
 * the commands raise PropertyChanged for it to make the view read it again. Result is true when
 * the dialog is closed with the create-master button and false when it is cancelled.
 */
using ConetCommon.Logs;
using SolveRex;
using static SolveRex.MessageDialog;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// IODD読込ダイアログ　用のViewModel。
    /// </summary>
    public class IODDReadSampleDialogVm : ViewModelBase, IDialogVm
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public IODDReadSampleDialogVm()
        {
            IODDReadCommand = new DelegateCommand(ExecuteIODDReadCommand);
            CreateMasterCommand = new DelegateCommand(ExecuteCreateMasterCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            DeleteCommand = new DelegateCommand(ExecuteDeleteCommand);
        }

        /// <summary>
        /// IODD読込ボタン用。
        /// </summary>
        public DelegateCommand IODDReadCommand { get; private set; }
        /// <summary>
        /// マスタ生成して閉じるボタン用。
        /// </summary>
        public DelegateCommand CreateMasterCommand { get; private set; }
        /// <summary>
        /// IODD削除ボタン用。
        /// </summary>
        public DelegateCommand DeleteCommand { get; private set; }
        /// <summary>
        /// キャンセルボタン用。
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
        /// 「OK」ボタンで閉じたかの有無（閉じる前に取得したい）
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// ドロップリストリストの現在の値を取得する。
        /// </summary>
        public ObservableCollection<string> RegisteredList
        {
            get
            {
                // A new collection is built on every get from the manager's current keys, so the
                // view only sees registry changes after PropertyChanged is raised for this
                // property.
                ObservableCollection<string> list = new ObservableCollection<string>();
                IODDManager.Instance.Iodds.ForEach(iodd =>
                {
                   list.Add(iodd.Key);
                });
                return list;
            }
        }

        /// <summary>
        /// ドロップリスト選択
        /// </summary>
        public string SelectedItem { get; set; }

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
        /// IODD読込ボタンコマンド実行。
        /// </summary>
        private void ExecuteIODDReadCommand()
        {
            OpenFileDialog dialog = new OpenFileDialog();

            bool? result = dialog.ShowDialog();
            // Cancelling the file dialog gives false and ends the import.
            if (result == false)
            {
                return;
            }

            string path = dialog.FileName;

            // The state picks the path: OlderAvailable and NewerAvailable need a Yes answer,
            // Registered only informs and stops, and NotRegisterd imports at once.
            IODDManager.RegisterStates state = IODDManager.Instance.GetRegisterStates(path);
            switch (state)
            {
                case IODDManager.RegisterStates.OlderAvailable:
                    if (ShowMessageDialog.Invoke(Resources.IOLinkIODDOlderAvailable, MessageDialog.MessageTypes.OkNg) != MessageBoxResult.Yes)
                    { return; }
                    break;
                case IODDManager.RegisterStates.NewerAvailable:
                    if (ShowMessageDialog.Invoke(Resources.IOLinkIODDOlderNewerAvailable, MessageDialog.MessageTypes.OkNg) != MessageBoxResult.Yes)
                    { return; }
                    break;
                case IODDManager.RegisterStates.Registered:
                    ShowMessageDialog.Invoke(Resources.IOLinkIODDOlderRegistered, MessageDialog.MessageTypes.Information);
                    return;
                case IODDManager.RegisterStates.NotRegisterd:
                    break;
                default:
                    // Any other state logs an assertion and then still goes on to registration.
                    ConetLog.Assert(false, LogTypes.Design, "設計上、ここに来ることはあり得ない。");
                    break;
            }

            
            // The manager's boolean result picks the message, and the list is refreshed only when
            // registration succeeded.
            if (IODDManager.Instance.RegistIODD(path))
            {
                ShowMessageDialog(Resources.IOLinkIODDImportSuccess, MessageDialog.MessageTypes.Information);
                OnPropertyChanged(nameof(RegisteredList));
            }
            else
            {
                ShowMessageDialog(Resources.IOLinkIODDImportFailure, MessageDialog.MessageTypes.Information);
            }
        }

        /// <summary>
        /// マスタ生成して閉じるコマンド実行。
        /// </summary>
        private void ExecuteCreateMasterCommand()
        {
            // Set before CloseDialogWindow so that the value is already in place when the window
            // closes.
            Result = true;
            CloseDialogWindow();
        }

        /// <summary>
        /// IODD削除実行。
        /// </summary>
        private void ExecuteDeleteCommand()
        {
            // With no key selected, the delete command does nothing.
            if(SelectedItem != null)
            {
                // The selected key is inserted into the confirmation text; only Yes deletes.
                if (ShowMessageDialog(String.Format(Resources.IOLinkIODDImportDeleteCheck, SelectedItem), MessageDialog.MessageTypes.OkNg) != MessageBoxResult.Yes)
                { return; }
                IODDManager.Instance.Delete(SelectedItem);
                // Raised after Delete so that the drop list is rebuilt without the removed key.
                OnPropertyChanged(nameof(RegisteredList));
            }
        }

        /// <summary>
        /// キャンセルボタンコマンド実行。
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Marks the dialog as closed without the create-master step.
            Result = false;
            CloseDialogWindow();
        }
    }
}
