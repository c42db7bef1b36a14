/*
 * Backs the startup dialog, where the user picks one of the SelectTypes choices and, for
 * ReadDevice, which found devices to use. EnterDialog fills Items once and starts a one-second
 * System.Timers.Timer. Its handler refreshes device discovery off the UI thread and marshals
 * ItemsUpdate to the dispatcher, and ExitDialog stops it. ItemsUpdate merges devices and unknown
 * COM ports into Items and recomputes the three-state select-all box. OK copies SelectedType into
 * ResultSelectedType and then calls the view-supplied CloseDialogWindow delegate.
 */
using Solriro;
using ConetCommon.Logs;
using SolveRex;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.ViewModel.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Timers;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    public class StartupDialogVm : ViewModelBase, IDialogVm
    {
        #region Fields
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so every change to Items
        /// from it has to go through the dispatcher.
        /// </summary>
        private readonly Timer searchTimer;
        private SelectTypes selectType = SelectTypes.CreateNew;
        /// <summary>
        /// Backs the three-state select-all box: true, false, or null when only some devices are
        /// selected.
        /// </summary>
        private bool? isAllChecked = false;
        #endregion

        #region Prop

        /// <summary>
        /// 接続台数が0(オンラインデバイスを選択して)
        /// </summary>
        public string BootMenuRadioButtonOnlineSelect { get; } = Resources.BootMenuRadioButtonOnlineSelect;

        /// <summary>
        /// 接続デバイス選択
        /// </summary>
        public string OnlineDeviceSelectTitle { get; } = Resources.OnlineDeviceSelectTitle;

        /// <summary>
        /// デバイスが見つからない場合に表示されるテキスト
        /// </summary>
        public string OnlineNotFoundText { get; } = Resources.OnlineNotFoundText;

        /// <summary>
        /// 表示リストアイテムのリスト
        /// </summary>
        public ObservableCollection<DeviceSelectorItem> Items { get; set;}
            = new ObservableCollection<DeviceSelectorItem>();

        /// <summary>
        /// チェックされた接続可能なデバイスの行
        /// </summary>
        public List<DeviceSelectorItem> SelectedItems
            => Items.Where(x => x.Type == StyleType.Device && x.IsEnabled && x.IsSelected).ToList();
        #endregion

        #region Ctor
        public StartupDialogVm()
        {
            // Create command instances.
            OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
            ComPortCommand = new DelegateCommand(ExecuteComPortCommand);

            searchTimer = new Timer();
            // Elapsed is attached here, but polling begins only when EnterDialog starts the timer.
            searchTimer.Interval = 1000;
            searchTimer.Elapsed += DeviceSearchPolling;
            SelectedItemChangedCommand = new DelegateCommand(ExecuteSelectedItemChangedCommand, false);
        }
        #endregion

        #region Commands
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand ComPortCommand { get; private set; }
        public DelegateCommand SelectedItemChangedCommand { get; private set; }
        #endregion

        #region Properties
        /// <summary>
        /// ボタンの選択
        /// </summary>
        public SelectTypes SelectedType 
        {
            get => selectType;
            set
            {
                selectType = value;
                OnPropertyChanged(()=> SelectedType);
                // The OK command's availability depends on SelectedType, so the button is
                // re-evaluated on every change.
                OkCommand.RaiseCanExecuteChanged();
            } 
        }
        /// <summary>
        /// OKが押された時に確定値
        /// </summary>
        public SelectTypes ResultSelectedType { get; private set; }

        /// <summary>
        /// 全選択状態
        /// Three state
        /// </summary>
        public bool? IsAllChecked
        {
            get => isAllChecked;
            set
            {
                isAllChecked = value;

                // Only true and false push the choice into every item, COM port rows included.
                // Null, the mixed state, leaves item selections as they are.
                if (isAllChecked == true)
                {
                    foreach(var item in Items)
                    {
                        item.IsSelected = true;
                    }
                }
                else if (isAllChecked == false)
                {
                    foreach (var item in Items)
                    {
                        item.IsSelected = false;
                    }
                }

                OnPropertyChanged(() => IsAllChecked);
            }
        }

        /// <summary>
        /// 全選択状態の編集不可状態
        /// </summary>
        public bool IsAllCheckedEnabled
        {
            // Returns true once any enabled device row exists. COM port rows never count, so a
            // list of only ports or disabled devices disables the select-all box.
            get
            {
                foreach(var item in Items)
                {
                    if (item.Type == StyleType.Device && item.IsEnabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Action CloseDialogWindow { get; set; }

        public Func<string, SolveRex.MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }
        public Action<string, Action> ShowSplash { get; set; }
        public Action<IDialogVm> ShowDialogWindow { get; set; }
        public Action CloseSplash { get; set; }

        /// <summary>
        /// Non is the first member and so the default, which ResultSelectedType keeps until OK is
        /// pressed.
        /// </summary>
        public enum SelectTypes
        {
            Non,
            CreateNew,
            OpenFile,
            ReadDevice,
        }
        #endregion

        #region Method
        /// <summary>
        /// Fills the list once right away so it is not empty for the first second, then starts
        /// polling. Invoke runs synchronously even when already on the UI thread.
        /// </summary>
        public void EnterDialog()
        {
            // 検索前検知
            Application.Current.Dispatcher.Invoke(() =>
            {
                ItemsUpdate();
            });

            // ここからポーリングタイマー起動
            searchTimer.Start();
        }

        public void ExitDialog()
        {
            searchTimer.Stop();
        }

        public void SelectedDeviceChanged()
        {
            // no function
            ConetLog.Print(LogLevels.Error,LogTypes.Common,
                "本ダイアログ表示中に選択デバイスは変更されない。");
            return;
        }

        /// <summary>
        /// Runs on the timer thread, so the device scan with the Update, COMSearch and Clear flags
        /// happens there. Only the list refresh is marshalled to the UI thread, and Invoke blocks
        /// until it finishes.
        /// </summary>
        private void DeviceSearchPolling(Object sender, EventArgs e)
        {
            // ポーリングでデバイス検出
            AppManager.Instance.UpdateDevices(ConetManager.UpdateTypes.Update
                | ConetManager.UpdateTypes.COMSearch | ConetManager.UpdateTypes.Clear);

            // UI表示更新
            Application.Current.Dispatcher.Invoke(() =>
            {
                ItemsUpdate();
            });
        }

        /// <summary>
        /// dialogでRadioボタンの表示を更新
        /// </summary>
        private void ItemsUpdate()
        {

            // 新規に見つかったデバイスを関連リストに追加
            foreach(ConetDevice device in AppManager.Instance.FoundDevices)
            {
                // New devices are added selected. COM port rows are then moved to the end one by
                // one in their current order, so devices stay above ports and the ports keep their
                // relative order.
                if(!(Items.Any(x => (x.ConetDevice == device))))
                {
                    var newItem = new DeviceSelectorItem(device,
                          StyleType.Device);
                    newItem.IsSelected = true;
                    Items.Add(newItem);

                    // COMポートの一番下に移動
                    var removeList = new List<DeviceSelectorItem>(
                        Items.Where(x => x.Type == StyleType.ComPort));
                    foreach (var item in removeList)
                    {
                        Items.Move(Items.IndexOf(item), Items.Count - 1);
                    }
                }
            }
            // 新規に見つかったCOMポートを関連リストに追加
            foreach(string comPort in AppManager.Instance.UnknownComPorts)
            {
                // COM ports are matched on Protocol and appended, which already puts them after
                // every device.
                if (!(Items.Any(x => (x.Protocol == comPort))))
                {
                    Items.Add(new DeviceSelectorItem(comPort,
                       StyleType.ComPort));
                }
            }

            // Removals are collected and applied after the loop, because removing from Items while
            // enumerating it throws InvalidOperationException.
            List<DeviceSelectorItem> removeItems = new List<DeviceSelectorItem>();
            foreach(var item in Items)
            {
                // A device row is disabled while AppManager.IsDeviceContains reports its Id. It is
                // marked for removal once it is no longer in FoundDevices.
                if (item.Type == StyleType.Device)
                {
                    // サーチ中に状態が変わったもの
                    // 接続可能状態の更新
                    item.IsEnabled = !(AppManager.Instance.IsDeviceContains(item.ConetDevice.Id));
                    // 対象がなくなったもの
                    if (!AppManager.Instance.FoundDevices.Contains(item.ConetDevice))
                    {
                        removeItems.Add(item);
                    }
                }
                else if (item.Type == StyleType.ComPort)
                {
                    // サーチ中に状態が変わったもの
                    // 接続可能状態の更新
                    item.IsEnabled = true;
                    // 選択状態はいつも初期も初期
                    item.IsSelected = false;

                    // 対象がなくなったもの
                    if (!AppManager.Instance.UnknownComPorts.Any(x => 
                    (x == item.Protocol)))
                    {
                        // COM port rows are re-enabled and deselected on every pass. They are
                        // dropped once UnknownComPorts no longer lists their Protocol.
                        removeItems.Add(item);
                    }
                }
            }
            // 削除
            foreach (var item in removeItems)
            {
                Items.Remove(item);
            }

            // 最後にチェックが入っていた場合はうまく動かないので対処
            ExecuteSelectedItemChangedCommand();
        }

        private void ExecuteOkCommand()
        {
            // This is the only assignment of ResultSelectedType, so closing the dialog without OK
            // leaves it at Non.
            ResultSelectedType = SelectedType;
            CloseDialogWindow();
        }

        private void ExecuteSelectedItemChangedCommand()
        {
            // With no enabled device there is nothing for the select-all box to control. The
            // method only refreshes IsAllCheckedEnabled and the OK button and leaves IsAllChecked
            // as it was.
            if (!IsAllCheckedEnabled)
            {
                OnPropertyChanged(() => IsAllCheckedEnabled);
                OkCommand.RaiseCanExecuteChanged();
                return;
            }

            bool selectAllFeg = true;
            bool notSelectAllFeg = true;

            // Every non-COM-port row counts, disabled devices included. Two selected devices give
            // true, one of two gives null, and none gives false.
            foreach (var item in Items)
            {
                if (item.Type != StyleType.ComPort)
                {
                    if (item.IsSelected)
                    {
                        notSelectAllFeg = false;
                    }
                    else
                    {
                        selectAllFeg = false;
                    }
                }
            }

            if (selectAllFeg)
            {
                IsAllChecked = true;
                OnPropertyChanged(() => IsAllCheckedEnabled);
                OkCommand.RaiseCanExecuteChanged();
            }
            else if (notSelectAllFeg)
            {
                IsAllChecked = false;
                OnPropertyChanged(() => IsAllCheckedEnabled);
                OkCommand.RaiseCanExecuteChanged();
            }
            else
            {
                IsAllChecked = null;
                OnPropertyChanged(() => IsAllCheckedEnabled);
                OkCommand.RaiseCanExecuteChanged();
            }
        }
        private bool CanExecuteOkCommand()
        {
            // Reading from devices needs at least one enabled, selected device row; the other
            // choices are always allowed.
            if(SelectedType == SelectTypes.ReadDevice && SelectedItems.Count == 0)
            {
                return false;
            }
            return true;
        }

        #region button

        private void ExecuteComPortCommand(object parameter)
        {
            if(parameter is DeviceSelectorItem selector)
            {
                if(selector.Type == StyleType.ComPort)
                {
                    // Polling is paused while the unit search dialog for this port is shown. The
                    // list is refreshed before polling resumes after ShowDialogWindow returns.
                    searchTimer.Stop();
                    var vm = new
                        UnitSearchDialogVm(selector.Protocol);
                    ShowDialogWindow(vm);
                    ItemsUpdate();
                    searchTimer.Start();
                }
                else
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.Common,
                         "COMポートでないのに、COMポートクリックコマンドが来るのはありえない");
                }
            }
            else
            {
                ConetLog.Print(LogLevels.Error, LogTypes.Common,
                            "設計上必ずキャストできるはず。");
            }
        }
        #endregion
        #endregion
    }
}
