/*
 * View model of the calibration dialog, bound to the selected HG controller. When the window
 * closes, it switches calibration mode off on that controller unless OK was pressed. OK sets
 * Result before closing, so ExitDialog, run from the window's Closed event, sees it. Cancel or any
 * other way of closing leaves Result false. CloseDialogWindow must be assigned before either
 * command runs, or invoking it throws.
 */
using ConetCommon.Logs;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using SolveRex;
using System;
using System.Windows;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// 校正ダイアログのViewModel（校正実行後に開き、確定するか解除するかを選ぶ）
    /// </summary>
    public class CalibrationDialogVm : IDialogVm
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CalibrationDialogVm()
        {
            OkCommand = new DelegateCommand(ExecuteOkCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            // The cast requires the selected device to be an HGController. Any other device type
            // throws InvalidCastException when the dialog is created.
            HgController = (HGController)AppManager.Instance.SelectedDevice;
        }

        /// <summary>
        /// 校正するコントローラ
        /// </summary>
        public HGController HgController { get; }

        /// <summary>
        /// 校正を確定した場合true
        /// </summary>
        public bool Result { get; private set; }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public Action CloseDialogWindow { get; set; }

        public Func<string, MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }

        public Action<string, Action> ShowSplash { get; set; }

        public Action CloseSplash { get; set; }

        public Action<IDialogVm> ShowDialogWindow { get; set; }

        public void EnterDialog()
        {
        }

        /// <summary>
        /// 確定せずに閉じた場合は校正を解除する
        /// </summary>
        public void ExitDialog()
        {
            // Result is false after Cancel and after closing the window directly, so both switch
            // calibration mode off. When Result is true, short-circuiting skips the write. A
            // failed write is only logged with its result code.
            if (!Result && !HgController.WriteCalibrationMode(false, out CommandBase.CommandResultTypes result))
            {
                ConetLog.Print(LogLevels.Warn, LogTypes.User1, "[CalibrationDialogVm][ExitDialog]校正解除中に通信異常発生 " + result);
            }
        }

        public void SelectedDeviceChanged()
        {
        }

        private void ExecuteOkCommand()
        {
            // Result is set before closing, so the ExitDialog triggered by the close keeps the
            // calibration.
            Result = true;
            CloseDialogWindow();
        }

        private void ExecuteCancelCommand()
        {
            CloseDialogWindow();
        }
    }
}
