/*
 * Represents one PX controller in the device tree and implements monitoring, maintenance and
 * settings transfer over a serial command channel, or through canned responses for mock devices.
 * Every device exchange goes through SendCommand, which also tracks the connection state. Settings
 * holds what is believed to be on the device and DisplaySettings is the editable copy;
 * ReadSettings and WriteSettings move data between them and the device, and IsModified compares
 * the two. Values the device registers do not hold are packed by hand into system data blocks: one
 * sensor block, plus one block per zone set with three area sub-blocks. Polling calls arrive off
 * the UI thread, so bound collections are updated through the dispatcher.
 */
using CommonUI.UserControls.DeviceTree;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using DordeLin;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Drivers.PX;
using HGEngineeringTool.Drivers.PX.Commnad;
using HGEngineeringTool.Properties;
using HGEngineeringTool.ViewModel.Items;
using Solriro;
using Solriro.Models;
using Solriro.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using CommandBase = HGEngineeringTool.Drivers.PX.Commnad.CommandBase;
using ComOutputMode = HGEngineeringTool.Drivers.PX.Commnad.ComOutputMode;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// PXコントローラ
    /// ゾーンの頂点、設置角度、AGVの大きさなど本体のレジスタにない設定は
    /// システムデータ領域(センサブロックとゾーンセットごとのブロック、末尾2バイトはCRC)に保存する。
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public partial class PXController : ConetDevice, IDeviceTreeItem, IMonitor, IMaintenance, ISetting
    {
        #region Field
        /// <summary>
        /// エリアあたりのポリゴンの最大点数
        /// </summary>
        private const int PolygonPointMax = 40;

        /// <summary>
        /// ラベルの最大バイト数
        /// </summary>
        private const int LabelByteSize = 32;

        /// <summary>
        /// システムデータ：センサブロックの番地とサイズ
        /// </summary>
        private const ushort SensorBlockAddress = 0x0000;
        /// <summary>
        /// Sensor block layout shared by WriteSensorBlock, ReadSettings and ReadInfo: bytes 0–5
        /// hold setting flags and enums, byte 6 the startup count flag, 8–9 the mount angle in half
        /// degrees, then AGV sizes as 2-byte values from 10, and the label from 18 for up to 32
        /// bytes, with the rest zero.
        /// </summary>
        private const ushort SensorBlockSize = 64;

        /// <summary>
        /// システムデータ：ゾーンセットブロックの先頭番地とサイズ(エリア3つ＋CRC)
        /// </summary>
        private const ushort ZoneBlockAddress = 0x0040;
        /// <summary>
        /// Each area sub-block holds 4 header bytes, 2 arc points and 40 vertices at 4 bytes per
        /// point: 4 + 8 + 160 = 172. A zone-set block is three areas plus 2 bytes, 172·3 + 2 = 518,
        /// so zone set n (0-based) starts at 0x40 + n·518; for example n = 1 starts at 0x246.
        /// </summary>
        private const int AreaBlockSize = 12 + PolygonPointMax * 4;
        private const ushort ZoneBlockSize = AreaBlockSize * 3 + 2;

        /// <summary>
        /// 通信インスタンス
        /// </summary>
        private readonly PXComm comm;

        /// <summary>
        /// アップデートモードへの移行を要求したらtrue
        /// </summary>
        private bool isUpdateMode;

        private bool isClipping;
        private bool isSelected;
        private Visibility visibility;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ(オフライン)
        /// </summary>
        /// <param name="product">機器情報</param>
        public PXController(Product product) : base(product)
        {
            // DisplaySettings starts as a deep copy, so the two are value-equal and IsModified
            // stays false until the user edits.
            IsEnabled = true;
            LoadDeviceImage();
            Settings = new PXControllerSetting();
            DisplaySettings = Settings.DeepCopy();
        }

        /// <summary>
        /// コンストラクタ(オンライン)
        /// </summary>
        /// <param name="device">機器情報</param>
        public PXController(Device device) : base(device)
        {
            IsEnabled = true;
            Id = device.DeviceId.DeviceCodeString;
            // 対応していない機器はProductInfoがnullのまま
            if (ProductInfo != null)
            {
                LoadDeviceImage();
            }
            comm = new PXComm(DeviceInfo.ConnectionInfo.SerialOptions);
            // The serial number is the 8 ASCII bytes from index 4 of the device code; SendCommand
            // passes the same value to mock commands.
            SerialNo = Encoding.ASCII.GetString(DeviceInfo.DeviceId.DeviceCode, 4, 8);
            // ファームウェアの版数は検出した機器のハードウェア情報から
            if (device.HardwareInfo?.FirmwareVersionForWd != null)
            {
                Version = device.HardwareInfo.FirmwareVersionForWd;
            }
            Settings = new PXControllerSetting();
            DisplaySettings = Settings.DeepCopy();
            // The device was just detected, so it starts as connected; SendCommand updates this
            // after every exchange.
            DeviceInfo.ConnectionInfo.ConnectionState = ConetEnums.ConnectionStatus.Connected;
        }
        #endregion

        #region Event
        /// <summary>
        /// 設定の貼り付け完了
        /// </summary>
        public event EventHandler EventCopyCompleted;
        #endregion

        #region Property
        /// <summary>
        /// 設定
        /// </summary>
        [DataMember]
        public PXControllerSetting Settings { get; set; }

        /// <summary>
        /// 表示用の設定
        /// </summary>
        public PXControllerSetting DisplaySettings { get; set; }

        /// <summary>
        /// 設定画面のアンドゥ・リドゥ
        /// </summary>
        public List<SettingTabPageSettings> UndoList { get; private set; } = new List<SettingTabPageSettings>();
        public List<SettingTabPageSettings> RedoList { get; private set; } = new List<SettingTabPageSettings>();

        /// <summary>
        /// エラー項目
        /// </summary>
        public ObservableCollection<DeviceErrorItem> ErrorItems { get; private set; } = new ObservableCollection<DeviceErrorItem>();

        /// <summary>
        /// 動作状態
        /// </summary>
        public OperationState OperationStatus { get; private set; } = OperationState.Stop;

        /// <summary>
        /// 累計稼働時間
        /// </summary>
        public uint OperatingTime { get; private set; }

        /// <summary>
        /// 起動回数記録の有効/無効
        /// </summary>
        public bool IsStartupCountEnable { get; private set; }

        /// <summary>
        /// 最新のビューデータ
        /// </summary>
        public PXViewData[] ViewDatas { get; private set; }

        /// <summary>
        /// 最新のビューデータのグラフ表示用ポイント
        /// </summary>
        public ObservableCollection<PXPoint> ViewGraphDatas { get; private set; } = new ObservableCollection<PXPoint>();

        /// <summary>
        /// エリアごとの侵入検知結果
        /// </summary>
        public Array AreaIntrusionResults { get; private set; } = new bool[3];

        /// <summary>
        /// ロギングデータ
        /// </summary>
        public List<PXLoggingData> LoggingDatas { get; private set; } = new List<PXLoggingData>();

        /// <summary>
        /// テストモード(強制出力)中ならtrue
        /// </summary>
        public bool IsForcedOutputMode { get; private set; }

        /// <summary>
        /// 出力1～4の状態
        /// </summary>
        public bool[] Outputs { get; private set; } = new bool[4];

        /// <summary>
        /// 特殊ゾーンセット設定(0:入力に従う、1～16:固定)
        /// </summary>
        public int ZoneSetType { get; private set; }

        /// <summary>
        /// IO表示の更新通知
        /// </summary>
        public Action IoIndicatorUpdate { get; set; }

        /// <summary>
        /// ゾーンセット設定の更新通知
        /// </summary>
        public Action ZoneSetTypeUpdate { get; set; }

        /// <summary>
        /// 設定が変更されているかどうかを返す
        /// </summary>
        public bool IsModified
        {
            // This compares values, not references, so it stays true after an edit until
            // ReadSettings or WriteSettings makes the two copies equal again.
            get { return !DisplaySettings.ValueEquals(Settings); }
        }
        #endregion

        #region IDeviceTreeItem Members
        public DeviceTreeItemTypes DeviceTreeItemTypes => DeviceTreeItemTypes.Controller;

        /// <summary>
        /// 並び順
        /// </summary>
        public int SequenceNo
        {
            get { return 0; }
        }

        /// <summary>
        /// 機種名
        /// </summary>
        public string ModelName
        {
            get { return ProductInfo?.Name; }
        }

        /// <summary>
        /// エラー数
        /// </summary>
        public int ErrorCount
        {
            get { return ErrorItems.Count(item => item.Type == ConetEnums.DeviceNotifyTypes.Error); }
        }

        /// <summary>
        /// 注意数
        /// </summary>
        public int WarningCount
        {
            get { return ErrorItems.Count(item => item.Type == ConetEnums.DeviceNotifyTypes.Warning); }
        }

        /// <summary>
        /// 接続媒体の種類(PXはUSB-CDCのシリアル。オフラインは見つかるPXと同じUSB)
        /// </summary>
        public ConetEnums.ConnectionTypes ConnectionType
        {
            get { return IsOnline ? DeviceInfo.ConnectionInfo.Type : ConetEnums.ConnectionTypes.USB; }
        }

        /// <summary>
        /// 接続ステータス
        /// </summary>
        public ConetEnums.ConnectionStatus ConnectionState
        {
            get { return IsOnline ? DeviceInfo.ConnectionInfo.ConnectionState : ConetEnums.ConnectionStatus.None; }
            set
            {
                // Offline controllers have no live connection info, so assignments are ignored and
                // the getter keeps returning None.
                if (IsOnline)
                {
                    DeviceInfo.ConnectionInfo.ConnectionState = value;
                    OnPropertyChanged(() => ConnectionState);
                }
            }
        }

        public bool HasChildrenItem
        {
            get { return false; }
        }

        /// <summary>
        /// 切り取り中の表示
        /// </summary>
        public bool IsClipping
        {
            get { return isClipping; }
            set
            {
                if (isClipping != value)
                {
                    isClipping = value;
                    OnPropertyChanged(() => IsClipping);
                }
            }
        }

        public List<IDeviceTreeItem> Children
        {
            get { return null; }
        }

        /// <summary>
        /// 現在の表示状態
        /// </summary>
        public DisplayStates DisplayState
        {
            get
            {
                // Errors take precedence; otherwise only the Ranging state shows as normal, and
                // every other operation state shows as off.
                if (ErrorCount > 0)
                {
                    return DisplayStates.Error;
                }
                return OperationStatus == OperationState.Ranging ? DisplayStates.Normal : DisplayStates.Off;
            }
        }

        /// <summary>
        /// 現在の表示状態の文字列
        /// </summary>
        public string DisplayStateText
        {
            get
            {
                if (ErrorCount > 0)
                {
                    return Resources.ControllerStatusError;
                }
                return OperationStatus == OperationState.Ranging ? Resources.ControllerStatusGo : Resources.ControllerStatusOff;
            }
        }

        public string OperationAppText
        {
            get { return string.Empty; }
        }

        public string MeasuredValueText
        {
            get { return string.Empty; }
        }

        public string MeasuredValueDetailText
        {
            get { return string.Empty; }
        }

        public string HeadTypeText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// IoTのフラグ
        /// </summary>
        public IoTFlagTypes IoTFlagType
        {
            get { return ErrorCount > 0 ? IoTFlagTypes.Error : IoTFlagTypes.Normal; }
        }

        public bool IsAddDeviceButtonEnabled
        {
            get { return false; }
        }

        public bool IsEnabled { get; set; }

        public bool IsExpanded
        {
            get { return false; }
            set { }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        public bool IsLastItem
        {
            get { return true; }
            set { }
        }

        public bool IsParentSelected
        {
            get { return false; }
            set { }
        }

        public bool IsMaster
        {
            get { return false; }
        }

        public Visibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                OnPropertyChanged(() => Visibility);
            }
        }

        public bool IsLabelError { get; set; }
        #endregion

        #region IMonitor
        /// <summary>
        /// 動作状態を読み、ビューデータが更新されていれば読み込む
        /// </summary>
        public bool ReadTreeValue()
        {
            // The status is read on every call so that state changes reach the tree even when no
            // new view data exists.
            if (!ReadOperationStatus())
            {
                return false;
            }

            var updateFlagTask = new ComViewDataUpdateFlag();
            if (!SendCommand(updateFlagTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "View更新フラグの取得に失敗しました");
                return false;
            }

            // Full view data is fetched only when the device reports an update; a clear flag
            // counts as success with no transfer.
            return !updateFlagTask.IsViewDataUpdate || ReadViewData();
        }

        /// <summary>
        /// テストモード、出力状態、特殊ゾーンセットを読み込む
        /// </summary>
        public bool ReadIoIndicator()
        {
            var testConfigTask = new ComTestConfig();
            var testOutputTask = new ComTestOutput();
            var zoneSetTask = new ComZoneSet();
            // All three reads must succeed before any property changes, so a partial read never
            // mixes old and new IO values.
            if (!SendCommand(testConfigTask) || !SendCommand(testOutputTask) || !SendCommand(zoneSetTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "IO情報の取得に失敗しました");
                return false;
            }

            IsForcedOutputMode = testConfigTask.IsEnabled;
            Outputs = testOutputTask.Outputs;
            ZoneSetType = (int)zoneSetTask.ZoneSetType;

            // This runs from the polling timer thread, so notifications and callbacks are executed
            // synchronously on the UI dispatcher.
            Application.Current.Dispatcher.Invoke(() =>
            {
                OnPropertyChanged(() => Outputs);
                IoIndicatorUpdate?.Invoke();
                ZoneSetTypeUpdate?.Invoke();
            });
            return true;
        }

        /// <summary>
        /// 動作状態とビューデータを読み、ロギングデータに追加する
        /// 通信できなければ切断のデータを追加する
        /// </summary>
        public LoggingStatus ReadLoggingValue()
        {
            // Either failure still records a sample, flagged as disconnected and carrying the last
            // view data or an empty array, so the log keeps one entry per call.
            if (!ReadOperationStatus() || !ReadViewData())
            {
                LoggingDatas.Add(new PXLoggingData(OperationStatus, ViewDatas ?? new PXViewData[0]) { IsDisconnect = true });
                return LoggingStatus.Error;
            }

            LoggingDatas.Add(new PXLoggingData(OperationStatus, ViewDatas));
            return LoggingStatus.Continue;
        }

        /// <summary>
        /// ロギングデータをクリアする
        /// </summary>
        public void ClearLoggingValue()
        {
            LoggingDatas.Clear();
        }
        #endregion

        #region IMaintenance
        /// <summary>
        /// ラベルを書き込む(システムデータのセンサブロックに保存する)
        /// </summary>
        public bool WriteLabel(string label)
        {
            // The limit is in UTF-8 bytes, not characters: 11 characters of 3 bytes each make 33
            // bytes and are rejected.
            if (Encoding.UTF8.GetByteCount(label) > LabelByteSize)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ラベル書込みで最大サイズを超過した");
                return false;
            }

            var oldLabel = Label;
            // Label is set before writing because WriteSensorBlock encodes the current Label, and
            // it is restored if the write fails. Offline, only the in-memory value changes.
            Label = label;
            if (IsOnline && !WriteSensorBlock(Settings))
            {
                Label = oldLabel;
                return false;
            }

            OnPropertyChanged(() => Label);
            return true;
        }

        /// <summary>
        /// 動作状態のエラーコードからエラー項目を更新する
        /// </summary>
        public bool ReadErrorAndAlarm()
        {
            var statusTask = new ComOperationStatus();
            if (!SendCommand(statusTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "動作状態の取得に失敗しました");
                return false;
            }

            // The status carries one error code, so there is at most one error item; 0 means no
            // error and only clears the list.
            int code = statusTask.OperationErrorCode;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The collection is bound to the UI, so it is cleared and refilled on the
                // dispatcher, and the count-based properties are notified afterwards.
                ErrorItems.Clear();
                if (code != 0)
                {
                    // Notification.jsonに無いコードはデフォルトのエラー情報にする
                    if (ConetManager.Instance.NotificationInfo.ContainsKey(ProductInfo.Key) &&
                        ConetManager.Instance.NotificationInfo[ProductInfo.Key].ContainsKey(code))
                    {
                        var info = ConetManager.Instance.NotificationInfo[ProductInfo.Key][code];
                        // Multi-line content is split on newlines into separate lines; empty
                        // content becomes null.
                        var contents = string.IsNullOrEmpty(info.Content) ? null : new List<string>(info.Content.Split('\n'));
                        ErrorItems.Add(new DeviceErrorItem(new DeviceError(ProductInfo.Key, code, int.MaxValue, null, info.Type), info.DisplayCode, info.Title, contents));
                    }
                    else
                    {
                        // Codes with no entry for this product fall back to a generic error item,
                        // so an unknown code still counts as an error.
                        ErrorItems.Add(new DeviceErrorItem(new DeviceError(ProductInfo.Key, code, int.MaxValue, null, ConetEnums.DeviceNotifyTypes.Error), "ERROR", "Undefined Error", null));
                    }
                }
                OnPropertyChanged(() => ErrorCount);
                OnPropertyChanged(() => WarningCount);
                OnPropertyChanged(() => DisplayState);
                OnPropertyChanged(() => DisplayStateText);
            });
            return true;
        }

        /// <summary>
        /// 稼働時間と、センサブロックのラベル、起動回数記録設定を読み込む
        /// </summary>
        public bool ReadInfo()
        {
            // The operating time is read first; if that fails, the sensor block is not read.
            if (!ReadMaintenanceInfo())
            {
                return false;
            }

            var data = ReadSystemData(SensorBlockAddress, SensorBlockSize);
            if (data == null)
            {
                return false;
            }
            // An all-zero block is treated as never written, so the current label and startup
            // setting are kept.
            if (data.Any(b => b != 0))
            {
                IsStartupCountEnable = data[6] != 0;
                // Reads the 32 label bytes from offset 18 and trims the zero padding that
                // WriteSensorBlock leaves after shorter labels.
                Label = Encoding.UTF8.GetString(data, 18, LabelByteSize).TrimEnd('\0');
                OnPropertyChanged(() => Label);
            }
            return true;
        }

        /// <summary>
        /// TDMのIoTフラグ関連の読み込み
        /// 未実装
        /// </summary>
        public bool ReadIoTFlg()
        {
            return false;
        }

        /// <summary>
        /// 累計稼働時間を読み込む
        /// </summary>
        public bool ReadMaintenanceInfo()
        {
            var operatingTimeTask = new ComOperatingTime();
            if (!SendCommand(operatingTimeTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "累計稼働時間取得に失敗しました");
                return false;
            }
            OperatingTime = operatingTimeTask.OperatingTime;
            return true;
        }

        /// <summary>
        /// 全パラメータを初期化する
        /// </summary>
        public bool Initialize()
        {
            // Only the device is cleared; Settings and DisplaySettings keep their values.
            return SendCommand(new ComParameterClear(PXParameterClearType.All));
        }

        /// <summary>
        /// 再起動する
        /// </summary>
        public bool Restart()
        {
            return SendCommand(new ComRestart());
        }
        #endregion

        #region ISetting
        /// <summary>
        /// 設定を読み込む
        /// </summary>
        public bool ReadSettings()
        {
            var sensorData = ReadSystemData(SensorBlockAddress, SensorBlockSize);
            var outputModeTask = new ComOutputMode();
            // Both the sensor block and the output mode must be read before any setting is
            // touched.
            if (sensorData == null || !SendCommand(outputModeTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にセンサ情報の取得に失敗しました");
                return false;
            }

            // 何も保存されていない(全て0の)ブロックは初期値のまま
            if (sensorData.Any(b => b != 0))
            {
                Settings.MotorCyclesType = (MotorCyclesTypes)sensorData[0];
                Settings.IsHysteresisEnabled = sensorData[1] != 0;
                Settings.HysteresisType = (HysteresisTypes)sensorData[2];
                Settings.ErrorOutputMode = (OutputModes)sensorData[3];
                Settings.IsUpsideDown = sensorData[4] != 0;
                Settings.IsAgvSizeEnabled = sensorData[5] != 0;
                // The mount angle is stored as half degrees in a signed 16-bit value: raw 91 gives
                // 45.5°, raw −30 gives −15°.
                Settings.MountAngle = BitConverter.ToInt16(sensorData, 8) / 2.0;
                for (int i = 0; i < Settings.AgvSize.Length; i++)
                {
                    // AGV sizes follow as consecutive 2-byte values from offset 10, one for each
                    // AgvSize entry.
                    Settings.AgvSize[i] = BitConverter.ToUInt16(sensorData, 10 + i * 2);
                }
            }
            // The output mode comes from a device register, not the sensor block, so it is applied
            // even when the block is empty.
            Settings.OutputMode = outputModeTask.OutputMode;

            foreach (var zone in Settings.ZoneSetting)
            {
                // Zone numbers are 1-based in the settings but 0-based in commands and block
                // addresses.
                short zoneSetNo = (short)(zone.No - 1);
                // The block is read once per zone set and shared by its three areas.
                var zoneData = ReadSystemData((ushort)(ZoneBlockAddress + zoneSetNo * ZoneBlockSize), ZoneBlockSize);
                if (zoneData == null)
                {
                    return false;
                }

                foreach (var area in zone.AreaSettings)
                {
                    var onDelayTask = new ComOnDelayTime(zoneSetNo, (short)area.No);
                    var offDelayTask = new ComOffDelayTime(zoneSetNo, (short)area.No);
                    var sizeTask = new ComMinimumDetectionSize(zoneSetNo, (short)area.No);
                    // Delay times and minimum size come from device registers and are applied even
                    // when the zone block is empty. A failure returns false, leaving earlier areas
                    // already updated in Settings.
                    if (!SendCommand(onDelayTask) || !SendCommand(offDelayTask) || !SendCommand(sizeTask))
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にエリア設定の取得に失敗しました");
                        return false;
                    }
                    area.OnDelayTime = onDelayTask.OnDelayTime;
                    area.OffDelayTime = offDelayTask.OffDelayTime;
                    area.MinimumDetectionSize = sizeTask.MinimumDetectionSize;

                    if (zoneData.Any(b => b != 0))
                    {
                        // Area n's sub-block starts at n·172 within the zone block (0, 172 or
                        // 344), and the stored mount angle is passed in so the points are built
                        // with it.
                        ReadAreaBlock(area, zoneData, area.No * AreaBlockSize, Settings.MountAngle);
                    }
                }
            }

            // The edit copy is replaced only after a complete read, which makes IsModified false;
            // an early return leaves DisplaySettings as it was.
            DisplaySettings = Settings.DeepCopy();
            OnPropertyChanged(() => DisplaySettings);
            return true;
        }

        /// <summary>
        /// 変更された設定を書き込み、本体に保存する
        /// </summary>
        public bool WriteSettings()
        {
            // All later steps use this one reference, and at the end Settings becomes a copy of
            // this same snapshot.
            var displaySettings = DisplaySettings;

            // Only changed values are sent, and Settings is updated step by step, so after a
            // failure it still matches what reached the device.
            if (displaySettings.OutputMode != Settings.OutputMode)
            {
                if (!SendCommand(new ComOutputMode(displaySettings.OutputMode)))
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に出力モード設定に失敗しました");
                    return false;
                }
                Settings.OutputMode = displaySettings.OutputMode;
            }

            for (int zoneIndex = 0; zoneIndex < displaySettings.ZoneSetting.Length; zoneIndex++)
            {
                var zone = displaySettings.ZoneSetting[zoneIndex];
                short zoneSetNo = (short)(zone.No - 1);
                bool isZoneChanged = false;
                foreach (var area in zone.AreaSettings)
                {
                    // Areas are paired with the stored settings by zone index and area number;
                    // unchanged areas send nothing.
                    var oldArea = Settings.ZoneSetting[zoneIndex].AreaSettings[area.No];
                    if (EqualsHelper.ValueEquals(area, oldArea))
                    {
                        continue;
                    }

                    // A changed area takes four commands, stopping at the first failure; the zone
                    // data is the 561-point table computed from the area's shape.
                    if (!SendCommand(new ComOnDelayTime(zoneSetNo, (short)area.No, area.OnDelayTime)) ||
                        !SendCommand(new ComOffDelayTime(zoneSetNo, (short)area.No, area.OffDelayTime)) ||
                        !SendCommand(new ComMinimumDetectionSize(zoneSetNo, (short)area.No, area.MinimumDetectionSize)) ||
                        !SendCommand(new ComZoneData(zoneSetNo, (short)area.No, area.CreateZoneData())))
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時にエリア設定に失敗しました");
                        return false;
                    }
                    isZoneChanged = true;
                }

                // The zone block is rebuilt from all three areas, changed or not, because it is
                // written and saved as a whole; its last two bytes stay zero here.
                if (isZoneChanged)
                {
                    var zoneData = new byte[ZoneBlockSize];
                    foreach (var area in zone.AreaSettings)
                    {
                        WriteAreaBlock(area, zoneData, area.No * AreaBlockSize);
                    }
                    ushort address = (ushort)(ZoneBlockAddress + zoneSetNo * ZoneBlockSize);
                    if (!SendCommand(new ComSystemData(address, ZoneBlockSize, zoneData)) ||
                        !SendCommand(new ComSystemDataSave(address, ZoneBlockSize)))
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時にゾーン情報の保存に失敗しました");
                        return false;
                    }
                    // Settings takes its own copy of this zone only after the block has been
                    // saved, so a later failure does not make the zone look unsaved.
                    Settings.ZoneSetting[zoneIndex] = DeepCopyHelper.DeepCopy(zone);
                }
            }

            // The sensor block is rewritten and a full parameter save is issued on every call,
            // even when nothing else changed.
            if (!WriteSensorBlock(displaySettings) || !SendCommand(new ComParameterSave(SavingScope.All)))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に設定の保存に失敗しました");
                return false;
            }

            // A fresh deep copy keeps Settings and DisplaySettings independent, so later edits
            // show up in IsModified.
            Settings = displaySettings.DeepCopy();
            return true;
        }

        /// <summary>
        /// PXにバンクはない
        /// </summary>
        public bool ReadBank(BankNumbers number)
        {
            return false;
        }

        /// <summary>
        /// PXにバンクはない
        /// </summary>
        public bool WriteBank(BankNumbers number)
        {
            return false;
        }

        public CopyStatus CanCopy()
        {
            return CopyStatus.Possibility;
        }

        public object Copy()
        {
            return DisplaySettings.DeepCopy();
        }

        public PasteStatus CanPaste(object sourceObject)
        {
            // Pasting is allowed only onto another PX controller.
            return sourceObject is PXController ? PasteStatus.Possibility : PasteStatus.Impossible;
        }

        /// <summary>
        /// 表示用の設定を貼り付け先のコントローラへ貼り付ける
        /// </summary>
        /// <param name="sourceObject">貼り付け先のコントローラ</param>
        public bool Paste(object sourceObject)
        {
            // Despite its name, the argument is the destination. This controller's edit settings
            // are copied onto it, and the destination's Settings is not touched, so the
            // destination shows as modified.
            if (!(sourceObject is PXController target))
            {
                return false;
            }

            target.DisplaySettings = DisplaySettings.DeepCopy();
            target.EventCopyCompleted?.Invoke(target, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// 選択した項目だけ貼り付け先のコントローラへ貼り付ける
        /// </summary>
        /// <param name="sourceObject">貼り付け先のコントローラ</param>
        /// <param name="pasteList">貼り付ける項目(ParameterTypes)</param>
        public bool SelectPaste(object sourceObject, List<Enum> pasteList)
        {
            if (!(sourceObject is PXController target))
            {
                return false;
            }

            // Copying first means the whole arrays assigned below for zones and AGV size belong to
            // the destination alone.
            var source = DisplaySettings.DeepCopy();
            var dest = target.DisplaySettings;
            foreach (ParameterTypes type in pasteList)
            {
                switch (type)
                {
                    case ParameterTypes.MotorCycle:
                        dest.MotorCyclesType = source.MotorCyclesType;
                        break;
                    case ParameterTypes.Threshold:
                        // 限度感度調整: 各エリアの検知条件(形状はゾーンで貼る)
                        foreach (var area in source.ZoneSetting.SelectMany(z => z.AreaSettings).Zip(dest.ZoneSetting.SelectMany(z => z.AreaSettings), Tuple.Create))
                        {
                            area.Item2.OnDelayTime = area.Item1.OnDelayTime;
                            area.Item2.OffDelayTime = area.Item1.OffDelayTime;
                            area.Item2.MinimumDetectionSize = area.Item1.MinimumDetectionSize;
                        }
                        break;
                    case ParameterTypes.Hyster:
                        dest.IsHysteresisEnabled = source.IsHysteresisEnabled;
                        dest.HysteresisType = source.HysteresisType;
                        break;
                    case ParameterTypes.DOType:
                        dest.OutputMode = source.OutputMode;
                        break;
                    case ParameterTypes.DEOType:
                        dest.ErrorOutputMode = source.ErrorOutputMode;
                        break;
                    case ParameterTypes.Zone:
                        dest.ZoneSetting = source.ZoneSetting;
                        break;
                    case ParameterTypes.AGV:
                        dest.IsAgvSizeEnabled = source.IsAgvSizeEnabled;
                        dest.AgvSize = source.AgvSize;
                        dest.MountAngle = source.MountAngle;
                        dest.IsUpsideDown = source.IsUpsideDown;
                        break;
                }
            }
            // The event is raised on the destination so that its views can refresh from the new
            // edit settings.
            target.EventCopyCompleted?.Invoke(target, EventArgs.Empty);
            return true;
        }
        #endregion

        #region Method
        /// <summary>
        /// 表示グラフのデータをクリアする
        /// </summary>
        public void ClearViewGraphData()
        {
            // A new collection is assigned instead of clearing the old one, and the property is
            // notified, so bindings switch to the empty collection.
            ViewGraphDatas = new ObservableCollection<PXPoint>();
            OnPropertyChanged(() => ViewGraphDatas);
        }

        /// <summary>
        /// 出力モードを読み込む
        /// </summary>
        public bool ReadOutputMode()
        {
            var outputModeTask = new ComOutputMode();
            if (!SendCommand(outputModeTask))
            {
                return false;
            }
            Settings.OutputMode = outputModeTask.OutputMode;
            return true;
        }

        /// <summary>
        /// エラーログを読み込み、CSVの文字列にする
        /// </summary>
        public string ReadErrorLog()
        {
            var errorLogTask = new ComErrorLog();
            if (!SendCommand(errorLogTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "エラーログの取得に失敗しました");
                return string.Empty;
            }
            // The CSV starts with the label of the first entry as a header, followed by every
            // entry's text in order.
            return errorLogTask.ErrorLogs[0].Label + string.Concat(errorLogTask.ErrorLogs.Select(log => log.ToString()));
        }

        /// <summary>
        /// ティーチングを開始する
        /// </summary>
        public bool TeachingStart()
        {
            return SendCommand(new ComTeachingStatus(1));
        }

        /// <summary>
        /// ティーチングを終了する
        /// </summary>
        public bool TeachingEnd()
        {
            return SendCommand(new ComTeachingStatus(0));
        }

        /// <summary>
        /// ティーチング用にビューデータを読み、ポイントにして渡す
        /// </summary>
        public bool TeachingGetViewData(List<PXPoint> points)
        {
            var viewDataTask = new ComViewData();
            // A missing payload counts as failure, and the caller's list is changed only after a
            // successful read.
            if (!SendCommand(viewDataTask) || viewDataTask.ViewData == null)
            {
                return false;
            }
            points.Clear();
            // Teaching points use the edited mount angle, while ReadViewData uses the stored one.
            points.AddRange(new PXLoggingData(OperationState.Teaching, viewDataTask.ViewData).GetGraphicDatas(DisplaySettings.MountAngle));
            return true;
        }

        /// <summary>
        /// 強制出力を書き込む
        /// </summary>
        public bool WriteForcedOutput(bool[] outputs, bool isEnabled)
        {
            if (!SendCommand(new ComTestOutput(outputs, isEnabled)))
            {
                return false;
            }
            // The caller's array is stored as is; it is not copied.
            Outputs = outputs;
            return true;
        }

        /// <summary>
        /// テストモード(強制出力)を切り替える
        /// </summary>
        public bool WriteTestSetting(bool isEnabled)
        {
            if (!SendCommand(new ComTestConfig(isEnabled)))
            {
                return false;
            }
            IsForcedOutputMode = isEnabled;
            return true;
        }

        /// <summary>
        /// 特殊ゾーンセットを書き込む
        /// </summary>
        public bool WriteZoneSetNo(ZoneSetTypes type)
        {
            if (!SendCommand(new ComZoneSet(type)))
            {
                return false;
            }
            ZoneSetType = (int)type;
            return true;
        }

        /// <summary>
        /// 起動回数記録の設定を書き込む(センサブロックに保存する)
        /// </summary>
        public void WriteStartupCountConfig(bool isEnable)
        {
            var oldValue = IsStartupCountEnable;
            IsStartupCountEnable = isEnable;
            if (!WriteSensorBlock(Settings))
            {
                // The flag is set first because WriteSensorBlock encodes the current value; on
                // failure it is put back, and the caller is not told of the result.
                IsStartupCountEnable = oldValue;
            }
        }

        /// <summary>
        /// ファームウェアのアップデートモードへ移行(true)、または書き込んだファームウェアを保存して終了(false)する
        /// </summary>
        public bool ToUpdateMode(bool isUpdateMode)
        {
            // true requests the load mode; false saves the loaded firmware and leaves update mode.
            if (!SendCommand(new ComFirmwareUpdateMode(isUpdateMode ? FirmwareUpdateModeTypes.Load : FirmwareUpdateModeTypes.Save)))
            {
                return false;
            }
            // The flag changes only after the device has accepted the command.
            this.isUpdateMode = isUpdateMode;
            return true;
        }

        /// <summary>
        /// アップデートモードへの移行後、本体が応答すればtrue
        /// </summary>
        public bool IsUpdateMode()
        {
            // True only after a successful request to enter update mode, and only while the device
            // still answers a status command.
            return isUpdateMode && SendCommand(new ComOperationStatus());
        }

        /// <summary>
        /// ファームウェアのサイズとCRCを送る
        /// </summary>
        public bool SetFirmSize(ushort size, uint crc)
        {
            return SendCommand(new ComFirmwareSize(size, crc));
        }

        /// <summary>
        /// ファームウェアのデータを書き込む
        /// </summary>
        public bool WriteFirm(ushort offset, byte[] data)
        {
            return SendCommand(new ComFirmwareUpdate(offset, data));
        }

        /// <summary>
        /// 動作状態を読み込む
        /// </summary>
        private bool ReadOperationStatus()
        {
            var statusTask = new ComOperationStatus();
            if (!SendCommand(statusTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "動作状態の取得に失敗しました");
                return false;
            }

            // Notifications are raised only when the state actually changes, so repeated polls
            // with the same state cause no UI updates.
            if (OperationStatus != statusTask.OperationStatus)
            {
                OperationStatus = statusTask.OperationStatus;
                OnPropertyChanged(() => OperationStatus);
                OnPropertyChanged(() => DisplayState);
                OnPropertyChanged(() => DisplayStateText);
            }
            return true;
        }

        /// <summary>
        /// ビューデータを読み込み、グラフ表示用ポイントと侵入検知結果を更新する
        /// </summary>
        private bool ReadViewData()
        {
            var viewDataTask = new ComViewData();
            if (!SendCommand(viewDataTask) || viewDataTask.ViewData == null)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ビューデータの取得に失敗しました");
                return false;
            }

            var data = new PXLoggingData(OperationStatus, viewDataTask.ViewData);
            ViewDatas = data.ViewDatas;
            // The graph points use the stored mount angle, and the area intrusion results come
            // from the same sample.
            ViewGraphDatas = data.GetGraphicDatas(Settings.MountAngle);
            AreaIntrusionResults = data.Outputs;
            OnPropertyChanged(() => ViewDatas);
            return true;
        }

        /// <summary>
        /// システムデータを読み込む。失敗またはCRCエラーならnull
        /// </summary>
        private byte[] ReadSystemData(ushort address, ushort size)
        {
            var systemDataTask = new ComSystemData(address, size);
            // A CRC error is handled like a communication failure, so callers get null and keep
            // their current values.
            if (!SendCommand(systemDataTask) || systemDataTask.IsCrcError)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, $"システムデータ(0x{address:X4})の取得に失敗しました");
                return null;
            }
            return systemDataTask.Data;
        }

        /// <summary>
        /// 設定のセンサ情報とラベル、起動回数記録設定をセンサブロックに書き込み保存する
        /// </summary>
        private bool WriteSensorBlock(PXControllerSetting settings)
        {
            var data = new byte[SensorBlockSize];
            data[0] = (byte)settings.MotorCyclesType;
            data[1] = (byte)(settings.IsHysteresisEnabled ? 1 : 0);
            data[2] = (byte)settings.HysteresisType;
            data[3] = (byte)settings.ErrorOutputMode;
            data[4] = (byte)(settings.IsUpsideDown ? 1 : 0);
            data[5] = (byte)(settings.IsAgvSizeEnabled ? 1 : 0);
            // The startup count flag comes from this controller, not from the settings passed in,
            // so every sensor block write keeps it.
            data[6] = (byte)(IsStartupCountEnable ? 1 : 0);
            // The mount angle is doubled and cast to short, which truncates toward zero: 45.5°
            // becomes 91, and 45.25° becomes 90.
            Buffer.BlockCopy(BitConverter.GetBytes((short)(settings.MountAngle * 2)), 0, data, 8, 2);
            for (int i = 0; i < settings.AgvSize.Length; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)settings.AgvSize[i]), 0, data, 10 + i * 2, 2);
            }
            var label = Encoding.UTF8.GetBytes(Label);
            // WriteLabel limits the label to 32 bytes; the bytes after it stay zero, which
            // ReadInfo trims.
            Buffer.BlockCopy(label, 0, data, 18, label.Length);

            // Writing the data and saving it are separate commands, and the save runs only if the
            // write succeeded.
            return SendCommand(new ComSystemData(SensorBlockAddress, SensorBlockSize, data)) &&
                SendCommand(new ComSystemDataSave(SensorBlockAddress, SensorBlockSize));
        }

        /// <summary>
        /// エリアの設定をゾーンブロックに書く
        /// 有効, モード, 点数, 予備, 円弧2点, 頂点40点(各点 R:ushort, Th*2:short)
        /// </summary>
        private static void WriteAreaBlock(PXAreaSetting area, byte[] data, int offset)
        {
            // Header bytes: 0 is enabled, 1 is the mode, 2 is the vertex count capped at 40, and 3
            // stays zero.
            data[offset] = (byte)(area.IsEnable ? 1 : 0);
            data[offset + 1] = (byte)area.AreaSettingMode;
            data[offset + 2] = (byte)Math.Min(area.DataPoints.Count, PolygonPointMax);
            // Arc points are written first, so vertices start at offset + 12. Each point stores R
            // as an unsigned 16-bit value and the angle in half degrees; for example R 1500.4 and
            // Th 180 become 1500 and 360. Vertices beyond 40 are dropped.
            var points = area.ArcPoints.Concat(area.DataPoints.Take(PolygonPointMax)).ToList();
            for (int i = 0; i < points.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(points[i].R)), 0, data, offset + 4 + i * 4, 2);
                Buffer.BlockCopy(BitConverter.GetBytes((short)Math.Round(points[i].Th * 2)), 0, data, offset + 6 + i * 4, 2);
            }
        }

        /// <summary>
        /// ゾーンブロックからエリアの設定を読む
        /// </summary>
        private static void ReadAreaBlock(PXAreaSetting area, byte[] data, int offset, double mountAngle)
        {
            area.IsEnable = data[offset] != 0;
            area.AreaSettingMode = (AreaSettingModes)data[offset + 1];
            var points = new List<PXPoint>();
            // Reads the two arc points plus the stored vertex count. Indexes restart at 0 for the
            // vertices, so both lists are numbered from 0, and angles are halved back to degrees.
            for (int i = 0; i < 2 + data[offset + 2]; i++)
            {
                int index = i < 2 ? i : i - 2;
                points.Add(new PXPoint(0, 0, index, BitConverter.ToUInt16(data, offset + 4 + i * 4), BitConverter.ToInt16(data, offset + 6 + i * 4) / 2.0, mountAngle));
            }
            area.ArcPoints = new ObservableCollection<PXPoint>(points.Take(2));
            area.DataPoints = new ObservableCollection<PXPoint>(points.Skip(2));
        }

        /// <summary>
        /// コマンドを通信インスタンスに送る
        /// 模擬機器ならコマンドのダミーレスポンスで応答する
        /// </summary>
        private bool SendCommand(CommandBase command)
        {
            bool result;
            // Mock devices answer from the command's dummy response, keyed by the serial number,
            // and always succeed; comm is not used.
            if (DeviceInfo.ConnectionInfo.Type.HasFlag(ConetEnums.ConnectionTypes.Mock))
            {
                command.DummyResponse(SerialNo);
                result = true;
            }
            else
            {
                // The result of the serial exchange is the command's result; no retry happens
                // here.
                result = comm.SendCommand(command);
            }

            var connectionState = result ? ConetEnums.ConnectionStatus.Connected : ConetEnums.ConnectionStatus.ConnectionFailed;
            // ConnectionState is assigned only when it changes, so the notification fires once per
            // transition.
            if (ConnectionState != connectionState)
            {
                ConnectionState = connectionState;
            }
            return result;
        }

        /// <summary>
        /// ファイルから読み込んだときの初期処理
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A new unique ID replaces the saved one, and every member that is not a DataMember is
            // recreated, because deserialization runs no constructor or field initializer; the
            // edit copy is rebuilt from the loaded Settings.
            Id = GetUniqueId();
            DisplaySettings = Settings.DeepCopy();
            UndoList = new List<SettingTabPageSettings>();
            RedoList = new List<SettingTabPageSettings>();
            ErrorItems = new ObservableCollection<DeviceErrorItem>();
            ViewGraphDatas = new ObservableCollection<PXPoint>();
            AreaIntrusionResults = new bool[3];
            LoggingDatas = new List<PXLoggingData>();
            Outputs = new bool[4];
            LoadDeviceImage();
        }
        #endregion

        /// <summary>
        /// ファームウェアのサイズとCRCの設定：0x2A01
        /// </summary>
        private class ComFirmwareSize : CommandBase
        {
            private readonly ushort size;
            private readonly uint crc;

            public ComFirmwareSize(ushort size, uint crc)
            {
                // ParameterSize 6 covers the 2-byte size at buffer offset 0x08 and the 4-byte CRC
                // at 0x0A.
                FirstWordNo = 0x2A01;
                CodeType = CommandCodeTypes.WD;
                ParameterSize = 6;
                this.size = size;
                this.crc = crc;
            }

            public override byte[] GetData()
            {
                byte[] buffer = CreateCommandBuffer();
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, buffer, 0x08, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(crc), 0, buffer, 0x0A, 4);
                // The command CRC, seeded with 0xffff, covers every byte except the last two and
                // is stored right after the parameters, at offsets 14 and 15.
                byte[] commandCrc = CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);
                buffer[8 + ParameterSize] = commandCrc[0];
                buffer[8 + ParameterSize + 1] = commandCrc[1];
                return buffer;
            }
        }
    }
}
