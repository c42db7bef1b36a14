/*
 * Models one HG-T controller inside a unit and serves as a device-tree item, a monitor, a
 * maintenance target and a settings holder. It never opens a port itself. Every device call goes
 * through the private SendCommand, which answers from the command's mock response on mock
 * connections, or otherwise uses the unit's shared Comm with TargetControllerId set to
 * ControllerNo, and then updates ConnectionState from the command result. Two copies of the
 * settings are kept: Settings holds what was last read from or written to the device, and
 * DisplaySettings holds what the screen edits. ReadSettings refreshes both, WriteSettings sends
 * only the differences, and copy and paste work on DisplaySettings. Logging fills a fixed buffer
 * of samples that UpdateMeasuredGraph turns into graph points on the UI thread.
 */
using CommonUI.UserControls.DeviceTree;
using Solriro.Models;
using ConetCommon.Logs;
using ConetCommon.Utilities.Attributes;
using ConetCommon.Utilities.Helpers;
using DordeLin;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.UserControls.MeasuredValueGraph;
using HGEngineeringTool.UserControls.RecievedWaveGraph;
using HGEngineeringTool.ViewModel.Items;
using OxyPlot;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using static Solriro.Types.ConetEnums;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// HG-Tコントローラ
    /// 通信はユニットの通信インスタンスを使い、TargetControllerIdに自分のControllerNoを指定する
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class HGController : ConetDevice, IDeviceTreeItem, IMonitor, IMaintenance, ISetting
    {
        /// <summary>
        /// 測定値の分解能 [mm]（コマンドの整数値1が0.0001mm）
        /// </summary>
        private const decimal Resolution = 0.0001M;

        /// <summary>
        /// ロギングデータの格納上限
        /// </summary>
        private const int LoggingDataMax = 10000;

        /// <summary>
        /// PROの機能が使えるヘッドの最初の版数（2.00）
        /// </summary>
        private const int ProHeadVersion = 0x0200;

        #region Static
        /// <summary>
        /// バージョンによる機能範囲（値の小さい順に古い）
        /// </summary>
        public enum VersionModes
        {
            /// <summary>
            /// IsIncorrect compares these values with &lt;, so the declaration order CEN, PRO,
            /// Offline matters. Offline ranks highest and therefore never counts as too old for a
            /// measure mode.
            /// </summary>
            CEN,
            PRO,
            Offline,
        }

        /// <summary>
        /// ヘッドシリーズ
        /// </summary>
        public enum HeadSeriesTypes
        {
            Unknown,
        }

        /// <summary>
        /// コントローラ種別（製品ID → 出力タイプ、親コントローラになれるか）
        /// </summary>
        public static Dictionary<int, Tuple<OutTypes, bool>> ControllerTypeMapping { get; } = new Dictionary<int, Tuple<OutTypes, bool>>
        {
            { 204800, Tuple.Create(OutTypes.NPN, true) },      // HG-TC101
            { 204801, Tuple.Create(OutTypes.PNP, true) },      // HG-TC101-P
            { 204802, Tuple.Create(OutTypes.NPN, false) },     // HG-TC111
            { 204803, Tuple.Create(OutTypes.PNP, false) },     // HG-TC111-P
            { 204804, Tuple.Create(OutTypes.Unknown, false) }, // HG-TC113
        };

        /// <summary>
        /// 設定項目ごとのコピー処理（指定して貼付で使う）
        /// </summary>
        private static readonly Dictionary<ParameterTypes, Action<HGControllerSetting, HGControllerSetting>> ParameterCopiers =
            new Dictionary<ParameterTypes, Action<HGControllerSetting, HGControllerSetting>>
        {
            { ParameterTypes.SenseAdjustment, (s, d) => d.IsSenseAdjustment = s.IsSenseAdjustment },
            { ParameterTypes.OpMode, (s, d) => d.MeasureMode = s.MeasureMode },
            { ParameterTypes.Direct, (s, d) => d.MeasureDirection = s.MeasureDirection },
            { ParameterTypes.MeasuredValueReverse, (s, d) => d.IsMeasuredValueReverse = s.IsMeasuredValueReverse },
            { ParameterTypes.UserEdge, (s, d) => { d.UserEdge1 = s.UserEdge1; d.UserEdge2 = s.UserEdge2; } },
            { ParameterTypes.MeasureCycle, (s, d) => d.MeasureCycle = s.MeasureCycle },
            { ParameterTypes.Speed, (s, d) => d.ResponseSpeed = s.ResponseSpeed },
            { ParameterTypes.PrVal, (s, d) => { d.Preset = s.Preset; d.PresetValue = s.PresetValue; } },
            { ParameterTypes.PrObj, (s, d) => d.PresetData = s.PresetData },
            { ParameterTypes.OperationalMethod, (s, d) => { d.IsOperation = s.IsOperation; d.OperationApp = s.OperationApp; } },
            { ParameterTypes.TabCancel, (s, d) => { d.TabCancel = s.TabCancel; d.TabSamplingValue = s.TabSamplingValue; d.TabThresholdValue = s.TabThresholdValue; } },
            { ParameterTypes.Hold, (s, d) => { d.HoldType = s.HoldType; d.HoldTrigger = s.HoldTrigger; } },
            { ParameterTypes.HiSet, (s, d) => d.HighValue = s.HighValue },
            { ParameterTypes.LoSet, (s, d) => d.LowValue = s.LowValue },
            { ParameterTypes.Teach, (s, d) => d.TeachingMode = s.TeachingMode },
            { ParameterTypes.Tol, (s, d) => d.TeachingTolerance = s.TeachingTolerance },
            { ParameterTypes.Hyster, (s, d) => d.Hysteresis = s.Hysteresis },
            { ParameterTypes.ExtIn, (s, d) => d.ExternalInput = s.ExternalInput },
            { ParameterTypes.BatchInput, (s, d) => d.BatchInput = s.BatchInput },
            { ParameterTypes.ExtOut, (s, d) => d.ExternalOutput = s.ExternalOutput },
            { ParameterTypes.Output, (s, d) => d.OutputMode = s.OutputMode },
            { ParameterTypes.OutDly, (s, d) => { d.DelayTimerType = s.DelayTimerType; d.DelayTimer = s.DelayTimer; } },
            { ParameterTypes.AoSel, (s, d) => d.AnalogOutputType = s.AnalogOutputType },
            { ParameterTypes.AoScale, (s, d) => { d.AnalogScaling = s.AnalogScaling; d.AnalogScalingHighValue = s.AnalogScalingHighValue; d.AnalogScalingLowValue = s.AnalogScalingLowValue; } },
            { ParameterTypes.AlarmDeferredTimes, (s, d) => d.AlarmDeferredTimes = s.AlarmDeferredTimes },
            { ParameterTypes.Alarm, (s, d) => d.AlarmSelectionState = s.AlarmSelectionState },
            { ParameterTypes.DirtCheck, (s, d) => { d.DirtyCheck = s.DirtyCheck; d.DirtyCheckValue = s.DirtyCheckValue; } },
            { ParameterTypes.ConnectionCountCheck, (s, d) => d.IsConnectionCountCheck = s.IsConnectionCountCheck },
            { ParameterTypes.ReverseInsertionCheck, (s, d) => d.IsReverseInsertionCheck = s.IsReverseInsertionCheck },
            { ParameterTypes.BankSetting, (s, d) => d.BankSetting = s.BankSetting },
            { ParameterTypes.PrSave, (s, d) => d.IsExInPresetMemory = s.IsExInPresetMemory },
            { ParameterTypes.BwSave, (s, d) => d.IsExInReferenceWaveMemory = s.IsExInReferenceWaveMemory },
            { ParameterTypes.InterferenceProtect, (s, d) => d.IsInterferenceProtect = s.IsInterferenceProtect },
            { ParameterTypes.Digit, (s, d) => d.DigitType = s.DigitType },
            { ParameterTypes.Eco, (s, d) => d.IsEcoMode = s.IsEcoMode },
            { ParameterTypes.AutoKeyLock, (s, d) => d.IsAutoKeyLock = s.IsAutoKeyLock },
        };

        /// <summary>
        /// 専用コマンドの無い設定項目のレジスタ（先頭レジスタ、レジスタ数、設定からコマンドの値、コマンドの値から設定）
        /// 長さ [mm] は2レジスタの整数値（1が0.0001mm）
        /// </summary>
        private static readonly List<(int Register, int Count, Func<HGControllerSetting, int> Get, Action<HGControllerSetting, int> Set)> SettingRegisters =
            new List<(int, int, Func<HGControllerSetting, int>, Action<HGControllerSetting, int>)>
        {
            (3300, 1, s => s.IsSenseAdjustment ? 1 : 0, (s, v) => s.IsSenseAdjustment = v != 0),
            (3301, 1, s => (int)s.MeasureMode, (s, v) => s.MeasureMode = (MeasureModes)v),
            (3302, 1, s => (int)s.MeasureDirection, (s, v) => s.MeasureDirection = (MeasureDirections)v),
            (3303, 1, s => s.IsMeasuredValueReverse ? 1 : 0, (s, v) => s.IsMeasuredValueReverse = v != 0),
            (3304, 1, s => (int)s.UserEdge1, (s, v) => s.UserEdge1 = (EdgeNums)v),
            (3305, 1, s => (int)s.UserEdge2, (s, v) => s.UserEdge2 = (EdgeNums)v),
            (3306, 1, s => (int)s.MeasureCycle, (s, v) => s.MeasureCycle = (MeasurementCycles)v),
            (3307, 1, s => (int)s.ResponseSpeed, (s, v) => s.ResponseSpeed = (ResponseSpeeds)v),
            (3308, 1, s => s.IsOperation ? 1 : 0, (s, v) => s.IsOperation = v != 0),
            (3309, 1, s => (int)s.OperationApp, (s, v) => s.OperationApp = (CalculationModes)v),
            (3310, 1, s => s.TabCancel ? 1 : 0, (s, v) => s.TabCancel = v != 0),
            (3311, 1, s => s.TabSamplingValue, (s, v) => s.TabSamplingValue = v),
            (3312, 1, s => (int)s.HoldType, (s, v) => s.HoldType = (HoldTypes)v),
            (3313, 1, s => (int)s.HoldTrigger, (s, v) => s.HoldTrigger = (HoldTriggerModes)v),
            (3314, 2, s => ToRaw(s.HighValue), (s, v) => s.HighValue = ToMillimeter(v)),
            (3316, 2, s => ToRaw(s.LowValue), (s, v) => s.LowValue = ToMillimeter(v)),
            (3318, 1, s => (int)s.TeachingMode, (s, v) => s.TeachingMode = (TeachingModes)v),
            (3319, 2, s => ToRaw(s.TeachingTolerance), (s, v) => s.TeachingTolerance = ToMillimeter(v)),
            (3321, 2, s => ToRaw(s.Hysteresis), (s, v) => s.Hysteresis = ToMillimeter(v)),
            (3323, 1, s => (int)s.ExternalInput, (s, v) => s.ExternalInput = (InputFunctions)v),
            (3324, 1, s => s.BatchInput ? 1 : 0, (s, v) => s.BatchInput = v != 0),
            (3325, 1, s => (int)s.ExternalOutput, (s, v) => s.ExternalOutput = (OutputFunctions)v),
            (3326, 1, s => (int)s.DelayTimerType, (s, v) => s.DelayTimerType = (DelayTimerTypes)v),
            (3327, 1, s => s.DelayTimer, (s, v) => s.DelayTimer = v),
            (3328, 1, s => (int)s.AnalogOutputType, (s, v) => s.AnalogOutputType = (AnalogOutputTypes)v),
            (3329, 1, s => s.AnalogScaling ? 1 : 0, (s, v) => s.AnalogScaling = v != 0),
            (3330, 2, s => ToRaw(s.AnalogScalingHighValue), (s, v) => s.AnalogScalingHighValue = ToMillimeter(v)),
            (3332, 2, s => ToRaw(s.AnalogScalingLowValue), (s, v) => s.AnalogScalingLowValue = ToMillimeter(v)),
            (3334, 1, s => s.AlarmDeferredTimes, (s, v) => s.AlarmDeferredTimes = v),
            (3335, 1, s => (int)s.AlarmSelectionState, (s, v) => s.AlarmSelectionState = (AlarmSelectionStates)v),
            (3336, 1, s => (int)s.DirtyCheck, (s, v) => s.DirtyCheck = (DirtyCheckTypes)v),
            (3337, 1, s => s.DirtyCheckValue, (s, v) => s.DirtyCheckValue = v),
            (3338, 1, s => s.IsConnectionCountCheck ? 1 : 0, (s, v) => s.IsConnectionCountCheck = v != 0),
            (3339, 1, s => s.IsReverseInsertionCheck ? 1 : 0, (s, v) => s.IsReverseInsertionCheck = v != 0),
            (3340, 1, s => (int)s.BankSetting, (s, v) => s.BankSetting = (BankModes)v),
            (3341, 1, s => s.IsInterferenceProtect ? 1 : 0, (s, v) => s.IsInterferenceProtect = v != 0),
            (3342, 1, s => (int)s.DigitType, (s, v) => s.DigitType = (DigitTypes)v),
            (3343, 1, s => s.IsEcoMode ? 1 : 0, (s, v) => s.IsEcoMode = v != 0),
            (3344, 1, s => s.IsAutoKeyLock ? 1 : 0, (s, v) => s.IsAutoKeyLock = v != 0),
            (3345, 1, s => (int)s.CalibrationType, (s, v) => s.CalibrationType = (CalibrationTypes)v),
            (3346, 2, s => ToRaw(s.CalibrationValue1), (s, v) => s.CalibrationValue1 = ToMillimeter(v)),
            (3348, 2, s => ToRaw(s.CalibrationValue2), (s, v) => s.CalibrationValue2 = ToMillimeter(v)),
            (3350, 1, s => s.DecisionFilter, (s, v) => s.DecisionFilter = v),
            (3351, 1, s => s.DecisionLevel, (s, v) => s.DecisionLevel = v),
        };

        /// <summary>
        /// 測定値を表示・CSV用の文字列にする
        /// </summary>
        /// <param name="value">測定値 [mm]</param>
        public static string MeasuredValueToString(double value)
        {
            // NaN, which marks a value not yet read or a failed sample, prints as "-". Any other
            // value gets four decimals and an invariant '.' separator, so 12.5 becomes "12.5000"
            // whatever the display culture.
            return double.IsNaN(value) ? "-" : value.ToString("0.0000", CultureInfo.InvariantCulture);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="product">機器情報（不明なコントローラはnull）</param>
        public HGController(Product product) : base(product)
        {
            // InitCollections runs first so the collections, NaN values and -1 times exist before
            // anything reads them.
            InitCollections();
            IsEnabled = true;
            Settings = new HGControllerSetting();
            // DisplaySettings starts as a deep copy of the default Settings, so a new controller
            // is not reported as modified until something is edited.
            DisplaySettings = DeepCopyHelper.DeepCopy(Settings);
            LoadDeviceImage();
        }
        #endregion

        #region Event
        /// <summary>
        /// 貼付完了
        /// </summary>
        public event EventHandler EventCopyCompleted;

        /// <summary>
        /// マーカー背景の更新
        /// </summary>
        public event EventHandler<AnnotationEventArgs> EventMeasuredValueGraphBackgroundUpdated;
        #endregion

        #region Field
        private bool isClipping;
        private bool isSelected;
        private bool isLastItem;
        private bool isParentSelected;
        private bool isChangeColorRecievedWaveGraph;
        private Visibility visibility;

        /// <summary>
        /// 保存時に退避した設定
        /// </summary>
        private HGControllerSetting tempSettings;

        /// <summary>
        /// ロギングのデータ格納インデックス（IMonitorのロギング用）
        /// </summary>
        private int loggingIndex;

        /// <summary>
        /// グラフに描画済みの数
        /// </summary>
        private int plottedCount;

        /// <summary>
        /// スライダがドラッグ中にtrue
        /// </summary>
        private bool isSliderDrag;

        /// <summary>
        /// 最後に書いたマーカー背景の色
        /// </summary>
        private AnnotationEventArgs.ColorType lastBackgroundColorType;

        /// <summary>
        /// ヘッドの版数（上位バイトが整数部、下位バイトが小数部、ヘッド未接続・未取得は0）
        /// </summary>
        private int headFirmwareVersion;

        /// <summary>
        /// 機器のワーク挿入方向（最後に読み書きした値）
        /// </summary>
        private WorkInsertDirections deviceWorkInsertDirection;
        #endregion

        #region Property
        /// <summary>
        /// 所属するユニット
        /// </summary>
        public HGUnit Unit { get; private set; }

        /// <summary>
        /// ユニット内の番号（0が親コントローラ）
        /// </summary>
        [DataMember]
        public byte ControllerNo { get; set; }

        /// <summary>
        /// 設定（機器に書き込まれている値）
        /// </summary>
        [DataMember]
        public HGControllerSetting Settings { get; set; }

        /// <summary>
        /// 表示用の設定
        /// </summary>
        public HGControllerSetting DisplaySettings { get; set; }

        /// <summary>
        /// 出力タイプ
        /// </summary>
        public OutTypes OutTypes
        {
            get
            {
                Tuple<OutTypes, bool> type;
                // Unknown is returned when ProductInfo is null or its key is not in
                // ControllerTypeMapping. For example, key 204802 gives NPN.
                return ProductInfo != null && ControllerTypeMapping.TryGetValue(ProductInfo.Key, out type) ? type.Item1 : OutTypes.Unknown;
            }
        }

        /// <summary>
        /// バージョンによる機能範囲
        /// 接続されたヘッドの版数がPROの版数より古ければCEN、それ以外（未取得を含む）のオンラインはPRO
        /// </summary>
        public VersionModes VersionMode
        {
            get
            {
                if (!IsOnline)
                {
                    return VersionModes.Offline;
                }

                // A version of 0, meaning no head or not yet read, gives PRO. Any positive version
                // below 0x0200, such as 0x0150, gives CEN, and 0x0200 or higher gives PRO.
                return headFirmwareVersion > 0 && headFirmwareVersion < ProHeadVersion ? VersionModes.CEN : VersionModes.PRO;
            }
        }

        /// <summary>
        /// ヘッドの版数
        /// </summary>
        public string HeadVersion { get; private set; } = "-";

        /// <summary>
        /// ヘッドシリーズ
        /// </summary>
        public HeadSeriesTypes HeadSeries { get; private set; }

        /// <summary>
        /// ヘッドが繋がっていればtrue（ヘッドの版数を読めたとき）
        /// </summary>
        public bool IsHeadOnline
        {
            // headFirmwareVersion is set only by ReadInfo, so this stays false until ReadInfo has
            // succeeded while online.
            get { return IsOnline && headFirmwareVersion > 0; }
        }

        /// <summary>
        /// コントローラ累計稼働時間（未取得は-1）
        /// </summary>
        public int ControllerOperatingTime { get; private set; } = -1;

        /// <summary>
        /// ヘッド累計稼働時間（未取得は-1）
        /// </summary>
        public int HeadOperatingTime { get; private set; } = -1;

        /// <summary>
        /// エラー項目
        /// </summary>
        public ObservableCollection<DeviceErrorItem> ErrorItems { get; private set; }

        /// <summary>
        /// 測定値 [mm]
        /// </summary>
        public double MeasuredValue { get; private set; } = double.NaN;

        /// <summary>
        /// ティーチング用の測定値 [mm]
        /// </summary>
        public double NormalValue { get; private set; } = double.NaN;

        /// <summary>
        /// 測定値のアラーム情報
        /// </summary>
        public byte AlarmInfo { get; private set; }

        /// <summary>
        /// ワーク挿入方向
        /// </summary>
        public WorkInsertDirections WorkInsertDirection { get; private set; } = WorkInsertDirections.Non;

        /// <summary>
        /// 光軸調整の状態
        /// </summary>
        public OpticalAxisAdjustmentStatus AdjustmentStatus { get; private set; }

        /// <summary>
        /// 光軸調整・校正の実行状態
        /// </summary>
        public Status2 OpticalAxisAdjustmentAndCalibrationStatus { get; private set; }

        /// <summary>
        /// 受光量波形
        /// </summary>
        public ObservableCollection<DataPoint> RecievedWave { get; private set; }

        /// <summary>
        /// 受光量波形のエッジ
        /// </summary>
        public ObservableCollection<DataPoint> RecievedWaveEdges { get; private set; }

        /// <summary>
        /// 受光量波形の矢印（グラフの矢印と同じ数、最初に使われたときに作る）
        /// </summary>
        public ObservableCollection<ArrowGraphItem> RecievedWaveArrows
        {
            get
            {
                // The arrows are created on first access, with as many items as
                // RecievedWaveGraph.RecievedWaveArrowsCount. ReadRecievedWave checks the backing
                // field, not this property, so it updates arrows only after the graph has fetched
                // them once.
                return recievedWaveArrows ?? (recievedWaveArrows = new ObservableCollection<ArrowGraphItem>(
                    Enumerable.Range(0, UserControls.RecievedWaveGraph.RecievedWaveGraph.RecievedWaveArrowsCount).Select(i => new ArrowGraphItem())));
            }
        }
        private ObservableCollection<ArrowGraphItem> recievedWaveArrows;

        /// <summary>
        /// 基準波形
        /// </summary>
        public ObservableCollection<DataPoint> ReferenceWave { get; private set; }

        /// <summary>
        /// 基準波形の先頭点
        /// </summary>
        public int ReferenceWaveFirstPoint { get; private set; }

        /// <summary>
        /// 基準波形の最終点
        /// </summary>
        public int ReferenceWaveLastPoint { get; private set; }

        /// <summary>
        /// 光軸調整中に波形グラフの色を変える
        /// </summary>
        public bool IsChangeColorRecievedWaveGraph
        {
            get { return isChangeColorRecievedWaveGraph; }
            set
            {
                isChangeColorRecievedWaveGraph = value;
                OnPropertyChanged(() => IsChangeColorRecievedWaveGraph);
            }
        }

        /// <summary>
        /// グラフ描画用の測定値
        /// </summary>
        public ObservableCollection<DataPoint> MeasuredValues { get; private set; }

        /// <summary>
        /// ロギングのデータ
        /// </summary>
        public List<MeasuredValueLoggingData> LoggingDataList { get; private set; }

        /// <summary>
        /// 画面遷移時に書き込み確認済みならtrue
        /// </summary>
        public bool IsWriteConfirmation { get; set; }

        /// <summary>
        /// 設定が変更されているかどうか
        /// </summary>
        public bool IsModified
        {
            // EqualsHelper.ValueEquals compares the two settings objects by value. An insert
            // direction that differs from the one last read from or written to the device also
            // counts as a change, because that direction is kept outside the settings object.
            get { return EqualsHelper.ValueEquals(DisplaySettings, Settings) == false || WorkInsertDirection != deviceWorkInsertDirection; }
        }

        /// <summary>
        /// 動作モードがこの版数で使えなければtrue
        /// </summary>
        public bool IsIncorrectMeasureMode
        {
            // This checks Settings, the value on the device, not the edited DisplaySettings.
            get { return IsIncorrect(Settings.MeasureMode); }
        }
        #endregion

        #region IDeviceTreeItem Members
        public DeviceTreeItemTypes DeviceTreeItemTypes => DeviceTreeItemTypes.Child;

        /// <summary>
        /// 並び順（ControllerNo + 1）
        /// </summary>
        public int SequenceNo
        {
            get { return ControllerNo + 1; }
        }

        public string ModelName
        {
            get { return ProductInfo?.Name ?? "-"; }
        }

        public int ErrorCount
        {
            // Only items of type Error are counted here; WarningCount counts the Warning items,
            // and any other type is in neither count.
            get { return ErrorItems.Count(item => item.Type == DeviceNotifyTypes.Error); }
        }

        public int WarningCount
        {
            get { return ErrorItems.Count(item => item.Type == DeviceNotifyTypes.Warning); }
        }

        public ConnectionTypes ConnectionType
        {
            // Before AttachUnit has run, Unit is null and the enum's default value is returned.
            get { return Unit?.ConnectionType ?? default(ConnectionTypes); }
        }

        public ConnectionStatus ConnectionState
        {
            get { return IsOnline ? DeviceInfo.ConnectionInfo.ConnectionState : ConnectionStatus.None; }
            set
            {
                // While offline the assignment is ignored and no change is raised, and the getter
                // keeps returning None.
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

        public bool IsClipping
        {
            get { return isClipping; }
            set
            {
                // A notification is raised only on a real change. The other flag setters in this
                // region notify on every assignment.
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

        public DisplayStates DisplayState
        {
            get
            {
                // Errors take priority over alarms: any error item gives Disable even when
                // AlarmInfo is also non-zero.
                if (ErrorCount > 0)
                {
                    return DisplayStates.Disable;
                }

                // AlarmInfo is filled by ReadAlarmInfoForLogging, and any non-zero bit gives
                // Warning.
                return AlarmInfo != 0 ? DisplayStates.Warning : DisplayStates.None;
            }
        }

        public string DisplayStateText
        {
            get
            {
                if (ErrorCount > 0)
                {
                    return Resources.ControllerStatusError;
                }

                return AlarmInfo != 0 ? Resources.ControllerStatusAlarm : Resources.ControllerStatusOff;
            }
        }

        /// <summary>
        /// 実行中の演算
        /// </summary>
        public string OperationAppText
        {
            // This is empty while operation is off; otherwise it shows the enum name of the
            // operation, taken from the edited settings.
            get { return DisplaySettings.IsOperation ? DisplaySettings.OperationApp.ToString() : string.Empty; }
        }

        public string MeasuredValueText
        {
            // An offline controller shows a dashed placeholder instead of its last value, which
            // may be out of date.
            get { return IsOnline ? MeasuredValueToString(MeasuredValue) + "[mm]" : "-------[mm]"; }
        }

        public string MeasuredValueDetailText
        {
            get { return EnumDisplayNameBaseAttribute.GetLabel(DisplaySettings.MeasureMode); }
        }

        public IoTFlagTypes IoTFlagType
        {
            get { return ErrorCount > 0 ? IoTFlagTypes.Error : IoTFlagTypes.None; }
        }

        public string HeadTypeText
        {
            get { return IsHeadOnline ? EnumDisplayNameBaseAttribute.GetLabel(HeadSeries) : string.Empty; }
        }

        public bool IsAddDeviceButtonEnabled
        {
            // A device can be added only while the controller has a unit and that unit is offline.
            get { return Unit != null && !Unit.IsOnline; }
        }

        public bool IsEnabled { get; set; }

        public bool IsExpanded
        {
            // A controller has no children, so expansion is always false and the setter discards
            // any value.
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
            get { return isLastItem; }
            set
            {
                isLastItem = value;
                OnPropertyChanged(() => IsLastItem);
            }
        }

        public bool IsParentSelected
        {
            get { return isParentSelected; }
            set
            {
                isParentSelected = value;
                OnPropertyChanged(() => IsParentSelected);
            }
        }

        /// <summary>
        /// 親コントローラ（ControllerNo 0）ならtrue
        /// </summary>
        public bool IsMaster
        {
            get { return ControllerNo == 0; }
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

        #region Unit
        /// <summary>
        /// ユニットに繋ぐ。オンラインのユニットなら機器情報を共有してオンラインになる
        /// </summary>
        /// <param name="unit">所属するユニット</param>
        internal void AttachUnit(HGUnit unit)
        {
            // This must be called before any device command, because SendCommand reads Unit.Comm.
            // The controller also takes its DeviceInfo from the unit, and IsOnline and
            // ConnectionState use that DeviceInfo.
            Unit = unit;
            DeviceInfo = unit.DeviceInfo;
        }
        #endregion

        #region ISetting
        /// <summary>
        /// 設定を読み込みます。
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool ReadSettings()
        {
            // The insert direction is read first. That read also resets the device-side copy that
            // IsModified compares against.
            if (ReadWorkInsertDirection() == false)
            {
                return false;
            }

            // Each item is read with its own command in a fixed order. The first failure returns
            // false and leaves Settings partly updated. DisplaySettings keeps its old values in
            // that case, because it is replaced only at the end.
            var outputModeTask = new ComOutputMode();
            if (SendCommand(outputModeTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "設定読込み時に出力モード取得に失敗しました");
                return false;
            }
            Settings.OutputMode = outputModeTask.OutputMode;

            var presetTask = new ComPreset();
            if (SendCommand(presetTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "設定読込み時にプリセット取得に失敗しました");
                return false;
            }
            Settings.Preset = presetTask.PresetState;

            var presetValueTask = new ComPresetValue();
            if (SendCommand(presetValueTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "設定読込み時にプリセット値取得に失敗しました");
                return false;
            }
            // The preset value arrives as a count of 0.0001 mm steps, so 12345 becomes 1.2345.
            Settings.PresetValue = ToMillimeter(presetValueTask.PresetValue);

            var presetDataTask = new ComPresetData();
            if (SendCommand(presetDataTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "設定読込み時にプリセット対象取得に失敗しました");
                return false;
            }
            Settings.PresetData = presetDataTask.PresetDataType;

            var presetMemoryTask = new ComPresetMemory();
            if (SendCommand(presetMemoryTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "設定読込み時にプリセットメモリ取得に失敗しました");
                return false;
            }
            Settings.IsExInPresetMemory = presetMemoryTask.PresetMemory;

            var referenceWaveMemoryTask = new ComReferenceWaveMemory();
            if (SendCommand(referenceWaveMemoryTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "設定読込み時に基準波形メモリ取得に失敗しました");
                return false;
            }
            Settings.IsExInReferenceWaveMemory = referenceWaveMemoryTask.ReferenceWaveMemory;

            var tabThresholdTask = new ComTabDecisionThreshold();
            if (SendCommand(tabThresholdTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "設定読込み時にタブ判定しきい値取得に失敗しました");
                return false;
            }
            Settings.TabThresholdValue = ToMillimeter(tabThresholdTask.ThresholdValue);

            // The remaining items come from SettingRegisters, one ComSettingValue per entry
            // covering one or two registers. The two-register entries hold millimetre lengths,
            // which the entry's setter converts with ToMillimeter.
            foreach (var item in SettingRegisters)
            {
                var valueTask = new ComSettingValue(item.Register, item.Count);
                if (SendCommand(valueTask) == false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.HGT, $"設定読込み時にレジスタ{item.Register}の取得に失敗しました");
                    return false;
                }
                item.Set(Settings, valueTask.Value);
            }

            // DisplaySettings becomes a fresh deep copy, so screen edits start from the device
            // values and IsModified turns false.
            DisplaySettings = DeepCopyHelper.DeepCopy(Settings);
            OnPropertyChanged(() => DisplaySettings);

            return true;
        }

        /// <summary>
        /// 設定を書き込みます。
        /// </summary>
        public bool WriteSettings()
        {
            // Names of items that cannot be written are collected in a list that is then
            // discarded, so this overload does not report them.
            return WriteSettings(new List<string>());
        }

        /// <summary>
        /// 変更された設定を書き込みます。
        /// この版数で使えない動作モードは書き込まず、項目名をunsupportedParametersに返します。
        /// </summary>
        /// <param name="unsupportedParameters">書き込めなかった項目名</param>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool WriteSettings(List<string> unsupportedParameters)
        {
            // The method works on a copy, so DisplaySettings itself never changes here, even when
            // the measure mode is rejected below.
            var display = DeepCopyHelper.DeepCopy(DisplaySettings);
            // A changed measure mode that this version mode cannot use is put back to the device
            // value and reported by label, instead of failing the whole write. An unchanged mode
            // is not checked.
            if (display.MeasureMode != Settings.MeasureMode && IsIncorrect(display.MeasureMode))
            {
                display.MeasureMode = Settings.MeasureMode;
                unsupportedParameters.Add(EnumDisplayNameBaseAttribute.GetLabel(ParameterTypes.OpMode));
            }

            // The insert direction is compared with the value last read from or written to the
            // device, not with anything in Settings.
            if (WorkInsertDirection != deviceWorkInsertDirection)
            {
                if (!WriteCommand(new ComWorkInsertDirection { WorkInsertDirection = WorkInsertDirection }, "ワーク挿入方向"))
                {
                    return false;
                }
                deviceWorkInsertDirection = WorkInsertDirection;
            }

            // Each block writes one item only when it differs from Settings, and records it in
            // Settings as soon as the write succeeds. After a failure, Settings therefore matches
            // what reached the device, and a later call resends only the items still pending.
            if (display.OutputMode != Settings.OutputMode)
            {
                if (!WriteCommand(new ComOutputMode { OutputMode = display.OutputMode }, "出力モード"))
                {
                    return false;
                }
                Settings.OutputMode = display.OutputMode;
            }

            if (display.PresetData != Settings.PresetData)
            {
                if (!WriteCommand(new ComPresetData { PresetDataType = display.PresetData }, "プリセット対象"))
                {
                    return false;
                }
                Settings.PresetData = display.PresetData;
            }

            if (display.PresetValue != Settings.PresetValue)
            {
                // ToRaw turns millimetres into 0.0001 mm steps, so 1.2345 is sent as 12345.
                if (!WriteCommand(new ComPresetValue { PresetValue = ToRaw(display.PresetValue) }, "プリセット値"))
                {
                    return false;
                }
                Settings.PresetValue = display.PresetValue;
            }

            if (display.Preset != Settings.Preset)
            {
                if (!WriteCommand(new ComPreset { PresetState = display.Preset }, "プリセット"))
                {
                    return false;
                }
                Settings.Preset = display.Preset;
            }

            if (display.IsExInPresetMemory != Settings.IsExInPresetMemory)
            {
                if (!WriteCommand(new ComPresetMemory { PresetMemory = display.IsExInPresetMemory }, "プリセットメモリ"))
                {
                    return false;
                }
                Settings.IsExInPresetMemory = display.IsExInPresetMemory;
            }

            if (display.IsExInReferenceWaveMemory != Settings.IsExInReferenceWaveMemory)
            {
                // This uses the same write as the public WriteReferenceWaveMemory, which logs
                // under the reference-wave memory name.
                if (!WriteReferenceWaveMemory(display.IsExInReferenceWaveMemory))
                {
                    return false;
                }
                Settings.IsExInReferenceWaveMemory = display.IsExInReferenceWaveMemory;
            }

            if (display.TabThresholdValue != Settings.TabThresholdValue)
            {
                if (!WriteCommand(new ComTabDecisionThreshold { ThresholdValue = ToRaw(display.TabThresholdValue) }, "タブ判定しきい値"))
                {
                    return false;
                }
                Settings.TabThresholdValue = display.TabThresholdValue;
            }

            // The filter compares the integer encodings. Two millimetre values that round to the
            // same count of 0.0001 mm are treated as equal and are not written. The query is lazy,
            // so each entry is compared when the loop reaches it.
            foreach (var item in SettingRegisters.Where(item => item.Get(display) != item.Get(Settings)))
            {
                if (!WriteCommand(new ComSettingValue(item.Register, item.Count) { Value = item.Get(display) }, $"レジスタ{item.Register}"))
                {
                    return false;
                }
                // Settings receives the value decoded from the integer that was sent, which may
                // differ slightly from the value on screen.
                item.Set(Settings, item.Get(display));
            }

            // Settings then becomes the edited copy itself, and IsModified is recomputed. If the
            // measure mode was put back above, DisplaySettings still holds the rejected mode, so
            // IsModified stays true.
            Settings = display;
            OnPropertyChanged(() => IsModified);

            return true;
        }

        /// <summary>
        /// バンクの設定をコントローラに読み込み、読み込んだ設定を読み出します。
        /// </summary>
        public bool ReadBank(BankNumbers number)
        {
            // The second step runs only if the first succeeds: settings are read back only after
            // the bank load worked.
            return WriteCommand(new ComBank(false, number), "バンク読込") && ReadSettings();
        }

        /// <summary>
        /// 表示中の設定を書き込み、コントローラの設定をバンクに保存します。
        /// </summary>
        public bool WriteBank(BankNumbers number)
        {
            // Pending edits are written first so the saved bank contains them. A failed write
            // skips the bank save.
            return WriteSettings() && WriteCommand(new ComBank(true, number), "バンク保存");
        }

        public CopyStatus CanCopy()
        {
            // A controller without product information cannot be copied.
            return ProductInfo != null ? CopyStatus.Possible : CopyStatus.Impossible;
        }

        /// <summary>
        /// 表示中の設定の複製を返す
        /// </summary>
        public object Copy()
        {
            // The copy is deep, so later edits on this controller do not change what was copied.
            return DeepCopyHelper.DeepCopy(DisplaySettings);
        }

        /// <summary>
        /// 貼付先になれるか（同じ種類の他のコントローラ）
        /// </summary>
        /// <param name="sourceObject">貼付先</param>
        public PasteStatus CanPaste(object sourceObject)
        {
            var target = sourceObject as HGController;
            // Pasting is possible only onto another HGController that has product information;
            // pasting onto this controller itself is refused.
            return target != null && target != this && target.ProductInfo != null ? PasteStatus.Possible : PasteStatus.Disabled;
        }

        /// <summary>
        /// 表示中の設定を貼付先に全て貼り付ける
        /// </summary>
        /// <param name="sourceObject">貼付先</param>
        public bool Paste(object sourceObject)
        {
            var target = sourceObject as HGController;
            if (target == null)
            {
                return false;
            }

            // The target's whole DisplaySettings and its insert direction are replaced. Its
            // Settings are untouched, so the target shows as modified wherever the pasted values
            // differ from its device values.
            target.DisplaySettings = DeepCopyHelper.DeepCopy(DisplaySettings);
            target.SetWorkInsertDirection(WorkInsertDirection);
            // The event is raised on the target, so only the target's listeners are notified.
            target.EventCopyCompleted?.Invoke(target, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// 指定した項目だけ貼付先に貼り付ける
        /// </summary>
        /// <param name="sourceObject">貼付先</param>
        /// <param name="pasteList">貼り付ける項目（ParameterTypes）</param>
        public bool SelectPaste(object sourceObject, List<Enum> pasteList)
        {
            var target = sourceObject as HGController;
            if (target == null)
            {
                return false;
            }

            // Only ParameterTypes values in the list are used. Other enum types, and parameter
            // types without an entry in ParameterCopiers, are skipped without error.
            foreach (var item in pasteList.OfType<ParameterTypes>())
            {
                // The insert direction is kept outside the settings object, so it has its own
                // branch.
                if (item == ParameterTypes.WorkInsertDirection)
                {
                    target.SetWorkInsertDirection(WorkInsertDirection);
                }
                else if (ParameterCopiers.ContainsKey(item))
                {
                    // The copier copies fields straight into the target's existing DisplaySettings
                    // object. Unlike Paste, that object is not replaced.
                    ParameterCopiers[item](DisplaySettings, target.DisplaySettings);
                }
            }

            target.EventCopyCompleted?.Invoke(target, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// ファイル保存のために設定を退避する
        /// </summary>
        public void SaveSettingsToTemp()
        {
            // A reference is stored, not a copy. LoadSettingsFromTemp restores that same object,
            // so changing its fields in between would also change what is restored.
            tempSettings = Settings;
        }

        /// <summary>
        /// 退避した設定を戻す
        /// </summary>
        public void LoadSettingsFromTemp()
        {
            Settings = tempSettings;
        }

        /// <summary>
        /// 演算表示の更新を通知する
        /// </summary>
        public void OperationAppTextMightChanged()
        {
            OnPropertyChanged(() => OperationAppText);
        }

        /// <summary>
        /// ワーク挿入方向を設定する
        /// </summary>
        public void SetWorkInsertDirection(WorkInsertDirections direction)
        {
            WorkInsertDirection = direction;
            OnPropertyChanged(() => WorkInsertDirection);
        }
        #endregion

        #region Optical axis adjustment / calibration
        /// <summary>
        /// 光軸調整モードを開始・終了する
        /// </summary>
        public bool WriteAxisAdjustmentMode(bool isStart, out CommandBase.CommandResultTypes result)
        {
            // Start and end are two different commands, and both are sent as writes. The caller
            // receives the raw result, so a timeout can be told apart from an error response.
            CommandBase command = isStart ? (CommandBase)new ComOpticalAxisAdjustmentStart() : new ComOpticalAxisAdjustmentEnd();
            command.Code = CommandBase.CommandCodeTypes.WD;
            var ok = SendCommand(command);
            result = command.Result;
            return ok;
        }

        /// <summary>
        /// ワンショット校正を実行する
        /// </summary>
        public bool WriteCalibrationMode(bool isStart, out CommandBase.CommandResultTypes result)
        {
            // The calibration command sets its write code in its own constructor. It is therefore
            // sent directly, without WriteCommand, and a failure is not logged here.
            var command = new ComCalibrationExecution(isStart);
            var ok = SendCommand(command);
            result = command.Result;
            return ok;
        }

        /// <summary>
        /// 光軸調整・校正の実行状態を読み込む
        /// 光軸調整状態レジスタに正常以外の状態が出ていれば光軸調整実行中とする
        /// </summary>
        public bool ReadOpticalAxisAdjustmentAndCalibrationStatus()
        {
            var stateTask = new ComOpticalAxisAdjustmentState();
            if (SendCommand(stateTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "光軸調整状態の取得に失敗しました");
                return false;
            }

            // A Normal status gives Non, and any other defined status gives
            // ExecuteOpticalAxisAdjustment. A raw value the enum does not define is also treated
            // as Non.
            OpticalAxisAdjustmentAndCalibrationStatus = Enum.IsDefined(typeof(OpticalAxisAdjustmentStatus), stateTask.AxisAdjustmentStatus)
                && stateTask.AxisAdjustmentStatus != OpticalAxisAdjustmentStatus.Normal ? Status2.ExecuteOpticalAxisAdjustment : Status2.Non;
            return true;
        }

        /// <summary>
        /// 光軸調整の状態と波形範囲を読み込む
        /// </summary>
        public bool ReadAxisAdjustmentData()
        {
            var stateTask = new ComOpticalAxisAdjustmentState();
            if (SendCommand(stateTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "光軸調整状態の取得に失敗しました");
                return false;
            }

            AdjustmentStatus = stateTask.AxisAdjustmentStatus;
            OnPropertyChanged(() => AdjustmentStatus);

            // The reference wave is read only after the status read succeeds, and its result
            // becomes this method's result.
            return ReadReferenceWave();
        }

        /// <summary>
        /// 基準波形とその範囲を読み込む
        /// </summary>
        public bool ReadReferenceWave()
        {
            var waveInfoTask = new ComReferenceWaveInfo { TargetWave = WaveTypes.ReferenceWave };
            if (SendCommand(waveInfoTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "基準波形情報の取得に失敗しました");
                return false;
            }

            ReferenceWaveFirstPoint = waveInfoTask.FirstPoint;
            ReferenceWaveLastPoint = waveInfoTask.EndPoint;
            OnPropertyChanged(() => ReferenceWaveFirstPoint);
            OnPropertyChanged(() => ReferenceWaveLastPoint);

            var wave = ReadWave(WaveTypes.ReferenceWave);
            if (wave == null)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "基準波形の取得に失敗しました");
                return false;
            }

            // Points from FirstPoint to EndPoint are kept, both ends included, so 40 and 200 keep
            // 161 points. X stays the original point number. An end before the start gives a
            // negative count, which Take treats as empty.
            ReferenceWave = new ObservableCollection<DataPoint>(wave.Skip(ReferenceWaveFirstPoint).Take(ReferenceWaveLastPoint - ReferenceWaveFirstPoint + 1));
            OnPropertyChanged(() => ReferenceWave);
            return true;
        }

        /// <summary>
        /// 基準波形メモリ（外部/内部）を書き込む
        /// </summary>
        public bool WriteReferenceWaveMemory(bool isExternal)
        {
            return WriteCommand(new ComReferenceWaveMemory { ReferenceWaveMemory = isExternal }, "基準波形メモリ");
        }

        /// <summary>
        /// 基準波形を登録する
        /// </summary>
        public bool WriteReferenceWaveRegist()
        {
            return WriteCommand(new ComReferenceWaveRegist(), "基準波形登録");
        }

        /// <summary>
        /// 基準波形の登録状態を読み込む
        /// </summary>
        public bool ReadReferenceWaveRegistState(out ReferenceWaveRegistStatus status)
        {
            var stateTask = new ComReferenceWaveRegistState();
            var ok = SendCommand(stateTask);
            // status is set even when the send fails, and then holds whatever the command
            // contained.
            status = stateTask.ReferenceWaveRegistState;
            return ok;
        }
        #endregion

        #region Wave, measured value, teaching and maintenance
        /// <summary>
        /// 受光量波形とそのエッジを読み込みます。
        /// </summary>
        public bool ReadRecievedWave()
        {
            // The wave is read first, and the edges only when it succeeded. Both reads must
            // succeed before any collection is replaced, so a failure leaves the previous wave on
            // screen.
            var wave = ReadWave(WaveTypes.NormalWave);
            var edgeTask = new ComReceivedWaveEdge();
            if (wave == null || SendCommand(edgeTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "受光量波形の取得に失敗しました");
                return false;
            }

            RecievedWave = new ObservableCollection<DataPoint>(wave);
            // Each edge point number indexes the 256-point wave directly, which gives the wave
            // value at that edge.
            RecievedWaveEdges = new ObservableCollection<DataPoint>(edgeTask.Edges.Select(edge => wave[edge]));
            // 矢印（グラフが使い始めてから）はエッジ番号を付けてグラフ上端から各エッジを指す
            for (var i = 0; recievedWaveArrows != null && i < recievedWaveArrows.Count; i++)
            {
                // With two edges, arrows 0 and 1 are placed with the labels "1" and "2", and every
                // later arrow is cleared.
                if (i < edgeTask.Edges.Length)
                {
                    recievedWaveArrows[i].SetPoint(new DataPoint(edgeTask.Edges[i], byte.MaxValue), wave[edgeTask.Edges[i]], (i + 1).ToString());
                }
                else
                {
                    recievedWaveArrows[i].ClearPoint();
                }
            }

            OnPropertyChanged(() => RecievedWave);
            OnPropertyChanged(() => RecievedWaveEdges);
            return true;
        }

        /// <summary>
        /// ティーチング用の測定値を読み込みます。
        /// </summary>
        public bool ReadNormalValue()
        {
            var normalValueTask = new ComNormalValue();
            if (SendCommand(normalValueTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "ティーチング測定値の取得に失敗しました");
                return false;
            }

            // ToMillimeter turns the raw count into millimetres, so 12345 becomes 1.2345.
            NormalValue = ToMillimeter(normalValueTask.Value);
            return true;
        }

        /// <summary>
        /// ロギング用の測定値を読み込みます。
        /// </summary>
        public bool ReadMeasuredValueForLogging()
        {
            var measuredValueTask = new ComMeasuredValue();
            if (SendCommand(measuredValueTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "測定値の取得に失敗しました");
                return false;
            }

            MeasuredValue = ToMillimeter(measuredValueTask.Value);
            return true;
        }

        /// <summary>
        /// ロギング用のアラーム情報を読み込みます。
        /// </summary>
        public bool ReadAlarmInfoForLogging()
        {
            var alarmInfoTask = new ComAlarmInfo();
            if (SendCommand(alarmInfoTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "アラーム情報の取得に失敗しました");
                return false;
            }

            AlarmInfo = alarmInfoTask.AlarmInfo;
            return true;
        }

        /// <summary>
        /// ワーク挿入方向を読み込みます。
        /// </summary>
        public bool ReadWorkInsertDirection()
        {
            var directionTask = new ComWorkInsertDirection();
            if (SendCommand(directionTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "ワーク挿入方向の取得に失敗しました");
                return false;
            }

            // The device-side copy is set before the displayed value, so IsModified sees the two
            // as equal afterwards.
            deviceWorkInsertDirection = directionTask.WorkInsertDirection;
            SetWorkInsertDirection(directionTask.WorkInsertDirection);
            return true;
        }

        /// <summary>
        /// 速度エッジ設定を書き込みます。
        /// </summary>
        public bool WriteSpeedEdgeConfig(bool isEnabled)
        {
            return WriteCommand(new ComSpeedEdgeConfig(isEnabled), "速度エッジ設定");
        }

        /// <summary>
        /// コントローラとヘッドの累計稼働時間を読み込みます。
        /// </summary>
        public bool UpdateMaintenanceInfo()
        {
            var controllerTimeTask = new ComCumulativeOperatingTime(false);
            var headTimeTask = new ComCumulativeOperatingTime(true);
            // The head time is not read if the controller time fails. Neither property changes
            // unless both reads succeed.
            if (!SendCommand(controllerTimeTask) || !SendCommand(headTimeTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "累計稼働時間の取得に失敗しました");
                return false;
            }

            ControllerOperatingTime = controllerTimeTask.OperatingTime;
            HeadOperatingTime = headTimeTask.OperatingTime;
            return true;
        }
        #endregion

        #region IMonitor
        /// <summary>
        /// ツリー表示用の値を読み込む
        /// </summary>
        public bool ReadTreeValue()
        {
            if (!ReadMeasuredValueForLogging())
            {
                return false;
            }

            // Only the text property is notified, because the text is what the tree shows.
            // MeasuredValue itself raises no change.
            OnPropertyChanged(() => MeasuredValueText);
            return true;
        }

        /// <summary>
        /// IO表示用の状態を読み込む
        /// </summary>
        public bool ReadIoIndicator()
        {
            return ReadErrorAndAlarm();
        }

        /// <summary>
        /// ロギング用の値を1点読み込む
        /// </summary>
        public LoggingStatus ReadLoggingValue()
        {
            // Alarm info is read before the value. If either read fails, the slot gets NaN, alarm
            // 0 and not-acquired, so the sample count and the time axis still advance.
            if (ReadAlarmInfoForLogging() && ReadMeasuredValueForLogging())
            {
                UpdateLoggingData(loggingIndex, MeasuredValue, AlarmInfo, true);
            }
            else
            {
                UpdateLoggingData(loggingIndex, double.NaN, 0, false);
            }

            // Each slot is time-stamped even when the read failed.
            LoggingDataList[loggingIndex].AcquiredTime = DateTime.Now;
            ++loggingIndex;

            // Dispatcher.Invoke blocks until UpdateMeasuredGraph has run on the UI thread. This
            // call needs Application.Current, unlike OnUiThread.
            Application.Current.Dispatcher.Invoke(UpdateMeasuredGraph);

            // ClearLoggingDataList must have filled the buffer first. With LoggingDataMax at
            // 10000, the sample written to the last slot returns BufferFull, and a further call
            // would index past the end of the list.
            return loggingIndex >= LoggingDataList.Count ? LoggingStatus.BufferFull : LoggingStatus.GetComplete;
        }

        /// <summary>
        /// ロギングを初期化する
        /// </summary>
        public void ClearLoggingValue()
        {
            ClearLoggingDataList();
            ClearMeasuredValueGraph();
        }

        /// <summary>
        /// ロギングデータを確保し直す
        /// </summary>
        public void ClearLoggingDataList()
        {
            // The buffer is pre-filled with LoggingDataMax empty entries so ReadLoggingValue can
            // write by index. Resetting loggingIndex starts the next run at slot 0.
            loggingIndex = 0;
            LoggingDataList.Clear();
            for (var i = 0; i < LoggingDataMax; i++)
            {
                LoggingDataList.Add(new MeasuredValueLoggingData());
            }
        }

        /// <summary>
        /// ロギングデータを更新する
        /// </summary>
        public void UpdateLoggingData(int targetIndex, double measuredValue, byte alarmInfo, bool isAcquired)
        {
            var data = LoggingDataList[targetIndex];
            data.MeasuredValue = measuredValue;
            data.AlarmInfo = alarmInfo;
            data.IsAcquired = isAcquired;
            // Any non-zero alarm marks the value Alarm1_With_Value. A failed read passes 0 and is
            // therefore marked Valid, and IsAcquired false tells it apart.
            data.MeasuredValueProperty = alarmInfo == 0 ? MeasuredValuePropertyType.Valid : MeasuredValuePropertyType.Alarm1_With_Value;
            // IsUpdated marks the slot as written. The graph uses it to find the last written
            // slot, and the CSV export uses it to choose its rows.
            data.IsUpdated = true;
        }

        /// <summary>
        /// 未描画のロギングデータをグラフに追加する
        /// </summary>
        public void UpdateMeasuredGraph()
        {
            // While the slider is dragged nothing is plotted. Samples keep arriving in the buffer
            // and are drawn together once the drag ends.
            if (isSliderDrag)
            {
                return;
            }

            // SamplingCycle divided by 1000 is the X step per sample. A cycle of 100 gives 0.1, so
            // sample 25 is plotted at X 2.5.
            var plotInterval = AppManager.Instance.SamplingCycle / 1000.0;
            // Plotting runs from plottedCount up to the last written slot, so each sample is drawn
            // exactly once across calls.
            var lastIndex = LoggingDataList.FindLastIndex(data => data.IsUpdated);
            for (; plottedCount <= lastIndex; plottedCount++)
            {
                // If the very first sample failed, MeasuredValues is still empty and LastOrDefault
                // gives a default DataPoint, so that point is drawn at Y 0.
                var data = LoggingDataList[plottedCount];
                // A failed read takes priority over an alarm, and an alarm over normal.
                var color = !data.IsAcquired ? AnnotationEventArgs.ColorType.NotAcquired
                    : data.AlarmInfo != 0 ? AnnotationEventArgs.ColorType.ErrorOrAlarm
                    : AnnotationEventArgs.ColorType.Normal;
                // 取得できなかった点は前回値で線をつなぐ
                var point = new DataPoint(plottedCount * plotInterval, data.IsAcquired ? data.MeasuredValue : MeasuredValues.LastOrDefault().Y);

                // Each point gets a background band one plot interval wide. The event carries the
                // previous point's colour along with the new one, and it is raised before the
                // point itself is added.
                EventMeasuredValueGraphBackgroundUpdated?.Invoke(this, new AnnotationEventArgs
                {
                    XPoint = point.X,
                    Width = plotInterval,
                    BackgroundColorType = color,
                    LastBackgroundColorType = lastBackgroundColorType
                });
                lastBackgroundColorType = color;
                MeasuredValues.Add(point);
            }
        }

        /// <summary>
        /// 測定値グラフをクリアする
        /// </summary>
        public void ClearMeasuredValueGraph()
        {
            // Resetting plottedCount makes the next update replot from slot 0. The logging buffer
            // itself is cleared separately, by ClearLoggingDataList.
            MeasuredValues.Clear();
            plottedCount = 0;
            isSliderDrag = false;
            lastBackgroundColorType = AnnotationEventArgs.ColorType.Normal;
        }

        /// <summary>
        /// 測定値グラフのスライダードラッグ開始、描画を止める
        /// </summary>
        public void MeasuredValueGraphStartSliderDrag()
        {
            isSliderDrag = true;
        }

        /// <summary>
        /// 測定値グラフのスライダードラッグ完了、止めていた分を描画する
        /// </summary>
        public void MeasuredValueGraphCompletedSliderDrag()
        {
            isSliderDrag = false;
            // Every sample logged during the drag is drawn now, in one pass.
            UpdateMeasuredGraph();
        }

        /// <summary>
        /// ロギングデータをCSVに出力する
        /// </summary>
        /// <param name="filePath">出力先</param>
        /// <returns>成功なら<c>true</c></returns>
        public bool OutputLoggingCsvData(string filePath)
        {
            // The current culture's list separator is used, for example ';' where ',' is the
            // decimal mark. Values still use '.' because MeasuredValueToString formats them with
            // the invariant culture.
            var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            var lines = new List<string>
            {
                string.Format(Resources.OtherCSVOutputTitleMeasure, LoggingDataList.FirstOrDefault()?.AcquiredTime.ToShortDateString()),
                string.Join(separator, Resources.OtherCSVOutputHeaderMeasure1, Resources.OtherCSVOutputHeaderMeasure2)
            };
            // Only written slots are exported. A failed sample is exported with its timestamp and
            // "-" as its value.
            lines.AddRange(LoggingDataList.Where(data => data.IsUpdated)
                .Select(data => string.Join(separator, data.AcquiredTime.ToString("yyyy/MM/dd HH:mm:ss.fff"), MeasuredValueToString(data.MeasuredValue))));

            try
            {
                // Encoding.UTF8 writes a byte order mark at the start of the file. Any write error
                // is logged and turned into false.
                File.WriteAllLines(filePath, lines, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "測定値CSVの出力に失敗しました " + ex.Message);
                return false;
            }

            return true;
        }
        #endregion

        #region IMaintenance
        /// <summary>
        /// ラベルを設定します。HG-Tのラベルはプロジェクトに保持されます。
        /// </summary>
        public bool WriteLabel(string label)
        {
            // No command is sent, so this always succeeds, and the label is saved only with the
            // project.
            Label = label;
            OnPropertyChanged(() => Label);
            return true;
        }

        /// <summary>
        /// エラー情報を読み込みます。
        /// 立っているエラービットごとにデータベースの通知情報（無ければ既定のエラー）をエラー項目にします。
        /// </summary>
        public bool ReadErrorAndAlarm()
        {
            var errorTask = new ComErrorState();
            if (SendCommand(errorTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "エラー情報の取得に失敗しました");
                return false;
            }

            // A controller without product information looks up product ID 0.
            var productId = ProductInfo?.Key ?? 0;
            Dictionary<int, Notification> notifications;
            // notifications stays null when the database has no entry for the product, and every
            // set bit then falls to the generic item.
            Solriro.ConetManager.Instance.NotificationInfo.TryGetValue(productId, out notifications);
            var items = new List<DeviceErrorItem>();
            // The 16 bits are tested in turn: 1, 2, 4 and so on up to 0x8000. For example,
            // ErrorCode 0x0005 yields items for bits 1 and 4.
            for (int bit = 1; bit <= 0x8000; bit <<= 1)
            {
                Notification info;
                if ((errorTask.ErrorCode & bit) == 0)
                {
                    continue;
                }
                if (notifications != null && notifications.TryGetValue(bit, out info))
                {
                    // The content is split into lines on '\n'. Empty or null content gives null
                    // instead of a list.
                    var contents = string.IsNullOrEmpty(info.Content) ? null : new List<string>(info.Content.Split('\n'));
                    items.Add(new DeviceErrorItem(new DeviceError(productId, bit, int.MaxValue, null, info.Type), info.DisplayCode, info.Title, contents));
                }
                else
                {
                    // A bit missing from the database still appears, as an Error with a generic
                    // code and title.
                    items.Add(new DeviceErrorItem(new DeviceError(productId, bit, int.MaxValue, null, DeviceNotifyTypes.Error), "ERROR", "Undefined Error", null));
                }
            }

            // The items are gathered first, and ErrorItems changes only inside OnUiThread,
            // together with the count and state notifications that depend on it.
            OnUiThread(() =>
            {
                ErrorItems.Clear();
                items.ForEach(ErrorItems.Add);
                OnPropertyChanged(() => ErrorCount);
                OnPropertyChanged(() => WarningCount);
                OnPropertyChanged(() => DisplayState);
                OnPropertyChanged(() => DisplayStateText);
                OnPropertyChanged(() => IoTFlagType);
            });
            return true;
        }

        /// <summary>
        /// 情報を読み込みます。
        /// 報告された製品IDの製品（コントローラの製品のみ）、コントローラとヘッドの版数を読み込みます。
        /// </summary>
        public bool ReadInfo()
        {
            var productIdTask = new ComProductId();
            var versionTask = new ComVersion(false);
            var headVersionTask = new ComVersion(true);
            // The three reads run in order and stop at the first failure. Nothing is updated
            // unless all three succeed.
            if (!SendCommand(productIdTask) || !SendCommand(versionTask) || !SendCommand(headVersionTask))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, "版数・製品IDの取得に失敗しました");
                return false;
            }

            Product product;
            // The product is replaced only when the reported ID differs from the current one, is a
            // known HG-T controller, and exists in the loaded product table. Otherwise ProductInfo
            // stays as it was.
            if (ProductInfo?.Key != productIdTask.ProductId && ControllerTypeMapping.ContainsKey(productIdTask.ProductId)
                && Solriro.ConetManager.Instance.ProductInfo.TryGetValue(productIdTask.ProductId, out product))
            {
                ProductInfo = product;
                LoadDeviceImage();
                OnPropertyChanged(() => ModelName);
            }

            Version = versionTask.Version;
            // The raw head version drives VersionMode and IsHeadOnline. A value of 0 means no
            // head, so HeadVersion shows "-".
            headFirmwareVersion = headVersionTask.Value;
            HeadVersion = IsHeadOnline ? headVersionTask.Version : "-";
            OnPropertyChanged(() => Version);
            OnPropertyChanged(() => HeadTypeText);
            return true;
        }

        /// <summary>
        /// IoTフラグを読み込みます。（未実装）
        /// </summary>
        public bool ReadIoTFlg()
        {
            return false;
        }

        /// <summary>
        /// メンテナンス情報を読み込みます。
        /// </summary>
        public bool ReadMaintenanceInfo()
        {
            return UpdateMaintenanceInfo();
        }

        /// <summary>
        /// 初期化を行います。コントローラの設定を工場出荷時に戻します。
        /// </summary>
        public bool Initialize()
        {
            return WriteCommand(new ComInitialize(), "初期化");
        }

        /// <summary>
        /// 再起動を行います。（未実装）
        /// </summary>
        public bool Restart()
        {
            return NotImplemented("再起動");
        }
        #endregion

        #region Private
        /// <summary>
        /// コマンドを通信インスタンスに送る
        /// 模擬ユニット（Mock）ではコマンドのダミーレスポンスを使う
        /// </summary>
        /// <param name="command">送るコマンド</param>
        /// <returns>送信成功ならTrue</returns>
        private bool SendCommand(CommandBase command)
        {
            // An offline controller sends nothing and leaves ConnectionState unchanged.
            if (!IsOnline)
            {
                return false;
            }

            bool result;
            if (DeviceInfo.ConnectionInfo.Type.HasFlag(ConnectionTypes.Mock))
            {
                // 模擬動作（模擬の値はユニットとコントローラごと）
                command.DummyResponse(DeviceInfo.DeviceId.DeviceCodeString + "/" + ControllerNo);
                // In mock mode every command counts as OK, so the connection state below becomes
                // UsbConvertor.
                command.Result = CommandBase.CommandResultTypes.OkResponse;
                result = true;
            }
            else
            {
                var comm = Unit.Comm;
                // Locking the unit's Comm keeps the TargetControllerId assignment and the send
                // together. Two controllers of the same unit therefore cannot interleave and
                // address the wrong controller.
                lock (comm)
                {
                    comm.TargetControllerId = ControllerNo;
                    result = comm.SendCommand(command);
                }
            }

            // タイムアウト、例外の場合はステートをエラーにする
            var connectionState = command.Result == CommandBase.CommandResultTypes.Timeout || command.Result == CommandBase.CommandResultTypes.Exception
                ? ConnectionStatus.Error : ConnectionStatus.UsbConvertor;
            // ConnectionState is assigned only when it changes, so a notification is not raised
            // for every command. Any result other than a timeout or an exception, including an
            // error response, sets UsbConvertor.
            if (ConnectionState != connectionState)
            {
                ConnectionState = connectionState;
            }

            return result;
        }

        /// <summary>
        /// 書き込みコマンドを送る
        /// </summary>
        private bool WriteCommand(CommandBase command, string name)
        {
            // The command's code is overwritten with WD, so a read code set by the command's
            // constructor is replaced, and the same command class can be used to read and to
            // write.
            command.Code = CommandBase.CommandCodeTypes.WD;
            if (SendCommand(command) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.HGT, $"{name}の書き込みに失敗しました");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 動作モードがこの版数で使えなければtrue
        /// </summary>
        private bool IsIncorrect(MeasureModes mode)
        {
            switch (mode)
            {
                case MeasureModes.OpeAT:
                case MeasureModes.OpeOUT:
                case MeasureModes.OpeIN:
                case MeasureModes.OpeCEN:
                    // No version mode ranks below CEN, so these four modes are accepted in every
                    // version mode.
                    return VersionMode < VersionModes.CEN;
                case MeasureModes.OpeUSR:
                    // Only CEN ranks below PRO, so OpeUSR is rejected only for a CEN controller.
                    // PRO and Offline both accept it.
                    return VersionMode < VersionModes.PRO;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 画面に結び付いた表示をUIスレッドで更新する（WPFのアプリケーションが無いときはその場で）
        /// </summary>
        private void OnUiThread(Action action)
        {
            if (Application.Current != null)
            {
                InvokeOnUiThread(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// HG-Tにコマンドの無い操作を記録して失敗を返す
        /// </summary>
        private static bool NotImplemented(string name)
        {
            ConetLog.Print(LogLevels.Warning, LogTypes.HGT, $"HG-Tの{name}を扱うコマンドがありません（未実装）");
            return false;
        }

        /// <summary>
        /// 波形256点をブロックごとに読み込む
        /// </summary>
        /// <returns>失敗ならnull</returns>
        private List<DataPoint> ReadWave(WaveTypes targetWave)
        {
            var wave = new List<DataPoint>();
            // PointCount / BlockPointCount blocks are read in order. Any failed block discards the
            // partial wave and returns null.
            for (var block = 0; block < ComReceivedWave.PointCount / ComReceivedWave.BlockPointCount; block++)
            {
                var waveTask = new ComReceivedWave(targetWave, block);
                if (SendCommand(waveTask) == false)
                {
                    return null;
                }

                // X is the absolute point number, block × BlockPointCount + index, so the blocks
                // join into one axis starting at 0. AddRange enumerates at once, so the lambda
                // sees the current value of block.
                wave.AddRange(waveTask.Wave.Select((value, index) => new DataPoint(block * ComReceivedWave.BlockPointCount + index, value)));
            }

            return wave;
        }

        /// <summary>
        /// コマンドの整数値をmmにする
        /// </summary>
        private static double ToMillimeter(int value)
        {
            // Decimal arithmetic keeps the step exact: 12345 × 0.0001 is exactly 1.2345 before the
            // conversion to double.
            return Convert.ToDouble(Convert.ToDecimal(value) * Resolution);
        }

        /// <summary>
        /// mmをコマンドの整数値にする
        /// </summary>
        private static int ToRaw(double value)
        {
            // Convert.ToInt32 rounds to the nearest integer, with ties to even. For example,
            // 1.23455 mm gives 12345.5 and then 12346, and 0.00005 gives 0. Values beyond about
            // ±214748 mm throw OverflowException.
            return Convert.ToInt32(Convert.ToDecimal(value) / Resolution);
        }

        /// <summary>
        /// 表示用のコレクションを作る（ファイルからの読込ではコンストラクタが動かない）
        /// </summary>
        private void InitCollections()
        {
            ErrorItems = new ObservableCollection<DeviceErrorItem>();
            RecievedWave = new ObservableCollection<DataPoint>();
            RecievedWaveEdges = new ObservableCollection<DataPoint>();
            ReferenceWave = new ObservableCollection<DataPoint>();
            MeasuredValues = new ObservableCollection<DataPoint>();
            LoggingDataList = new List<MeasuredValueLoggingData>();
            MeasuredValue = double.NaN;
            NormalValue = double.NaN;
            WorkInsertDirection = WorkInsertDirections.Non;
            deviceWorkInsertDirection = WorkInsertDirections.Non;
            ControllerOperatingTime = -1;
            HeadOperatingTime = -1;
            HeadVersion = "-";
        }

        /// <summary>
        /// ファイルから読み込む前の初期処理
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // This runs before the members are filled in, so DataMember values such as
            // ControllerNo and Settings overwrite these defaults afterwards.
            InitCollections();
            IsEnabled = true;
        }

        /// <summary>
        /// ファイルから読み込んだときの初期処理
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A new Id is assigned on every load. DisplaySettings is rebuilt from the loaded
            // Settings, so a loaded project starts unmodified. Unit is not serialized, so
            // AttachUnit has to run again before any device command.
            Id = GetUniqueId();
            DisplaySettings = DeepCopyHelper.DeepCopy(Settings);
            LoadDeviceImage();
        }
        #endregion
    }
}
