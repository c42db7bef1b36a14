/*
 * Asks the user for the write-lock password and reports one of three outcomes through Result.
 * EnterDialog sets Result to Cancel. The Ok command compares Password with
 * AppSettings.Instance.WriteLockPassword and closes only on a non-empty match, and the Cancel
 * command closes with Cancel. The initialize command opens a PasswordInitDialogVm through
 * ShowDialogWindow and closes with Initalized only if that dialog reports PasswordInitalized.
 * Closing, messages and nested dialogs all go through the delegate properties, which the hosting
 * window must assign before any command runs.
 */
using SolveRex;
using System;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    public class PasswordInputDialogVm : ViewModelBase, IDialogVm
    {
        /// <summary>
        /// ダイアログ結果
        /// </summary>
        public enum Results
        {
            /// <summary>
            /// OKボタンが押された
            /// </summary>
            Ok,
            /// <summary>
            /// キャンセルボタンが押された場合
            /// </summary>
            Cancel,
            /// <summary>
            /// パスワードが初期化された場合
            /// </summary>
            Initalized,
        }

        /// <summary>
        /// Backing store for Password; it starts empty, so Ok is rejected until the user types
        /// something.
        /// </summary>
        private string password = string.Empty;

        /// <summary>
        /// Builds the three commands. OkCommand gets no can-execute predicate here, so its checking
        /// happens inside ExecuteOkCommand when it runs.
        /// </summary>
        public PasswordInputDialogVm(string password)
        {
            InitialzeCommand = new DelegateCommand(ExecuteInitialzeCommand);
            OkCommand = new DelegateCommand(ExecuteOkCommand);
            CanselCommand = new DelegateCommand(ExecuteCanselCommand);
        }

        /// <summary>
        /// ダイアログ結果
        /// </summary>
        public Results Result
        {
            // Until EnterDialog runs this holds Ok, because Ok is the enum's first member and its
            // default value.
            get;
            private set;
        }

        /// <summary>
        /// パスワードを初期化するコマンドを取得、設定します。
        /// </summary>
        public DelegateCommand InitialzeCommand
        {
            get;
            set;
        }

        /// <summary>
        /// OKボタンを押した際のコマンドを取得、設定します。
        /// </summary>
        public DelegateCommand OkCommand
        {
            get;
            set;
        }

        /// <summary>
        /// キャンセルボタンを押した際のコマンドを取得、設定します。
        /// </summary>
        public DelegateCommand CanselCommand
        {
            get;
            set;
        }

        /// <summary>
        /// パスワードを取得、設定します。
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
                OnPropertyChanged(() => Password);
                // Makes bindings of the Ok button re-query whether it can execute after each
                // change of Password.
                OkCommand.RaiseCanExecuteChanged();
            }
        }
        #region interface IDialog
        /// <summary>
        /// ダイアログを閉じます。
        /// </summary>
        public Action CloseDialogWindow { get; set; }
        /// <summary>
        /// メッセージを表示をさせます。
        /// </summary>
        public Func<string, MessageDialog.MessageTypes, System.Windows.MessageBoxResult> ShowMessageDialog { get; set; }
        /// <summary>
        /// スプラッシュを描画させます。
        /// </summary>
        public Action<string, Action> ShowSplash { get; set; }
        /// <summary>
        /// ダイアログを描画させます。
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { get; set; }
        /// <summary>
        /// スプラッシュを閉じさせます。
        /// </summary>
        public Action CloseSplash { get; set; }

        /// <summary>
        /// ダイアログの初期化処理を行います。
        /// </summary>
        public void EnterDialog()
        {
            // Starting from Cancel means a window closed without any of the three commands reports
            // Cancel.
            Result = Results.Cancel;
        }

        /// <summary>
        /// ダイアログを閉じる際の終了処理を行います
        /// </summary>
        public void ExitDialog()
        {
        }

        /// <summary>
        /// ダイアログ表示中にデバイスが切り替わった時の処理を行います。
        /// </summary>
        public void SelectedDeviceChanged()
        {
            // タブを切り替えるためメインウィンドウが操作できないため、リークは無い。
            ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Warn
                                            , ConetCommon.Logs.LogTypes.Assert
                                            , "本ダイアログ表示中に選択デバイスは変更されない。");
        }
        #endregion

        /// <summary>
        /// パスワードを初期化するコマンドを実行します。
        /// </summary>
        private void ExecuteInitialzeCommand()
        {
            var Dialog = new Dialogs.PasswordInitDialogVm();
            // The flag is read right after this call returns, so the nested dialog must have
            // finished by then.
            ShowDialogWindow(Dialog);
            // If the nested dialog did not reset the password, this dialog stays open for another
            // attempt.
            if (!Dialog.PasswordInitalized)
            {
                return;
            }
            Result = Results.Initalized;
            CloseDialogWindow();
        }

        /// <summary>
        /// OKボタンを押した際のコマンドを実行します。
        /// </summary>
        private void ExecuteOkCommand()
        {
            // An empty entry is refused even when the stored password is itself empty. On a
            // mismatch the error message is shown and the dialog stays open.
            if (string.IsNullOrEmpty(Password) || Model.AppSettings.Instance.WriteLockPassword != Password)
            {
                ShowMessageDialog(Properties.Resources.MsgDialogWriteLockPasswordInputMismatch, MessageDialog.MessageTypes.Error);
                return;
            }
            Result = Results.Ok;
            CloseDialogWindow();
        }
        /// <summary>
        /// OKボタンを押した際のコマンドを実行可能かの判定を実行します。
        /// </summary>
        private bool CanExecutePassInputOkCommand()
        {
            // Same test as ExecuteOkCommand: true only for a non-empty Password equal to the
            // stored write-lock password.
            if (string.IsNullOrEmpty(Password) || Model.AppSettings.Instance.WriteLockPassword != Password)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// キャンセルボタンを押した際のコマンドを実行します。
        /// </summary>
        private void ExecuteCanselCommand()
        {
            // Overwrites any earlier result so that the caller sees Cancel.
            Result = Results.Cancel;
            CloseDialogWindow();
        }
    }
}
