/*
 * Backs a dialog for adding units in one of two modes, either picking an offline product model
 * from a fixed list or picking devices found on live connections. The constructor builds the
 * offline product list once from the app's connection mapping and the product catalogue, and sets
 * the starting mode from the requested show type. In Online mode a one-second timer refreshes the
 * device list, marshals each refresh onto the WPF dispatcher, and rebuilds the Items rows plus the
 * tri-state "select all" box. OK copies the choice for the current mode into
 * SelectedOfflineConetDevice or SelectedOnlineConetDevcies, sets Result and closes through the
 * host-supplied CloseDialogWindow delegate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using Solriro;
using SolveRex;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.ViewModel.Items;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// ユニットを追加するダイアログの機能を提供するクラスです。
    /// </summary>
    public class UnitSelectDialogVm : ViewModelBase, IDialogVm
    {
        // 選択するタイプ
        public enum SelectTypes
        {
            /// <summary>
            /// Offline picks one product model from ConetDeviceProducts; Online picks one or more
            /// discovered devices from Items.
            /// </summary>
            Offline,
            Online,
        }
        /// <summary>
        /// 現在の選択タイプを取得、設定します。
        /// </summary>
        private SelectTypes selectType;

        /// <summary>
        /// オンラインマスタの可視性を取得、設定します。
        /// </summary>
        private bool isOnlineMasterVisibility;

        /// <summary>
        /// オフラインマスタの可視性を取得、設定します。
        /// </summary>
        private bool isOfflineMasterVisibility;

        /// <summary>
        /// These titles and texts are read from the resources once, when the instance is created,
        /// and never change afterwards.
        /// </summary>
        public string UnitSelectDialogTitle { get; } = Properties.Resources.OfflineDeviceSelectDialogTitle;

        public string UnitSelectTitle { get; } = Properties.Resources.OfflineDeviceSelectTitle;

        public string OnlineDeviceSelectTitle { get; } = Properties.Resources.OnlineDeviceSelectTitle;

        public string OnlineNotFoundText { get; } = Properties.Resources.OnlineNotFoundText;

        /// <summary>
        /// 登録可能な製品のリストを取得します。
        /// </summary>
        public List<ConetDeviceProductItem> ConetDeviceProducts { get; private set; } = new List<ConetDeviceProductItem>();

        /// <summary>
        /// 現在選択しているオフラインマスタを取得、設定します。
        /// </summary>
        private ConetDeviceProductItem selectedOfflineConetDevice;

        /// <summary>
        /// Filled by ExecuteOkCommand in Online mode and cleared in Offline mode;
        /// ExecuteCancelCommand sets it to null, so callers read it only after checking Result.
        /// </summary>
        public List<ConetDevice> SelectedOnlineConetDevcies { get; private set; } = new List<ConetDevice>();

        /// <summary>
        /// 発見したデバイスのコレクションを取得、設定します。
        /// </summary>
        public ObservableCollection<DeviceSelectorItem> Items { get; set; } = new ObservableCollection<DeviceSelectorItem>();

        /// <summary>
        /// 選択したアイテムを格納するリストを取得、設定します。
        /// </summary>
        public List<DeviceSelectorItem> SelectedItems => this.Items.Where(x => x.Type == StyleType.Device && x.IsEnabled && x.IsSelected).ToList();

        /// <summary>
        /// <see cref="UnitSelectDialogVm"/>に新しいインスタンスを生成します。
        /// </summary>
        public UnitSelectDialogVm(AddUnitTypes showType)
        {
            // コマンド生成
            OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
            // The commands and the timer are created before SelectType is first set below, because
            // its setter starts or stops searchTimer and raises OkCommand.CanExecuteChanged.
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            ComPortCommand = new DelegateCommand(ExecuteComPortCommand);

            // タイマ
            searchTimer = new System.Timers.Timer(1000);
            searchTimer.Elapsed += DeviceSearchPolling;

            // Masterの可視性初期化
            switch (showType)
            {
                // With both modes visible, the dialog opens in Offline mode, so polling does not
                // start until the user switches to Online.
                case AddUnitTypes.OnlineOffline:
                    IsOnlineMasterVisibility = true;
                    IsOfflineMasterVisibility = true;
                    SelectType = SelectTypes.Offline;
                    break;
                case AddUnitTypes.Offline:
                    IsOnlineMasterVisibility = false;
                    IsOfflineMasterVisibility = true;
                    SelectType = SelectTypes.Offline;
                    break;
                // Choosing Online here runs the SelectType setter, which fills Items at once and
                // starts polling from inside the constructor.
                case AddUnitTypes.Online:
                    IsOnlineMasterVisibility = true;
                    IsOfflineMasterVisibility = false;
                    SelectType = SelectTypes.Online;
                    break;
            }

            // ItemsUpdate calls ExecuteSelectedItemChangedCommand directly, so the check-state
            // logic runs whether or not this command is wired.
            SelectedItemChangedCommand = new DelegateCommand(ExecuteSelectedItemChangedCommand, false);

            // オフライン登録用デバイスアイテム作成
            foreach (var productNum in AppManager.ConnectionTypeMapping.Keys)
            {
                Solriro.Models.Product product;
                // Product numbers in the mapping that have no catalogue entry are logged and
                // skipped, so ConetDeviceProducts may hold fewer entries than the mapping has
                // keys.
                var ret = ConetManager.Instance.ProductInfo.TryGetValue(productNum, out product);

                // 対応していない機種情報
                if (!ret)
                {
                    ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Information, ConetCommon.Logs.LogTypes.Common, "対応していない機器です。");
                    continue;
                }

                //   結線状態ごとのリストを作成
                switch (productNum)
                {
                    // These two product numbers get one list entry per HLG2ProductTypes value,
                    // each carrying that value's display label and its integer value. Every other
                    // product gets a single entry with a null label and 0.
                    case 25344:
                    case 212992:
                        // 型式ごとに項目作成
                        foreach (HLG2ProductTypes pt in Enum.GetValues(typeof(HLG2ProductTypes)))
                        {
                            ConetDeviceProductItem item = new ConetDeviceProductItem(product, AppManager.ConnectionTypeMapping[productNum], ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(pt), (int)pt);
                            ConetDeviceProducts.Add(item);
                        }
                        break;
                    default:
                        ConetDeviceProducts.Add(new ConetDeviceProductItem(product, AppManager.ConnectionTypeMapping[productNum], null, 0));
                        break;
                }
            }

        }

        /// <summary>
        /// OKボタンが押された場合の機能プロパティを取得、設定します。
        /// </summary>
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        /// Cancelが押された場合の機能プロパティを取得、設定します。
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand ComPortCommand { get; private set; }

        public DelegateCommand SelectedItemChangedCommand { get; private set; }

        public DialogResult Result { get; private set; }

        /// <summary>
        /// There is no equality check, so assigning the same mode again still refreshes Items and
        /// restarts the timer in Online mode.
        /// </summary>
        public SelectTypes SelectType
        {
            get { return this.selectType; }
            set {
                this.selectType = value;

                switch (this.selectType)
                {
                    case SelectTypes.Offline:
                        this.searchTimer.Stop();
                        break;
                    default:
                        // Invoke runs the refresh synchronously on the UI thread, so Items is
                        // filled before polling begins and the first list does not wait a full
                        // second.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // 起動時にアップデートしているため、ダイアログで必要になるでアップデート。
                            this.ItemsUpdate();
                        }));
                        this.searchTimer.Start();
                        break;
                }

                this.OnPropertyChanged(() => this.SelectType);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// オンラインマスター使用の可視性を取得、設定します。
        /// </summary>
        public bool IsOnlineMasterVisibility
        {
            get { return this.isOnlineMasterVisibility; }
            private set
            {
                // Returning early on an unchanged value avoids raising PropertyChanged needlessly;
                // the offline setter below does the same.
                if (this.isOnlineMasterVisibility == value) return;

                this.isOnlineMasterVisibility = value;
                this.OnPropertyChanged(() => this.IsOnlineMasterVisibility);
            }
        }

        /// <summary>
        /// オフラインマスター使用の可視性を取得、設定します。
        /// </summary>
        public bool IsOfflineMasterVisibility
        {
            get { return this.isOfflineMasterVisibility; }
            private set
            {
                if (this.isOfflineMasterVisibility == value) return;
                this.isOfflineMasterVisibility = value;
                this.OnPropertyChanged(() => this.IsOfflineMasterVisibility);
            }
        }


        public ConetDeviceProductItem SelectedOfflineConetDevice
        {
            get { return this.selectedOfflineConetDevice; }
            set
            {
                // Each new selection raises CanExecuteChanged, because in Offline mode OK is
                // enabled only while a product is selected.
                this.selectedOfflineConetDevice = value;
                this.OnPropertyChanged(() => this.SelectedOfflineConetDevice);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// オンラインマスター全選択（全非選択）を取得、設定します。
        /// </summary>
        private bool? isAllChecked = false;
        /// <summary>
        /// True selects every row and false clears every row, including COM port rows and disabled
        /// devices; SelectedItems filters those out. Null, the mixed state, leaves the selections
        /// unchanged.
        /// </summary>
        public bool? IsAllChecked
        {
            get { return this.isAllChecked; }
            set
            {
                this.isAllChecked = value;
                if (this.isAllChecked == true)
                {
                    foreach (var item in this.Items)
                    {
                        item.IsSelected = true;
                    }
                }
                else
                {
                    if (this.isAllChecked == false)
                    {
                        foreach (var item in this.Items)
                        {
                            item.IsSelected = false;
                        }
                    }

                }
                this.OnPropertyChanged(() => this.IsAllChecked);
            }
        }

        /// <summary>
        /// True as soon as any Device row is enabled, meaning it is not already registered. COM
        /// port rows never count.
        /// </summary>
        public bool IsAllCheckedEnabled
        {
            get
            {
                foreach (var item in this.Items)
                {
                    if (item.Type == StyleType.Device && item.IsEnabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 現在表示しているダイアログを閉じるイベントハンドラを取得、設定します。
        /// </summary>
        public Action CloseDialogWindow { get; set; }

        /// <summary>
        /// メッセージダイアログを表示します。
        /// </summary>
        public Func<string, MessageDialog.MessageTypes, System.Windows.MessageBoxResult> ShowMessageDialog { get; set; }

        /// <summary>
        /// スプラッシュ画面を表示するデリゲートを取得、設定します。
        /// </summary>
        public Action<string, Action> ShowSplash { get; set; }

        /// <summary>
        /// 指定したビューモデルを持つダイアログウィンドウを表示するイベントハンドラを取得、設定します。
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { get; set; }

        /// <summary>
        /// スプラッシュ画面を消すデリゲートを取得、設定します。
        /// </summary>
        public Action CloseSplash { get; set; }

        public void ExitDialog()
        {
            // Stops polling so that no timer callback touches Items after the dialog has closed.
            this.searchTimer.Stop();
        }

        public void EnterDialog()
        {
            // Re-evaluates OK on entry, because the selections may already have changed before the
            // view bound to the command.
            this.OkCommand.RaiseCanExecuteChanged();
        }

        public void SelectedDeviceChanged()
        {
            ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Information, ConetCommon.Logs.LogTypes.Common, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        /// <summary>
        /// オンラインマスタを追加することを確定する処理を実行します。
        /// </summary>
        private void ExecuteOkCommand()
        {
            // Each mode clears the other mode's result, so a caller sees only the choice made in
            // the current mode.
            switch (this.SelectType)
            {
                case SelectTypes.Offline:
                    this.SelectedOnlineConetDevcies.Clear();
                    if (this.SelectedOnlineConetDevcies == null)
                    {
                        return;
                    }
                    break;
                case SelectTypes.Online:
                    this.SelectedOfflineConetDevice = null;
                    // Devices are appended to the list, so only rows that are Device type, enabled
                    // and selected at the moment of the click are added.
                    foreach (DeviceSelectorItem item in this.SelectedItems)
                    {
                        this.SelectedOnlineConetDevcies.Add(item.ConetDevice);
                    }
                    break;
                default:
                    ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Information, ConetCommon.Logs.LogTypes.Common, "ここには来ない");
                    break;
            }


            this.Result = DialogResult.OK;

            this.CloseDialogWindow();
        }


        /// <summary>
        /// In Online mode OK needs at least one row that is a Device, enabled and selected. In
        /// Offline mode it needs a selected product.
        /// </summary>
        private bool CanExecuteOkCommand()
        {
            switch (this.SelectType)
            {
                case SelectTypes.Offline:
                    if (this.SelectedOfflineConetDevice == null)
                    {
                        return false;
                    }
                    break;
                case SelectTypes.Online:
                    // 選択済みの個数
                    if (this.SelectedItems.Count > 0)
                    {
                        if (this.SelectedItems.Any(x => x.IsEnabled == true && x.IsSelected == true))
                        {
                            return true;
                        }
                    }
                    return false;
            }

            return true;
        }

        /// <summary>
        /// キャンセル処理を実行します。
        /// </summary>
        private void ExecuteCancelCommand()
        {
            this.Result = DialogResult.Cancel;
            this.SelectedOfflineConetDevice = null;
            this.SelectedOnlineConetDevcies = null;
            this.CloseDialogWindow();
        }

        /// <summary>
        /// The parameter is the clicked row. Only a COM port row opens the search dialog for its
        /// port name, which is held in Protocol.
        /// </summary>
        private void ExecuteComPortCommand(object parameter)
        {
            DeviceSelectorItem coPortItem = parameter as DeviceSelectorItem;
            if (coPortItem != null)
            {
                if (coPortItem.Type == StyleType.ComPort)
                {
                    // Polling is paused while the search dialog is open. The list is refreshed
                    // once the call returns so that devices it found appear at once, and then
                    // polling resumes.
                    this.searchTimer.Stop();
                    UnitSearchDialogVm vm = new UnitSearchDialogVm(coPortItem.Protocol);
                    this.ShowDialogWindow(vm);

                    this.ItemsUpdate();

                    this.searchTimer.Start();
                    return;
                }
                ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Information, ConetCommon.Logs.LogTypes.Common, "COMポートでないのに、COMポートコマンドが来ることはありえない");
                return;
            }
            ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Information, ConetCommon.Logs.LogTypes.Common, "設計上必ずキャストできるはず。");
        }

        /// <summary>
        /// Example: three enabled device rows with two selected leave both flags false, so
        /// IsAllChecked becomes null, the mixed state.
        /// </summary>
        private void ExecuteSelectedItemChangedCommand()
        {
            if (this.IsAllCheckedEnabled == false)
            {
                // With no enabled device there is nothing to tick, so IsAllChecked keeps its value
                // and only the enabled state of the box and OK are refreshed.
                this.OnPropertyChanged(() => this.IsAllCheckedEnabled); // IsAllCheckedは触ってはいけない
                this.OkCommand.RaiseCanExecuteChanged();
                return;
            }

            bool isAllTrue = true;
            bool isAllFalse = true;

            foreach (var item in this.Items)
            {
                // COM port rows and disabled (already registered) devices are ignored when
                // deciding whether everything or nothing is selected.
                if (item.Type != StyleType.ComPort)
                {
                    if (item.IsEnabled)
                    {
                        if (item.IsSelected)
                        {
                            // trueあり
                            isAllFalse = false;
                        }
                        else
                        {
                            // falseあり
                            isAllTrue = false;

                        }
                    }
                }
            }

            // falseがなかったら
            if (isAllTrue)
            {
                this.IsAllChecked = true;
                this.OnPropertyChanged(() => this.IsAllCheckedEnabled);
                this.OkCommand.RaiseCanExecuteChanged();
            }
            //　trueがなかったら
            else if (isAllFalse)
            {
                this.IsAllChecked = false;
                this.OnPropertyChanged(() => this.IsAllCheckedEnabled);
                this.OkCommand.RaiseCanExecuteChanged();
            }
            // trueとfalseが混在していたら
            else
            {
                this.IsAllChecked = null;
                this.OnPropertyChanged(() => this.IsAllCheckedEnabled);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A one-second recurring timer. It runs only in Online mode and is stopped by Offline
        /// mode, by ExitDialog and while a COM port search dialog is open.
        /// </summary>
        private System.Timers.Timer searchTimer;

        /// <summary>
        /// PCと接続されているデバイスを検索し、検索結果を更新します。
        /// </summary>
        private void DeviceSearchPolling(object sender, EventArgs e)
        {
            // 発見した機器更新(停止状況・トポロジ崩れの場合のみ更新させる。ランプなどの毎回更新の無駄なので更新させない）
            AppManager.Instance.UpdateDevices(ConetManager.UpdateTypes.Status | ConetManager.UpdateTypes.Parameter | ConetManager.UpdateTypes.IoLink | ConetManager.UpdateTypes.Information);

            // UIスレッドバウンディング
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                // Elapsed fires on a thread-pool thread because no SynchronizingObject is set, so
                // Items, an ObservableCollection, is changed only through the dispatcher. Invoke
                // blocks the timer thread until the update ends.
                this.ItemsUpdate();
            }));
        }

        private void ItemsUpdate()
        {
            #region 更新対象追加
            // 発見したのに、表示していない項目
            foreach (ConetDevice device in AppManager.Instance.FoundDevices)
            {
                // Rows are matched by ConetDevice reference. A newly found device is shown already
                // selected.
                if (this.Items.Any(x => x.ConetDevice == device) == false)
                {
                    DeviceSelectorItem newItem = new DeviceSelectorItem(device, StyleType.Device);
                    newItem.IsSelected = true;
                    this.Items.Add(newItem);

                    // COMポートを最後尾に
                    foreach (var item in new List<DeviceSelectorItem>(this.Items.Where(x => x.Type == StyleType.ComPort)))
                    {
                        // Each time a device row is appended, COM port rows are moved back to the
                        // end, so device rows always stay above them.
                        this.Items.Move(this.Items.IndexOf(item), this.Items.Count - 1);
                    }
                }
            }

            // COMポート不明表示
            foreach (string comPort in AppManager.Instance.UnknownComPorts)
            {

                // COM port rows are keyed by port name, which is stored in Protocol, so each
                // unknown port appears once.
                if (this.Items.Any(x => x.Protocol == comPort) == false)
                {
                    DeviceSelectorItem newItem = new DeviceSelectorItem(comPort, StyleType.ComPort);
                    this.Items.Add(newItem);
                }
            }
            #endregion

            #region　更新対象削除
            List<DeviceSelectorItem> removeItems = new List<DeviceSelectorItem>();

            foreach (var item in this.Items)
            {
                if (item.Type == StyleType.Device)
                {
                    // 表示したデバイスで登録されたものは、選択できないように
                    item.IsEnabled = !AppManager.Instance.IsDeviceContains(item.ConetDevice.Id);

                    // 発見したデバイスになく、追加されているものを削除リストへ
                    if (AppManager.Instance.FoundDevices.Contains(item.ConetDevice) == false)
                    {
                        removeItems.Add(item);
                    }
                }
                else if (item.Type == StyleType.ComPort)
                {
                    // COM port rows are reset on every refresh, so they can always be clicked and
                    // never count as selected.
                    item.IsEnabled = true;
                    item.IsSelected = false;
                    if (!AppManager.Instance.UnknownComPorts.Any(x => x == item.Protocol))
                    {
                        removeItems.Add(item);
                    }
                }
            }

            // 不要になったコレクション要素を削除
            foreach (var removeItem in removeItems)
            {
                // Removal happens after the loop, because removing rows from Items while iterating
                // over it would break the enumeration.
                this.Items.Remove(removeItem);
            }

            // Recomputes the select-all state and OK's availability after rows were added,
            // disabled or removed.
            this.ExecuteSelectedItemChangedCommand();
            #endregion
        }
    }
}
