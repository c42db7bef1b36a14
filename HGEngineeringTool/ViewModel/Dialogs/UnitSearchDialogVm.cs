/*
 * Lets the user pick serial settings and a set of device addresses for one COM port, then probes
 * each chosen address and registers with AppManager every device that answers. The constructor and
 * the SelectedTargetUnit and SerialProtocolType setters build AddressCollection, and any address
 * already scanned on the port is added so that it cannot be selected. UpdateAddressButtonContent
 * turns the current selection into the button text. For HLG2 the parity and stop-bit setters keep
 * each other consistent, and the drop-down flags only feed the display-setting text.
 * ExecuteOkCommandAsync confirms with the user, pauses PollingManager and runs the probe loop on a
 * worker thread under a splash that can cancel it, then restores polling, reports the count and
 * closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.ViewModel.Items;
using HGEngineeringTool.Properties;
using static Solriro.Types.ConetEnums;
using ConetCommon.Logs;
using SolveRex;
using static SolveRex.MessageDialog;
using Solriro.Models;
using System.Collections.ObjectModel;
using ConetCommon.Utilities.Attributes;
using System.Threading;
using System.Diagnostics;
using HGEngineeringTool.Drivers.HGT;
using HGEngineeringTool.Drivers.HLG;
using HGEngineeringTool.Drivers;
using HGEngineeringTool.ViewModel.Dialogs;
using System.Threading.Tasks;

/// <summary>
/// シリアルユニット検索ダイアログVM
/// </summary>
namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// ユニット検索ダイアログVM
    /// </summary>
    public class UnitSearchDialogVm : ViewModelBase, IDialogVm
    {
        /// <summary>
        /// 対象機器
        /// </summary>
        private SerialUnitTypes selectedTargetUnit;

        /// <summary>
        /// ストップビット
        /// </summary>
        private StopBits selectedStopbitType = Solriro.Types.ConetEnums.StopBits.ONE;

        /// <summary>
        /// ボーレートドロップダウンOPEN状態
        /// </summary>
        private bool isDropDownOpenBaudrate;

        /// <summary>
        /// パリティードロップダウンOPEN状態
        /// </summary>
        private bool isDropDownOpenParityBit;

        /// <summary>
        /// データビットドロップダウンOPEN状態
        /// </summary>
        private bool isDropDownOpenDataBit;

        /// <summary>
        /// ストップビットドロップダウンOPEN状態
        /// </summary>
        private bool isDropDownOpenStopBit;

        /// <summary>
        /// プロトコル
        /// </summary>
        private SerialProtocolTypes serialProtocolType;

        /// <summary>
        /// 通信メディア
        /// </summary>
        private SerialTransferTypes serialTransferType;

        /// <summary>
        /// プロトコルドロップダウンOPEN状態
        /// </summary>
        private bool isDropDownOpenProtocol;

        /// <summary>
        /// 通信ドロップダウンOPEN状態
        /// </summary>
        private bool isDropDownOpenTransfer;

        /// <summary>
        /// アドレス選択コレクション
        /// </summary>
        private readonly ObservableCollection<UnitAddressItem> addressCollection = new ObservableCollection<UnitAddressItem>();

        /// <summary>
        /// アドレスボタンのコンテンツ
        /// </summary>
        private string addressButtonContent = string.Empty;

        /// <summary>
        /// デバイスアドレスの全選択ボタンのON/OFF状態
        /// </summary>
        private bool? isAddressAllCheck = false;

        /// <summary>
        /// 表示設定 項目
        /// </summary>
        private string unitDisplaySettingItemText = "Address";

        /// <summary>
        /// 表示設定 設定値
        /// </summary>
        private string unitDisplaySettingValueText = "1";

        #region インターフェース定義

        /// <summary>
        /// 戻るボタンコマンド
        /// </summary>
        public DelegateCommand OkCommand { get; private set; }

        /// <summary>
        /// キャンセルボタンコマンド
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// デバイスアドレス 項目ボタンコマンド
        /// </summary>
        public DelegateCommand DeviceAddressButtonCommand { get; private set; }

        /// <summary>
        /// デバイスアドレス 全チェック項目ボタンコマンド
        /// </summary>
        public DelegateCommand DeviceAddressAllCheckCommand { get; private set; }

        /// <summary>
        /// デバイスアドレス 全チェック解除項目ボタンコマンド
        /// </summary>
        public DelegateCommand DeviceAddressAllUnCheckCommand { get; private set; }

        /// <summary>
        /// デバイスアドレス 項目ボタン操作コマンド
        /// </summary>
        public DelegateCommand DeviceAddressCheckCommand { get; private set; }

        /// <summary>
        /// デバイスアドレス 項目ボタン操作コマンド
        /// </summary>
        public DelegateCommand DeviceAddressUnCheckCommand { get; private set; }

        #endregion

        #region ViewBind用プロパティ

        /// <summary>
        /// 通信ポート番号指定あり
        /// </summary>
        /// <param name="comPort">自動検索COM番号</param>
        public UnitSearchDialogVm(string comPort)
        {
            // ComPort is stored first because the scanned-address lookup below and Title both read
            // it.
            this.ComPort = comPort;

            // Addresses already registered on this port; they stay in the list but are added so
            // they cannot be chosen.
            var scannedAddress = AppManager.Instance.GetScannedRs485DeviceAddresses(this.ComPort);
            // The bound is exclusive: the loop below produces addresses 1 to maxAddress - 1, so
            // 247 entries for 248, 99 for 100 and 64 for 65.
            int maxAddress = 248;
            // Nothing has assigned selectedTargetUnit or serialProtocolType yet, so this switch
            // and the protocol test run against the fields' initial default values.
            switch (selectedTargetUnit)
            {
                case SerialUnitTypes.HGT:
                    maxAddress = SerialProtocolType == SerialProtocolTypes.MODBUS ? 100 : 65;
                    break;
                case SerialUnitTypes.HLG2:
                    maxAddress = 248;
                    break;
                default:
                    // The default branch only logs and leaves maxAddress at 248.
                    ConetLog.Print(LogLevels.Info, LogTypes.Application, "設計上ここへは来ない。");
                    break;
            }

            // An address found in scannedAddress gets false as the second argument and every other
            // one gets true; e.g. with scanned {2}, item 2 gets false and items 1, 3, 4 and onward
            // get true.
            for (int i = 1; i < maxAddress; i++)
            {
                if (scannedAddress.Any(x => x == i))
                {
                    AddressCollection.Add(new UnitAddressItem(i, false));
                }
                else
                {
                    AddressCollection.Add(new UnitAddressItem(i, true));
                }
            }

            // Only the first item whose IsEnabled is true is preselected, so OK can run without
            // the user touching the list; if no item is enabled, nothing is selected.
            foreach (var uAddress in AddressCollection)
            {
                if (uAddress.IsEnabled)
                {
                    uAddress.IsSelected = true;
                    break;
                }
            }

            // Must come after the preselection so the button shows that address, e.g. "1" when
            // address 1 has not been scanned.
            this.UpdateAddressButtonContent();

            // CanExecuteOkCommand is not re-evaluated on its own; the address commands call
            // RaiseCanExecuteChanged after each change to the selection.
            OkCommand = new DelegateCommand(ExecuteOkCommandAsync, CanExecuteOkCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);

            CancelCommand = new DelegateCommand(this.ExecuteCancelCommand);
            DeviceAddressButtonCommand = new DelegateCommand(this.ExecuteDeviceAddressButtonCommand);
            DeviceAddressAllCheckCommand = new DelegateCommand(this.ExecuteDeviceAddressAllCheckCommand);
            DeviceAddressAllUnCheckCommand = new DelegateCommand(this.ExecuteDeviceAddressAllUnCheckCommand);
            DeviceAddressCheckCommand = new DelegateCommand(this.ExecuteDeviceAddressCheckCommand, false);
            DeviceAddressUnCheckCommand = new DelegateCommand(this.ExecuteDeviceAddressUnCheckCommand, false);
        }

        /// <summary>
        /// ダイアログのタイトル
        /// </summary>
        public string Title
        {
            // Appends the port in parentheses, e.g. the resource text followed by " (COM3)" for
            // port COM3.
            get { return Resources.UnitSearchDialogTitle + " (" + ComPort + ")"; }
        }

        /// <summary>
        /// COM番号
        /// </summary>
        public string ComPort { get; }

        /// <summary>
        /// アドレスボタンのコンテンツ
        /// </summary>
        public string AddressButtonContent
        {
            get { return this.addressButtonContent; }
            set
            {
                this.addressButtonContent = value;
                this.OnPropertyChanged(() => AddressButtonContent);
            }
        }

        /// <summary>
        /// デバイスアドレスの全選択ボタンのON/OFF状態
        /// </summary>
        public bool? IsAddressAllChecked
        {
            get { return this.isAddressAllCheck; }
            set
            {
                this.isAddressAllCheck = value;
                this.OnPropertyChanged(() => this.IsAddressAllChecked);
            }
        }

        /// <summary>
        /// FE台数選択コレクション
        /// </summary>
        public ObservableCollection<UnitAddressItem> AddressCollection
        {
            get { return this.addressCollection; }
        }

        /// <summary>
        /// 設定行数
        /// </summary>
        public int SelectedAddressCount
        {
            get
            {
                // Disabled items are excluded even if IsSelected is set, so already scanned
                // addresses never count. The value is recomputed on each read, and the view learns
                // of changes only through the explicit notifications in the address commands.
                return AddressCollection.Count(address => (address.IsEnabled) && (address.IsSelected));
            }
        }

        /// <summary>
        /// 対象機器 選択可不可
        /// </summary>
        public Visibility TargetUnitVisibility
        {
            // Always collapsed, so the view offers no unit choice and the unit keeps whatever
            // value is set through SelectedTargetUnit.
            get { return Visibility.Collapsed; }
        }

        /// <summary>
        /// 対象機器
        /// </summary>
        public List<SerialUnitTypes> TargetUnits
        {
            // Lists every member of SerialUnitTypes in declaration order, in a new list on each
            // read.
            get { return Enum.GetValues(typeof(SerialUnitTypes)).Cast<SerialUnitTypes>().ToList(); }
        }

        /// <summary>
        /// 対象機器
        /// </summary>
        public SerialUnitTypes SelectedTargetUnit
        {
            get
            {
                return this.selectedTargetUnit;
            }

            set
            {
                // The field is written before the rebuild so that Baudrates and IsEnabledDataBit,
                // read again after the notifications below, see the new unit.
                this.selectedTargetUnit = value;
                this.OnPropertyChanged(() => this.selectedTargetUnit);

                var scannedAddress = AppManager.Instance.GetScannedRs485DeviceAddresses(this.ComPort);
                int maxAddress = 248;
                // Same bounds as in the constructor, but chosen from the new value: HGT depends on
                // the current protocol (99 or 64 addresses), and HLG2 gives addresses 1 to 247.
                switch (value)
                {
                    case SerialUnitTypes.HGT:
                        maxAddress = SerialProtocolType == SerialProtocolTypes.MODBUS ? 100 : 65;
                        break;
                    case SerialUnitTypes.HLG2:
                        maxAddress = 248;
                        break;
                    default:
                        ConetLog.Print(LogLevels.Info, LogTypes.Application, "設計上ここへは来ない。");
                        break;
                }

                
                // Clearing drops every previous selection; the list is rebuilt from address 1 and
                // the first enabled item is selected again below.
                this.AddressCollection.Clear();

                for (int i = 1; i < maxAddress; i++)
                {
                    if (scannedAddress.Any(x => x == i))
                    {
                        AddressCollection.Add(new UnitAddressItem(i, false));
                    }
                    else
                    {
                        AddressCollection.Add(new UnitAddressItem(i, true));
                    }
                }

                foreach (var uAddress in AddressCollection)
                {
                    if (uAddress.IsEnabled)
                    {
                        uAddress.IsSelected = true;
                        break;
                    }
                }

                // The button text, the baud-rate list and the data-bit enablement all depend on
                // the unit, so each is refreshed after the rebuild; reading IsEnabledDataBit for
                // HLG2 also forces 8 data bits.
                this.UpdateAddressButtonContent();
                this.OnPropertyChanged(() => this.Baudrates);
                this.OnPropertyChanged(() => this.IsEnabledDataBit);
            }
        }

        /// <summary>
        /// 対象プロトコルコンテンツコレクション
        /// </summary>
        public List<SerialProtocolTypes> TargetProtocols
        {
            // Lists every member of SerialProtocolTypes, in a new list on each read.
            get { return Enum.GetValues(typeof(SerialProtocolTypes)).Cast<SerialProtocolTypes>().ToList(); }
        }

        /// <summary>
        /// ボーレートコンテンツコレクション
        /// </summary>
        public List<Baudrates> Baudrates
        {
            get
            {
                // A new list is built on every read. HGT and any unexpected unit get the same
                // eight rates, and HLG2 gets seven, including rates above 115200. SelectedBaudrate
                // is not changed here.
                switch (selectedTargetUnit)
                {
                    case SerialUnitTypes.HGT:
                        return new List<Baudrates>
                        {
                            Solriro.Types.ConetEnums.Baudrates.BAUD_38400,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_1200,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_2400,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_4800,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_9600,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_19200,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_57600,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_115200,
                        };
                    case SerialUnitTypes.HLG2:
                        return new List<Baudrates>
                        {
                            Solriro.Types.ConetEnums.Baudrates.BAUD_4800,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_9600,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_19200,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_115200,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_250000,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_500000,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_1000000,
                        };
                    default:
                        ConetLog.Print(LogLevels.Info, LogTypes.Application, "設計上ここへは来ない。");
                        return new List<Baudrates>
                        {
                            Solriro.Types.ConetEnums.Baudrates.BAUD_38400,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_1200,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_2400,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_4800,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_9600,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_19200,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_57600,
                            Solriro.Types.ConetEnums.Baudrates.BAUD_115200,
                        };
                }
            }
        }

        /// <summary>
        /// ボーレート
        /// </summary>
        private Baudrates selectedBaudrate = Solriro.Types.ConetEnums.Baudrates.BAUD_9600;

        /// <summary>
        /// ボーレート
        /// </summary>
        public Baudrates SelectedBaudrate
        {
            get
            {
                return this.selectedBaudrate;
            }

            set
            {
                this.selectedBaudrate = value;
                this.OnPropertyChanged(() => this.SelectedBaudrate);
            }
        }

        /// <summary>
        /// 通信コンテンツコレクション
        /// </summary>
        public List<SerialTransferTypes> TargetTransfer
        {
            // Lists every member of SerialTransferTypes, in a new list on each read.
            get { return Enum.GetValues(typeof(SerialTransferTypes)).Cast<SerialTransferTypes>().ToList(); }
        }

        /// <summary>
        /// パリティービットコンテンツコレクション
        /// </summary>
        public List<ParityBits> ParityBits
        {
            get
            {
                // HARDWARE_PARITY is removed, so the user chooses only among the remaining parity
                // members.
                var bitList = Enum.GetValues(typeof(ParityBits)).Cast<ParityBits>().ToList();
                bitList.Remove(Solriro.Types.ConetEnums.ParityBits.HARDWARE_PARITY);

                return bitList;
            }
        }

        /// <summary>
        /// パリティービット
        /// </summary>
        private ParityBits selectedParityBit = Solriro.Types.ConetEnums.ParityBits.EVEN;

        /// <summary>
        /// パリティービット
        /// </summary>
        public ParityBits SelectedParityBit
        {
            get
            {
                return this.selectedParityBit;
            }

            set
            {
                // The field is assigned before the stop-bit adjustment, so when SelectedStopBit's
                // setter reads SelectedParityBit it already sees the new value and does not set it
                // back.
                this.selectedParityBit = value;
                this.OnPropertyChanged(() => this.SelectedParityBit);

                // For HLG2 the two settings are kept paired: NO_PARITY forces TWO stop bits and
                // any other parity forces ONE. For other units any combination is accepted.
                if (selectedTargetUnit == SerialUnitTypes.HLG2)
                {
                    if (value == Solriro.Types.ConetEnums.ParityBits.NO_PARITY)
                    {
                        // HL-G2
                        // パリティビット：none固定
                        // ストップビット選択可（１ビット、２ビット）
                        if (SelectedStopBit != Solriro.Types.ConetEnums.StopBits.TWO)
                        {
                            // Trace: parity NONE with stop ONE sets stop to TWO; the stop-bit
                            // setter then finds parity already NONE and stops, so the mutual calls
                            // end after one round.
                            SelectedStopBit = Solriro.Types.ConetEnums.StopBits.TWO;
                        }
                    }
                    else
                    {
                        // パリティビット選択可（none / odd / even）
                        // ストップビット１ビット固定
                        if (SelectedStopBit != Solriro.Types.ConetEnums.StopBits.ONE)
                        {
                            // Trace: parity EVEN with stop TWO sets stop to ONE; the stop-bit
                            // setter finds EVEN, not NONE, and leaves parity as EVEN.
                            SelectedStopBit = Solriro.Types.ConetEnums.StopBits.ONE;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// データービットコンテンツコレクション
        /// </summary>
        public List<DataBits> DataBits
        {
            get
            {
                // HARDWARE_DATA_BIT is removed from the choices.
                var bitList = Enum.GetValues(typeof(DataBits)).Cast<DataBits>().ToList();
                bitList.Remove(Solriro.Types.ConetEnums.DataBits.HARDWARE_DATA_BIT);

                return bitList;
            }
        }

        /// <summary>
        /// データービット
        /// </summary>
        private DataBits selectedDataBit = Solriro.Types.ConetEnums.DataBits.EIGTH;

        /// <summary>
        /// データービット
        /// </summary>
        public DataBits SelectedDataBit
        {
            get
            {
                return this.selectedDataBit;
            }

            set
            {
                this.selectedDataBit = value;
                OnPropertyChanged(() => SelectedDataBit);
            }
        }

        /// <summary>
        /// This getter has a side effect. For HLG2 it writes EIGTH to SelectedDataBit, which raises
        /// that property's notification, and returns false so the data-bit choice is disabled. HGT
        /// and unexpected units leave the value as it is and return true. The SelectedTargetUnit
        /// setter raises this property's notification, so the view reads it after every change of
        /// unit.
        /// </summary>
        public bool IsEnabledDataBit
        {
            get
            {
                switch (selectedTargetUnit)
                {
                    case SerialUnitTypes.HGT:
                        return true;
                    case SerialUnitTypes.HLG2:
                        // HL-G2の場合は 8データビット固定
                        SelectedDataBit = Solriro.Types.ConetEnums.DataBits.EIGTH;
                        return false;
                    default:
                        ConetLog.Print(LogLevels.Info, LogTypes.Application, "設計上ここへは来ない。");
                        return true;
                }
            }
        }

        /// <summary>
        /// ストップビットコンテンツコレクション
        /// </summary>
        public List<StopBits> StopBits
        {
            get
            {
                // NONE and HARDWARE_STOP_BITS are removed, leaving only the selectable stop-bit
                // members.
                var bitList = Enum.GetValues(typeof(StopBits)).Cast<StopBits>().ToList();
                bitList.Remove(Solriro.Types.ConetEnums.StopBits.NONE);
                bitList.Remove(Solriro.Types.ConetEnums.StopBits.HARDWARE_STOP_BITS);

                return bitList;
            }
        }

        /// <summary>
        /// ストップビット
        /// </summary>
        public StopBits SelectedStopBit
        {
            get
            {
                return this.selectedStopbitType;
            }

            set
            {
                // Assigned before the parity adjustment, so the parity setter's own check sees the
                // new stop bit.
                this.selectedStopbitType = value;
                this.OnPropertyChanged(() => this.SelectedStopBit);

                // This mirrors the parity rule for HLG2: TWO stop bits force NO_PARITY; ONE stop
                // bit with NO_PARITY switches parity to ODD, while ODD or EVEN is kept.
                if (selectedTargetUnit == SerialUnitTypes.HLG2)
                {
                    if (value == Solriro.Types.ConetEnums.StopBits.TWO)
                    {
                        // HL-G2
                        // パリティビット：none固定
                        // ストップビット選択可（１ビット、２ビット）
                        if (SelectedParityBit != Solriro.Types.ConetEnums.ParityBits.NO_PARITY)
                        {
                            SelectedParityBit = Solriro.Types.ConetEnums.ParityBits.NO_PARITY;
                        }
                    }
                    else
                    {
                        // パリティビット選択可（none / odd / even）
                        // ストップビット１ビット固定
                        if (SelectedParityBit == Solriro.Types.ConetEnums.ParityBits.NO_PARITY)
                        {
                            // Trace: stop ONE with parity NONE sets ODD; the parity setter then
                            // finds stop already ONE and leaves it, which ends the exchange.
                            SelectedParityBit = Solriro.Types.ConetEnums.ParityBits.ODD;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プロトコル
        /// </summary>
        public SerialProtocolTypes SerialProtocolType
        {
            get
            {
                return this.serialProtocolType;
            }

            set
            {
                this.serialProtocolType = value;
                this.OnPropertyChanged(() => this.SerialProtocolType);

                // Unlike SelectedTargetUnit, this setter does not clear the list. It only appends
                // or trims at the end, so existing items keep their IsSelected state.
                var scannedAddress = AppManager.Instance.GetScannedRs485DeviceAddresses(this.ComPort);
                // The bound here comes from the protocol alone: MODBUS allows addresses up to 99
                // and any other protocol up to 64.
                int maxAddress = SerialProtocolType == SerialProtocolTypes.MODBUS ? 100 : 65;

                // Appends the missing addresses after the current last one; e.g. from 64 items,
                // MODBUS adds 65 to 99, and scanned addresses get false as in the constructor.
                for (int i = this.AddressCollection.Count + 1; i < maxAddress; i++)
                {
                    if (scannedAddress.Any(x => x == i))
                    {
                        AddressCollection.Add(new UnitAddressItem(i, false));
                    }
                    else
                    {
                        AddressCollection.Add(new UnitAddressItem(i, true));
                    }
                }

                // Removes from the end until Count equals maxAddress - 1; e.g. from 99 items, a
                // non-MODBUS protocol removes 65 to 99 along with any selection among them. From
                // 247 items, MODBUS trims the list to 99.
                while ((maxAddress - 1) < AddressCollection.Count)
                {
                    AddressCollection.Remove(AddressCollection.Last());
                }

                // Refreshed because trimming may have removed selected addresses.
                this.UpdateAddressButtonContent();
            }
        }

        /// <summary>
        /// 通信メディア
        /// </summary>
        public SerialTransferTypes SerialTransferType
        {
            get
            {
                return this.serialTransferType;
            }

            set
            {
                this.serialTransferType = value;
                this.OnPropertyChanged(() => this.SerialTransferType);
            }
        }

        /// <summary>
        /// 表示設定 項目
        /// </summary>
        public string UnitDisplaySettingItemText
        {
            get
            {
                return this.unitDisplaySettingItemText;
            }

            // Only the drop-down flags and the address button command change the display-setting
            // text, so the setter is private.
            private set
            {
                this.unitDisplaySettingItemText = value;
                this.OnPropertyChanged(() => this.UnitDisplaySettingItemText);
            }
        }

        /// <summary>
        /// 表示設定 設定値
        /// </summary>
        public string UnitDisplaySettingValueText
        {
            get
            {
                return this.unitDisplaySettingValueText;
            }

            private set
            {
                this.unitDisplaySettingValueText = value;
                this.OnPropertyChanged(() => this.UnitDisplaySettingValueText);
            }
        }

        /// <summary>
        /// プロトコルドロップダウンOPEN
        /// </summary>
        public bool IsDropDownOpenProtocol
        {
            get
            {
                return this.isDropDownOpenProtocol;
            }

            set
            {
                this.isDropDownOpenProtocol = value;
                this.OnPropertyChanged(() => this.IsDropDownOpenProtocol);
                // Runs on every change of the flag, whether the drop-down opens or closes, so the
                // display-setting panel shows the item that was toggled last.
                UnitDisplaySettingItemText = "Protocol";

                // Enum.Parse of ToString turns the current value back into a boxed Enum, so
                // GetLabel can read its display label.
                UnitDisplaySettingValueText =
                    EnumDisplayNameBaseAttribute.GetLabel(
                        (Enum)Enum.Parse(
                            typeof(SerialProtocolTypes),
                            this.SerialProtocolType.ToString()
                            )
                        );
            }
        }

        /// <summary>
        /// ボーレートドロップダウンOPEN
        /// </summary>
        public bool IsDropDownOpenBaudrate
        {
            get
            {
                return this.isDropDownOpenBaudrate;
            }

            set
            {
                this.isDropDownOpenBaudrate = value;
                this.OnPropertyChanged(() => this.IsDropDownOpenBaudrate);
                // Same pattern as the protocol flag: the item name is fixed, and the value is the
                // label of the currently selected baud rate.
                UnitDisplaySettingItemText = "BaudRate";

                UnitDisplaySettingValueText =
                    EnumDisplayNameBaseAttribute.GetLabel(
                        (Enum)Enum.Parse(
                            typeof(Baudrates),
                            this.SelectedBaudrate.ToString()
                            )
                        );
            }
        }

        /// <summary>
        /// 通信ドロップダウンOPEN
        /// </summary>
        public bool IsDropDownOpenTransfer
        {
            get
            {
                return this.isDropDownOpenTransfer;
            }

            set
            {
                this.isDropDownOpenTransfer = value;
                this.OnPropertyChanged(() => this.IsDropDownOpenTransfer);
                // The item name is fixed; the value is the label of the current transfer medium.
                UnitDisplaySettingItemText = "Transfer";

                UnitDisplaySettingValueText =
                    EnumDisplayNameBaseAttribute.GetLabel(
                        (Enum)Enum.Parse(
                            typeof(SerialTransferTypes),
                            this.SerialTransferType.ToString()
                            )
                        );
            }
        }

        /// <summary>
        /// データービットドロップダウンOPEN
        /// </summary>
        public bool IsDropDownOpenDataBit
        {
            get
            {
                return this.isDropDownOpenDataBit;
            }

            set
            {
                this.isDropDownOpenDataBit = value;
                this.OnPropertyChanged(() => this.IsDropDownOpenDataBit);
                UnitDisplaySettingItemText = "DataBit";

                UnitDisplaySettingValueText =
                    EnumDisplayNameBaseAttribute.GetLabel(
                        (Enum)Enum.Parse(
                            typeof(DataBits),
                            this.SelectedDataBit.ToString()
                            )
                        );
            }
        }

        /// <summary>
        /// パリティービットドロップダウンOPEN
        /// </summary>
        public bool IsDropDownOpenParityBit
        {
            get
            {
                return this.isDropDownOpenParityBit;
            }

            set
            {
                this.isDropDownOpenParityBit = value;
                this.OnPropertyChanged(() => this.IsDropDownOpenParityBit);
                // Parity uses fixed strings instead of GetLabel; for any other member the setter
                // only logs and keeps the previous value text.
                UnitDisplaySettingItemText = "ParityBit";

                switch (selectedParityBit)
                {
                    case Solriro.Types.ConetEnums.ParityBits.EVEN:
                        UnitDisplaySettingValueText = "EVEN";
                        break;
                    case Solriro.Types.ConetEnums.ParityBits.ODD:
                        UnitDisplaySettingValueText = "ODD";
                        break;
                    case Solriro.Types.ConetEnums.ParityBits.NO_PARITY:
                        UnitDisplaySettingValueText = "NONE";
                        break;
                    default:
                        ConetLog.Print(LogLevels.Info, LogTypes.Application, "設計上ここへは来ない。");
                        break;
                }
            }
        }

        /// <summary>
        /// ストップビットドロップダウンOPEN
        /// </summary>
        public bool IsDropDownOpenStopBit
        {
            get
            {
                return this.isDropDownOpenStopBit;
            }

            set
            {
                this.isDropDownOpenStopBit = value;
                this.OnPropertyChanged(() => this.IsDropDownOpenStopBit);
                // The item name is fixed; the value is the label of the current stop bit.
                UnitDisplaySettingItemText = "StopBit";

                UnitDisplaySettingValueText =
                    EnumDisplayNameBaseAttribute.GetLabel(
                        (Enum)Enum.Parse(
                            typeof(StopBits),
                            this.SelectedStopBit.ToString()
                            )
                        );
            }
        }
        #endregion ViewBind用プロパティ

        /// <summary>
        /// 自動検索実施
        /// true:実施, false:未実施
        /// </summary>
        public bool IsUpdated
        {
            // Set to true on the worker thread in ExecuteOkCommandAsync as soon as one device is
            // registered. It stays false when the dialog is cancelled or no device answers.
            get;
            private set;
        }  

        #region --- IDialogVm 対応 ---
        /// <summary>
        /// ダイアログウインドウ閉じる処理
        /// </summary>
        public Action CloseDialogWindow { get; set; }

        /// <summary>
        /// ダイアログ表示処理
        /// </summary>
        public Func<string, MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }

        /// <summary>
        /// スプラッシュ表示処理
        /// </summary>
        public Action<string, Action> ShowSplash { get; set; }

        /// <summary>
        /// スプラッシュ閉じる処理
        /// </summary>
        public Action CloseSplash { get; set; }

        /// <summary>
        /// ダイアログ表示
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { get; set; }
        #endregion

        #region インターフェースIDialogVm実装
        /// <summary>
        /// このダイアログが開く時のダイアログ特有の処理
        /// </summary>
        public void EnterDialog()
        {
        }

        /// <summary>
        /// このダイアログを閉じる時のダイアログ特有の処理
        /// </summary>
        public void ExitDialog()
        {
        }

        /// <summary>
        /// 選択デバイスが変更された
        /// 本ダイアログを開いている時に選択デバイスが変更されることはない。
        /// </summary>
        public void SelectedDeviceChanged()
        {
            // Only logs; the dialog keeps its state.
            ConetLog.Print(LogLevels.Info, LogTypes.Application, "本ダイアログ表示中に選択デバイスは変更されない。");
        }
        #endregion

        /// <summary>
        /// デバイスの検索を元にユニットリスト整合処理
        /// </summary>
        private async void ExecuteOkCommandAsync()
        {
            var yesNoResult = MessageBoxResult.Cancel;
            // The HGT message is the default and only HLG2 switches to its own resource; both are
            // formatted with the port.
            string confirmMessage = string.Format(HGEngineeringTool.Properties.Resources.MsgSerialUnitSearch, this.ComPort);
            switch (this.selectedTargetUnit)
            {
                case SerialUnitTypes.HGT:
                    confirmMessage = string.Format(HGEngineeringTool.Properties.Resources.MsgSerialUnitSearch, this.ComPort);
                    break;
                case SerialUnitTypes.HLG2:
                    confirmMessage = string.Format(HGEngineeringTool.Properties.Resources.MsgHLGSerialUnitSearch, this.ComPort);
                    break;
                default:
                    ConetLog.Print(LogLevels.Info, LogTypes.Application, "設計上ここへは来ない。");
                    break;
            }

            // Any answer other than Yes returns with the dialog still open and nothing probed.
            yesNoResult = this.ShowMessageDialog(confirmMessage, MessageTypes.YesNo);
            if (yesNoResult != MessageBoxResult.Yes)
            {
                return;
            }

            // The token source lives until the result dialog is shown. Cancelling it from the
            // splash stops the probe loop between addresses.
            using (CancellationTokenSource tokenSource = new CancellationTokenSource())
            {
                CancellationToken cancelToken = tokenSource.Token;

                // The splash text follows the same choice of unit as the confirmation message.
                string tacMessage = HGEngineeringTool.Properties.Resources.MsgSearchingComUnit;
                switch (this.selectedTargetUnit)
                {
                    case SerialUnitTypes.HGT:
                        tacMessage = HGEngineeringTool.Properties.Resources.MsgSearchingComUnit;
                        break;
                    case SerialUnitTypes.HLG2:
                        tacMessage = HGEngineeringTool.Properties.Resources.MsgHLGSearchingComUnit;
                        break;
                    default:
                        ConetLog.Print(LogLevels.Info, LogTypes.Application, "設計上ここへは来ない。");
                        break;
                }

                // The splash receives a callback that cancels the token.
                this.ShowSplash(tacMessage, () => tokenSource.Cancel());

                List<int> selectedAddressList = new List<int>();
                // A snapshot of the selection, taken on the calling thread before the worker
                // starts, so later changes to the collection do not affect the probe;
                // DeviceAddress is parsed back into an int.
                AddressCollection.ToList().ForEach((addressItem) =>
                {
                    if (addressItem.IsEnabled && addressItem.IsSelected)
                    {
                        selectedAddressList.Add(int.Parse(addressItem.DeviceAddress));
                    }
                });

                // Runs on the thread pool through Task.Run below and returns how many devices were
                // registered. It reads the view model's serial settings again for each address.
                System.Func<int> getScannedCount = new System.Func<int>(() =>
                {
                    int searchDeviceCount = 0;
                    foreach (var address in selectedAddressList)
                    {
                        // Checked once per address, so a cancel takes effect only after the probe
                        // in progress finishes, and the count found so far is still returned.
                        if (cancelToken.IsCancellationRequested)
                        {
                            break;
                        }

                        // A fresh options object is made for each address, so the per-protocol
                        // overrides below do not carry over to the next address.
                        SerialOptions option = new SerialOptions()
                        {
                            Port = this.ComPort,
                            Baundrate = this.SelectedBaudrate,
                            ParityBit = this.SelectedParityBit,
                            DataBit = this.SelectedDataBit,
                            StopBit = this.SelectedStopBit,
                            DeviceAddress = address
                        };

                        switch (SelectedTargetUnit)
                        {
                            case SerialUnitTypes.HLG2:
                                option.ProtocolType = ProtocolTypes.HLG2;

                                // The controller is built around a placeholder device with a
                                // random id. A device is registered only when ReadSerialNumber
                                // returns exactly 8 bytes, and that device is a new one whose id
                                // carries those bytes.
                                var hlgController = new HLGController(MakeHLG2Device(option), new HLGModbusRtuComm(option));

                                byte[] readSerialNumber = hlgController.ReadSerialNumber();
                                if (readSerialNumber.Length == 8)
                                {
                                    // The id depends only on the fixed prefix and the serial
                                    // bytes, so the same serial number always gives the same id
                                    // bytes.
                                    AppManager.Instance.AppendRs485Device(MakeHLG2Device(option, readSerialNumber));
                                    // searchDeviceCount is local to this run, so the result
                                    // reflects only this search.
                                    searchDeviceCount++;
                                    this.IsUpdated = true;
                                }

                                break;
                            case SerialUnitTypes.HGT:
                                // Protocol mapping: MODBUS with RTU gives MEWTOCOL485, MODBUS with
                                // ASCII gives MEWTOCOL485ASCII and MEWTOCOL gives MEWTOCOLMODBUS;
                                // any other combination leaves ProtocolType untouched here.
                                if (this.SerialProtocolType == SerialProtocolTypes.MODBUS)
                                {
                                    if (this.SerialTransferType == SerialTransferTypes.RTU)
                                    {
                                        option.ProtocolType = ProtocolTypes.MEWTOCOL485;
                                    }
                                    else if (this.SerialTransferType == SerialTransferTypes.ASCII)
                                    {
                                        option.ProtocolType = ProtocolTypes.MEWTOCOL485ASCII;
                                    }
                                }
                                else if (this.SerialProtocolType == SerialProtocolTypes.MEWTOCOL)
                                {
                                    option.ProtocolType = ProtocolTypes.MEWTOCOLMODBUS;
                                }
                                // The device is created before the frame settings below are
                                // overridden, and it is the same object that is registered if the
                                // unit answers.
                                var unusedDevice = MakeScHg1485Device(option);

                                HGUnit negoUnit;
                                // Whatever the user chose, ASCII framing forces 7 data bits and
                                // RTU forces 8. For both, EVEN or ODD parity gives one stop bit
                                // and no parity gives two; e.g. ASCII with NO_PARITY becomes 7
                                // data bits, no parity and 2 stop bits.
                                if (option.ProtocolType == ProtocolTypes.MEWTOCOL485ASCII)
                                {
                                    option.DataBit = Solriro.Types.ConetEnums.DataBits.SEVEN;
                                    if ((option.ParityBit == Solriro.Types.ConetEnums.ParityBits.EVEN) || (option.ParityBit == Solriro.Types.ConetEnums.ParityBits.ODD))
                                    {
                                        option.StopBit = Solriro.Types.ConetEnums.StopBits.ONE;
                                    }
                                    else
                                    {
                                        option.StopBit = Solriro.Types.ConetEnums.StopBits.TWO;
                                    }

                                    negoUnit = new HGUnit(unusedDevice, new HGModbusAsciiComm(option));
                                }
                                else if (option.ProtocolType == ProtocolTypes.MEWTOCOL485)
                                {
                                    option.DataBit = Solriro.Types.ConetEnums.DataBits.EIGTH;
                                    if ((option.ParityBit == Solriro.Types.ConetEnums.ParityBits.EVEN) || (option.ParityBit == Solriro.Types.ConetEnums.ParityBits.ODD))
                                    {
                                        option.StopBit = Solriro.Types.ConetEnums.StopBits.ONE;
                                    }
                                    else
                                    {
                                        option.StopBit = Solriro.Types.ConetEnums.StopBits.TWO;
                                    }

                                    negoUnit = new HGUnit(unusedDevice, new HGModbusRtuComm(option));
                                }
                                else
                                {
                                    // Every other protocol type keeps the user's data and stop
                                    // bits and communicates through HgSerialPort.
                                    negoUnit = new HGUnit(unusedDevice, new HgSerialPort(option));
                                }

                                // The device is registered and counted only when the search
                                // returns true.
                                if (negoUnit.SearchForRs485Device() == true)
                                {
                                    AppManager.Instance.AppendRs485Device(unusedDevice);
                                    searchDeviceCount++;
                                    this.IsUpdated = true;
                                }

                                break;
                        }
                    }

                    return searchDeviceCount;
                });

                // Polling is disabled, and the loop waits in 50 ms steps while PollingManager
                // still reports running, disabling it again on each pass. After 60 s it logs a
                // warning and goes on to probe anyway.
                PollingManager.Instance.IsEnabled = false;
                System.Diagnostics.Stopwatch timeoutWatcher = new System.Diagnostics.Stopwatch();
                timeoutWatcher.Start();
                while (PollingManager.Instance.IsRunning)
                {
                    PollingManager.Instance.IsEnabled = false;

                    if (timeoutWatcher.ElapsedMilliseconds > 60 * 1000)
                    {
                        // ★エラーログ：ポーリング停止待ちがタイムアウト
                        ConetLog.Print(LogLevels.Warn, LogTypes.Application, "(UnitSearchDialogVm.ExecuteOkCommandAsync) Polling停止待ち タイムアウト発生");
                        break;
                    }
                    await Task.Delay(50);
                }

                int scannedDeviceCount = 0;
                try
                {
                    // Passing the token to Task.Run only prevents the task from starting. Once the
                    // task runs, cancellation is seen through the IsCancellationRequested check,
                    // and the partial count comes back as a normal result.
                    scannedDeviceCount = await Task.Run(() => { return getScannedCount(); }, cancelToken);
                }
                catch (TaskCanceledException)
                {
                    // マウスカーソルをスプラッシュ上に置いたままこの画面を開き、まれに発生。
                    ConetLog.Print(LogLevels.Error, LogTypes.Application, "TaskCanceledException RS-485デバイス検索時に検索タスク開始前にキャンセル済み");
                    // 例外の表示はユーザには不要と判断。
                }
                catch (Exception e)
                {
                    // 予想しない例外。
                    // ユーザには後続処理を詳細に説明できないので表示は不要と判断。
                    ConetLog.Assert(
                        false,
                        LogTypes.Application,
                        "RS-485デバイス検索時に予期しない例外発生: " + e.Message
                        );
                }

                // Polling is re-enabled and the splash closed on every path that reaches here,
                // including after the caught exceptions.
                PollingManager.Instance.IsEnabled = true;
                this.CloseSplash.Invoke();

                // The HGT result texts are the defaults; only HLG2 switches to its own resources.
                string successMessage = HGEngineeringTool.Properties.Resources.MsgSerialUnitSearchSuccess;
                string failMessage = HGEngineeringTool.Properties.Resources.MsgSerialUnitSearchFailure;
                switch (this.selectedTargetUnit)
                {
                    case SerialUnitTypes.HGT:
                        successMessage = HGEngineeringTool.Properties.Resources.MsgSerialUnitSearchSuccess;
                        failMessage = HGEngineeringTool.Properties.Resources.MsgSerialUnitSearchFailure;
                        break;
                    case SerialUnitTypes.HLG2:
                        successMessage = HGEngineeringTool.Properties.Resources.MsgHLGSerialUnitSearchSuccess;
                        failMessage = HGEngineeringTool.Properties.Resources.MsgHLGSerialUnitSearchFailure;
                        break;
                    default:
                        ConetLog.Print(LogLevels.Info, LogTypes.Application, "設計上ここへは来ない。");
                        break;
                }

                // After a caught exception scannedDeviceCount stays 0, so the failure text is
                // shown even if some devices were registered earlier. Otherwise the success text
                // is formatted with the count, e.g. 3.
                this.ShowMessageDialog(scannedDeviceCount > 0
                ? string.Format(
                    successMessage,
                    scannedDeviceCount
                    )
                : failMessage,
                MessageTypes.OK);

                // The dialog closes after every completed search, whether or not a device was
                // found.
                this.CloseDialogWindow();
            }
        }

        /// <summary>
        /// 戻るボタン押下判定
        /// </summary>
        /// <returns>押下許否</returns>
        private bool CanExecuteOkCommand()
        {
            // Returns true only when at least one item is both enabled and selected; with none,
            // the OK button is disabled.
            if (this.SelectedAddressCount > 0)
            {
                return this.AddressCollection.ToList().Any((addressItem) => addressItem.IsEnabled && addressItem.IsSelected);
            }

            return false;
        }

        /// <summary>
        /// キャンセルボタン押下時の処理
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Closes without probing, so IsUpdated stays false.
            this.CloseDialogWindow();
        }

        /// <summary>
        /// Resets the display-setting text to the same values the fields start with.
        /// </summary>
        private void ExecuteDeviceAddressButtonCommand()
        {
            this.UnitDisplaySettingItemText = "Address";
            this.UnitDisplaySettingValueText = "1";
        }

        /// <summary>
        /// Only enabled items change, so already scanned addresses keep their IsSelected value.
        /// IsAddressAllChecked is not set here.
        /// </summary>
        private void ExecuteDeviceAddressAllCheckCommand(object parameter)
        {
            this.AddressCollection.ToList()
                .ForEach((item) =>
                {
                    if (item.IsEnabled)
                {
                    item.IsSelected = true;
                }
            });

            this.UpdateAddressButtonContent();
            this.OnPropertyChanged(() => this.SelectedAddressCount);
            // Re-evaluates CanExecuteOkCommand so the OK button reflects the new selection.
            this.OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clears every enabled item, so afterwards CanExecuteOkCommand returns false and OK is
        /// disabled.
        /// </summary>
        private void ExecuteDeviceAddressAllUnCheckCommand(object parameter)
        {
            this.AddressCollection.ToList()
                .ForEach((item) =>
                {
                    if (item.IsEnabled)
                {
                    item.IsSelected = false;
                }
            });

            this.UpdateAddressButtonContent();
            this.OnPropertyChanged(() => this.SelectedAddressCount);
            this.OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs after the user checks one item. The all-check state becomes true once no enabled
        /// item remains unchecked, and null for a partial selection; this command never sets false.
        /// </summary>
        private void ExecuteDeviceAddressCheckCommand(object parameter)
        {
            var firstItem = this.AddressCollection.FirstOrDefault((item) =>
            {
                return (item.IsEnabled) && (item.IsSelected == false);
            });

            // E.g. with enabled items 1 to 3 all checked the state is true; with item 2 still
            // unchecked it is null.
            this.IsAddressAllChecked = (firstItem == null) ? (bool?)true : null;

            this.UpdateAddressButtonContent();
            this.OnPropertyChanged(() => this.SelectedAddressCount);
            this.OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs after the user unchecks one item. The state becomes false once no enabled item is
        /// selected, and null otherwise; this command never sets true.
        /// </summary>
        private void ExecuteDeviceAddressUnCheckCommand(object parameter)
        {
            var firstItem = this.AddressCollection.FirstOrDefault((item) =>
            {
                return (item.IsEnabled) && (item.IsSelected);
            });

            this.IsAddressAllChecked = (firstItem == null) ? (bool?)false : null;

            this.UpdateAddressButtonContent();
            this.OnPropertyChanged(() => this.SelectedAddressCount);
            this.OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// アドレスボタンの表示内容の更新処理
        /// </summary>
        private void UpdateAddressButtonContent()
        {
            string displayContent = string.Empty;

            // Only items that are both enabled and selected are shown, in collection order.
            int selectCount = this.AddressCollection.Count(address => address.IsEnabled && address.IsSelected);

            // Several addresses are joined with commas and no spaces, e.g. 1, 3 and 5 give
            // "1,3,5"; one address gives just its text, and none gives an empty string.
            if (selectCount > 1)
            {
                var list = this.AddressCollection.Where(address => address.IsEnabled && address.IsSelected).ToList();

                for (int i = 0; i < list.Count; i++)
                {
                    displayContent += list[i].DeviceAddress;

                    if (i != (list.Count - 1))
                    {
                        displayContent += ",";
                    }
                }
            }
            else if (selectCount == 1)
            {
                var item = this.AddressCollection.FirstOrDefault(address => address.IsEnabled && address.IsSelected);
                // selectCount was 1 here, so the search finds an item.
                ConetLog.Assert(item != null, LogTypes.Application, "item != null");
                displayContent = item.DeviceAddress;
            }

            // Assigned through the property so the view is notified.
            this.AddressButtonContent = displayContent;
        }

        /// <summary>
        /// ロータリのRS-485で検索デバイス作成
        /// </summary>
        /// <param name="option">シリアル通信設定オプション</param>
        /// <returns>作成したデバイス</returns>
        private Device MakeScHg1485Device(SerialOptions option)
        {
            // A 12-byte id made of a fixed four-byte prefix followed by the first 8 bytes of a new
            // GUID, so each call yields a distinct id, even for the same port and address.
            byte[] bytes = new byte[12];
            bytes[0] = 0x02;
            bytes[1] = 0x03;
            bytes[2] = 0x00;
            bytes[3] = 0x00;

            Guid guid = Guid.NewGuid();
            byte[] guidBytes = guid.ToByteArray();
            for (int i = 4; i < 12; i++)
            {
                bytes[i] = guidBytes[i - 4];
            }

            ConnectionInfo connection = new ConnectionInfo()
            {
                Type = ConnectionTypes.SC_HG1_485,
                SerialOptions = option,
            };

            // The name is always "SC-HG1-485", whatever the protocol in option.
            return new Device(
                new DeviceId(bytes),
                "SC-HG1-485",
                connection,
                new HardwareInfo(),
                new DeviceStatus()
                );
        }

        /// <summary>
        /// HL-G2で検索デバイス作成
        /// </summary>
        /// <param name="option">シリアル通信設定オプション</param>
        /// <param name="serialNumber">シリアル番号</param>
        /// <returns>作成したデバイス</returns>
        private Device MakeHLG2Device(SerialOptions option, byte[] serialNumber = null)
        {
            // Same 12-byte layout as MakeScHg1485Device with a different fixed prefix; the last 8
            // bytes come from either a new GUID or serialNumber.
            byte[] bytes = new byte[12];
            bytes[0] = 0x03;
            bytes[1] = 0x40;
            bytes[2] = 0x00;
            bytes[3] = 0x00;

            // Without a serial number the id is random, as for the placeholder used while probing.
            // With one, its first 8 bytes are copied, so it must hold at least 8 bytes; the caller
            // checks for exactly 8.
            if (serialNumber == null)
            {
                Guid guid = Guid.NewGuid();
                byte[] guidBytes = guid.ToByteArray();
                for (int i = 4; i < 12; i++)
                {
                    bytes[i] = guidBytes[i - 4];
                }
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    bytes[i + 4] = serialNumber[i];
                }
            }

            ConnectionInfo connection = new ConnectionInfo();
            // Only the exact port name "COM0" selects UsbHLG2; every other port gets SC_HG1_485.
            if (option.Port == "COM0")
            {
                connection.Type = ConnectionTypes.UsbHLG2;
            }
            else
            {
                connection.Type = ConnectionTypes.SC_HG1_485;
            }

            connection.SerialOptions = option;

            // The name is always "HL-G2", whatever the connection type chosen above.
            return new Device(
                new DeviceId(bytes),
                "HL-G2",
                connection,
                new HardwareInfo(),
                new DeviceStatus()
                );
        }
    }
}
