/*
 * View model of the IO-Link device settings tab. EnterPage picks up the selected device, reads its
 * settings the first time and raises the tree polling counter. ExitPage lowers that counter again,
 * so the two calls must come in pairs. The three commands send settings, read settings or write
 * process data through Execute, which shows an error dialog on failure and refreshes every
 * binding.
 */
using SolveRex;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Windows;

namespace HGEngineeringTool.ViewModel.Pages
{
    /// <summary>
    /// IO-Linkデバイスの設定タブのViewModel（IODDのパラメータとプロセスデータ）
    /// </summary>
    public class IOLinkDeviceSettingTabPageVm : ViewModelBase, IPageVm
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IOLinkDeviceSettingTabPageVm()
        {
            // Each lambda reads this.Device when it runs, not when it is created, so the commands
            // act on the device picked by the latest EnterPage. With no IO-Link device selected,
            // Device is null and running a command throws.
            this.SendDeviceCommand = new DelegateCommand(() => this.Execute(this.Device.WriteSettings));
            this.ReceiveDeviceCommand = new DelegateCommand(() => this.Execute(this.Device.ReadSettings));
            // ProcessDataOut is parsed as hexadecimal, two digits per byte, so "0A1B" gives the
            // bytes 0x0A and 0x1B. Text that is not hex throws when the command runs.
            this.WriteProcessDataCommand = new DelegateCommand(() => this.Execute(() => this.Device.WriteProcessData(SoapHexBinary.Parse(this.ProcessDataOut).Value)));
        }

        public DelegateCommand SendDeviceCommand { get; private set; }

        public DelegateCommand ReceiveDeviceCommand { get; private set; }

        public DelegateCommand WriteProcessDataCommand { get; private set; }

        /// <summary>
        /// 選択中のデバイス（パラメータはParameters、プロセスデータインはMeasuredValueText）
        /// </summary>
        public IOLinkDevice Device { get; private set; }

        /// <summary>
        /// 書き込むプロセスデータアウト（16進文字列）
        /// </summary>
        public string ProcessDataOut { get; set; } = string.Empty;

        /// <summary>
        /// ページ表示時の処理（パラメータがまだ無ければデバイスから読んで作り、選択中デバイスのプロセスデータを読み続ける）
        /// </summary>
        public void EnterPage()
        {
            this.Device = AppManager.Instance.SelectedDevice as IOLinkDevice;
            // Settings are read only while the parameter list is empty, so leaving and reentering
            // the page keeps the values already loaded.
            if (this.Device != null && this.Device.Parameters.Count == 0)
            {
                this.Device.ReadSettings();
            }
            // The counter is raised even when no IO-Link device is selected. ExitPage lowers it
            // unconditionally, which keeps the pair balanced.
            PollingManager.Instance.ReadTreeValue++;
            // Device has no change notification of its own, so all bindings are refreshed here.
            this.RaiseAllPropertyChanged();
        }

        /// <summary>
        /// ページ離脱時の処理
        /// </summary>
        /// <returns>常にtrue</returns>
        public bool ExitPage()
        {
            PollingManager.Instance.ReadTreeValue--;
            return true;
        }

        /// <summary>
        /// デバイスとの通信を行い、失敗を通知する
        /// </summary>
        private void Execute(System.Func<bool> communicate)
        {
            // Failure is reported through the main window's view model, so
            // Application.Current.MainWindow.DataContext must be a MainWindowVm whenever a command
            // fails.
            if (!communicate())
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorSensor, MessageDialog.MessageTypes.Error);
            }
            // Bindings are refreshed whether or not the exchange succeeded.
            this.RaiseAllPropertyChanged();
        }
    }
}
