/*
 * Shows version details for the running executable, taken from the file version resource of the
 * executing assembly. OK closes the dialog through the host-supplied delegate, and the update
 * command only shows a fixed message.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using SolveRex;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    public class VersionInformationDialogVm : ViewModelBase, IDialogVm
    {
        /// <summary>
        /// バージョン情報を取得します。
        /// </summary>
        private readonly FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(
            Assembly.GetExecutingAssembly().Location);
        
        public VersionInformationDialogVm()
        {
            this.OKCommand = new DelegateCommand(this.ExecuteOKCommand);
            this.UpdateCommand= new DelegateCommand(this.ExecuteUpdateCommand);
        }

        public DelegateCommand OKCommand { get; private set; }
        public DelegateCommand UpdateCommand { get; private set; }

        public string ToolName
        {
            get { return this.fileVersionInfo.ProductName; }
        }

        public string ToolVersion
        {
            get { return this.fileVersionInfo.FileVersion; }
        }

        public string Description
        {
            // Always returns an empty string; it does not read from the version resource.
            get { return String.Empty; }
        }

        public string Copyright
        {
            get { return this.fileVersionInfo.LegalCopyright; }
        }


        public Action CloseDialogWindow { get; set; }
        public Func<string, MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }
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
            ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Information, ConetCommon.Logs.LogTypes.Common, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        private void ExecuteOKCommand()
        {
            // The host must assign CloseDialogWindow before OK is pressed.
            this.CloseDialogWindow();
        }

        private void ExecuteUpdateCommand()
        {
            // Only shows a fixed message and does not act on anything.
            this.ShowMessageDialog("アップロードしました。(仮)", MessageDialog.MessageTypes.Yes);
        }
    }
}
