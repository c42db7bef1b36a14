/*
 * Backs the options dialog that turns the write lock in AppSettings on or off and sets or changes
 * its password. The constructor copies the stored password into nowSettingPassword. That copy is
 * checked against the entered current password, and ExitDialog writes it back unless OK finished.
 * From EnterDialog to ExitDialog, settings-file change events are copied into the dialog.
 * isChanging suppresses the events caused by the dialog's own writes, and isSynchronize stops
 * those copies from opening the password prompt. Clearing the lock while a password exists first
 * opens PasswordInputDialogVm.
 */
using SolveRex;
using static SolveRex.MessageDialog;
using HGEngineeringTool.Model;
using HGEngineeringTool.Properties;
using System;
using System.Windows;

using ConetCommon.Logs;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    public class OptionDialogVm : ViewModelBase, IDialogVm
    {
        private bool isWriteLockChecked = false;
        private bool isNewPasswordChecked = false;
        private bool isPasswordExist = false;
        /// <summary>
        /// Set only at the end of a completed OK, so ExitDialog knows whether to undo password
        /// changes.
        /// </summary>
        private bool isDecision = false;
        /// <summary>
        /// Set just before OK writes to AppSettings and never cleared in this class, so change
        /// events from then on are ignored.
        /// </summary>
        private bool isChanging = false;

        /// <summary>
        /// True only while the file-change handler is copying settings, so the IsWriteLockChecked
        /// setter skips the password prompt.
        /// </summary>
        private bool isSynchronize;
        /// <summary>
        /// Copy of the stored password, used to check the entered current password and to restore
        /// the setting on exit without OK.
        /// </summary>
        private string nowSettingPassword = string.Empty;
        private string currentPassword = string.Empty;
        private string newPassword = string.Empty;
        private string newPassword2 = string.Empty;

        public OptionDialogVm()
        {
            // The commands must exist before IsWriteLockChecked is assigned below, because its
            // setter calls OkCommand.RaiseCanExecuteChanged.
            this.CancelCommand = new DelegateCommand(new Action(this.ExecuteCancelCommand));
            this.OkCommand = new DelegateCommand(new Action(this.ExecuteOkCommand));

            // IsPasswordExist is still false at this point, so the setter never prompts during
            // construction.
            this.IsWriteLockChecked = AppSettings.Instance.IsWriteLock;

            var pass = AppSettings.Instance.WriteLockPassword;
            // With no stored password there is nothing to verify, so only the new-password option
            // is usable.
            if (string.IsNullOrEmpty(AppSettings.Instance.WriteLockPassword))
            {
                this.IsPasswordExist = false;
                this.IsNewPasswordChecked = true;
            }
            else
            {
                this.nowSettingPassword = pass;
                this.IsPasswordExist = true;
                this.IsNewPasswordChecked = false;
            }
        }

        public Action CloseDialogWindow { get; set; }

        public System.Func<string, MessageTypes, System.Windows.MessageBoxResult> ShowMessageDialog { get; set; }

        public Action<string, Action> ShowSplash { get; set; }

        public Action CloseSplash { get; set; }

        public Action<IDialogVm> ShowDialogWindow { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand OkCommand { get; set; }

        public bool IsWriteLockChecked
        {
            get
            {
                return this.isWriteLockChecked;
            }

            set
            {
                // Only clearing the lock while a password exists needs verification; setting it,
                // or any change without a password, is stored directly.
                if (this.IsPasswordExist && value == false)
                {
                    if (!this.isSynchronize)
                    {
                        var passwordInputDialog = new PasswordInputDialogVm(this.nowSettingPassword);
                        this.ShowDialogWindow(passwordInputDialog);
                        // Ok and Initalized both fall through and store false. Any other result
                        // returns early, leaving the field true and raising no notification.
                        switch (passwordInputDialog.Result)
                        {
                            case PasswordInputDialogVm.Results.Ok:
                                this.IsPasswordExist = true;
                                this.IsNewPasswordChecked = false;
                                break;
                            case PasswordInputDialogVm.Results.Initalized:
                                // After a password reset this dialog closes, but the false value
                                // is still stored below.
                                this.CloseDialogWindow();
                                break;
                            default:
                                return;
                        }
                    }
                    else
                    {
                        this.IsPasswordExist = true;
                        this.IsNewPasswordChecked = false;
                    }
                }

                // Notifying and re-querying OkCommand keep the bound checkbox and the OK button
                // current.
                this.isWriteLockChecked = value;
                this.OnPropertyChanged(() => this.IsWriteLockChecked);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsNewPasswordChecked
        {
            get
            {
                return this.isNewPasswordChecked;
            }

            set
            {
                this.isNewPasswordChecked = value;
                this.OnPropertyChanged(() => this.IsNewPasswordChecked);
            }
        }

        public bool IsPasswordExist
        {
            get { return this.isPasswordExist; }
            set
            {
                this.isPasswordExist = value;
                this.OnPropertyChanged(() => this.IsPasswordExist);
            }
        }

        public string CurrentPassword
        {
            get { return this.currentPassword; }
            set
            {
                this.currentPassword = value;
                this.OnPropertyChanged(() => this.CurrentPassword);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        public string NewPassword
        {
            get { return this.newPassword; }
            set
            {
                this.newPassword = value;
                this.OnPropertyChanged(() => this.NewPassword);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        public string NewPassword2
        {
            get { return this.newPassword2; }
            set
            {
                this.newPassword2 = value;
                this.OnPropertyChanged(() => this.NewPassword2);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        public void EnterDialog()
        {
            // Must be paired with the unsubscribe in ExitDialog, since the settings instance
            // outlives this dialog.
            AppSettings.Instance.EventSettingsFileChanged += this.Instance_EventSettingsFileChanged;
        }

        public void ExitDialog()
        {
            AppSettings.Instance.EventSettingsFileChanged -= this.Instance_EventSettingsFileChanged;
            if (!this.isDecision)
            {
                // Without a completed OK, any difference between the stored password and the
                // snapshot is undone by writing the snapshot back.
                if (AppSettings.Instance.WriteLockPassword != this.nowSettingPassword)
                {
                    AppSettings.Instance.WriteLockPassword = this.nowSettingPassword;
                }
            }
        }

        public void SelectedDeviceChanged()
        {
            ConetLog.Print(LogLevels.Trace, LogTypes.Debug, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        private void ExecuteCancelCommand()
        {
            this.CloseDialogWindow();
        }

        private void ExecuteOkCommand()
        {
            // At first this reflects only a change of the lock flag; setting a new password forces
            // it to true below.
            var isChanged = this.IsWriteLockChecked != AppSettings.Instance.IsWriteLock;
            var passwordSetting = this.nowSettingPassword;
            // The password is checked only when locking with the new-password option chosen;
            // otherwise the snapshot is reused unchanged.
            if (this.IsWriteLockChecked && this.IsNewPasswordChecked)
            {
                if (this.IsPasswordExist)
                {
                    if (string.IsNullOrEmpty(this.currentPassword) || this.nowSettingPassword != this.currentPassword)
                    {
                        this.ShowMessageDialog(Resources.MsgOptionCurrentPassInvalid, MessageTypes.Warning);
                        return;
                    }
                }

                // Only both fields empty gives this message. For example, "abc" and "" reach the
                // mismatch check below instead.
                if (string.IsNullOrEmpty(this.NewPassword) && string.IsNullOrEmpty(this.NewPassword2))
                {
                    this.ShowMessageDialog(Resources.MsgOptionInputNewPasswordNotInput, MessageTypes.Warning);
                    return;
                }

                if (this.NewPassword != this.NewPassword2)
                {
                    this.ShowMessageDialog(Resources.MsgOptionInputNewPasswordUnMatch, MessageTypes.Warning);
                    return;
                }

                passwordSetting = this.NewPassword;
                isChanged = true;
            }

            // Set before the writes so the handler ignores the change events they raise.
            this.isChanging = true;
            if (this.IsWriteLockChecked)
            {
                AppSettings.Instance.IsWriteLock = true;

                // Without a new password this writes back the snapshot, leaving the password as it
                // was.
                AppSettings.Instance.WriteLockPassword = passwordSetting;
            }
            else
            {
                // Clearing the lock leaves the stored password untouched.
                AppSettings.Instance.IsWriteLock = false;
            }

            if (isChanged)
            {
                this.ShowMessageDialog(AppSettings.Instance.IsWriteLock ? Resources.MsgOptionWriteLocked : Resources.MsgOptionWriteUnLocked, MessageTypes.Warning);
            }

            // Set before closing so ExitDialog skips its restore.
            this.isDecision = true;
            this.CloseDialogWindow();
        }

        /// <summary>
        /// Applies the same rules as OK, but fails when either new-password field is empty, not
        /// only when both are.
        /// </summary>
        private bool CanExecuteDecisionCommand()
        {
            if (!this.IsWriteLockChecked || !this.IsNewPasswordChecked)
            {
                return true;
            }

            if (this.IsPasswordExist)
            {
                if (string.IsNullOrEmpty(this.currentPassword) || this.nowSettingPassword != this.currentPassword)
                {
                    return false;
                }
            }

            if (string.IsNullOrEmpty(this.NewPassword) || string.IsNullOrEmpty(this.NewPassword2))
            {
                return false;
            }

            if (this.NewPassword != this.NewPassword2)
            {
                return false;
            }

            return true;
        }

        private void Instance_EventSettingsFileChanged(object sender, EventArgs e)
        {
            if (!this.isChanging)
            {
                // Runs the update on the WPF UI thread and waits for it, because it changes bound
                // properties.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The flag wraps the setter call so the prompt is skipped; nowSettingPassword
                    // then follows the stored password.
                    this.isSynchronize = true;
                    this.IsWriteLockChecked = AppSettings.Instance.IsWriteLock;
                    this.nowSettingPassword = AppSettings.Instance.WriteLockPassword;
                    this.isSynchronize = false;
                }));
            }
        }
    }
}
