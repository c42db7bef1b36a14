/*
 * Lets the user pick a connected device to replace an offline device that is being edited, and
 * then writes the offline settings to it. Found devices of the same runtime type and connection
 * type, plus any unknown COM ports, are listed in Items. A timer refreshes that list about once a
 * second between EnterDialog and ExitDialog. When OK is pressed, background polling is paused and
 * the chosen device's settings are read. The configurations are compared and the user is asked to
 * confirm. The offline settings are then pasted into the online device and written to it, and the
 * online device replaces the offline one in AppManager. The host must assign the delegate
 * properties before the dialog is used, because the code invokes them directly.
 */
using Solriro;
using Solriro.Types;
using ConetCommon.Logs;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.ViewModel.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;


namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// CloseDialogWindow, ShowMessageDialog, ShowSplash, ShowDialogWindow and CloseSplash are
    /// called without checks, so the window that hosts this view model must set all of them first.
    /// </summary>
    public class GoOnlineDialogVm : SolveRex.ViewModelBase, IDialogVm
    {
        public string OnlineDeviceSelectTitle { get; } = Resources.OnlineDeviceSelectTitle;
        public string OnlineNotFoundText { get; } = Resources.OnlineNotFoundText;
        /// <summary>
        /// Holds two kinds of row: Device rows for found devices and ComPort rows for unknown COM
        /// ports. ItemsUpdate keeps the ComPort rows after all Device rows.
        /// </summary>
        public ObservableCollection<DeviceSelectorItem> Items { get; set; } = new ObservableCollection<DeviceSelectorItem>();
        private readonly ConetDevice offlineDevice;
        private readonly ConetEnums.ConnectionTypes connectionTypes;
        /// <summary>
        /// Fires every 1000 ms until stopped. Its Elapsed handler runs on a thread-pool thread, not
        /// the UI thread, which is why DeviceSearchPolling marshals its list update through the
        /// Dispatcher.
        /// </summary>
        private readonly Timer searchTimer;
        /// <summary>
        /// Blocks a second OK from starting while the first one is still awaiting. It is cleared in
        /// the finally block of ExecuteOkCommandAsync.
        /// </summary>
        private bool isButtonClicked;

        /// <summary>
        /// Builds the commands and the timer but does not start searching. EnterDialog does that.
        /// </summary>
        public GoOnlineDialogVm(ConetDevice offlineUnit, ConetEnums.ConnectionTypes connectionTypes)
        {
            OkCommand = new SolveRex.DelegateCommand(ExecuteOkCommandAsync, CanExecuteOkCommand);
            CancelCommand = new SolveRex.DelegateCommand(ExecuteCancelCommand);
            ComPortCommand = new SolveRex.DelegateCommand(ExecuteComPortCommand);
            SelectedItemChangedCommand = new SolveRex.DelegateCommand(ExecuteSelectedItemChangedCommand);
            searchTimer = new Timer(1000);
            searchTimer.Elapsed += DeviceSearchPolling;

            offlineDevice = offlineUnit;
            this.connectionTypes = connectionTypes;
        }

        public SolveRex.DelegateCommand OkCommand { get; set; }
        public SolveRex.DelegateCommand CancelCommand { get; set; }
        public SolveRex.DelegateCommand ComPortCommand { get; private set; }
        public SolveRex.DelegateCommand SelectedItemChangedCommand { get; private set; }

        public Action CloseDialogWindow { get; set; }
        public Func<string, SolveRex.MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }
        public Action<string, Action> ShowSplash { get; set; }
        public Action<IDialogVm> ShowDialogWindow { get; set; }
        public Action CloseSplash { get; set; }
        /// <summary>
        /// チェックされた接続可能なデバイスの行（先頭）
        /// </summary>
        public DeviceSelectorItem SelectedItem => Items.FirstOrDefault(x => x.Type == StyleType.Device && x.IsEnabled && x.IsSelected);
        /// <summary>
        /// Set to true only when the write path finishes. Cancel sets it to false, and any early
        /// return leaves it unchanged.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// Fills the list at once on the UI thread and re-evaluates OK before the timer starts, so
        /// the first row set does not wait for the first one-second tick.
        /// </summary>
        public void EnterDialog()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ItemsUpdate();
                ExecuteSelectedItemChangedCommand();
            });
            searchTimer.Start();
        }

        /// <summary>
        /// Stops the periodic refresh that EnterDialog started.
        /// </summary>
        public void ExitDialog()
        {
            searchTimer.Stop();
        }

        /// <summary>
        /// The selected device is not expected to change while this dialog is open, so this only
        /// logs a warning.
        /// </summary>
        public void SelectedDeviceChanged()
        {
            ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.HGT, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        /// <summary>
        /// Refreshes only the topology that matches the offline device's class. HGUnit and
        /// PXController use M2, IOLinkMasterLG2 uses IO-Link, and HLGController uses IFC. Any other
        /// class refreshes both M2 and IO-Link. The device update runs on the timer thread, and the
        /// bound collection is then changed on the UI thread.
        /// </summary>
        private void DeviceSearchPolling(object sender, EventArgs e)
        {
            var unitType = ConetManager.UpdateTypes.M2Topology | ConetManager.UpdateTypes.IOLinkTopology;
            if (offlineDevice is HGUnit)
            {
                unitType = ConetManager.UpdateTypes.M2Topology;
            }
            else if (offlineDevice is PXController)
            {
                unitType = ConetManager.UpdateTypes.M2Topology;
            }
            else if (offlineDevice is IOLinkMasterLG2)
            {
                unitType = ConetManager.UpdateTypes.IOLinkTopology;
            }
            else if (offlineDevice is HLGController)
            {
                unitType = ConetManager.UpdateTypes.IfcTopology;

            }
            AppManager.Instance.UpdateDevices(unitType);
            Application.Current.Dispatcher.Invoke(() =>
            {
                ItemsUpdate();
            });
        }

        /// <summary>
        /// Runs in three passes. First it adds new matching devices, then unknown COM ports when
        /// the connection type is exactly COM. Finally it refreshes each row's enabled state and
        /// removes rows whose device or port has disappeared. Removals are collected first and
        /// applied after the loop, because removing items from Items while enumerating it would
        /// throw.
        /// </summary>
        private void ItemsUpdate()
        {
            foreach (var device in AppManager.Instance.FoundDevices)
            {
                // A device is added only if its runtime type is exactly the offline device's type,
                // so subclasses do not match. Its connection flags must also include every flag in
                // connectionTypes. The device must not already be listed; the check compares the
                // ConetDevice references.
                if (device.GetType() == offlineDevice.GetType() && device.DeviceInfo.ConnectionInfo.Type.HasFlag(connectionTypes) && !Items.Any(x => x.ConetDevice == device))
                {
                    var item = new DeviceSelectorItem(device, StyleType.Device);
                    // New device rows start checked, so SelectedItem returns the earliest enabled
                    // device row in list order.
                    item.IsSelected = true;
                    Items.Add(item);

                    // The ComPort rows are copied first because Move changes the collection. For
                    // example, adding D2 to [D1, C1, C2] gives [D1, C1, C2, D2]. Moving C1 to the
                    // end gives [D1, C2, D2, C1], and moving C2 gives [D1, D2, C1, C2].
                    foreach (var comPortItem in new List<DeviceSelectorItem>(Items.Where(x => x.Type == StyleType.ComPort)))
                    {
                        Items.Move(Items.IndexOf(comPortItem), Items.Count - 1);
                    }
                }
            }

            // This is an equality test, not HasFlag, so COM ports are listed only when COM is the
            // whole requested connection type.
            if (connectionTypes == ConetEnums.ConnectionTypes.COM)
            {
                foreach (var comPort in AppManager.Instance.UnknownComPorts)
                {
                    if (!Items.Any(x => x.Protocol == comPort))
                    {
                        var item = new DeviceSelectorItem(comPort, StyleType.ComPort);
                        Items.Add(item);
                    }
                }
            }

            var removeItems = new List<DeviceSelectorItem>();
            foreach (var item in Items)
            {
                if (item.Type == StyleType.Device)
                {
                    // A device that is already open for editing stays listed but is disabled, so
                    // it cannot be chosen.
                    item.IsEnabled = !AppManager.Instance.IsDeviceContains(item.ConetDevice.Id);
                    if (!AppManager.Instance.FoundDevices.Contains(item.ConetDevice))
                    {
                        removeItems.Add(item);
                    }
                }
                else if (item.Type == StyleType.ComPort)
                {
                    // COM rows are always enabled but never checked. Clicking one runs
                    // ExecuteComPortCommand instead of selecting a device.
                    item.IsEnabled = true;
                    item.IsSelected = false;
                    if (!AppManager.Instance.UnknownComPorts.Any(x => x == item.Protocol))
                    {
                        removeItems.Add(item);
                    }
                }
            }
            foreach (var item in removeItems)
            {
                Items.Remove(item);
            }

            // The rows may have changed, so CanExecuteOkCommand is asked to run again.
            ExecuteSelectedItemChangedCommand();
        }

        /// <summary>
        /// This is the async void OK handler. Every return, including the user declining, passes
        /// through the finally block, which turns polling back on and re-arms the button.
        /// </summary>
        private async void ExecuteOkCommandAsync()
        {
            if (isButtonClicked)
            {
                return;
            }
            isButtonClicked = true;

            try
            {
                // Polling is disabled and then awaited in 50 ms steps until it stops running.
                // IsEnabled is set again on each pass. After 60 seconds an error is logged and the
                // method continues anyway.
                PollingManager.Instance.IsEnabled = false;
                Stopwatch timeoutWatcher = new Stopwatch();
                timeoutWatcher.Start();
                while (PollingManager.Instance.IsRunning)
                {
                    PollingManager.Instance.IsEnabled = false;
                    if (timeoutWatcher.ElapsedMilliseconds > 60000)
                    {
                        ConetLog.Print(ConetCommon.Logs.LogLevels.Error, ConetCommon.Logs.LogTypes.HGT, "(GoOnlineDialogVm.ExecuteOkCommandAsync) Polling停止待ち タイムアウト発生");
                        break;
                    }
                    await Task.Delay(50);
                }

                // OK is disabled while nothing is selected, so this is only a safeguard.
                if (SelectedItem == null)
                {
                    ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.HGT, "OkCommand.RaiseCanExecuteChanged() にてボタンを押せなくしているため設計上ここには来ない。");
                    return;
                }

                var selectedConetDevice = SelectedItem.ConetDevice;
                // Every early return from here on closes this splash before leaving.
                ShowSplash(Resources.MsgReadingSetting, null);
                if (AppManager.Instance.IsDeviceContains(selectedConetDevice.Id))
                {
                    ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.HGT, "すでに編集対象となっている通信ユニットは選択できないはず。");
                    CloseSplash();
                    return;
                }

                // Reads the selected device's current settings on a worker thread. If that fails,
                // PX and HLG controllers get the sensor communication error message and other
                // devices get the controller message.
                if (!await Task.Run(() => AppManager.Instance.UpdateDeviceOf(selectedConetDevice)))
                {
                    if (offlineDevice is PXController || offlineDevice is HLGController)
                    {
                        ShowMessageDialog(Resources.MsgComErrorSensor, SolveRex.MessageDialog.MessageTypes.Error);
                    }
                    else
                    {
                        ShowMessageDialog(Resources.MsgComErrorController, SolveRex.MessageDialog.MessageTypes.Error);
                    }
                    CloseSplash();
                    return;
                }

                CloseSplash();

                MessageBoxResult result;
                string errorMessage;
                // There are three outcomes. If the configuration and product type both match, the
                // user is asked to send the settings. If the configuration matches but the product
                // type differs, an error dialog is shown. If the configuration differs, the user
                // is asked whether to connect anyway, and the message includes the mismatch
                // reason. The code continues only when the dialog returns Yes.
                if (IsTheSameConfiguration(offlineDevice, selectedConetDevice, out errorMessage))
                {
                    if (IsTheSameProductType(offlineDevice, selectedConetDevice))
                    {
                        result = ShowMessageDialog(Resources.MsgConnectSendSetting, SolveRex.MessageDialog.MessageTypes.OkCancel);
                    }
                    else
                    {
                        result = ShowMessageDialog(Resources.MsgConnectProductTypeError, SolveRex.MessageDialog.MessageTypes.Error);
                    }
                }
                else
                {
                    result = ShowMessageDialog(string.Format(Resources.MsgConnectAsk, errorMessage), SolveRex.MessageDialog.MessageTypes.OkCancel);
                }

                if (result != MessageBoxResult.Yes)
                {
                    return;
                }

                ShowSplash(Resources.MsgWritingSetting, null);
                // The unit-level data is copied first. Then each child index is handled up to the
                // shorter child list. Only online children that have product info get the offline
                // label written to them and the offline child's settings pasted into them.
                if (offlineDevice is HGUnit && SelectedItem.ConetDevice is HGUnit)
                {
                    var onlineUnit = (HGUnit)SelectedItem.ConetDevice;
                    var offlineUnit = (HGUnit)offlineDevice;
                    offlineUnit.Copy(onlineUnit);
                    for (int i = 0; i != offlineUnit.Children_.Count && i != onlineUnit.Children_.Count; i++)
                    {
                        if (onlineUnit.Children_[i].ProductInfo != null)
                        {
                            onlineUnit.Children_[i].WriteLabel(offlineUnit.Children_[i].Label);
                            offlineUnit.Children_[i].Paste(onlineUnit.Children_[i]);
                        }
                    }


                    // This list is filled inside the worker task and read only after that task has
                    // been awaited, so the two never touch it at the same time.
                    List<Tuple<HGController, List<string>>> unsupportedParametersCache = new List<Tuple<HGController, List<string>>>();
                    // Writes the settings and then the label for each online controller that has
                    // product info. The first failed write returns false, and the controllers
                    // after it are not written.
                    var writeTask1 = Task.Run(() =>
                    {
                        foreach (var controller in onlineUnit.Children_)
                        {
                            if (controller.ProductInfo == null)
                            {
                                continue;
                            }

                            var unsupportedParameters = new List<string>();

                            if (!controller.WriteSettings(unsupportedParameters))
                            {
                                return false;
                            }
                            if (!controller.WriteLabel(controller.Label))
                            {
                                return false;
                            }

                            if (unsupportedParameters.Count > 0)
                            {
                                unsupportedParametersCache.Add(new Tuple<HGController, List<string>>(controller, unsupportedParameters));
                            }
                        }
                        return true;
                    });
                    // The task is awaited here, so reading Result below does not block.
                    await Task.WhenAll(writeTask1);

                    if (writeTask1.Result)
                    {
                        foreach (var data in unsupportedParametersCache)
                        {
                            if (data.Item2.Count > 0)
                            {
                                // Builds one line per rejected parameter, each starting with "･".
                                // One error dialog is shown per controller, with its sequence
                                // number, version and head version.
                                var parameters = string.Join(Environment.NewLine, data.Item2.Select(param => "･" + param));
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    ShowMessageDialog(string.Format(Resources.MsgWriteBanParameterWarrningWithSequence, data.Item1.SequenceNo, data.Item1.Version, data.Item1.HeadVersion, parameters), SolveRex.MessageDialog.MessageTypes.Error);
                                });
                            }
                        }

                        // The online unit replaces the offline one in AppManager's edited set.
                        AppManager.Instance.AddDevice(onlineUnit);
                        AppManager.Instance.RemoveDevice(offlineDevice);
                    }
                    else
                    {
                        if (offlineDevice is PXController || offlineDevice is HLGController)
                        {
                            ShowMessageDialog(Resources.MsgComErrorSensor, SolveRex.MessageDialog.MessageTypes.Error);
                        }
                        else
                        {
                            ShowMessageDialog(Resources.MsgComErrorController, SolveRex.MessageDialog.MessageTypes.Error);
                        }
                        CloseSplash();
                        return;
                    }
                }
                else if (offlineDevice is PXController && SelectedItem.ConetDevice is PXController)
                {
                    var onlineController = (PXController)SelectedItem.ConetDevice;
                    var offlinePxController = (PXController)offlineDevice;
                    onlineController.WriteLabel(offlinePxController.Label);
                    offlinePxController.Paste(onlineController);
                    var writeTask2 = Task.Run(() =>
                    {
                        if (!onlineController.WriteSettings())
                        {
                            return false;
                        }
                        return true;
                    });
                    await Task.WhenAll(writeTask2);

                    if (writeTask2.Result)
                    {
                        AppManager.Instance.AddDevice(onlineController);
                        AppManager.Instance.RemoveDevice(offlineDevice);
                    }
                    else
                    {
                        if (offlineDevice is PXController || offlineDevice is HLGController)
                        {
                            ShowMessageDialog(Resources.MsgComErrorSensor, SolveRex.MessageDialog.MessageTypes.Error);
                        }
                        else
                        {
                            ShowMessageDialog(Resources.MsgComErrorController, SolveRex.MessageDialog.MessageTypes.Error);
                        }
                        CloseSplash();
                        return;
                    }
                }
                else if (offlineDevice is HLGController && SelectedItem.ConetDevice is HLGController)
                {
                    var onlineController = (HLGController)SelectedItem.ConetDevice;
                    var offlineHlgController = (HLGController)offlineDevice;
                    onlineController.WriteLabel(offlineHlgController.Label);
                    offlineHlgController.Paste(onlineController);
                    var writeTask2 = Task.Run(() =>
                    {
                        if (!onlineController.WriteSettings())
                        {
                            return false;
                        }
                        return true;
                    });
                    await Task.WhenAll(writeTask2);

                    if (writeTask2.Result)
                    {
                        AppManager.Instance.AddDevice(onlineController);
                        AppManager.Instance.RemoveDevice(offlineDevice);
                    }
                    else
                    {
                        if (offlineDevice is PXController || offlineDevice is HLGController)
                        {
                            ShowMessageDialog(Resources.MsgComErrorSensor, SolveRex.MessageDialog.MessageTypes.Error);
                        }
                        else
                        {
                            ShowMessageDialog(Resources.MsgComErrorController, SolveRex.MessageDialog.MessageTypes.Error);
                        }
                        CloseSplash();
                        return;
                    }
                }
                // Reached only after the writes succeed. The splash is closed before the dialog
                // window is closed.
                Result = true;
                CloseSplash();
                CloseDialogWindow();
            }
            finally
            {
                // Runs on every exit path, so background polling resumes and OK can be pressed
                // again.
                PollingManager.Instance.IsEnabled = true;
                isButtonClicked = false;
            }
        }

        /// <summary>
        /// OK needs a checked, enabled device row whose device is an HGUnit, PXController or
        /// HLGController. Rows for other device types, such as IO-Link masters, never enable OK.
        /// </summary>
        private bool CanExecuteOkCommand()
        {
            if (SelectedItem == null)
            {
                return false;
            }
            return (SelectedItem.ConetDevice is HGUnit || SelectedItem.ConetDevice is PXController || SelectedItem.ConetDevice is HLGController) && SelectedItem.IsEnabled;
        }

        /// <summary>
        /// Closes without changing any device. Result is false.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Result = false;
            CloseDialogWindow();
        }

        /// <summary>
        /// Stops polling while the unit search dialog for the clicked port is shown. The list is
        /// refreshed as soon as ShowDialogWindow returns, and then polling resumes.
        /// </summary>
        private void ExecuteComPortCommand(object parameter)
        {
            if (parameter is DeviceSelectorItem item)
            {
                if (item.Type == StyleType.ComPort)
                {
                    searchTimer.Stop();
                    var searchDialog = new UnitSearchDialogVm(item.Protocol);
                    ShowDialogWindow(searchDialog);
                    ItemsUpdate();
                    searchTimer.Start();
                }
                else
                {
                    ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.HGT, "COMポートでないのに、COMポートクリック処理が来るのはありえない");
                }
            }
            else
            {
                ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.HGT, "設計上必ずキャストできるはず。");
            }
        }

        /// <summary>
        /// Makes the bound OK button query CanExecuteOkCommand again.
        /// </summary>
        private void ExecuteSelectedItemChangedCommand()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// errorMessage starts with a line break, and at most one reason is appended because the
        /// first mismatch returns false. For HGUnit the checks are, in order: unit product name,
        /// child count, then each child's product name. An offline child with no product info
        /// matches any online child. A pair of PX controllers or a pair of HLG controllers always
        /// counts as the same configuration.
        /// </summary>
        private bool IsTheSameConfiguration(ConetDevice targetDevice, ConetDevice selectedDevice, out string errorMessage)
        {
            errorMessage = "\r\n";

            if (targetDevice is HGUnit && selectedDevice is HGUnit)
            {
                var targetUnit = (HGUnit)targetDevice;
                var selectedUnit = (HGUnit)selectedDevice;
                if (!targetUnit.ProductInfo.Name.Equals(selectedUnit.ProductInfo.Name))
                {
                    errorMessage += Resources.MsgConnectComUnitTypeError + "\r\n";
                    return false;
                }

                if (targetUnit.Children_.Count != selectedUnit.Children_.Count)
                {
                    errorMessage += Resources.MsgConnectConnectCountError + "\r\n";
                    return false;
                }

                // Both child counts are known to be equal at this point, so the two bounds are the
                // same.
                for (int i = 0; i <= targetUnit.Children_.Count - 1 && i <= selectedUnit.Children_.Count - 1; i++)
                {
                    if (targetUnit.Children_[i].ProductInfo != null && (selectedUnit.Children_[i].ProductInfo == null || !targetUnit.Children_[i].ProductInfo.Name.Equals(selectedUnit.Children_[i].ProductInfo.Name)))
                    {
                        errorMessage += Resources.MsgConnectControllerTypeError + "\r\n";
                        return false;
                    }
                }
            }
            else if (targetDevice is PXController && selectedDevice is PXController)
            {
            }
            else if (targetDevice is HLGController && selectedDevice is HLGController)
            {
            }
            else
            {
                ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.HGT, "想定外の方が選択されている（ありえない）");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only HLG controllers compare ProductType. A pair of HGUnits or a pair of PX controllers
        /// always returns true, and any mixed pair logs a warning and returns false.
        /// </summary>
        private bool IsTheSameProductType(ConetDevice targetDevice, ConetDevice selectedDevice)
        {
            if (targetDevice is HGUnit && selectedDevice is HGUnit)
            {
            }
            else if (targetDevice is PXController && selectedDevice is PXController)
            {
            }
            else if (targetDevice is HLGController targetHlgController && selectedDevice is HLGController selectedHlgController)
            {
                return targetHlgController.ProductType == selectedHlgController.ProductType;
            }
            else
            {
                ConetLog.Print(ConetCommon.Logs.LogLevels.Warning, ConetCommon.Logs.LogTypes.HGT, "想定外の方が選択されている（ありえない）");
                return false;
            }
            return true;
        }
    }
}
