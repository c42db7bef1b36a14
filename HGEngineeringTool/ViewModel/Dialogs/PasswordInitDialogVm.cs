/*
 * Resets the write-lock password with a one-time initialization code. RequestCode is shown to the
 * user, who enters a matching code. ExecuteInitialzeCommand rejects empty or non-printable input
 * and then asks OnetimeCodeHelper.ValidInitCode to check it. On success the stored password is
 * cleared and the lock turned off. PasswordInitalized then tells the caller, after the window
 * closes, whether that happened.
 */
using SolveRex;
using static SolveRex.MessageDialog;
using HGEngineeringTool.Model;
using HGEngineeringTool.Properties;
using System;
using System.Text.RegularExpressions;
using ConetCommon.Logs;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    public class PasswordInitDialogVm : ViewModelBase, IDialogVm
    {
        /// <summary>
        /// These three constants are passed unchanged to the helper for both generating and
        /// validating codes.
        /// </summary>
        private const int ReqCodeLength = 6;
        private const int OtpDay = 7;
        private const int ProductId = 204800;

        private string initialzeCode = string.Empty;
        private ConetCommon.Utilities.Helpers.OnetimeCodeHelper onetimeCodeHelper = new ConetCommon.Utilities.Helpers.OnetimeCodeHelper();

        public PasswordInitDialogVm()
        {
            this.InitialzeCommand = new DelegateCommand(new Action(this.ExecuteInitialzeCommand));
            this.CancelCommand = new DelegateCommand(new Action(this.ExecuteCancelCommand));
        }

        public Action CloseDialogWindow { get; set; }

        public DelegateCommand InitialzeCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Computed by the helper on every read and not stored here.
        /// </summary>
        public string RequestCode { get { return this.onetimeCodeHelper.GetRequestCode(ReqCodeLength); } }
        public string InitialzeCode
        {
            get
            {
                return this.initialzeCode;
            }

            set
            {
                this.initialzeCode = value;
                this.OnPropertyChanged(() => this.InitialzeCode);
            }
        }

        /// <summary>
        /// False unless initialization succeeded; the caller reads it after the dialog closes.
        /// </summary>
        public bool PasswordInitalized { private set; get; }

        public System.Func<string, MessageTypes, System.Windows.MessageBoxResult> ShowMessageDialog { get; set; }

        public Action<string, Action> ShowSplash { get; set; }

        public Action CloseSplash { get; set; }

        public Action<IDialogVm> ShowDialogWindow { get; set; }

        public void EnterDialog()
        {
        }

        public void ExitDialog()
        {
        }

        public void SelectedDeviceChanged()
        {
            ConetLog.Print(LogLevels.Trace, LogTypes.Debug, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        private void ExecuteInitialzeCommand()
        {
            if (string.IsNullOrEmpty(this.InitialzeCode))
            {
                this.ShowMessageDialog(Resources.MsgPassInitNoInput, MessageTypes.Warning);
                return;
            }

            // Accepts only printable ASCII, space through tilde, so pasted control characters or
            // non-ASCII text are rejected before validation.
            var regex = new Regex(@"^[\x20-\x7E]+$");
            if (!regex.Match(this.InitialzeCode).Success)
            {
                this.ShowMessageDialog(Resources.MsgPassInitInvalid, MessageTypes.Warning);
                return;
            }

            if (!this.onetimeCodeHelper.ValidInitCode(ReqCodeLength, OtpDay, ProductId, this.InitialzeCode))
            {
                this.ShowMessageDialog(Resources.MsgPassInitInvalid, MessageTypes.Warning);
                return;
            }

            // Both settings are cleared together, so the lock is never left on without a password.
            AppSettings.Instance.WriteLockPassword = string.Empty;
            AppSettings.Instance.IsWriteLock = false;

            this.ShowMessageDialog(Resources.MsgPassInitSuccess, MessageTypes.Warning);
            this.PasswordInitalized = true;
            this.CloseDialogWindow();
        }

        private void ExecuteCancelCommand()
        {
            // Set explicitly so a cancelled dialog reports false.
            this.PasswordInitalized = false;
            this.CloseDialogWindow();
        }
    }
}
