/*
 * Backs the device information tab for whichever device AppManager has selected when the page is
 * entered. It shows read-only details, lets the user rename the device, and runs maintenance
 * operations: initialize, restart, Ethernet reconfiguration, firmware update, error-log export and
 * the startup-count setting. EnterPage stores the device in conetDevice, fills the maintenance
 * items and Ethernet fields, and registers with PollingManager; ExitPage undoes that registration,
 * so the two must be called in pairs. Most properties choose their result by casting conetDevice
 * to one of several device classes and return null when the cast does not apply. The initialize,
 * restart, Ethernet and label-write flows first switch polling off and wait for a running poll to
 * end. They then do the device work on a worker task behind a splash screen and re-enable polling
 * in a finally block before reporting through the main window's message dialogs.
 */
namespace HGEngineeringTool.ViewModel.Pages
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using Solriro.Models;
    using Solriro.Types;
    using ConetCommon.Logs;
    using ConetCommon.Utilities.Attributes;
    using ConetCommon.Utilities.Helpers;
    using SolveRex;
    using HGEngineeringTool.Drivers.HGT.Command;
    using HGEngineeringTool.Model;
    using HGEngineeringTool.Model.Managers;
    using HGEngineeringTool.Properties;
    using HGEngineeringTool.Utilities.Helpers;
    using HGEngineeringTool.ViewModel.Dialogs;
    using HGEngineeringTool.ViewModel.Items;
    using CommonUI.UserControls.DeviceTree;
    using Microsoft.Win32;
    using ConnectionTypes = Solriro.Types.ConetEnums.ConnectionTypes;

    /// <summary>
    /// コントローラー情報ページ
    /// </summary>
    public class ControllerInfomationTabPageVm : SolveRex.ViewModelBase, IPageVm
    {
        /// <summary>
        /// 取り扱うデバイスです。
        /// </summary>
        private Model.ConetDevice conetDevice = null;
        /// <summary>
        /// Ethernet values edited on the page. EnterPage fills them from the HLG controller only
        /// when it is online over IPv4FE1; otherwise they keep whatever they held before, null for
        /// a fresh instance.
        /// </summary>
        private string ipAddress;
        private string subnetMask;
        private string defaultGateway;
        /// <summary>
        /// Port number sent together with the address fields by the Ethernet configuration command;
        /// it starts at 0 until EnterPage copies it from the controller.
        /// </summary>
        private ushort ipv4PortNo;

        /// <summary>
        /// Maintenance内容のアイテム群を取得します。
        /// </summary>
        public ObservableCollection<ConetDeviceMaintenanceInfomationItem> MaintenanceItems { get; } = new ObservableCollection<ConetDeviceMaintenanceInfomationItem>();

        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        public ControllerInfomationTabPageVm()
        {
            // Every command is wired to one of this class's handlers; only the firmware-update and
            // error-log commands also get a CanExecute predicate, so the rest are always enabled.
            this.InitControllerCommand = new DelegateCommand(this.ExecuteInitControllerCommandAsync);
            this.RestartControllerCommand = new DelegateCommand(this.ExecuteRestartControllerCommandAsync);
            this.EthernetConfigCommand = new DelegateCommand(this.ExecuteEthernetConfigCommandAsync);
            this.EthernetIpChangeCommand = new DelegateCommand(this.ExecuteEthernetIpChangeCommand);
            // The predicate is re-evaluated only when RaiseCanExecuteChanged is called, which
            // EnterPage does after conetDevice has been set; before that the button state reflects
            // a null device.
            this.UpdateControllerCommand = new DelegateCommand(this.ExecuteUpdateControllerCommandAsync, this.CanExecuteUpdateControllerCommandAsync);
            this.ErrorLogCommand = new DelegateCommand(this.ExecuteErrorLogCommandAsync, this.CanExecuteErrorLogCommandAsync);
            this.UpdateMaintenanceInfoCommand = new DelegateCommand(this.ExecuteUpdateMaintenanceInfoCommand);
        }

        #region Commands
        #region InitControllerCommand
        /// <summary>
        /// コントローラー初期化ボタンコマンドを取得します。
        /// </summary>
        public DelegateCommand InitControllerCommand { get; private set; }

        /// <summary>
        /// InitControllerCommand コマンドメソッドを実行します。
        /// </summary>
        private async void ExecuteInitControllerCommandAsync()
        {
            // Only devices implementing IMaintenance can be initialized; any other device returns
            // here without showing any dialog.
            var maintenance = this.conetDevice as Solriro.Models.IMaintenance;
            if (maintenance == null)
            {
                return;
            }

            // ダイアログOKで確定
            if (this.PXController != null || this.HLGController != null)
            {
                // PX and HLG controllers get the sensor wording and every other device gets the
                // controller wording; in both cases the flow continues only when the dialog
                // returns Yes.
                if (((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgInitSensor, MessageDialog.MessageTypes.OKCancel) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            else
            {
                if (((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgInitController, MessageDialog.MessageTypes.OKCancel) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            // ファイルセーブ未実施の場合、保存確認するか選択
            var result = ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgInitSensorFileSave, MessageDialog.MessageTypes.YesNoCancel);
            // Yes runs Save As, which marks the project saved only when the file is written; No
            // continues without saving; Cancel aborts before any device traffic takes place.
            switch (result)
            {
                case MessageBoxResult.Yes:
                    // よろしければ名前を付けて保存実施
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).SaveFileAsCommand.Execute(null);
                    break;
                case MessageBoxResult.No:
                    break;
                case MessageBoxResult.Cancel:
                    // Cancel leaves before the splash is shown and before polling is touched, so
                    // nothing has to be undone.
                    return;
            }

            // 初期化実施
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgInitializingController);
            // Stays false unless the worker task completes and returns true, which selects the
            // failure message below.
            var isSuccess = false;
            try
            {
                // 送受信中ならPollingが終わるのを待つ
                PollingManager.Instance.IsEnabled = false;
                // Bounds the wait for an in-flight poll: the loop checks every 50 ms and gives up
                // after 60000 ms, which is about 1200 passes. It then logs a warning and goes on
                // with the device work anyway.
                var timeoutWatcher = new Stopwatch();
                timeoutWatcher.Start();
                while (PollingManager.Instance.IsRunning)
                {
                    // Re-asserting the flag on every pass keeps polling off even if something else
                    // switched it back on while this flow waited.
                    PollingManager.Instance.IsEnabled = false;
                    if (timeoutWatcher.ElapsedMilliseconds > 60000)
                    {
                        ConetLog.Print(LogLevels.WARN, LogTypes.ERROR, "(ControllerInfomationTabPageVm.ExecuteInitControllerCommandAsync) Polling停止待ち タイムアウト発生");
                        break;
                    }
                    // An awaited delay hands control back to the UI thread between checks, so the
                    // splash keeps rendering and the poll can finish instead of the dispatcher
                    // being blocked.
                    await Task.Delay(50);
                }
                // The steps run in order and stop at the first false. For example, if Initialize
                // succeeds but ReadSettings returns false, ReadInfo is never called and the result
                // is false. ReadSettings runs only for devices that also implement ISetting.
                isSuccess = await Task.Run(() =>
                {
                    if (!maintenance.Initialize())
                    {
                        return false;
                    }

                    var setting = this.conetDevice as ISetting;
                    if (setting != null)
                    {
                        if (!setting.ReadSettings())
                        {
                            return false;
                        }
                    }

                    if (!maintenance.ReadInfo())
                    {
                        return false;
                    }

                    return true;
                });
            }
            finally
            {
                // Runs even when the wait or the worker task throws, so a failed initialize does
                // not leave polling switched off.
                PollingManager.Instance.IsEnabled = true;
            }

            if (isSuccess)
            {
                // The result message follows the same PX/HLG-versus-other split as the
                // confirmation dialog.
                if (this.PXController != null || this.HLGController != null)
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgInitSensorSuccess, MessageDialog.MessageTypes.OK);
                }
                else
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgInitControllerSuccess, MessageDialog.MessageTypes.OK);
                }
            }
            else
            {
                // A failed controller initialize is reported with the controller
                // communication-error text rather than an initialize-specific one.
                if (this.PXController != null || this.HLGController != null)
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgInitSensorFailure, MessageDialog.MessageTypes.OK);
                }
                else
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.OK);
                }
            }
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);

            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CloseSplash();

            // 表示の更新指示
            this.RaiseAllPropertyChanged();
        }
        #endregion // InitControllerCommand

        #region RestartControllerCommand
        /// <summary>
        /// コントローラーリスタートボタンコマンドを取得します。
        /// </summary>
        public DelegateCommand RestartControllerCommand { get; private set; }

        /// <summary>
        /// RestartControllerCommand コマンドメソッドを実行します。
        /// </summary>
        private async void ExecuteRestartControllerCommandAsync()
        {
            // Same IMaintenance guard as initialize: any other device returns silently.
            var maintenance = this.conetDevice as Solriro.Models.IMaintenance;
            if (maintenance == null)
            {
                return;
            }

            // ダイアログOKで確定
            if (((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgRestartSensor, MessageDialog.MessageTypes.OKCancel) != MessageBoxResult.Yes)
            {
                return;
            }

            // 初期化実施
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgRestartingController);
            // Stays false unless the Restart call on the worker task returns true.
            var isSuccess = false;
            try
            {
                // 送受信中ならPollingが終わるのを待つ
                PollingManager.Instance.IsEnabled = false;
                // Same wait as initialize: checked every 50 ms and abandoned after 60 seconds with
                // a warning.
                var timeoutWatcher = new Stopwatch();
                timeoutWatcher.Start();
                while (PollingManager.Instance.IsRunning)
                {
                    PollingManager.Instance.IsEnabled = false;
                    if (timeoutWatcher.ElapsedMilliseconds > 60000)
                    {
                        ConetLog.Print(LogLevels.WARN, LogTypes.ERROR, "(ControllerInfomationTabPageVm.ExecuteInitControllerCommandAsync) Polling停止待ち タイムアウト発生");
                        break;
                    }
                    await Task.Delay(50);
                }
                // Restart is the only step here; no settings or info are re-read afterwards.
                isSuccess = await Task.Run(() =>
                {
                    if (!maintenance.Restart())
                    {
                        return false;
                    }

                    return true;
                });
            }
            finally
            {
                // Re-enables polling whether the restart succeeded, failed or threw.
                PollingManager.Instance.IsEnabled = true;
            }

            // Failure uses the sensor communication-error text for every device type, unlike
            // initialize, which splits the wording.
            if (isSuccess)
            {
                ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgRestartSensorSuccess, MessageDialog.MessageTypes.OK);
            }
            else
            {
                ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorSensor, MessageDialog.MessageTypes.OK);
            }

            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CloseSplash();

            // 表示の更新指示
            this.RaiseAllPropertyChanged();
        }
        #endregion // RestartControllerCommand

        #region
        /// <summary>
        /// Ethernet設定ボタンコマンドを取得します。
        /// </summary>
        public DelegateCommand EthernetConfigCommand { get; private set; }

        /// <summary>
        /// EthernetConfigCommand コマンドメソッドを実行します。
        /// </summary>
        private async void ExecuteEthernetConfigCommandAsync()
        {
            // Reconfiguration needs both the IMaintenance restart and the HLG controller's
            // Ethernet write; if either is missing the command returns silently.
            var maintenance = this.conetDevice as Solriro.Models.IMaintenance;
            if (maintenance == null)
            {
                return;
            }
            // Non-HLG devices stop here, which matches IsEthernetInfo hiding the Ethernet section
            // for them.
            if (this.HLGController == null)
            {
                return;
            }

            // ダイアログOKで確定
            if (((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgUpdateSensor, MessageDialog.MessageTypes.OKCancel) != MessageBoxResult.Yes)
            {
                return;
            }

            // リスタートと更新を実施
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgUpdatingSensor);
            // Stays false unless write, restart and the connection-info copy all complete on the
            // worker task.
            var isSuccess = false;
            try
            {
                // 送受信中ならPollingが終わるのを待つ
                PollingManager.Instance.IsEnabled = false;
                // Same bounded wait for a running poll as the other device operations: checked
                // every 50 ms for at most 60 seconds.
                var timeoutWatcher = new Stopwatch();
                timeoutWatcher.Start();
                while (PollingManager.Instance.IsRunning)
                {
                    PollingManager.Instance.IsEnabled = false;
                    if (timeoutWatcher.ElapsedMilliseconds > 60000)
                    {
                        ConetLog.Print(LogLevels.WARN, LogTypes.ERROR, "(ControllerInfomationTabPageVm.ExecuteInitControllerCommandAsync) Polling停止待ち タイムアウト発生");
                        break;
                    }
                    await Task.Delay(50);
                }

                // Order matters: the configuration is written first, then the restart is issued,
                // and only then is the stored connection info updated. A failed write therefore
                // never restarts the controller.
                isSuccess = await Task.Run(() =>
                {
                    //成功したらUPDATE＋リスタート
                    // EthernetのConfigデータを書き込み
                    if (!this.HLGController.WriteEthernetConfig(this.ipv4PortNo, this.IpAddress, this.subnetMask, this.defaultGateway))
                    {
                        return false;
                    }

                    // リスタートを実施指示を出す
                    if (!maintenance.Restart())
                    {
                        return false;
                    }

                    // Deviceのデータを更新
                    var deviceInfo = this.HLGController.DeviceInfo.ConnectionInfo.IPv4[0];
                    deviceInfo.IpAddress = this.HLGController.Ipv4Info.IpAddress;
                    deviceInfo.Subnet = this.HLGController.Ipv4Info.Subnet;
                    deviceInfo.Gateway = this.HLGController.Ipv4Info.Gateway;
                    deviceInfo.Port1.Number = this.HLGController.Ipv4Info.Port1.Number;

                    return true;
                });
            }
            finally
            {
                // Polling comes back on whatever the outcome, before any message is shown.
                PollingManager.Instance.IsEnabled = true;
            }

            // The splash is closed only after the user has dismissed the result dialog.
            if (isSuccess)
            {
                ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgUpdateSensorSuccess, MessageDialog.MessageTypes.OK);
            }
            else
            {
                ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgUpdateSensorFailure, MessageDialog.MessageTypes.OK);
            }
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CloseSplash();

            // コマンドを実行できるか
            this.EthernetConfigCommand.RaiseCanExecuteChanged();

            // 表示の更新指示
            this.RaiseAllPropertyChanged();
        }
        #endregion

        #region
        /// <summary>
        /// IP変更ボタンコマンドを取得します。
        /// </summary>
        public DelegateCommand EthernetIpChangeCommand { get; private set; }

        /// <summary>
        /// EthernetIpChangeCommand コマンドメソッドを実行します。
        /// </summary>
        private void ExecuteEthernetIpChangeCommand()
        {
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowDialogWindow(new EthernetIpChangeDialogVm());
        }
        #endregion

        #region
        /// <summary>
        /// Called from the Label setter for online devices and not awaited there, so the setter
        /// returns before the write has finished; the refresh at the end is what updates the bound
        /// text.
        /// </summary>
        private async void WriteLabelAsync(string label)
        {
            // Re-checks IMaintenance because this method reads conetDevice again instead of
            // receiving the device from the setter.
            var maintenance = this.conetDevice as Solriro.Models.IMaintenance;
            if (maintenance == null)
            {
                return;
            }

            //コントローラ設定へ反映を実施する旨のスプラッシュ画面表示
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgWritingSetting);
            // Stays false unless WriteLabel on the worker task returns true.
            var isSuccess = false;
            try
            {
                // 送受信中ならPollingが終わるのを待つ
                PollingManager.Instance.IsEnabled = false;
                // Same bounded wait as the other device operations: up to 60 seconds in 50 ms
                // steps.
                var timeoutWatcher = new Stopwatch();
                timeoutWatcher.Start();
                while (PollingManager.Instance.IsRunning)
                {
                    PollingManager.Instance.IsEnabled = false;
                    if (timeoutWatcher.ElapsedMilliseconds > 60000)
                    {
                        ConetLog.Print(LogLevels.WARN, LogTypes.ERROR, "(ControllerInfomationTabPageVm.WriteLabelAsync) Polling停止待ち タイムアウト発生");
                        break;
                    }
                    await Task.Delay(50);
                }
                // Waits half a second on the worker thread before writing, so the splash shows for
                // at least that long even when the write is instant.
                isSuccess = await Task.Run(() =>
                {
                    //書き込んで見えるように表示を少し待つ
                    Thread.Sleep(500);

                    //Labelの書き込み
                    if (!maintenance.WriteLabel(label))
                    {
                        return false;
                    }

                    return true;
                });
            }
            finally
            {
                PollingManager.Instance.IsEnabled = true;
            }

            //失敗したらエラーダイアログ
            if (!isSuccess)
            {
                // Only PX gets the sensor wording here; HLG and every other device get the
                // controller communication-error text, which differs from the initialize split.
                if (this.PXController != null)
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorSensor, MessageDialog.MessageTypes.OK);
                }
                else
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.OK);
                }
            }
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);
            // Raising Label makes the binding read conetDevice.Label again, so the box shows
            // whatever the model holds after the write, whether it succeeded or failed.
            this.OnPropertyChanged(() => this.Label);
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CloseSplash();
        }
        #endregion

        #region
        /// <summary>
        /// バージョンアップ実行ボタンコマンドを取得します。
        /// </summary>
        public DelegateCommand UpdateControllerCommand { get; private set; }

        /// <summary>
        /// UpdateControllerCommand コマンドメソッドを実行します。
        /// </summary>
        private bool CanExecuteUpdateControllerCommandAsync()
        {
            // True only when a device is set and it is a PX controller; null or any other device
            // class disables firmware update.
            var conetDevice = this.conetDevice;
            if (conetDevice != null)
            {
                var controller = conetDevice as PXController;
                if (controller != null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Sets the overlay before the file dialog and clears it on the single exit at the end, so
        /// every path through here leaves it cleared.
        /// </summary>
        private async void ExecuteUpdateControllerCommandAsync()
        {
            // Only .hex files are offered as update images.
            var dlg = new OpenFileDialog()
            {
                Filter = "バージョンアップファイル|*.hex"
            };
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).OverlayVisiblity = true;
            // ShowDialog returns a nullable bool; only an explicit true goes on, while cancel or
            // close falls through to clearing the overlay.
            if (dlg.ShowDialog() == true)
            {
                // The CRC is computed before confirmation and shown after a 0x prefix, so the user
                // can check the file before anything is sent.
                var crc = FirmUpdateHelper.GetFileCRC(this.conetDevice, dlg.FileName);
                if (((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog("ファイルのCRCは 0x" + crc + " です。\nバージョンアップ実行中は電源を切らないでください。\nバージョンアップしますか?", MessageDialog.MessageTypes.OKCancel) == MessageBoxResult.Yes)
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgWritingSetting);
                    // Polling is switched off, but unlike the initialize flow the code does not
                    // wait here for a running cycle to finish.
                    PollingManager.Instance.IsEnabled = false;
                    // The update runs on a worker task and returns an error value instead of a
                    // bool; Non alone counts as success.
                    var error = await Task.Run(() =>
                    {
                        return FirmUpdateHelper.Update(this.conetDevice, dlg.FileName);
                    });
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CloseSplash();
                    // Any result other than Non is reported with the same failure text.
                    if (error == FirmwareUpdateErrorTypes.Non)
                    {
                        ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog("バージョンアップに成功しました。", MessageDialog.MessageTypes.OK);
                    }
                    else
                    {
                        ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog("バージョンアップに失敗しました。", MessageDialog.MessageTypes.OK);
                    }

                    // Polling is re-enabled only on this confirmed path, which is also the only
                    // path that disabled it.
                    PollingManager.Instance.IsEnabled = true;
                }
            }
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
        }
        #endregion

        #region
        /// <summary>
        /// エラーログ収集ボタンコマンドを取得します。
        /// </summary>
        public DelegateCommand ErrorLogCommand { get; private set; }

        /// <summary>
        /// ErrorLogCommand コマンドメソッドを実行します。
        /// </summary>
        private bool CanExecuteErrorLogCommandAsync()
        {
            // Same rule as firmware update: enabled only for a PX controller.
            var conetDevice = this.conetDevice;
            if (conetDevice != null)
            {
                var controller = conetDevice as PXController;
                if (controller != null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Like the update command, the overlay is set first and cleared at the end; the failure
        /// branch below clears it itself because it returns early.
        /// </summary>
        private async void ExecuteErrorLogCommandAsync()
        {
            // The filter text comes from the resources, so the offered extension follows the
            // resource file.
            var dlg = new SaveFileDialog()
            {
                Filter = Resources.OtherFileDialogCSVFilter
            };
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).OverlayVisiblity = true;
            // Only a confirmed save path continues; cancel goes straight to clearing the overlay.
            if (dlg.ShowDialog() == true)
            {
                //出力実施する旨のスプラッシュ画面表示
                ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgReadingSetting);

                // The log is read from the PX controller on the worker thread. It is then written
                // with one WriteLine into the chosen file, UTF-8 encoded. Any exception thrown
                // while writing turns into a false result.
                var isSuccess = await Task.Run(() =>
                {
                    //errorLogを読込み
                    var log = this.PXController.ReadErrorLog();

                    //CSV出力
                    try
                    {
                        // Append is false, so an existing file at the chosen path is overwritten
                        // rather than extended.
                        using (var sw = new System.IO.StreamWriter(dlg.FileName, false, System.Text.Encoding.UTF8))
                        {
                            sw.WriteLine(log);
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // An I/O failure, for example the file still being open in another
                        // program, is what the message below asks the user to check.
                        return false;
                    }
                    catch (Exception)
                    {
                        // Every other exception is treated the same way, so the user sees one
                        // failure message whatever went wrong.
                        return false;
                    }
                    return true;
                });
                ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CloseSplash();
                // This branch clears the overlay itself because the return skips the reset at the
                // end of the method.
                if (!isSuccess)
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog("出力に失敗しました。すでに開かれていないか確認してください。", MessageDialog.MessageTypes.OK);
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
                    return;
                }

                // ダイアログOKで確定
                if (((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog("ログファイルを開きますか?", MessageDialog.MessageTypes.OKCancel) == MessageBoxResult.Yes)
                {
                    // The saved path is passed to FileHelper.Execute only when the user answers
                    // Yes; otherwise the file is just left on disk.
                    FileHelper.Execute(dlg.FileName);
                }
            }
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
        }
        #endregion

        #region
        /// <summary>
        /// Manual refresh of the two HG operating-time rows; the page shows the button only when
        /// IsMaintenanceManualUpdateDevice is true.
        /// </summary>
        public DelegateCommand UpdateMaintenanceInfoCommand { get; private set; }
        /// <summary>
        /// Runs synchronously on the calling thread. conetDevice must already be set by EnterPage.
        /// Offline devices and anything other than an HG controller do nothing.
        /// </summary>
        private void ExecuteUpdateMaintenanceInfoCommand()
        {
            if (!this.conetDevice.IsOnline)
            {
                return;
            }

            // HG is the only device type that handles this command; other types fall through
            // without a message.
            if (this.HgController != null)
            {
                // 内容を確認して更新することを確認するメッセージ（2018/10/01）
                if (((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgUpdateMaintenanceInfo, MessageDialog.MessageTypes.OKCancel) != MessageBoxResult.Yes)
                {
                    return;
                }

                // 1025モード以下:動作状態は取得不可
                if (this.HgController.VersionMode < HGController.VersionModes.PRO)
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(string.Format(Resources.MsgHeadVersionOld, HgController.HeadVersion), MessageDialog.MessageTypes.OK);
                    return;
                }

                // 動作状態取得
                if (!this.HgController.ReadOpticalAxisAdjustmentAndCalibrationStatus())
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.OK);
                    return;
                }

                // 光軸調整中:取得不可
                if (this.HgController.OpticalAxisAdjustmentAndCalibrationStatus == Status2.ExecuteOpticalAxisAdjustment)
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgOpticalAxisAdjustmentDoing, MessageDialog.MessageTypes.OK);
                    return;
                }

                // A communication failure leaves both rows showing their old values.
                if (!this.HgController.UpdateMaintenanceInfo())
                {
                    ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.OK);
                    return;
                }

                // Indexes 0 and 1 depend on EnterPage adding the controller row and then the head
                // row for HG controllers. A negative time shows "-": -1 becomes "-" while 1500
                // becomes "1500".
                this.MaintenanceItems[0].Value = this.HgController.ControllerOperatingTime < 0 ? "-" : this.HgController.ControllerOperatingTime.ToString();
                this.MaintenanceItems[1].Value = this.HgController.HeadOperatingTime < 0 ? "-" : this.HgController.HeadOperatingTime.ToString();
                // Raised after both rows are set, so bindings on the collection property refresh
                // once the pair is consistent.
                this.OnPropertyChanged(() => this.MaintenanceItems);
            }
        }
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// もしファイルのReadOnly設定から開いていたらTrue
        /// </summary>
        public bool IsFileReadOnlyOpen { get { return AppSettings.Instance.IsFileReadOnlyOpen; } }

        /// <summary>
        /// オンラインならtrueを返す
        /// </summary>
        public bool IsOnline { get { return this.conetDevice.IsOnline; } }

        /// <summary>
        /// The setters raise a change on every assignment, even when the value is the same, and
        /// they do no validation; the values reach the device only through the Ethernet
        /// configuration command.
        /// </summary>
        public ushort Ipv4PortNo
        {
            get { return this.ipv4PortNo; }
            set
            {
                this.ipv4PortNo = value;
                this.OnPropertyChanged(() => this.Ipv4PortNo);
            }
        }

        /// <summary>
        /// Read by the Ethernet configuration command through this property, whereas the other
        /// three values are read from their fields.
        /// </summary>
        public string IpAddress
        {
            get { return this.ipAddress; }
            set
            {
                this.ipAddress = value;
                this.OnPropertyChanged(() => this.IpAddress);
            }
        }

        public string SubnetMask
        {
            get { return this.subnetMask; }
            set
            {
                this.subnetMask = value;
                this.OnPropertyChanged(() => this.SubnetMask);
            }
        }

        public string DefaultGateway
        {
            get { return this.defaultGateway; }
            set
            {
                this.defaultGateway = value;
                this.OnPropertyChanged(() => this.DefaultGateway);
            }
        }

        /// <summary>
        /// HGヘッドが繋がっていたらTrue
        /// </summary>
        public bool IsHeadOnline { get { return this.HgController != null && this.HgController.IsHeadOnline; } }

        /// <summary>
        /// ベンダーのロゴ画像を取得する
        /// </summary>
        public ImageSource VendorImage
        {
            get
            {
                // The IO-Link master is checked before the IO-Link device; any other device has no
                // vendor image and yields null.
                if (this.IOLinkMasterLG2 != null)
                {
                    return this.IOLinkMasterLG2.VendorImage;
                }
                else if (this.IOLinkDevice != null)
                {
                    return this.IOLinkDevice.VendorImage;
                }
                return null;
            }
        }
        /// <summary>
        /// ベンダー名を返す
        /// </summary>
        public string VendorName
        {
            get
            {
                if (this.IOLinkMasterLG2 != null)
                {
                    return this.IOLinkMasterLG2.VendorName;
                }
                else if (this.IOLinkDevice != null)
                {
                    // An IO-Link device's vendor name comes from the identity in its current IODD
                    // description; a master supplies its own.
                    return this.IOLinkDevice.IODD.CurrentDescription.DeviceIdentity.VendorName;
                }
                return null;
            }
        }

        /// <summary>
        /// ベンダー詳細を返す
        /// </summary>
        public string VendorText
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    return this.IOLinkDevice.IODD.CurrentDescription.DeviceIdentity.VendorText.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// ベンダーIDを返す
        /// </summary>
        public string VendorId
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    // Formats the ID in base 16 with no padding and lowercase letters after a 0x
                    // prefix, for example 310 becomes "0x136".
                    return "0x" + Convert.ToString((int)this.IOLinkDevice.IODD.CurrentDescription.DeviceIdentity.VendorId, 16);
                }
                return null;
            }
        }

        /// <summary>
        /// ベンダーURLを返す
        /// </summary>
        public string VendorURL
        {
            get
            {
                if (this.IOLinkMasterLG2 != null)
                {
                    return this.IOLinkMasterLG2.VendorURL;
                }
                else if (this.IOLinkDevice != null)
                {
                    return this.IOLinkDevice.IODD.CurrentDescription.DeviceIdentity.VendorUrl.Value;
                }
                return null;
            }
        }
        /// <summary>
        /// タイトルを返します。
        /// </summary>
        public string Title
        {
            get
            {
                // The first matching cast decides the title, in the order unit, HG controller, PX,
                // HLG; any other device gets an empty string rather than null.
                if (this.HgUnit != null)
                {
                    return Resources.HgtComUnitInfomationTabPageTitle;
                }
                else if (this.HgController != null)
                {
                    return Resources.HgtControllerInfomationTabPageTitle;
                }
                else if (this.PXController != null)
                {
                    return Resources.PXControllerInfomationTabPageTitle;
                }
                else if (this.HLGController != null)
                {
                    return Resources.HLG2ControllerInfomationTabPageTitle;
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// ラベルの最大文字数。
        /// </summary>
        public int LabelMaxLength
        {
            get
            {
                // HG controllers accept 6 characters and every other device 30; this property only
                // limits input and is not checked again in the Label setter.
                if (this.HgController != null)
                {
                    return 6;
                }
                else
                {
                    return 30;
                }
            }
        }

        /// <summary>
        /// ラベルを設定/取得します。
        /// </summary>
        public string Label
        {
            // Reads straight from the device, so conetDevice must be set before the page binds to
            // it.
            get { return conetDevice.Label; }
            set
            {
                // EnterPage assigns the device's own label to this property, and this check
                // returns immediately so no dialog or write is triggered.
                if (conetDevice.Label == value)
                {
                    return;
                }

                // An IO-Link master has nothing to write to; its label is kept in the app settings
                // as an IO-Link device's is.
                if (this.conetDevice is IOLinkMasterLG2 master)
                {
                    // An IO-Link master is renamed at once, with no confirmation dialog, online
                    // check or unsaved flag.
                    master.WriteLabel(value);
                    this.OnPropertyChanged(() => this.Label);
                    return;
                }

                // Devices that neither are a master nor implement IMaintenance cannot be renamed.
                var maintenance = this.conetDevice as Solriro.Models.IMaintenance;
                // Other devices without IMaintenance cannot be renamed, and the new value is
                // dropped without a message.
                if (maintenance != null)
                {
                    // HgControllerは新しい名前付け規則で使用可能な文字が異なるので入力規制目的の正規表現判定を行い適当な文章を表示する
                    if (this.HgController != null)
                    {
                        // The class is negated, so any character outside upper-case A–Z, the
                        // digits and the hex-escaped symbols matches and the label is rejected.
                        // For example "ab1" is refused while "AB1" passes; an empty string
                        // contains no character, so it passes.
                        var regex = new Regex(@"[^A-Z0-9\x2A\x2B\x2D\x3C\x3E\x5C\x20]");
                        if (regex.IsMatch(value))
                        {
                            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgControllerLabelInvalid, MessageDialog.MessageTypes.OK);
                            return;
                        }
                    }
                    // コントローラー編集ボタンダイアログ
                    if (((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgDeviceLabelSave, MessageDialog.MessageTypes.OKCancel) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    // An offline device only changes in the model and the project becomes unsaved;
                    // an online device gets the label written to the hardware.
                    if (!this.conetDevice.IsOnline)
                    {
                        maintenance.WriteLabel(value);
                        this.OnPropertyChanged(() => this.Label);
                        // Only the offline path clears the saved flag; the online write goes to
                        // the device instead.
                        AppManager.Instance.IsSaved = false;
                    }
                    else
                    {
                        // Not awaited: the setter returns at once and the label refresh happens
                        // when WriteLabelAsync finishes.
                        WriteLabelAsync(value);
                    }
                }
            }
        }

        /// <summary>
        /// ラベル空白時の薄文字列を返す
        /// </summary>
        public string LabelWaterMarkText
        {
            get { return Resources.LabelWaterMarkText; }
        }

        /// <summary>
        /// デバイス名を取得します。
        /// </summary>
        public string Name
        {
            // Explicit cast, so conetDevice must implement IDeviceTreeItem or reading Name throws
            // InvalidCastException.
            get { return ((IDeviceTreeItem)this.conetDevice).ModelName; }
        }


        /// <summary>
        /// センサー検出部種別を返す（HgController用）
        /// </summary>
        public string SensorType
        {
            get
            {
                if (this.HgController != null)
                {
                    // A master controller shows the Parent label and any other HG controller the
                    // Child label; other device types give null.
                    return this.HgController.IsMaster ? ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(SensorTypes.Parent) : ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(SensorTypes.Child);
                }
                return null;
            }
        }

        /// <summary>
        /// 出力形式を返す（HgController用）
        /// </summary>
        public string OutType
        {
            get
            {
                if (this.HgController != null)
                {
                    // Only the three listed values produce text; any other value, and any non-HG
                    // device, falls through to null.
                    switch (this.HgController.OutTypes)
                    {
                        case OutTypes.NPN:
                            return EnumDisplayNameBaseAttribute.GetLabel(OutTypes.NPN);
                        case OutTypes.PNP:
                            return EnumDisplayNameBaseAttribute.GetLabel(OutTypes.PNP);
                        case OutTypes.Unknown:
                            return EnumDisplayNameBaseAttribute.GetLabel(OutTypes.Unknown);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// デバイスのインターフェース種別を
        /// 文言に変換して取り出すと。
        /// </summary>
        public string Interface
        {
            get
            {
                // HG controllers and both IO-Link kinds show no interface, so the remaining logic
                // applies only to the other controllers.
                if (this.HgController != null)
                {
                    return null;
                }
                if (this.IOLinkMasterLG2 != null)
                {
                    return null;
                }
                if (this.IOLinkDevice != null)
                {
                    return null;
                }
                ConnectionTypes type;
                // Online devices report the type from live connection info; offline ones fall back
                // to the type stored for the tree item, and without one the value cannot be known.
                if (this.conetDevice.IsOnline)
                {
                    type = this.conetDevice.DeviceInfo.ConnectionInfo.Type;
                }
                else
                {
                    var isTreeItem = this.conetDevice as IDeviceTreeItem;
                    if (isTreeItem != null)
                    {
                        type = isTreeItem.ConnectionType;
                    }
                    else
                    {
                        // オフラインの場合は取得出来ない
                        return "-";
                    }
                }

                // IO-Link中継器
                if (type.HasFlag(ConnectionTypes.IOLink))
                {
                    // Checks run in priority order, so a type carrying several flags shows the
                    // first match; for example USB together with RS485 shows the USB label.
                    return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(ConnectionTypes.IOLink);
                }// ギガビットEthernet
                else if (type.HasFlag(ConnectionTypes.IPv4GIG1))
                {
                    return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(ConnectionTypes.IPv4GIG1);
                }// USBシリアル
                else if (type.HasFlag(ConnectionTypes.USB))
                {
                    return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(ConnectionTypes.USB);
                }// Ethernet
                else if (type.HasFlag(ConnectionTypes.IPv4FE1))
                {
                    return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(ConnectionTypes.IPv4FE1);
                }// RS485
                else if (type.HasFlag(ConnectionTypes.RS485))
                {
                    return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(ConnectionTypes.RS485);
                }
                // A type with none of the five flags is shown using the label of its whole value.
                return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(type);
            }
        }

        /// <summary>
        /// ポート番号を取得/設定します。
        /// </summary>
        public string PortNo
        {
            get
            {
                // HG controllers never show a port.
                if (this.HgController != null)
                {
                    return null;
                }
                if (this.IOLinkDevice != null)
                {
                    // The model's port index is shifted by one for display, so index 0 shows "1";
                    // this is shown even when the device is offline.
                    return (this.IOLinkDevice.Port + 1).ToString();
                }

                if (this.conetDevice.IsOnline)
                {
                    if (this.conetDevice.DeviceInfo.ConnectionInfo.SerialOptions != null)
                    {
                        return this.conetDevice.DeviceInfo.ConnectionInfo.SerialOptions.Port;
                    }
                }
                else
                {
                    // Offline devices other than IO-Link ones show "-" because the serial options
                    // come from live connection info.
                    return "-";
                }

                // Online devices with no serial options, for example an Ethernet connection,
                // return null so that no port is shown.
                return null;

            }
        }

        /// <summary>
        /// Ethernetポートの数を取得
        /// </summary>
        public int PortNum
        {
            get
            {
                // Only the IO-Link master reports a port count; every other device gives 0.
                return this.IOLinkMasterLG2 != null ? this.IOLinkMasterLG2.PortCount : 0;
            }
        }

        /// <summary>
        /// デバイスアドレス番号を取得/設定します。
        /// </summary>
        public string DeviceAddress
        {
            get
            {
                // Only a unit shows an address, and only when its connection type includes RS485.
                if (this.HgUnit != null)
                {
                    ConnectionTypes type;
                    if (this.conetDevice.IsOnline)
                    {
                        type = this.conetDevice.DeviceInfo.ConnectionInfo.Type;
                    }
                    else
                    {
                        var isTreeItem = this.conetDevice as IDeviceTreeItem;
                        if (isTreeItem != null)
                        {
                            type = isTreeItem.ConnectionType;
                        }
                        else
                        {
                            // オフラインの場合は取得出来ない
                            return "-";
                        }
                    }
                    // RS485のみ2桁表示する。
                    if (type.HasFlag(ConnectionTypes.RS485))
                    {
                        if (this.conetDevice.IsOnline)
                        {
                            // Two-digit format with a leading zero, so address 5 shows "05" and 12
                            // shows "12".
                            return this.conetDevice.DeviceInfo.ConnectionInfo.SerialOptions.DeviceAddress.ToString("00");
                        }
                        else
                        {
                            return "-";
                        }
                    }
                    else
                    {   // 他のインターフェースでは表示しない。
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// シリアルNoを取得/設定します。
        /// </summary>
        public string SerialNo
        {
            get
            {
                // IO-Link devices show no serial number; every other device shows the one held by
                // the model.
                if (this.IOLinkDevice != null)
                {
                    return null;
                }
                return this.conetDevice.SerialNo;
            }
        }


        /// <summary>
        /// バージョンを取得/設定します。
        /// </summary>
        public string Version
        {
            get
            {
                // Same order of casts as Title; other devices give null.
                if (this.HgUnit != null)
                {
                    return this.HgUnit.Version;
                }
                else if (this.HgController != null)
                {
                    return this.HgController.Version;
                }
                else if (this.PXController != null)
                {
                    return this.PXController.Version;
                }
                else if (this.HLGController != null)
                {
                    return this.HLGController.Version;
                }
                return null;
            }
        }

        /// <summary>
        /// 接続ヘッド種別を取得/設定します。
        /// </summary>
        public string ConnectedHead
        {
            get
            {
                if (this.HgController != null)
                {
                    // An HG controller without an online head gives an empty string, while non-HG
                    // devices give null.
                    if (this.HgController.IsHeadOnline)
                    {
                        return EnumDisplayNameBaseAttribute.GetLabel(this.HgController.HeadSeries);
                    }
                    return String.Empty;
                }
                return null;
            }
        }

        /// <summary>
        /// センサー種別を取得/設定します。
        /// </summary>
        public string ConnectedType
        {
            get
            {
                if (this.HLGController != null)
                {
                    // Only HLG controllers have a range type to show.
                    return EnumDisplayNameBaseAttribute.GetLabel(this.HLGController.RangeType);
                }
                return null;
            }
        }

        /// <summary>
        /// DeviceVariantDescriptionの説明を返す
        /// </summary>
        public string Description
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    return this.IOLinkDevice.DeviceVariant.Description.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// デバイスIDを返す
        /// </summary>
        public string DeviceId
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    // Same unpadded base-16 format with a 0x prefix as VendorId.
                    return "0x" + Convert.ToString(this.IOLinkDevice.IODD.CurrentDescription.DeviceIdentity.DeviceId, 16);
                }
                return null;
            }
        }
        /// <summary>
        /// ビットレートを返す
        /// </summary>
        public string Bitrate
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    // Taken from the IODD basic info, so it reflects the description file rather
                    // than a value read from the device.
                    return this.IOLinkDevice.IODD.CurrentDescription.DeviceBasicInfo.Bitrate.ToString();
                }
                return null;
            }
        }
        /// <summary>
        /// 最小サイクルタイムを返す
        /// </summary>
        public string MinCycleTime
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    // The stored number is shown with a µs unit appended.
                    return this.IOLinkDevice.IODD.CurrentDescription.DeviceBasicInfo.MinCycleTime.ToString() + "µs";
                }
                return null;
            }
        }

        /// <summary>
        /// コントローラー初期化が表示されている場合はtrue
        /// </summary>
        public bool IsInitializeDevice
        {
            get
            {
                // Offline devices and units never show the initialize button; HG, PX and HLG
                // controllers do when they are online.
                if (!this.conetDevice.IsOnline)
                {
                    return false;
                }
                if (this.HgUnit != null)
                {
                    return false;
                }
                else if (this.HgController != null)
                {
                    return true;
                }
                else if (this.PXController != null)
                {
                    return true;
                }
                else if (this.HLGController != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// コントローラーリスタートが表示されている場合はtrue
        /// </summary>
        public bool IsRestartDevice
        {
            get
            {
                // Only an online PX controller shows the restart button.
                if (!this.conetDevice.IsOnline)
                {
                    return false;
                }
                if (this.HgUnit != null)
                {
                    return false;
                }
                else if (this.HgController != null)
                {
                    return false;
                }
                else if (this.PXController != null)
                {
                    return true;
                }

                return false;
            }
        }

        public string InitializeButtonText
        {
            get
            {
                // PX and HLG controllers use the sensor wording, matching the dialogs in the
                // initialize command.
                if (this.PXController != null || this.HLGController != null)
                {
                    return Resources.SensorInitializeButtonTitle;//HLG2
                }
                return Resources.ControllerInitializeButtonTitle;
            }
        }


        /// <summary>
        /// 保守情報手動更新が可能な機種ならtrue
        /// </summary>
        public bool IsMaintenanceManualUpdateDevice
        {
            get
            {
                // Only an online HG controller whose IsEnabled is true offers the manual refresh.
                if (!this.conetDevice.IsOnline)
                {
                    return false;
                }
                if (this.HgUnit != null)
                {
                    return false;
                }
                else if (this.HgController != null)
                {
                    if (!this.HgController.IsEnabled)
                    {
                        return false;
                    }
                    return true;
                }
                //メンテナンス情報更新が手動のものは無い

                return false;
            }
        }


        /// <summary>
        /// IsEthernetOnline情報を返す
        /// </summary>
        public System.Windows.Visibility IsEthernetInfo
        {
            get
            {
                // Shown only for an online HLG controller connected over IPv4FE1, the same
                // condition under which EnterPage fills the Ethernet fields.
                if (this.conetDevice.IsOnline)
                {
                    if (this.conetDevice.DeviceInfo.ConnectionInfo.Type.HasFlag(ConnectionTypes.IPv4FE1) && this.HLGController != null)
                    {
                        return System.Windows.Visibility.Visible;
                    }
                }
                return System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 保守情報の表示の表示/非表示を切り替える。
        /// ITEM数が0なら非表示
        /// </summary>
        public bool IsMaintenanceInfo
        {
            get
            {
                // EnterPage clears and refills the items and then raises every property, which is
                // how this value reaches the view after the count changes.
                return this.MaintenanceItems.Count != 0;
            }
        }


        /// <summary>
        /// コントローラーの画像を取得する
        /// </summary>
        public ImageSource DeviceImage
        {
            // Comes straight from the device model, so it needs conetDevice to be set.
            get { return this.conetDevice.DeviceImage; }
        }

        /// <summary>
        /// IODDファイル名の取得
        /// </summary>
        public string IODDFileName
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    return this.IOLinkDevice.IODD.FileName;
                }
                return null;
            }
        }
        /// <summary>
        /// IODDバージョンの取得
        /// </summary>
        public string IODDVersion
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    return this.IOLinkDevice.IODD.CurrentDescription.DocumentInfo.Version;
                }
                return null;
            }
        }
        /// <summary>
        /// IODDReleaseDateの取得
        /// </summary>
        public string IODDReleaseDate
        {
            get
            {
                if (this.IOLinkDevice != null)
                {
                    // ToShortDateString follows the current culture, so the shown format depends
                    // on the user's regional settings.
                    return this.IOLinkDevice.IODD.CurrentDescription.DocumentInfo.ReleaseDate.ToShortDateString();
                }
                return null;
            }
        }


        /// <summary>
        /// 起動回数記録の取得/設定
        /// </summary>
        public bool StartupCountConfig
        {
            get
            {
                // Non-PX devices always read as false.
                if (this.PXController == null)
                {
                    return false;
                }

                return this.PXController.IsStartupCountEnable;
            }
            set
            {
                if (this.PXController != null)
                {
                    // The write is started without being awaited; the getter is raised again once
                    // the write finishes, so the check box shows the controller's state after the
                    // write.
                    WriteStartupCountConfigAsync(value);
                }
            }
        }

        /// <summary>
        /// 起動回数記録が可能な機種か
        /// </summary>
        public bool IsStartupCountConfig
        {
            get
            {
                // True exactly for PX controllers, the only type the setter writes to.
                if (this.PXController == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// メンテナンス箇所は非表示。
        /// </summary>
        public Visibility IsMaintainerVisible { get { return Visibility.Collapsed; } }

        /// <summary>
        /// ページを閉じる前にラベル入力内容を反映させる処理
        /// </summary>
        public Action UpdateLabelTextBoxAction { get; set; }

        /// <summary>
        /// HGUnitデバイス取得
        /// </summary>
        private HGEngineeringTool.Model.HGUnit HgUnit
        {
            get
            {
                // Each of these accessors casts conetDevice again on every read, so they follow
                // the device stored by EnterPage and give null before it is set or when the type
                // does not match.
                return this.conetDevice as HGEngineeringTool.Model.HGUnit;
            }
        }
        /// <summary>
        /// HGコントローラデバイス取得
        /// </summary>
        private HGEngineeringTool.Model.HGController HgController
        {
            get
            {
                return this.conetDevice as HGEngineeringTool.Model.HGController;
            }
        }
        /// <summary>
        /// PXコントローラデバイス取得
        /// </summary>
        private HGEngineeringTool.Model.PXController PXController
        {
            get
            {
                return this.conetDevice as HGEngineeringTool.Model.PXController;
            }
        }
        /// <summary>
        /// HLGコントローラーデバイス取得
        /// </summary>
        private HGEngineeringTool.Model.HLGController HLGController
        {
            get
            {
                return this.conetDevice as HGEngineeringTool.Model.HLGController;
            }
        }
        /// <summary>
        /// IOLink中継器デバイス取得
        /// </summary>
        private HGEngineeringTool.Model.IOLinkMasterLG2 IOLinkMasterLG2
        {
            get
            {
                return this.conetDevice as HGEngineeringTool.Model.IOLinkMasterLG2;
            }
        }
        /// <summary>
        /// IOLinkデバイスデバイス取得
        /// </summary>
        private HGEngineeringTool.Model.IOLinkDevice IOLinkDevice
        {
            get
            {
                return this.conetDevice as HGEngineeringTool.Model.IOLinkDevice;
            }
        }


        #endregion

        #region Events
        /// <summary>
        /// ページを開く指示が来た時のイベント。
        /// </summary>
        public async void EnterPage()
        {
            // Logs an assertion when no device is selected; the method still continues and assigns
            // the null.
            ConetLog.Assert(AppManager.Instance.SelectedDevice != null, LogTypes.ERROR, "設計上ここには来ない。");
            // Every property and command reads this field, so it has to be set before any of them
            // is used.
            this.conetDevice = AppManager.Instance.SelectedDevice;
            // 自動更新を行っている最中ならそれが終わるのを待つ
            try
            {
                // The same 60-second, 50 ms wait used by the device commands, so the counter and
                // handler changes below are not made in the middle of a poll.
                PollingManager.Instance.IsEnabled = false;
                // 送受信中ならPollingが終わるのを待つ
                var timeoutWatcher = new Stopwatch();
                timeoutWatcher.Start();
                while (PollingManager.Instance.IsRunning)
                {
                    PollingManager.Instance.IsEnabled = false;
                    if (timeoutWatcher.ElapsedMilliseconds > 60000)
                    {
                        ConetLog.Print(LogLevels.WARN, LogTypes.ERROR, "(ControllerInfomationTabPageVm.EnterPage) Polling停止待ち タイムアウト発生");
                        break;
                    }
                    await Task.Delay(50);
                }

                // 情報取得するため ※Enterでは読まれない
                PollingManager.Instance.ReadAllInfo++;
                // Subscribed once per EnterPage and removed in ExitPage; if ExitPage is skipped,
                // both the counter and the handler subscriptions build up.
                PollingManager.Instance.EventVerySlow += this.Instance_EventVerySlow;

            }
            finally
            {
                // Polling resumes even if the wait throws, before the device reads below.
                PollingManager.Instance.IsEnabled = true;
            }

            // Offline devices skip the reads, so they keep whatever maintenance and info values
            // the model already holds.
            if (this.conetDevice.IsOnline)
            {
                var isMaintenance = this.conetDevice as Solriro.Models.IMaintenance;
                if (isMaintenance != null)
                {
                    // Maintenance info is read before general info; both feed the operating times
                    // and version used below.
                    isMaintenance.ReadMaintenanceInfo();
                    isMaintenance.ReadInfo();
                }
            }

            // Goes through the setter, but because the value equals the device label its equality
            // check returns at once with no write.
            this.Label = this.conetDevice.Label;

            //Maintenance情報のアイテム群を一括でクリアする。
            this.MaintenanceItems.Clear();

            //運用時間追加要望があったための対応。
            if (this.HgController != null)
            {
                // The HG controller row is added first and the head row second; the manual refresh
                // and the polling handler rely on that index order.
                this.MaintenanceItems.Add(new ConetDeviceMaintenanceInfomationItem(Resources.OtherMainteCumulativeOperatingTimeController, (this.HgController.ControllerOperatingTime >= 0 ? this.HgController.ControllerOperatingTime.ToString() : "-")));
                this.MaintenanceItems.Add(new ConetDeviceMaintenanceInfomationItem(Resources.OtherMainteCumulativeOperatingTimeHead, (this.HgController.HeadOperatingTime >= 0 ? this.HgController.HeadOperatingTime.ToString() : "-")));
            }
            else if (this.PXController != null)
            {
                if(this.conetDevice.IsOnline)
                {
                    // A PX controller gets a single row at index 0, which the very-slow polling
                    // handler keeps updated.
                    this.MaintenanceItems.Add(new ConetDeviceMaintenanceInfomationItem(Resources.ControllerOperatingTimeTitle, this.PXController.OperatingTime.ToString()));
                }
                else
                {
                    this.MaintenanceItems.Add(new ConetDeviceMaintenanceInfomationItem(Resources.ControllerOperatingTimeTitle, "-"));
                }
            }
            else if (this.HLGController != null)
            {
                if (this.conetDevice.IsOnline)
                {
                    this.MaintenanceItems.Add(new ConetDeviceMaintenanceInfomationItem(Resources.ControllerOperatingTimeTitle, this.HLGController.OperatingTime.ToString()));
                }
                else
                {
                    this.MaintenanceItems.Add(new ConetDeviceMaintenanceInfomationItem(Resources.ControllerOperatingTimeTitle, "-"));
                }

                // The Ethernet fields are filled only for an online HLG controller connected over
                // IPv4FE1, the same condition IsEthernetInfo uses to show them.
                if (this.conetDevice.IsOnline && this.conetDevice.DeviceInfo.ConnectionInfo.Type.HasFlag(ConnectionTypes.IPv4FE1))
                {

                    this.IpAddress = this.HLGController.Ipv4Info.IpAddress;
                    this.SubnetMask = this.HLGController.Ipv4Info.Subnet;
                    this.DefaultGateway = this.HLGController.Ipv4Info.Gateway;
                    this.Ipv4PortNo = this.HLGController.Ipv4Info.Port1.Number;
                }
            }

            // 各種コマンドの可否を更新する
            this.ErrorLogCommand.RaiseCanExecuteChanged();
            // Both predicates depend on the device type, so they must be re-evaluated now that
            // conetDevice has changed.
            this.UpdateControllerCommand.RaiseCanExecuteChanged();

            // 表示の更新指示
            this.RaiseAllPropertyChanged();
        }

        /// <summary>
        /// ページを閉じる指示が来た時のイベント。
        /// falseが返ってきた場合はキャンセルとして動作する。
        /// </summary>
        public bool ExitPage()
        {
            // Runs first so a label still being edited is pushed through the Label setter before
            // polling is released.
            this.UpdateLabelTextBoxAction?.Invoke();

            // 情報取得解除
            PollingManager.Instance.ReadAllInfo--;
            // Reverses EnterPage's counter increment and subscription; the class relies on calls
            // being paired one to one.
            PollingManager.Instance.EventVerySlow -= this.Instance_EventVerySlow;

            // Never cancels: the page can always be left.
            return true;
        }
        #endregion

        #region Util
        /// <summary>
        /// 起動回数記録の書込み
        /// </summary>
        /// <param name="isEnable"></param>
        private async void WriteStartupCountConfigAsync(bool isEnable)
        {
            // Switches polling off but does not wait for a running cycle, unlike the label and
            // initialize flows.
            PollingManager.Instance.IsEnabled = false;
            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).ShowSplash(Properties.Resources.MsgWritingSetting);
            var taskSendSettingInfo = Task.Run(() =>
            {
                PXController.WriteStartupCountConfig(isEnable);
            });

            // Waiting on a single task this way just awaits the write.
            await Task.WhenAll(taskSendSettingInfo);

            ((MainWindowVm)System.Windows.Application.Current.MainWindow.DataContext).CloseSplash();
            // Polling resumes only after the write has completed.
            PollingManager.Instance.IsEnabled = true;
            this.OnPropertyChanged(() => this.StartupCountConfig);
        }

        #endregion

        #region イベントハンドラ(PollingManager経由)
        /// <summary>
        /// Runs on PollingManager's very-slow cycle while the page is subscribed; events whose
        /// Running flag is false are ignored.
        /// </summary>
        private void Instance_EventVerySlow(object sender, PollingEventArgs e)
        {
            if (!e.Running)
            {
                return;
            }

            if (this.HgController != null)
            {
            }
            else if (this.PXController != null)
            {
                // Skips the update when the item list is still empty, for example before EnterPage
                // has finished filling it.
                if (this.MaintenanceItems.Count < 1)
                {
                    return;
                }
                // Only the PX operating-time row is refreshed from polling; the Version change
                // below is raised for every running event.
                this.MaintenanceItems[0].Value = this.PXController.OperatingTime.ToString();
            }

            // 表示が変更されたならVersionを更新する
            this.OnPropertyChanged(() => this.Version);
        }
        #endregion
    }
}
