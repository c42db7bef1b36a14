/*
 * Lists the PC's network adapters that are up, other than loopback and tunnel adapters, and shows
 * the first IPv4 address, mask and gateway of the selected one for editing. On OK it asks for
 * confirmation, then starts this assembly's own file again with the "runas" verb and an "ipChange"
 * argument line built from the adapter's MAC address, its name and the edited values. It waits for
 * that process off the UI thread, and the exit code picks the message: 0 closes the dialog as a
 * success, and anything else reports a failure and leaves the dialog open. The host must assign
 * ShowMessageDialog, ShowSplash, CloseSplash and CloseDialogWindow before OK or Cancel runs,
 * because they are called without a null check.
 */
using ConetCommon.Logs;
using SolveRex;
using static SolveRex.MessageDialog;
using HGEngineeringTool.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// PCのイーサネットIP設定変更ダイアログ用のViewModel。
    /// </summary>
    public class EthernetIpChangeDialogVm : ViewModelBase, IDialogVm
    {
        /// <summary>
        /// Backing fields for the bound text boxes; the OK command reads these fields directly when
        /// it builds the argument line, so they always hold the latest edited values.
        /// </summary>
        private string ipAddress;
        private string subnetMask;
        private string defaultGateway;
        /// <summary>
        /// Stays null when no adapter passes the constructor's filter, which is what the OK command
        /// checks for.
        /// </summary>
        private NetworkInterface selectedItem;
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public EthernetIpChangeDialogVm()
        {
            OkCommand = new DelegateCommand(ExecuteOkCommandAsync);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);

            // The adapter list is taken once, at construction, and is not refreshed while the
            // dialog is open.
            Items = NetworkInterface.GetAllNetworkInterfaces().Where(w =>
                (w.OperationalStatus == OperationalStatus.Up)
                && (w.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                && (w.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                ).ToList();

            // The first adapter is selected only when at least one adapter passes the filter.
            if (Items.Count > 0)
            {
                // Assigned through the property rather than the field, so SetIpProperties fills
                // the address, mask and gateway for the first adapter.
                SelectedItem = Items[0];
            }
        }

        /// <summary>
        /// EthernetItemの取得/設定
        /// </summary>
        public NetworkInterface SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // The field is set before SetIpProperties, and the value must not be null because
                // SetIpProperties calls GetIPProperties on it; any values the user typed are
                // overwritten when the selection changes.
                selectedItem = value;
                SetIpProperties(selectedItem);
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// EthernetItemのリストを取得する
        /// </summary>
        public List<NetworkInterface> Items { get; set; }

        /// <summary>
        /// IPアドレスの取得/設定
        /// </summary>
        public string IpAddress
        {
            get { return ipAddress; }
            set
            {
                ipAddress = value;
                OnPropertyChanged(nameof(IpAddress));
            }
        }

        /// <summary>
        /// Subnet_maskの取得/設定
        /// </summary>
        public string SubnetMask
        {
            get { return subnetMask; }
            set
            {
                subnetMask = value;
                OnPropertyChanged(nameof(SubnetMask));
            }
        }

        /// <summary>
        /// デフォルトゲートウェイの取得/設定
        /// </summary>
        public string DefaultGateway
        {
            get { return defaultGateway; }
            set
            {
                defaultGateway = value;
                // The exact string "..." is stored as null, and QuoteArgument then passes it to
                // the child process as an empty quoted argument "".
                if (value == "...")
                {
                    defaultGateway = null;
                }
                OnPropertyChanged(nameof(DefaultGateway));
            }
        }

        /// <summary>
        /// OKボタンコマンド
        /// </summary>
        public DelegateCommand OkCommand { get; private set; }

        /// <summary>
        /// キャンセルボタンコマンド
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
            // Only logs; the device selection is not expected to change while this dialog is
            // shown.
            ConetLog.Print(LogLevels.Detail, LogTypes.Design, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        /// <summary>
        /// MACアドレス文字列作成
        /// </summary>
        /// <param name="physicalAddress"></param>
        /// <returns></returns>
        private static string CreateMacAddress(string physicalAddress)
        {
            // No address gives null, which the string concatenation on the argument line turns
            // into nothing.
            if (string.IsNullOrEmpty(physicalAddress))
            {
                return null;
            }
            string s = ":";

            // Splits the first 12 hex characters into pairs, e.g. "001122AABBCC" becomes
            // "00:11:22:AA:BB:CC"; input shorter than 12 characters throws
            // ArgumentOutOfRangeException.
            return physicalAddress.Substring(0, 2) + s
                 + physicalAddress.Substring(2, 2) + s
                 + physicalAddress.Substring(4, 2) + s
                 + physicalAddress.Substring(6, 2) + s
                 + physicalAddress.Substring(8, 2) + s
                 + physicalAddress.Substring(10, 2);
        }

        /// <summary>
        /// コマンドライン引数として安全に渡せるよう引用符で囲む
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string QuoteArgument(string value)
        {
            // Null or empty is returned as an empty quoted pair, so that argument keeps its place
            // on the command line.
            if (string.IsNullOrEmpty(value))
            {
                return "\"\"";
            }
            // Follows the Windows command-line quoting rules: backslashes directly before a quote
            // are doubled and the quote is escaped, so a"b becomes a\"b and a\"b becomes a\\\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so that they do not escape the closing quote that
            // is added next, e.g. C:\ becomes "C:\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Ip情報の設定
        /// </summary>
        /// <param name="ni"></param>
        private void SetIpProperties(NetworkInterface ni)
        {
            IPInterfaceProperties ipProp = ni.GetIPProperties();

            // Only the first IPv4 unicast address is used; an adapter with only IPv6 addresses
            // gets null for both the address and the mask.
            var ipAddr = ipProp.UnicastAddresses.Where(w =>
                (w.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                ).FirstOrDefault();
            IpAddress = ipAddr != null ? ipAddr.Address.ToString() : null;
            SubnetMask = ipAddr != null ? ipAddr.IPv4Mask.ToString() : null;
            // Takes the first entry of the gateway list; the assignment goes through
            // DefaultGateway, so the "..." rule above applies here too.
            DefaultGateway = ipProp.GatewayAddresses.Count == 0 ? null : ipProp.GatewayAddresses.ToList().ElementAt(0).Address.ToString();
        }

        /// <summary>
        /// OKボタンコマンド実行
        /// </summary>
        private async void ExecuteOkCommandAsync()
        {
            // With no adapter to select there is nothing to change.
            if (selectedItem == null)
            {
                return;
            }

            // Only a Yes answer goes on; every other result of the OkNg dialog leaves the settings
            // unchanged.
            if (ShowMessageDialog.Invoke(Resources.MsgPCEthernetSetting, MessageDialog.MessageTypes.OkNg) != MessageBoxResult.Yes)
            {
                return;
            }
            string appPath = Assembly.GetExecutingAssembly().Location;

            if (!File.Exists(appPath))
            {
                // Thrown before the first await, so it leaves this async void method on the UI
                // thread's synchronization context instead of reaching a caller.
                throw new FileNotFoundException();
            }

            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = appPath;
            // The "runas" verb asks Windows to start the process elevated; if the user declines
            // the prompt, a Win32Exception is thrown and is caught below.
            psi.Verb = "runas";
            psi.Arguments = "ipChange" + " " + CreateMacAddress(selectedItem.GetPhysicalAddress().ToString()) + " " + QuoteArgument(selectedItem.Name) + " " + QuoteArgument(ipAddress) + " " + QuoteArgument(subnetMask) + " " + QuoteArgument(defaultGateway);

            // A null cancel action is passed, so the splash offers nothing that stops the child
            // process.
            ShowSplash(Resources.MsgPCEthernetSettingChanging, null);

            // WaitForExit runs on a pool thread so the UI stays responsive, and the await resumes
            // on the UI thread for the splash and dialog calls that follow.
            int exitCode = await Task.Run(() =>
             {
                 try
                 {
                     using (Process pc = Process.Start(psi))
                     {
                         pc.WaitForExit();
                         return pc.ExitCode;
                     }
                 }
                 catch (System.ComponentModel.Win32Exception)
                 {

                     // A start failure, such as a declined elevation prompt, is mapped to exit
                     // code 1 so it is reported as a failure.
                     return 1;
                 }
             });

            CloseSplash();
            Application.Current.MainWindow.Activate();

            // Only exit code 0 counts as success; on failure the dialog stays open so the values
            // can be changed and tried again.
            if (exitCode == 0)
            {
                ShowMessageDialog(Resources.MsgPCEthernetSettingSuccess, MessageDialog.MessageTypes.Information);
                CloseDialogWindow.Invoke();
            }
            else
            {
                ShowMessageDialog(Resources.MsgPCEthernetSettingFailure, MessageDialog.MessageTypes.Information);
            }
        }

        /// <summary>
        /// キャンセルボタンコマンド実行。
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Closes without starting any process, so the adapter settings are not changed.
            CloseDialogWindow();
        }
    }
}
