/*
 * Models one HLG2 controller, both as an item in the device tree and as the data source for its
 * monitor, logging, settings and maintenance screens. Every exchange with the unit builds a
 * command object and passes it to SendCommand. SendCommand either fakes the reply for a Loop
 * connection or sends it over the shared Modbus TCP/RTU channel under a lock, and switches
 * ConnectionState on timeouts and exceptions. Raw integers from the unit are scaled by RangeType
 * and published through PropertyChanged on the dispatcher. Settings holds the values last read
 * from or written to the unit, and DisplaySettings is the copy the user edits; ReadSettings
 * refreshes both, and WriteSettings sends only the fields that differ. Logging fills a
 * preallocated slot list from the unit's 40-sample buffer, and UpdateMeasuredGraph turns newly
 * filled slots into graph points and background-colour events.
 */
using CommonUI.UserControls.DeviceTree;
using Solriro;
using Solriro.Models;
using Solriro.Types;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using DordeLin;
using HGEngineeringTool.Drivers.HLG;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.UserControls.MeasuredValueGraph;
using OxyPlot;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// Marked for data-contract serialization by reference; only the DataMember properties are
    /// written to a project file, and OnDeserialized rebuilds the rest that this class restores on
    /// load.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class HLGController : ConetDevice, IDeviceTreeItem, Solriro.Models.IMonitor, Solriro.Models.IMaintenance, Solriro.Models.ISetting
    {
        /// <summary>
        /// 測定値のグラフの初期X幅(プロット点数)
        /// </summary>
        private const int AxisXBasePlotCount = 120;

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="product"></param>
        /// <param name="productCode"></param>
        public HLGController(Solriro.Models.Product product, HLG2ProductTypes productCode) : base(product)
        {
            // Every controller starts enabled in the device tree; the tree reads IsEnabled
            // directly.
            IsEnabled = true;

            // サムネイル画像 (UIスレッドで読み込む)
            LoadDeviceImage();

            // The product code is stored twice: as the product type, and cast numerically into the
            // range enum that ConvertToRangeDouble and ConvertToRangeInt switch on.
            ProductType = productCode;
            // The cast relies on HLG2RangeTypes sharing numeric values with HLG2ProductTypes;
            // ReadMaintenanceInfo uses the same cast for online units.
            RangeType = (HLG2RangeTypes)productCode;

            // Settings is created for the range first, and the switch below then overwrites its
            // threshold and hysteresis values with the defaults for that range.
            Settings = new HLGControllerSetting(RangeType);
            // Each range gets symmetric high and low thresholds and a hysteresis that grows with
            // the range, for example ±5 with 0.01 for Range30 and ±150 with 0.3 for Range250.
            switch (RangeType)
            {
                case HLG2RangeTypes.Range30:
                    Settings.ThresholdA = initG203ThresholdHigh;
                    Settings.ThresholdB = initG203ThresholdLow;
                    Settings.Hysteresis = initG203Hysteresis;
                    break;
                case HLG2RangeTypes.Range50:
                    Settings.ThresholdA = initG205ThresholdHigh;
                    Settings.ThresholdB = initG205ThresholdLow;
                    Settings.Hysteresis = initG205Hysteresis;
                    break;
                case HLG2RangeTypes.Range80:
                    Settings.ThresholdA = initG208ThresholdHigh;
                    Settings.ThresholdB = initG208ThresholdLow;
                    Settings.Hysteresis = initG208Hysteresis;
                    break;
                case HLG2RangeTypes.Range120:
                    Settings.ThresholdA = initG212ThresholdHigh;
                    Settings.ThresholdB = initG212ThresholdLow;
                    Settings.Hysteresis = initG212Hysteresis;
                    break;
                case HLG2RangeTypes.Range250:
                // Any range value not listed falls back to the Range250 defaults, matching the
                // default branch of the scaling methods.
                default:
                    Settings.ThresholdA = initG225ThresholdHigh;
                    Settings.ThresholdB = initG225ThresholdLow;
                    Settings.Hysteresis = initG225Hysteresis;
                    break;
            }
            // DisplaySettings starts as an exact copy, so IsModified reports false until the user
            // edits something.
            DisplaySettings = DeepCopyHelper.DeepCopy(Settings);
        }

        /// <summary>
        /// コンストラクタ
        /// deviceがオンラインの場合はデバイス情報から機種やコントローラの状態を読み込む
        /// </summary>
        /// <param name="device"></param>
        public HLGController(Solriro.Models.Device device) : base(device)
        {
            // Builds a controller from a discovered device; the model and range come from the unit
            // later through ReadMaintenanceInfo.
            IsEnabled = true;
            // The device code string doubles as this item's Id, whereas OnDeserialized creates a
            // unique Id instead.
            Id = device.DeviceId.DeviceCodeString;

            // サムネイル画像 (UIスレッドで読み込む)
            LoadDeviceImage();

            // Both types stay at their enum defaults until ReadMaintenanceInfo reads the product
            // number, so values scaled before that call use whichever conversion branch the
            // default value selects.
            ProductType = default(HLG2ProductTypes);
            RangeType = default(HLG2RangeTypes);

            // Settings is built for the placeholder range; ReadSettings fills it with real values
            // once the unit has been read.
            Settings = new HLGControllerSetting(RangeType);

            //通信モード
            switch (DeviceInfo.ConnectionInfo.Type)
            {
                // TCP connections talk Modbus TCP to the device's first IPv4 entry.
                case Solriro.Types.ConetEnums.ConnectionTypes.Tcp:
                    comm = new Drivers.HLG.HLGModbusTcpComm(device.ConnectionInfo.IPv4[0]);
                    break;
                // Serial, USB and RS-485 connections all share the Modbus RTU driver with the
                // device's serial options; other connection types, such as Loop, leave comm
                // unassigned, which SendCommand handles by faking replies without touching comm.
                case Solriro.Types.ConetEnums.ConnectionTypes.Serial:
                case Solriro.Types.ConetEnums.ConnectionTypes.UsbHLG2:
                case Solriro.Types.ConetEnums.ConnectionTypes.SC_HG1_485:
                    comm = new Drivers.HLG.HLGModbusRtuComm(DeviceInfo.ConnectionInfo.SerialOptions);
                    break;
            }

            // The copy is taken after Settings exists so IsModified starts false for the new
            // controller.
            DisplaySettings = DeepCopyHelper.DeepCopy(Settings);

            // For an online unit, the ASCII text of eight bytes starting at offset 4 of the device
            // code becomes SerialNo, which SendCommand also passes to the dummy commands on a Loop
            // connection.
            if (IsOnline)
            {
                //シリアル番号の取得
                SerialNo = Encoding.ASCII.GetString(DeviceInfo.DeviceId.DeviceCode, 4, 8);
            }

            // The connection is marked Ok at creation; SendCommand later switches it to Error on
            // the first timeout or exception and back to Ok on the next reply.
            DeviceInfo.ConnectionInfo.ConnectionState = Solriro.Types.ConetEnums.ConnectionStatus.Ok;
        }

        public HLGController(Solriro.Models.Device device, HLGModbusRtuComm serialComm) : base(device)
        {
            // Only the supplied RTU channel is stored; this constructor sets no enabled flag,
            // range, settings or image.
            comm = serialComm;
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// マーカー背景の更新
        /// </summary>
        public event EventHandler<AnnotationEventArgs> EventMeasuredValueGraphBackgroundUpdated;
        #endregion

        #region Field
        /// <summary>
        /// コマンドのリトライ定数
        /// </summary>
        private readonly int restartCommandRetrySpan = 100;
        /// <summary>
        /// Restart polls the unit's status up to 3 times, waiting 100 ms before each poll.
        /// </summary>
        private readonly int restartCommandRetryCount = 3;
        /// <summary>
        /// Initialize waits 400 ms before each of up to 5 status polls while the unit reports that
        /// it is resetting.
        /// </summary>
        private readonly int initializeCommandRetrySpan = 400;
        /// <summary>
        /// With these values Initialize waits at most about 2 s for the reset flag to clear.
        /// </summary>
        private readonly int initializeCommandRetryCount = 5;
        /// <summary>
        /// 表示レンジを超えた時の測定値
        /// </summary>
        private readonly int plusOverMeasuredValue = 9600000;
        /// <summary>
        /// A raw measured value above 9600000 or below -9600000 is shown as +OVER or -OVER in
        /// DisplayState and DisplayStateText, ahead of any Go, High or Low judgement.
        /// </summary>
        private readonly int minusOverMeasuredValue = -9600000;

        /// <summary>
        /// 通信インスタンス
        /// </summary>
        private readonly IHLGComm comm;

        /// <summary>
        /// 初期化で使用するしきい値定数G203
        /// </summary>
        private readonly double initG203ThresholdHigh = 5;
        private readonly double initG203ThresholdLow = -5;
        /// <summary>
        /// The default thresholds are in the same scaled units as MeasuredValue; WriteSettings
        /// converts them back to raw integers with ConvertToRangeInt.
        /// </summary>
        private readonly double initG203Hysteresis = 0.01;

        /// <summary>
        /// 初期化で使用するしきい値定数G205
        /// </summary>
        private readonly double initG205ThresholdHigh = 10;
        private readonly double initG205ThresholdLow = -10;
        private readonly double initG205Hysteresis = 0.02;

        /// <summary>
        /// 初期化で使用するしきい値定数G208
        /// </summary>
        private readonly double initG208ThresholdHigh = 20;
        private readonly double initG208ThresholdLow = -20;
        private readonly double initG208Hysteresis = 0.04;

        /// <summary>
        /// 初期化で使用する定数G212
        /// </summary>
        private readonly double initG212ThresholdHigh = 30;
        private readonly double initG212ThresholdLow = -30;
        private readonly double initG212Hysteresis = 0.06;

        /// <summary>
        /// 初期化で使用する定数G225
        /// </summary>
        private readonly double initG225ThresholdHigh = 150;
        private readonly double initG225ThresholdLow = -150;
        private readonly double initG225Hysteresis = 0.3;

        /// <summary>
        /// ロギングデータの格納上限
        /// </summary>
        private readonly int logginDataMax = 10000;

        /// <summary>
        /// ロギングリストのロックオブジェクト
        /// </summary>
        private readonly object loggingDataListLock = new object();

        // 未使用ロギング番号
        private ushort nowLoggingNo = 65535;
        /// <summary>
        /// Sample numbers in the unit's logging buffer wrap at this value; ReadLoggingValue
        /// subtracts it when stepping past it, and ReadLoggingData uses it to detect a buffer that
        /// spans the wrap.
        /// </summary>
        private readonly ushort loggingDataNoMax = 255;

        /// <summary>
        /// LoggingDataListのバッキングフィールド
        /// </summary>
        private List<MeasuredValueLoggingData> loggingDataList = new List<MeasuredValueLoggingData>();
        #endregion

        #region Property
        /// <summary>
        /// 格納する測定値のリスト
        /// </summary>
        public ObservableCollection<DataPoint> MeasuredValues { get; private set; } = new ObservableCollection<DataPoint>();

        /// <summary>
        /// Fixed position for the arrow caption on the wave graph, while the arrow itself moves
        /// with the dummy wave pattern.
        /// </summary>
        public DataPoint ArrowTextPoint { get; private set; } = new DataPoint(10, 950);

        /// <summary>
        /// ファームウェアバージョン
        /// </summary>
        [DataMember]
        public string Version { get; private set; } = "-";

        /// <summary>
        /// エラー項目
        /// </summary>
        public ObservableCollection<DeviceErrorItem> ErrorItems { get; } = new ObservableCollection<DeviceErrorItem>();

        /// <summary>
        /// IPv4情報
        /// </summary>
        [DataMember]
        public EthernetOptions Ipv4Info { get; private set; } = new EthernetOptions();

        /// <summary>
        /// 本体ジャスト判定
        /// </summary>
        private bool isClipping;
        private bool isSelected;
        private Visibility visibility;

        /// <summary>
        /// 測定値
        /// </summary>
        private int realMeasuredValue;
        /// <summary>
        /// 最後に書いたマーカー背景の色
        /// </summary>
        private AnnotationEventArgs.ColorType lastBackgroundColorType;

        /// <summary>
        /// ロギングのデータ格納インデックス
        /// </summary>
        private int loggingIndex;

        /// <summary>
        /// データのアップデート済みの数
        /// </summary>
        private int plottedCount;

        /// <summary>
        /// スライダがドラッグ中にtrue
        /// </summary>
        private bool isSliderDrag;

        /// <summary>
        /// 測定値グラフの更新をロックするフラグ
        /// </summary>
        private bool measureGraphUpdatingFlg = true;

        /// <summary>
        /// データのプロット間隔 [sec]
        /// </summary>
        private double plotInterval;

        /// <summary>
        /// 測定値グラフの下限軸値 [sec]
        /// </summary>
        private double axisXMin;

        /// <summary>
        /// データの最終値
        /// </summary>
        private double axisXLastValue;

        /// <summary>
        /// 現在表示している波形の値
        /// </summary>
        public List<DataPoint> ReceivedWave { get; private set; }
        /// <summary>
        /// 現在表示しているピークの値
        /// </summary>
        public DataPoint PeekPoint { get; private set; }
        /// <summary>
        /// 現在表示しているセルの値
        /// </summary>
        public DataPoint PeekCellPoint { get; private set; }
        /// <summary>
        /// ダミー波形時の矢印開始地点の値
        /// </summary>
        public DataPoint ArrowStartPoint { get; private set; }
        /// <summary>
        /// ダミー波形時の矢印終了地点の値
        /// </summary>
        public DataPoint ArrowEndPoint { get; private set; }
        /// <summary>
        /// ダミー波形時の矢印文字列
        /// </summary>
        public string ArrowTextContent { get; private set; }

        /// <summary>
        /// 機種
        /// </summary>
        [DataMember]
        public HLG2ProductTypes ModelType { get; private set; }

        /// <summary>
        /// コントローラのステータス
        /// </summary>
        public HLGStatus HLGStatus { get; private set; }

        /// <summary>
        /// 連続オートゼロの出力状態
        /// </summary>
        public bool Output
        {
            // The output indicator is lit whenever at least one Error-type item is in ErrorItems;
            // warnings alone do not light it.
            get { return ErrorCount > 0; }
        }

        /// <summary>
        /// 連続オートゼロの入力状態
        /// </summary>
        public bool Input
        {
            // The input indicator follows the TimingInput bit of the last status that was read.
            get { return HLGStatus.HasFlag(HLGStatus.TimingInput); }
        }

        /// <summary>
        /// IoTのフラグ
        /// </summary>
        public Solriro.Models.IoTFlagTypes IoTFlagType
        {
            get
            {
                // Checked from most to least severe, so a status carrying both Error and Attention
                // reports Error.
                if (HLGStatus.HasFlag(HLGStatus.Error))
                {
                    return Solriro.Models.IoTFlagTypes.Error;
                }
                if (HLGStatus.HasFlag(HLGStatus.Attention))
                {
                    return Solriro.Models.IoTFlagTypes.Warning;
                }
                if (HLGStatus.HasFlag(HLGStatus.Notification))
                {
                    return Solriro.Models.IoTFlagTypes.Information;
                }
                return Solriro.Models.IoTFlagTypes.None;
            }
        }

        /// <summary>
        /// 累計稼働時間
        /// </summary>
        public int OperatingTime { get; private set; }
        #endregion


        /// <summary>
        /// 通信エラー回数、ポーリング時のみ使用する
        /// </summary>
        public int PollingCommunicationErrorCount { get; set; } = 0;

        /// <summary>
        /// 設定
        /// </summary>
        [DataMember]
        public HLGControllerSetting Settings { get; set; }

        /// <summary>
        /// 表示用の設定
        /// </summary>
        public HLGControllerSetting DisplaySettings { get; private set; }

        /// <summary>
        /// 測定値
        /// </summary>
        public double MeasuredValue
        {
            // The raw integer is scaled by the range; for a raw 12345 the result is 1.2345 for
            // Range30, 12.345 for Range50/80/120 and 123.45 for Range250.
            get { return ConvertToRangeDouble(realMeasuredValue); }
        }

        /// <summary>
        /// 測定値グラフの上限軸値
        /// </summary>
        public double AxisXMax
        {
            // Plain setter with notification; SliderValue and UpdateMeasuredGraph both move this
            // bound to scroll the window.
            get { return axisXMax; }
            set
            {
                axisXMax = value;
                OnPropertyChanged(() => AxisXMax);
            }
        }

        /// <summary>
        /// 測定値グラフの下限軸値
        /// </summary>
        public double AxisXMin
        {
            get { return axisXMin; }
            set
            {
                axisXMin = value;
                OnPropertyChanged(() => AxisXMin);
            }
        }

        /// <summary>
        /// 測定値グラフ目盛線間
        /// </summary>
        public double AxisXMajorStep
        {
            get { return axisXMajorStep; }
            set
            {
                axisXMajorStep = value;
                OnPropertyChanged(() => AxisXMajorStep);
            }
        }

        #region Value
        /// <summary>
        /// The slider starts at 120, the size of the first window, so it sits at its maximum until
        /// the graph begins scrolling.
        /// </summary>
        private double sliderValue = AxisXBasePlotCount;
        /// <summary>
        /// 測定値グラフスライダの値
        /// </summary>
        public double SliderValue
        {
            get { return sliderValue; }
            set
            {
                // The exact-equality check skips notification and axis updates when the same
                // position is set again.
                if (!sliderValue.Equals(value))
                {
                    sliderValue = value;
                    // Only while dragging does the slider drive the axes; otherwise
                    // UpdateMeasuredGraph sets the axes itself and moves the slider to follow.
                    if (isSliderDrag)
                    {
                        // The window always spans 120 sample intervals ending at the slider; for
                        // slider 300 and a 0.1 s interval it shows 18 s to 30 s.
                        AxisXMax = plotInterval * SliderValue;
                        AxisXMin = (SliderValue - AxisXBasePlotCount) * plotInterval;
                    }
                    OnPropertyChanged(() => SliderValue);
                }
            }
        }

        /// <summary>
        /// The maximum grows by the number of new points once the graph scrolls, so the slider
        /// range counts plotted samples.
        /// </summary>
        private double sliderMaximum = AxisXBasePlotCount;
        /// <summary>
        /// 測定値グラフスライダの最大値
        /// </summary>
        public double SliderMaximum
        {
            get { return sliderMaximum; }
            set
            {
                sliderMaximum = value;
                OnPropertyChanged(() => SliderMaximum);
            }
        }

        /// <summary>
        /// Initial upper bound of 120; ClearMeasuredValueGraph replaces it with 120 intervals in
        /// seconds.
        /// </summary>
        private double axisXMax = AxisXBasePlotCount;
        /// <summary>
        /// Initial gridline spacing, replaced by a quarter of the window when the graph is cleared.
        /// </summary>
        private double axisXMajorStep = 30;
        #endregion

        /// <summary>
        /// HLG2製品種別
        /// </summary>
        public HLG2ProductTypes ProductType { get; private set; }

        /// <summary>
        /// HLG2機種
        /// </summary>
        public HLG2RangeTypes RangeType { get; private set; }

        #region IDeviceTreeItem Members
        /// <summary>
        /// A controller is always a leaf of type Controller in the device tree.
        /// </summary>
        public DeviceTreeItemTypes DeviceTreeItemTypes => DeviceTreeItemTypes.Controller;
        /// <summary>
        /// コントローラ並び順(DB用のIDとして使用)
        /// </summary>
        public int SequenceNo
        {
            // Always 0, so every HLG2 controller uses the same sequence number.
            get { return 0; }
        }

        /// <summary>
        /// 機種名
        /// デバイスツリーに表示する
        /// </summary>
        public string ModelName
        {
            // The tree shows the display label of the product type, so it reads the default label
            // until the type is known.
            get { return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(ProductType); }
        }

        /// <summary>
        /// エラー数
        /// デバイスツリーに表示する
        /// </summary>
        public int ErrorCount
        {
            get
            {
                // Counts only items whose type is Error; Warning items are counted by
                // WarningCount, and other types by neither.
                var cnt = 0;
                foreach (var item in ErrorItems)
                {
                    if (item.Type == Solriro.Types.ConetEnums.DeviceNotifyTypes.Error)
                    {
                        ++cnt;
                    }
                }
                return cnt;
            }
        }

        /// <summary>
        /// 注意数
        /// デバイスツリーに表示する
        /// </summary>
        public int WarningCount
        {
            get
            {
                // Counts only Warning-type items; nothing in this class adds warnings except
                // through notification entries whose type is Warning.
                var cnt = 0;
                foreach (var item in ErrorItems)
                {
                    if (item.Type == Solriro.Types.ConetEnums.DeviceNotifyTypes.Warning)
                    {
                        ++cnt;
                    }
                }
                return cnt;
            }
        }

        /// <summary>
        /// 接続媒体の種類、接続ステータスで使用する
        /// </summary>
        public Solriro.Types.ConetEnums.ConnectionTypes ConnectionType
        {
            get
            {
                // Online units report Tcp only when the Tcp flag is present; every other online
                // medium, including USB and RS-485, is reported as Serial.
                if (IsOnline)
                {
                    if (DeviceInfo.ConnectionInfo.Type.HasFlag(Solriro.Types.ConetEnums.ConnectionTypes.Tcp))
                    {
                        return Solriro.Types.ConetEnums.ConnectionTypes.Tcp;
                    }
                    else
                    {
                        return Solriro.Types.ConetEnums.ConnectionTypes.Serial;
                    }
                }
                else
                {
                    // Offline, the product key decides: a key of 25344 is reported as Tcp and all
                    // other keys as Serial.
                    if (ProductInfo.Key == 25344)
                    {
                        return Solriro.Types.ConetEnums.ConnectionTypes.Tcp;
                    }
                    return Solriro.Types.ConetEnums.ConnectionTypes.Serial;
                }
            }
        }

        /// <summary>
        /// 接続ステータス
        /// </summary>
        public Solriro.Types.ConetEnums.ConnectionStatus ConnectionState
        {
            get
            {
                // Offline controllers always report None, and the setter below ignores writes
                // while offline.
                if (IsOnline)
                {
                    return DeviceInfo.ConnectionInfo.ConnectionState;
                }
                else
                {
                    return Solriro.Types.ConetEnums.ConnectionStatus.None;
                }
            }
            set
            {
                // The state lives on the shared device info, so a change made here is visible to
                // every holder of that device object.
                if (IsOnline)
                {
                    DeviceInfo.ConnectionInfo.ConnectionState = value;
                    OnPropertyChanged(() => ConnectionState);
                }
            }
        }

        /// <summary>
        /// 子アイテムを持つかどうか
        /// </summary>
        public bool HasChildrenItem
        {
            get
            {
                // Controllers never have child items, which matches Children returning null.
                return false;
            }
        }

        /// <summary>
        /// 現在の表示状態、描画時にデータから取得した値で表示する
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

        /// <summary>
        /// デバイスツリーアイテムの子アイテム
        /// コントローラに子供はいません
        /// </summary>
        public List<IDeviceTreeItem> Children
        {
            // Callers must check HasChildrenItem first, because this returns null rather than an
            // empty list.
            get { return null; }
        }

        /// <summary>
        /// 現在の表示状態
        /// </summary>
        public DisplayStates DisplayState
        {
            get
            {
                // Precedence is error, alarm, +OVER, -OVER, Go, High, Low; a raw value of 9600001
                // with the Go bit set therefore shows Disable, not Success. DisplayStateText uses
                // the same order, so the two must be changed together.
                if (ErrorCount > 0)
                {
                    return DisplayStates.Disable;
                }
                else if (HLGStatus.HasFlag(HLGStatus.Alarm))
                {
                    return DisplayStates.Warning;
                }
                else if (realMeasuredValue > plusOverMeasuredValue)
                {
                    return DisplayStates.Disable;
                }
                else if (realMeasuredValue < minusOverMeasuredValue)
                {
                    return DisplayStates.Disable;
                }
                else if (HLGStatus.HasFlag(HLGStatus.Go))
                {
                    return DisplayStates.Success;
                }
                else if (HLGStatus.HasFlag(HLGStatus.High))
                {
                    return DisplayStates.Disable;
                }
                else if (HLGStatus.HasFlag(HLGStatus.Low))
                {
                    return DisplayStates.Disable;
                }
                else
                {
                    return DisplayStates.None;
                }
            }
        }

        /// <summary>
        /// 現在の表示状態を文字列で取得する
        /// </summary>
        public string DisplayStateText
        {
            get
            {
                // Mirrors the order of DisplayState branch by branch, so every state there has
                // exactly one text here.
                if (ErrorCount > 0)
                {
                    return Resources.ControllerStatusError;
                }
                else if (HLGStatus.HasFlag(HLGStatus.Alarm))
                {
                    return Resources.ControllerStatusAlarm;
                }
                else if (realMeasuredValue > plusOverMeasuredValue)
                {
                    return Resources.ControllerStatusOverPlus;
                }
                else if (realMeasuredValue < minusOverMeasuredValue)
                {
                    return Resources.ControllerStatusOverMinus;
                }
                else if (HLGStatus.HasFlag(HLGStatus.Go))
                {
                    return Resources.ControllerStatusGo;
                }
                else if (HLGStatus.HasFlag(HLGStatus.High))
                {
                    return Resources.ControllerStatusHigh;
                }
                else if (HLGStatus.HasFlag(HLGStatus.Low))
                {
                    return Resources.ControllerStatusLow;
                }
                else
                {
                    return Resources.ControllerStatusOff;
                }
            }
        }

        /// <summary>
        /// 実行中のアプリ情報
        /// コントローラは管理せず、センサの稼働状態を使う
        /// </summary>
        public string OperationAppText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 測定値を文字列で取得する
        /// デバイスツリーに表示する
        /// </summary>
        public string MeasuredValueText
        {
            get
            {
                if (IsOnline)
                {
                    // Three decimals are shown, so Range30 values, which have four, are rounded in
                    // the tree text.
                    return string.Format("{0:0.000}[mm]", MeasuredValue);
                }
                else
                {
                    // Offline controllers have no live value, so a fixed placeholder is shown.
                    return "-------[mm]";
                }
            }
        }

        /// <summary>
        /// 測定値の詳細を文字列で取得する
        /// デバイスツリーに表示する
        /// </summary>
        public string MeasuredValueDetailText
        {
            get
            {
                // The detail line is the label of the selected bank, refreshed when ReadInfo or
                // ReadBank changes it.
                return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(SelectedBank);
            }
        }

        /// <summary>
        /// 型式を文字列で取得する
        /// デバイスツリーに表示する
        /// </summary>
        public string HeadTypeText
        {
            get
            {
                // The head type shown is the range label, so it stays at the default label until
                // the range is known.
                return ConetCommon.Utilities.Attributes.EnumDisplayNameBaseAttribute.GetLabel(RangeType);
            }
        }

        /// <summary>
        /// デバイスツリーのプラスボタンの有効状態
        /// コントローラがプラスボタンを表示することは無いのでfalse
        /// </summary>
        public bool IsAddDeviceButtonEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// デバイスツリーにおけるアクティブ状態
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// ツリーの展開状態
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return false;
            }

            set { }
        }

        /// <summary>
        /// 選択状態
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// 最終アイテム判定
        /// </summary>
        public bool IsLastItem
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// 親の選択状態
        /// </summary>
        public bool IsParentSelected
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// IDeviceTreeItemに実装したプロパティ
        /// </summary>
        public bool IsMaster
        {
            get { return false; }
        }

        /// <summary>
        /// 設定が変更されているかどうかを返す
        /// </summary>
        public bool IsModified
        {
            get
            {
                // Compares by value, so editing a field and then setting it back to the same value
                // makes the controller unmodified again.
                return EqualsHelper.ValueEquals(DisplaySettings, Settings) == false;
            }
        }

        /// <summary>
        /// 表示状態
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                return visibility;
            }

            set
            {
                visibility = value;
                OnPropertyChanged(() => Visibility);
            }
        }

        /// <summary>
        /// ラベルの表示状態
        /// 渡されてくるデータとラベルが異なるデータであればfalseに変更する
        /// </summary>
        public bool IsLabelError { get; set; }
        #endregion

        /// <summary>
        /// 選択バンクナンバー
        /// </summary>
        [DataMember]
        public BankNumbers SelectedBank { get; private set; }

        /// <summary>
        /// ロギングのデータ
        /// </summary>
        public List<MeasuredValueLoggingData> LoggingDataList
        {
            get
            {
                // The lock is shared with UpdateLoggingData; here it covers only returning the
                // list reference.
                lock (loggingDataListLock)
                {
                    return loggingDataList;
                }
            }
        }

        /// <summary>
        /// 受光量波形を読み込みます。
        /// </summary>
        /// <returns></returns>
        public bool ReadRecievedWave()
        {
            // Reads five blocks of the received-light wave and fills the wave, peak marker and
            // dummy-pattern arrow, notifying the UI on the dispatcher; it returns false only when
            // a block read fails.
            var receivedWaveResults = new List<DataPoint>();

            // With an active error or with the laser off there is no wave to show, so the graph is
            // emptied instead of querying the unit.
            if (ErrorCount > 0 ||
                HLGStatus.HasFlag(HLGStatus.Lazer) == false)
            {
                ReceivedWave = receivedWaveResults;
                // An x of -100 places the peak markers off the plotted cell range, hiding them
                // without removing the series.
                PeekPoint = new DataPoint(-100, 0);
                PeekCellPoint = new DataPoint(-100, 0);
                // Only the wave and peak properties are notified here, so the arrow keeps whatever
                // it last showed.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnPropertyChanged(() => ReceivedWave);
                    OnPropertyChanged(() => PeekPoint);
                    OnPropertyChanged(() => PeekCellPoint);
                });
                return true;
            }

            // The wave is read in 5 blocks. Each block is offset by BlockCellCount cells on the x axis, and
            // the peak and dummy pattern are taken from the last block only.
            for (var i = 0; i < 5; i++)
            {
                // 受光量波形
                var receivedWaveTask = new ComReceivedWave(i);

                // A failed block aborts the whole read before ReceivedWave is assigned, so the
                // previously shown wave stays on screen.
                if (SendCommand(receivedWaveTask) == false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, $"受光量波形（{i}）取得に失敗しました");
                    return false;
                }

                // 各セルの値＋グラフの横位置
                var indexedValues = receivedWaveTask.ReceivedWave.Select((v, index) => new { value = v, index = index });

                foreach (var iv in indexedValues)
                {
                    // Each block's cells are shifted right by the block number times
                    // BlockCellCount, so block 2, cell 7 lands at x = 7 + 2 × BlockCellCount.
                    receivedWaveResults.Add(new DataPoint(iv.index + i * ComReceivedWave.BlockCellCount, iv.value));
                }

                // Only the fifth block's reply supplies the peak and the dummy-wave pattern.
                if (i == 4)
                {
                    // A peak cell outside 0–511 is hidden the same way as in the no-wave case.
                    if (receivedWaveTask.PeekCell < 0 || receivedWaveTask.PeekCell > 511)
                    {
                        PeekPoint = new DataPoint(-100, 0);
                        PeekCellPoint = new DataPoint(-100, 0);
                    }
                    else
                    {
                        PeekPoint = new DataPoint(receivedWaveTask.PeekCell, receivedWaveTask.Peek);
                        PeekCellPoint = new DataPoint(receivedWaveTask.PeekCell, 0);
                    }

                    // ダミー波形対応
                    switch (receivedWaveTask.DummyWavePattern)
                    {
                        // Pattern 0 draws a zero-length arrow at x = 300, so only the caption is
                        // visible.
                        case 0: // 正常
                            ArrowStartPoint = new DataPoint(300, 0);
                            ArrowEndPoint = new DataPoint(300, 0);
                            ArrowTextContent = "正常";
                            break;
                        // Patterns 1 and 2 draw horizontal arrows at height 500 pointing right or
                        // left; patterns 3 and 4 draw vertical arrows at x = 300 pointing down or
                        // up. Any other value leaves the previous arrow unchanged.
                        case 1: // 光軸マイナス
                            ArrowStartPoint = new DataPoint(10, 500);
                            ArrowEndPoint = new DataPoint(210, 500);
                            ArrowTextContent = "-OVER";
                            break;
                        case 2: // 光軸プラス
                            ArrowStartPoint = new DataPoint(500, 500);
                            ArrowEndPoint = new DataPoint(300, 500);
                            ArrowTextContent = "+OVER";
                            break;
                        case 3: // 受光量過多
                            ArrowStartPoint = new DataPoint(300, 1000);
                            ArrowEndPoint = new DataPoint(300, 500);
                            ArrowTextContent = "受光量過多";
                            break;
                        case 4: // 受光量不足
                            ArrowStartPoint = new DataPoint(300, 500);
                            ArrowEndPoint = new DataPoint(300, 1000);
                            ArrowTextContent = "受光量不足";
                            break;
                    }
                }
            }

            // The wave is published only after all five blocks succeed, so the UI never sees a
            // partly filled wave.
            ReceivedWave = receivedWaveResults;

            // Property change notifications are raised on the UI thread because this method runs
            // from polling code.
            Application.Current.Dispatcher.Invoke(() =>
            {
                OnPropertyChanged(() => ReceivedWave);
                OnPropertyChanged(() => PeekPoint);
                OnPropertyChanged(() => PeekCellPoint);
                OnPropertyChanged(() => ArrowStartPoint);
                OnPropertyChanged(() => ArrowEndPoint);
                OnPropertyChanged(() => ArrowTextContent);
            });

            return true;
        }

        /// <summary>
        /// ツリー表示更新用の値を読み込み更新する
        /// デバイスが有効化している場合のみ呼ばれる
        /// </summary>
        /// <returns>成功失敗を返します。</returns>
        public bool ReadTreeValue()
        {
            // Polls the measured value for the tree, raising notifications only when the raw value
            // changes, and reads the wave only for the selected controller when the wave graph is
            // shown.
            var measuredValueTask = new ComMeasuredValue();
            if (SendCommand(measuredValueTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "測定値取得に失敗しました");
                return false;
            }

            // The raw integers are compared, so small changes that round to the same text still
            // refresh the display state.
            if (realMeasuredValue != measuredValueTask.MeasuredValue)
            {
                realMeasuredValue = measuredValueTask.MeasuredValue;

                // DisplayState and DisplayStateText depend on the raw value through the over-range
                // checks, so they are refreshed together with the text.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // 測定値に関連する表示を更新
                    OnPropertyChanged(() => MeasuredValueText);
                    OnPropertyChanged(() => DisplayState);
                    OnPropertyChanged(() => DisplayStateText);
                });
            }

            // 選択状態かつ波形表示の場合のみ読み込みます
            if (IsSelected && AppManager.Instance.ControllerGraphType == ViewModel.Pages.GraphTypes.Wave)
            {
                // The wave result is ignored; a failed wave read does not make the tree poll fail.
                ReadRecievedWave();
            }
            return true;
        }

        /// <summary>
        /// ロギング用の値を読み込む
        /// デバイスが有効化している場合のみ呼ばれる
        /// </summary>
        /// <returns>成功失敗を返します。</returns>

        public LoggingStatus ReadLoggingValue()
        {
            // Reads the unit's buffer once and stores new samples into consecutive slots from
            // loggingIndex. The first call, at index 0, only takes the newest sample as a starting
            // point; later calls take every sample that is a whole number of update spans past the
            // last stored number.
            if (loggingIndex > 0)
            {
                // データのアップデート間隔
                ushort updateSpan = (ushort)(AppManager.Instance.SamplingCycle / 10);

                // データの取得
                var loggingData = ReadLoggingData();

                // A failed read marks the current slot as not acquired but does not advance
                // loggingIndex, and the graph is not refreshed on this call.
                if (loggingData == null)
                {
                    // 通信エラー
                    UpdateLoggingData(loggingIndex, double.NaN, 0, false);

                    return LoggingStatus.GetComplete;
                }

                // Collects samples numbered nowLoggingNo + k × updateSpan, in order, until a
                // number is missing from the 40 samples read; with last number 100, span 10 and a
                // buffer holding 101–140 it takes 110, 120, 130 and 140.
                var niaMaxList = new List<LoggingData>();
                // The walk starts from the last stored sample number, which the index-0 branch
                // below sets on the first successful read.
                var getNo = nowLoggingNo;

                // The loop ends on the first number not present in the buffer, which is how it
                // stops at the newest sample.
                while (true)
                {
                    // With a sampling cycle of 100 the span is 10 sample numbers, so one stored
                    // sample is kept per ten logged by the unit.
                    getNo += updateSpan;

                    // Numbers wrap past 255 by subtracting 255, so 250 + 10 = 260 becomes 5.
                    if (getNo > loggingDataNoMax)
                    {
                        getNo -= loggingDataNoMax;
                    }

                    var getData = loggingData.Where((data) => data.No == getNo);
                    if (getData.Count() == 0)
                    {
                        break;
                    }

                    niaMaxList.Add(getData.First());
                }

                // Only as many samples as slots remain are stored; the rest would run past the
                // buffer, which reports BufferFull below.
                foreach (var data in niaMaxList.Take(logginDataMax - loggingIndex))
                {
                    // The acquisition time is stamped on each slot that the batch reaches, with
                    // the time of this poll rather than of the individual sample.
                    LoggingDataList[loggingIndex].AcquiredTime = DateTime.Now; // ロギング取得開始時刻

                    // A slot already written, for example by an earlier failed read, keeps its
                    // content; the index still moves past it.
                    if (LoggingDataList[loggingIndex].IsUpdated == false)
                    {
                        // データ順は時系列順となっているのでそのまま格納
                        UpdateLoggingData(loggingIndex, data.Value, data.ErrorCode, true);
                    }
                    // loggingIndex and nowLoggingNo advance together, so the next call continues
                    // from the last sample actually stored.
                    ++loggingIndex;
                    nowLoggingNo = data.No;
                }
            }
            else
            {
                // First call after ClearLoggingValue: only one sample is stored, to set the
                // starting number for later calls.
                var loggingData = ReadLoggingData();

                if (loggingData == null)
                {
                    // 通信エラー
                    UpdateLoggingData(loggingIndex, double.NaN, 0, false);

                    return LoggingStatus.GetComplete;
                }

                // Entry 39 is the last element of the ordered array, that is, the sample with the
                // highest order position.
                var niaMaxData = loggingData[39];

                LoggingDataList[loggingIndex].AcquiredTime = DateTime.Now; // ロギング取得開始時刻
                // Alarm information is stored as 0 for this first sample, unlike the later
                // samples, which carry the unit's error code.
                UpdateLoggingData(loggingIndex, niaMaxData.Value, 0, true);

                // Later calls step from this number, so samples older than it are never stored.
                nowLoggingNo = niaMaxData.No;

                ++loggingIndex;
            }

            // 同じスレッド上で実行
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The flag stops a second graph update from starting while one is in progress on
                // the UI thread; the finally block clears the lock even if an update throws, so
                // plotting cannot stay blocked.
                if (measureGraphUpdatingFlg)
                {
                    try
                    {
                        // 更新中にロック
                        measureGraphUpdatingFlg = false;
                        UpdateMeasuredGraph();
                    }
                    catch (Exception addEx)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, addEx.Message);
                    }
                    finally
                    {
                        measureGraphUpdatingFlg = true;
                    }
                }
            });

            // Once all 10000 slots are used the caller gets BufferFull; below that every
            // successful or failed read reports GetComplete.
            return loggingIndex >= logginDataMax ? LoggingStatus.BufferFull : LoggingStatus.GetComplete;
        }

        /// <summary>
        /// ロギングデータからグラフ更新データに変換する
        /// </summary>
        public void UpdateMeasuredGraph()
        {
            // スライダーを触っている間は取得をしない
            if (isSliderDrag is true)
            {
                return;
            }

            // Turns every slot written since the last call into a plotted point and a
            // background-colour event, and scrolls the window once 120 points exist.
            int measureCount = 0;

            // The last written slot marks how far the data goes; with plottedCount 5 and last
            // written index 9, the five slots 5–9 are new.
            int findIndex = LoggingDataList.FindLastIndex(loggingData => loggingData.IsUpdated == true);
            if (findIndex >= 0)
            {
                // The count covers everything between the last plotted point and the last written
                // slot, including slots written by failed reads.
                measureCount = findIndex - plottedCount + 1;
            }
            else
            {
                // データがありません
                return;
            }

            // 未取得データを取得する
            List<MeasuredValueLoggingData> targetData = LoggingDataList.GetRange(plottedCount, measureCount);

            // Points and the index lists are built off-screen first, and all of them are added to
            // the bound collection together in the dispatcher call below.
            var tmpPlotData = new List<DataPoint>();
            var errorIndexList = new List<int>();       // 本体アラームまたはエラーのインデックス
            var notAcquiredIndexList = new List<int>(); // ロギング取得失敗した時のインデックス

            for (int i = 0; i < measureCount; ++i)
            {
                // X is time in seconds: the first point is at 0, and each following point is one
                // plotInterval later.
                double xPoint = axisXLastValue;
                double plotValue = 0;

                // Every stored sample lands in at most one of the two index lists, so exactly one
                // background event is raised per point.
                if (targetData[i].IsAcquired)
                {
                    switch (targetData[i].MeasuredValueProperty)
                    {
                        case MeasuredValuePropertyType.Valid: // 正常
                            plotValue = targetData[i].MeasuredValue;
                            break;
                        case MeasuredValuePropertyType.Alarm1_With_Value: // アラーム1（値あり）
                        case MeasuredValuePropertyType.Alarm2: // アラーム2
                            plotValue = targetData[i].MeasuredValue;
                            errorIndexList.Add(i);
                            break;
                        case MeasuredValuePropertyType.Indefinite: // 不定
                            // The fallback value is the last point already on the graph; points of
                            // this batch are not added yet, so consecutive fallbacks in one batch
                            // all repeat the value plotted before the batch, and an empty graph
                            // gives 0.
                            plotValue = MeasuredValues.LastOrDefault().Y; // 前回値
                            notAcquiredIndexList.Add(i);
                            break;
                        case MeasuredValuePropertyType.Indefinite_With_Alarm1: // 不定（アラーム1あり）
                            plotValue = MeasuredValues.LastOrDefault().Y; // 前回値
                            errorIndexList.Add(i);
                            break;
                        case MeasuredValuePropertyType.Alarm1_Without_Value: // アラーム1（値なし）
                        case MeasuredValuePropertyType.Error: // エラー
                        case MeasuredValuePropertyType.Over_Plus: // +OVER
                        case MeasuredValuePropertyType.Over_Minus: // -OVER
                            // These cases carry no usable value, so the line is held flat and the
                            // point is coloured as error or alarm.
                            plotValue = MeasuredValues.LastOrDefault().Y; // 前回値
                            errorIndexList.Add(i);
                            break;
                    }
                }
                else
                {
                    // ロギング取得失敗
                    plotValue = MeasuredValues.LastOrDefault().Y; // 前回値
                    // Slots written by a failed read have IsAcquired false and are coloured as not
                    // acquired.
                    notAcquiredIndexList.Add(i);
                }

                // A property value not listed in the switch gets no list entry, so it is drawn as
                // a normal point with value 0.
                tmpPlotData.Add(new DataPoint(xPoint, plotValue));
                // Both counters move per point, so axisXLastValue always equals plottedCount ×
                // plotInterval.
                axisXLastValue += plotInterval;
                ++plottedCount;
            }

            // Until 120 points exist the window stays fixed and fills from the left; from then on
            // it scrolls with the data.
            if (plottedCount >= AxisXBasePlotCount)
            {
                // Both bounds move by the new batch, keeping the window width; with a 0.1 s
                // interval and 3 new points, 12.0–24.0 s becomes 12.3–24.3 s.
                AxisXMax += plotInterval * measureCount;
                AxisXMin += plotInterval * measureCount;

                // The slider maximum counts plotted samples, and the slider is pushed to the end
                // so it tracks the live data.
                SliderMaximum += measureCount;
                // isSliderDrag is false here, because the method returned early otherwise, so this
                // assignment moves the slider without recomputing the axes.
                SliderValue = SliderMaximum;
            }

            // Events and collection changes are raised on the UI thread, where the graph control
            // handles them.
            Application.Current.Dispatcher.Invoke(() =>
            {
                for (int i = 0; i < tmpPlotData.Count; ++i)
                {
                    // The event carries both the new colour and the colour of the previous point,
                    // so a handler can extend or start a background band.
                    bool isNormal = true;

                    // 本体アラームまたはエラーである場合
                    if (errorIndexList.Any(index => index == i))
                    {
                        isNormal = false;

                        // The new colour is remembered after each event so the next point's event
                        // reports it as the previous colour.
                        EventMeasuredValueGraphBackgroundUpdated?.Invoke(this, new AnnotationEventArgs
                        {
                            XPoint = tmpPlotData[i].X,
                            Width = plotInterval,
                            BackgroundColorType = AnnotationEventArgs.ColorType.ErrorOrAlarm,
                            LastBackgroundColorType = lastBackgroundColorType
                        });
                        lastBackgroundColorType = AnnotationEventArgs.ColorType.ErrorOrAlarm;
                    }

                    // ロギング取得失敗した場合
                    if (notAcquiredIndexList.Any(index => index == i))
                    {
                        isNormal = false;

                        EventMeasuredValueGraphBackgroundUpdated?.Invoke(this, new AnnotationEventArgs
                        {
                            XPoint = tmpPlotData[i].X,
                            Width = plotInterval,
                            BackgroundColorType = AnnotationEventArgs.ColorType.NotAcquired,
                            LastBackgroundColorType = lastBackgroundColorType
                        });
                        lastBackgroundColorType = AnnotationEventArgs.ColorType.NotAcquired;
                    }

                    // Points in neither list are reported as Normal, so every plotted point gets
                    // exactly one background event.
                    if (isNormal)
                    {
                        EventMeasuredValueGraphBackgroundUpdated?.Invoke(this, new AnnotationEventArgs
                        {
                            XPoint = tmpPlotData[i].X,
                            Width = plotInterval,
                            BackgroundColorType = AnnotationEventArgs.ColorType.Normal,
                            LastBackgroundColorType = lastBackgroundColorType
                        });
                        lastBackgroundColorType = AnnotationEventArgs.ColorType.Normal;
                    }
                    // Each point is added after its background event, keeping the band and the
                    // line in step.
                    MeasuredValues.Add(tmpPlotData[i]);
                }
            });
        }

        /// <summary>
        /// ロギングタスク追加用に、ロギング関連の処理を初期化する
        /// </summary>
        public void ClearLoggingValue()
        {
            // 10000 slots are set up in advance so that LoggingDataList can be indexed directly by
            // loggingIndex. ReadLoggingValue reports BufferFull once they are used up.
            LoggingDataList.Clear();
            // Logging restarts at slot 0, so the next ReadLoggingValue call takes the index-0
            // branch to pick a new starting number.
            loggingIndex = 0;
            measureGraphUpdatingFlg = true;
            // The number is reset to its unused value; it is always replaced by the first
            // successful read before it is used.
            nowLoggingNo = 65535;
            // ロギングで使用する配列を確保
            for (var i = 0; i < logginDataMax; i++)
            {
                // Every slot starts as a fresh object with IsUpdated false, which
                // UpdateMeasuredGraph relies on to find the end of the data.
                LoggingDataList.Add(new MeasuredValueLoggingData());
            }

            // The graph state is reset together with the buffer so plottedCount and the slot
            // indices stay aligned.
            ClearMeasuredValueGraph();
        }

        /// <summary>
        /// 測定値グラフのスライダードラッグ開始
        /// </summary>
        public void MeasuredValueGraphStartSliderDrag()
        {
            // 測定値の点数が多い時にドラッグ可能
            if (plottedCount >= AxisXBasePlotCount)
            {
                // Dragging is only enabled once the graph scrolls; before that the whole data set
                // already fits in the window.
                isSliderDrag = true;
            }
        }

        /// <summary>
        /// 測定値グラフのスライダードラッグ完了
        /// </summary>
        public void MeasuredValueGraphCompletedSliderDrag()
        {
            // A drop without an active drag, for example when fewer than 120 points exist, changes
            // nothing.
            if (isSliderDrag is false)
            {
                return;
            }

            // 最大値付近にドロップしたとき、固定表示にする
            if (SliderValue >= (SliderMaximum * 0.9))
            {
                // Dropping in the top 10% of the slider snaps back to the live window; with 500
                // points and a 0.1 s interval it shows 38.1 s to 50.1 s.
                AxisXMin = (plottedCount - AxisXBasePlotCount + 1) * plotInterval;
                AxisXMax = (plottedCount + 1) * plotInterval;

                // Only a drop near the end ends the drag; elsewhere isSliderDrag stays true, the
                // view stays where it was dropped, and UpdateMeasuredGraph keeps skipping until a
                // later drop reaches the end, when the pending points are plotted in one batch.
                isSliderDrag = false;
            }
        }

        /// <summary>
        /// エラー情報を読み込みます。
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。通信不良の場合は、失敗になります。</returns>
        public bool ReadErrorAndAlarm()
        {
            // センサ状態を取得
            var sensorStatusTask = new ComSensorStatus();
            // Reads the status bits and then the error list; a failure in either read returns
            // false.
            if (SendCommand(sensorStatusTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "センサ状態取得に失敗しました");
                return false;
            }

            // Notifications are raised only when the status bits change, which avoids refreshing
            // the tree on every poll.
            if (HLGStatus != sensorStatusTask.State)
            {
                HLGStatus = sensorStatusTask.State;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnPropertyChanged(() => DisplayState);
                    OnPropertyChanged(() => DisplayStateText);
                    OnPropertyChanged(() => IoTFlagType);
                });
            }

            // Error items are read even when the status has not changed, because ErrorItems is the
            // source for ErrorCount.
            if (ReadErrorItems() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// IO表示用の状態を受信する
        /// </summary>
        public bool ReadIoIndicator()
        {
            // The result of this first call is ignored; the status and error reads are then
            // repeated below, and their results decide the return value.
            ReadErrorAndAlarm();

            // センサ状態を取得
            var sensorStatusTask = new ComSensorStatus();
            // A status change here refreshes only the display state and text, not IoTFlagType.
            if (SendCommand(sensorStatusTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "センサ状態取得に失敗しました");
                return false;
            }

            if (HLGStatus != sensorStatusTask.State)
            {
                HLGStatus = sensorStatusTask.State;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnPropertyChanged(() => DisplayState);
                    OnPropertyChanged(() => DisplayStateText);
                });
            }

            if (ReadErrorItems() == false)
            {
                return false;
            }

            // Output and Input are notified on every successful call, since they depend on both
            // the error list and the status bits.
            Application.Current.Dispatcher.Invoke(() =>
            {
                OnPropertyChanged(() => Output);
                OnPropertyChanged(() => Input);
            });

            return true;
        }

        /// <summary>
        /// 情報を読み込みます。
        /// バージョン、累計稼働時間、バンク情報、ラベルを読み込みます。
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool ReadInfo()
        {
            // バージョン
            var firmwareVersionTask = new ComFirmwareVersion();
            // Reads version, operating time, bank, label and Ethernet settings in that order and
            // stops at the first failure, leaving the values already read in place.
            if (SendCommand(firmwareVersionTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "バージョンの取得に失敗しました");
                return false;
            }
            Version = firmwareVersionTask.Version;

            // 累計稼働時間
            var operationTimeTask = new ComOperatingTime();
            if (SendCommand(operationTimeTask) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "累計稼働時間取得に失敗しました");
                return false;
            }
            OperatingTime = operationTimeTask.OperatingTime;

            // バンク設定
            var bankTask = new ComBankSetting();
            if (SendCommand(bankTask) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "バンク情報取得に失敗しました");
                return false;
            }

            // The bank detail text is refreshed only when the bank differs from the one already
            // shown.
            if (SelectedBank != bankTask.BankNumber)
            {
                SelectedBank = bankTask.BankNumber;

                // Unlike the label update below, this notification is raised on the calling
                // thread, not on the dispatcher.
                OnPropertyChanged(() => MeasuredValueDetailText);
            }

            var labelTask = new ComLabel();
            if (SendCommand(labelTask) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ラベルの読み込みに失敗しました");
                return false;
            }

            // Null characters are removed from the label read back, so padding does not end up in
            // the displayed string.
            if (labelTask.Label.IndexOf('\0') != -1)
            {
                // labelTask.Labelがnull文字だけの場合、null文字以降の文字が消える問題に対応
                labelTask.Label = labelTask.Label.Replace("\0", String.Empty);
                ConetLog.Assert(false, LogTypes.IG, "ラベル読み込み時に\0を検出しました");
            }

            // The label is compared and set on the UI thread, so the change notification is raised
            // there.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Label != labelTask.Label)
                {
                    Label = labelTask.Label;
                    OnPropertyChanged(() => Label);
                }
            });

            // IPv4情報を読み込む
            var ethernetConfigTask = new ComEthernetConfig();

            // Reading the Ethernet settings is part of this method's success, so a unit that fails
            // this read reports the whole info read as failed.
            if (SendCommand(ethernetConfigTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "Ethernet設定の書き込みに失敗しました");
                return false;
            }

            // The IPv4 fields are refreshed from the reply on each successful read.
            Ipv4Info.IpAddress = ethernetConfigTask.IpAddress;
            Ipv4Info.Subnet = ethernetConfigTask.SubnetMask;
            Ipv4Info.Gateway = ethernetConfigTask.DefaultGateway;
            Ipv4Info.Port1.Number = ethernetConfigTask.PortNo;

            return true;
        }

        /// <summary>
        /// TDMのIoTフラグ関連の読み込み
        /// 未実装
        /// </summary>
        /// <returns></returns>
        public bool ReadIoTFlg()
        {
            // Always returns false.
            return false;
        }

        /// <summary>
        /// バンクを読み込みます。
        /// </summary>
        /// <param name="number">選択したバンクナンバー</param>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool ReadBank(BankNumbers number)
        {

            // Selecting the bank that is already selected is treated as success, and nothing is
            // sent.
            if (SelectedBank == number)
            {
                return true;
            }

            // The bank command built with a number selects that bank; ReadInfo builds it without a
            // number to read the current bank.
            var comBank = new ComBankSetting(number);

            if (SendCommand(comBank) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "バンク万能の書き込みに失敗しました");
                return false;
            }

            // The unit is on the new bank now, so selecting the previous bank again before the next
            // info poll is sent as well.
            SelectedBank = number;
            OnPropertyChanged(() => MeasuredValueDetailText);

            // There is a 100 ms pause between switching banks and reading the bank's settings.
            Thread.Sleep(100);

            // 設定を読み込み
            return ReadSettings();
        }

        /// <summary>
        /// レシピを書き込みます
        /// </summary>
        /// <param name="number">選択したバンクナンバー</param>
        /// <returns></returns>
        public bool WriteBank(BankNumbers number)
        {
            // The bank number is not used; the current DisplaySettings are written to whichever
            // bank the unit has selected.
            return WriteSettings();
        }

        /// <summary>
        /// 設定を読み込みます。
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool ReadSettings()
        {
            // しきい値を読み込み
            var threasholdTask = new ComThreshold();

            // Reads every setting from the unit into Settings, converting scaled values by the
            // range. Only after all reads succeed is DisplaySettings recopied, so a failure midway
            // leaves the user's edits in place and IsModified true.
            if (SendCommand(threasholdTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にしきい値取得に失敗しました");
                return false;
            }

            // Thresholds arrive as raw integers and are scaled like measured values, so RangeType
            // must already be correct.
            Settings.ThresholdA = ConvertToRangeDouble(threasholdTask.ThresholdA);
            Settings.ThresholdB = ConvertToRangeDouble(threasholdTask.ThresholdB);

            // ヒステリシスを読み込み
            var hysTask = new ComHysteresis();

            if (SendCommand(hysTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にヒステリシス取得に失敗しました");
                return false;
            }

            Settings.Hysteresis = ConvertToRangeDouble(hysTask.Hysteresis);

            // オフディレイを読み込み
            var offDelayTask = new ComOffDelay();

            if (SendCommand(offDelayTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にオフディレイ取得に失敗しました");
                return false;
            }

            Settings.OffDelay = offDelayTask.OffDelay;

            // アラーム時デジタル出力タイプ取得
            var alarmDigitalOutputTypeTask = new ComAlarmDigitalOutputType();

            if (SendCommand(alarmDigitalOutputTypeTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にアラーム時デジタル出力タイプ取得に失敗しました");
                return false;
            }

            Settings.AlarmDigitalOutputType = alarmDigitalOutputTypeTask.Type;

            // アラーム時遅延回数取得
            var alarmDelayCountTask = new ComAlarmDelayCount();

            if (SendCommand(alarmDelayCountTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にアラーム時遅延回数取得に失敗しました");
                return false;
            }

            // An alarm delay count of 0 means the delay is off; any other count turns it on with
            // that count.
            if (alarmDelayCountTask.Count == 0)
            {
                Settings.IsAlarmDelay = false;
                Settings.AlarmDelayCount = 0;
            }
            else
            {
                Settings.IsAlarmDelay = true;
                Settings.AlarmDelayCount = alarmDelayCountTask.Count;
            }

            // パネル測定値表示取得
            var panelDisplayTask = new ComPanelDisplay();

            if (SendCommand(panelDisplayTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にパネル測定値表示取得に失敗しました");
                return false;
            }

            Settings.PanelDisplay = panelDisplayTask.Type;

            // 有機EL表示時間取得
            var organicElExtinctionTimeTask = new ComOrganicElExtinctionTime();

            if (SendCommand(organicElExtinctionTimeTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時に有機EL表示時間取得に失敗しました");
                return false;
            }

            // A display off-time of 0 means eco mode is off; any other value turns it on with that
            // time.
            if (organicElExtinctionTimeTask.Time == 0)
            {
                Settings.IsEcoMode = false;
                Settings.OrganicElExtinctionTime = 0;
            }
            else
            {
                Settings.IsEcoMode = true;
                Settings.OrganicElExtinctionTime = organicElExtinctionTimeTask.Time;
            }


            // 有機EL輝度取得
            var organicElExtinctionluminanceTask = new ComOrganicElExtinctionluminance();

            if (SendCommand(organicElExtinctionluminanceTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時に有機EL輝度取得に失敗しました");
                return false;
            }

            Settings.OrganicElExtinctionluminance = organicElExtinctionluminanceTask.Mode;

            // 有機EL表示反転取得
            var organicElExtinctionInversionModeTask = new ComOrganicElExtinctionInversionMode();

            if (SendCommand(organicElExtinctionInversionModeTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時に有機EL表示反転取得に失敗しました");
                return false;
            }

            Settings.IsReverse = organicElExtinctionInversionModeTask.IsReverse;

            // 測定周期取得
            var samplingCycleTask = new ComSamplingCycle();

            if (SendCommand(samplingCycleTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時に測定周期取得に失敗しました");
                return false;
            }

            // The sampling cycle is cast numerically into the settings enum.
            Settings.SamplingCycle = (SamplingCycleModes)samplingCycleTask.SamplingCycle;

            // レーザー停止取得 (発光していなければ停止)
            var sensorStatusTask = new ComSensorStatus();

            if (SendCommand(sensorStatusTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にレーザー停止取得に失敗しました");
                return false;
            }

            // Laser stop is not a separate setting: it is read as the absence of the laser-on bit
            // in the status.
            Settings.IsLaserStop = sensorStatusTask.State.HasFlag(HLGStatus.Lazer) == false;

            // 目標値設定のオフセット値取得
            var offSetValueTask = new ComOffSetValue();

            if (SendCommand(offSetValueTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にオフセット値取得に失敗しました");
                return false;
            }

            // The offset is scaled by the range like the thresholds.
            Settings.OffSet = ConvertToRangeDouble(offSetValueTask.OffSetValue);

            // ゼロセット補正値取得
            var zeroSetValueTask = new ComZeroSetValue();

            if (SendCommand(zeroSetValueTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にゼロセット補正値取得に失敗しました");
                return false;
            }

            Settings.ZeroSet = ConvertToRangeDouble(zeroSetValueTask.ZeroSetValue);

            // プリセット設定取得
            var preSetTask = new ComPreSet();

            if (SendCommand(preSetTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定読込み時にプリセット設定取得に失敗しました");
                return false;
            }

            // PreSet must be read before the offset is adjusted below, because the adjustment
            // depends on it.
            Settings.PreSet = preSetTask.IsPreSetOn;

            //プリセットのオン、オフによってコントローラーが返すオフセットの値が異なるためここで対応する
            if (Settings.PreSet == true)
            {
                Settings.OffSet += Settings.ZeroSet;
            }

            // The display copy is taken last, so the editor shows exactly the values just read and
            // IsModified becomes false.
            DisplaySettings = DeepCopyHelper.DeepCopy(Settings);

            return true;
        }

        /// <summary>
        /// 設定を書き込みます。
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool WriteSettings()
        {
            // Sends only the fields where DisplaySettings differs from Settings, in a fixed order,
            // and copies each one into Settings right after it is sent. A failure stops at that
            // field, so earlier fields are already committed and IsModified stays true for the
            // rest.
            var displaySettings = DisplaySettings;

            // Doubles are compared with a tolerance of 0.0001, so differences smaller than that
            // are treated as unchanged and not sent.
            if (Math.Abs(displaySettings.ThresholdA - Settings.ThresholdA) > 0.0001 || Math.Abs(displaySettings.ThresholdB - Settings.ThresholdB) > 0.0001)
            {
                // Both thresholds are sent together whenever either one differs, because one
                // command carries the pair.
                int compA = ConvertToRangeInt(displaySettings.ThresholdA);
                int compB = ConvertToRangeInt(displaySettings.ThresholdB);

                var thresholdSettingTask = new ComThreshold(compA, compB);

                if (SendCommand(thresholdSettingTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時にしきい値設定に失敗しました");
                    return false;
                }

                Settings.ThresholdA = displaySettings.ThresholdA;
                Settings.ThresholdB = displaySettings.ThresholdB;
            }

            // Hysteresis uses the same tolerance and raw conversion as the thresholds.
            if (Math.Abs(displaySettings.Hysteresis - Settings.Hysteresis) > 0.0001)
            {
                var hysteresisSettingTask = new ComHysteresis(ConvertToRangeInt(displaySettings.Hysteresis));

                if (SendCommand(hysteresisSettingTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時にヒステリシス設定に失敗しました");
                    return false;
                }

                Settings.Hysteresis = displaySettings.Hysteresis;
            }

            if (displaySettings.OffDelay != Settings.OffDelay)
            {
                var offDelaySettingTask = new ComOffDelay(displaySettings.OffDelay);

                if (SendCommand(offDelaySettingTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時にオフディレイ設定に失敗しました");
                    return false;
                }

                Settings.OffDelay = displaySettings.OffDelay;
            }

            if (displaySettings.AlarmDigitalOutputType != Settings.AlarmDigitalOutputType)
            {
                var alarmDigitalOutputTypeTask = new ComAlarmDigitalOutputType(displaySettings.AlarmDigitalOutputType);

                if (SendCommand(alarmDigitalOutputTypeTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時にアラーム時デジタル出力タイプ設定に失敗しました");
                    return false;
                }

                Settings.AlarmDigitalOutputType = displaySettings.AlarmDigitalOutputType;
            }

            // When the enable flag changes, a count of 0 is sent to disable the delay, or the
            // edited count to enable it; Settings then takes both the flag and the edited count.
            if (displaySettings.IsAlarmDelay != Settings.IsAlarmDelay)
            {
                if (displaySettings.IsAlarmDelay == false)
                {
                    var alarmDelayCountTask = new ComAlarmDelayCount(0);

                    if (SendCommand(alarmDelayCountTask) is false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込みにアラーム時遅延回数設定に失敗しました");
                        return false;
                    }

                }
                else
                {
                    var alarmDelayCountTask = new ComAlarmDelayCount(displaySettings.AlarmDelayCount);

                    if (SendCommand(alarmDelayCountTask) is false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込みにアラーム時遅延回数設定に失敗しました");
                        return false;
                    }

                }

                Settings.IsAlarmDelay = displaySettings.IsAlarmDelay;
                Settings.AlarmDelayCount = displaySettings.AlarmDelayCount;

            }
            else
            {
                // With the flag unchanged and enabled, the count is sent on every write, even when
                // it equals the stored count.
                if (displaySettings.IsAlarmDelay == true)
                {
                    var alarmDelayCountTask = new ComAlarmDelayCount(displaySettings.AlarmDelayCount);

                    if (SendCommand(alarmDelayCountTask) is false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込みにアラーム時遅延回数設定に失敗しました");
                        return false;
                    }


                    Settings.AlarmDelayCount = displaySettings.AlarmDelayCount;
                }
            }


            if (displaySettings.PanelDisplay != Settings.PanelDisplay)
            {
                var panelDisplayTask = new ComPanelDisplay(displaySettings.PanelDisplay);

                if (SendCommand(panelDisplayTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に表示桁数設定に失敗しました");
                    return false;
                }

                Settings.PanelDisplay = displaySettings.PanelDisplay;
            }

            // Eco mode follows the same pattern as the alarm delay: a time of 0 turns it off, and
            // the edited time turns it on.
            if (displaySettings.IsEcoMode != Settings.IsEcoMode)
            {
                if (displaySettings.IsEcoMode == false)
                {
                    var organicElExtinctionTimeTask = new ComOrganicElExtinctionTime(0);

                    if (SendCommand(organicElExtinctionTimeTask) is false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に表示時間設定に失敗しました");
                        return false;
                    }

                }
                else
                {
                    var organicElExtinctionTimeTask = new ComOrganicElExtinctionTime(displaySettings.OrganicElExtinctionTime);

                    if (SendCommand(organicElExtinctionTimeTask) is false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に表示時間設定に失敗しました");
                        return false;
                    }

                }
                Settings.IsEcoMode = displaySettings.IsEcoMode;
                Settings.OrganicElExtinctionTime = displaySettings.OrganicElExtinctionTime;
            }
            else
            {
                // With the flag unchanged and enabled, the time is sent only if it differs, but
                // Settings still takes the edited time.
                if (displaySettings.IsEcoMode == true)
                {
                    if (displaySettings.OrganicElExtinctionTime != Settings.OrganicElExtinctionTime)
                    {
                        var organicElExtinctionTimeTask = new ComOrganicElExtinctionTime(displaySettings.OrganicElExtinctionTime);

                        if (SendCommand(organicElExtinctionTimeTask) is false)
                        {
                            ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に表示時間設定に失敗しました");
                            return false;
                        }
                    }
                    Settings.OrganicElExtinctionTime = displaySettings.OrganicElExtinctionTime;
                }
            }


            if (displaySettings.OrganicElExtinctionluminance != Settings.OrganicElExtinctionluminance)
            {
                var organicElExtinctionluminanceTask = new ComOrganicElExtinctionluminance(displaySettings.OrganicElExtinctionluminance);

                if (SendCommand(organicElExtinctionluminanceTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に有機EL輝度設定に失敗しました");
                    return false;
                }

                Settings.OrganicElExtinctionluminance = displaySettings.OrganicElExtinctionluminance;
            }

            if (displaySettings.IsReverse != Settings.IsReverse)
            {
                var organicElExtinctionInversionModeTask = new ComOrganicElExtinctionInversionMode(displaySettings.IsReverse);

                if (SendCommand(organicElExtinctionInversionModeTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に有機EL表示反転設定に失敗しました");
                    return false;
                }

                Settings.IsReverse = displaySettings.IsReverse;
            }

            // The settings enum is cast numerically into the command's enum.
            if (displaySettings.SamplingCycle != Settings.SamplingCycle)
            {
                var samplingCycleTask = new ComSamplingCycle((SamplingCycleTypes)displaySettings.SamplingCycle);

                if (SendCommand(samplingCycleTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に測定周期設定に失敗しました");
                    return false;
                }

                Settings.SamplingCycle = displaySettings.SamplingCycle;
            }

            // コイルONで発光、OFFでレーザー停止
            if (displaySettings.IsLaserStop != Settings.IsLaserStop)
            {
                // The status command is written with true to switch the laser on and false to stop
                // it, the inverse of IsLaserStop.
                var laserTask = new ComSensorStatus(displaySettings.IsLaserStop == false);

                if (SendCommand(laserTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時にレーザー停止設定に失敗しました");
                    return false;
                }

                Settings.IsLaserStop = displaySettings.IsLaserStop;
            }

            // The offset block runs when either the preset flag or the offset differs; offsets are
            // compared exactly, not with the tolerance used for thresholds.
            if (displaySettings.PreSet != Settings.PreSet || displaySettings.OffSet.Equals(Settings.OffSet) == false)
            {
                if (displaySettings.PreSet == true)
                {
                    // ゼロセット設定
                    if (ZeroSetSetting() == false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に目標値設定のゼロセット設定に失敗しました");
                        return false;
                    }

                    // 目標値設定のオフセット値
                    var offSetValueTask = new ComOffSetValue(ConvertToRangeInt(displaySettings.OffSet));

                    // With preset on, zero set is applied first, which also updates ZeroSet in
                    // both settings copies, and then the offset is written.
                    if (SendCommand(offSetValueTask) is false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に目標値設定のオフセット設定に失敗しました");
                        return false;
                    }


                }
                else
                {
                    // 補正値設定のオフセット値
                    var offSetValueTask = new ComOffSetValue(ConvertToRangeInt(displaySettings.OffSet));

                    if (SendCommand(offSetValueTask) is false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時に補正値設定のオフセット設定に失敗しました");
                        return false;
                    }

                }
                // The offset is committed before the preset flag is sent, so a failed preset write
                // still leaves the new offset in Settings.
                Settings.OffSet = displaySettings.OffSet;

                // The preset flag is sent after the offset, and only when it changed.
                if (displaySettings.PreSet != Settings.PreSet)
                {
                    var preSetTask = new ComPreSet(displaySettings.PreSet);

                    if (SendCommand(preSetTask) is false)
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.IG, "設定書き込み時にプリセット設定に失敗しました");
                        return false;
                    }

                    Settings.PreSet = displaySettings.PreSet;
                }
            }
            // Reaching here means every differing field was sent, so DisplaySettings and Settings
            // now compare equal within the tolerances.
            return true;
        }

        /// <summary>
        /// 初期化を行います。
        /// ユーザーによるメモリ書込みを完全リセットします。
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool Initialize()
        {
            // RAMメモリの初期化
            var resetSettingTask = new ComResetSetting();

            // Clears the unit's user settings, then waits for the unit to report that the reset is
            // over.
            if (SendCommand(resetSettingTask) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "RAMメモリ初期化に失敗しました");
                return false;
            }

            // Up to five polls, each after a 400 ms wait, stop as soon as the Reset bit is clear.
            for (int retryCnt = 0; retryCnt < initializeCommandRetryCount; retryCnt++)
            {
                // リセットされるまで待つ
                Thread.Sleep(initializeCommandRetrySpan);

                var sensorStatusTask = new ComSensorStatus();
                if (SendCommand(sensorStatusTask) is false)
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "センサ状態取得に失敗しました");
                    return false;
                }

                // A status read failure returns false, but a Reset bit still set after the fifth
                // poll does not.
                if (sensorStatusTask.State.HasFlag(HLGStatus.Reset) is false)
                {
                    // リセットされていなければ処理終了
                    break;
                }
            }

            // Success here means the reset command and every status poll were answered, not that
            // the reset was seen to finish.
            return true;
        }

        /// <summary>
        /// 再起動を行います
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool Restart()
        {
            // 再起動
            var restartTask = new ComRestart();
            if (SendCommand(restartTask) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "コントローラ再起動時に再起動に失敗しました");
                return false;
            }

            // After the restart command, up to three status polls 100 ms apart probe whether the
            // unit answers again.
            for (int retryCnt = 0; retryCnt < restartCommandRetryCount; retryCnt++)
            {
                Thread.Sleep(restartCommandRetrySpan);
                var sensorStatusTask = new ComSensorStatus();

                // The first answered poll ends the wait; failed polls are only logged.
                if (SendCommand(sensorStatusTask))
                {
                    break;
                }
                else
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.IG, "センサ状態取得に失敗しました");
                }
            }
            // The restart counts as successful once the restart command was accepted, whatever the
            // polls returned.
            return true;
        }

        /// <summary>
        /// ラベルを書き込みます。
        /// </summary>
        /// <param name="label">変更するラベル。</param>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool WriteLabel(string label)
        {
            // Null characters are stripped before sizing, so they neither count toward the limit
            // nor reach the unit.
            if (label.IndexOf('\0') != -1)
            {
                // labelがNull文字を含んでいる場合は除去する
                label = label.Replace("\0", String.Empty);
                ConetLog.Assert(false, LogTypes.IG, "ラベル書き込み時に\0を検出しました");
            }
            // The limit is in bytes of UTF-8, so a label of multi-byte characters hits it with
            // fewer characters than an ASCII one.
            var comLabel = new ComLabel(label);

            //メモリに空きがあるかどうか
            if (ByteHelper.FillNullGetBytes(Encoding.UTF8, label, comLabel.LabelByteSize).Length > comLabel.LabelByteSize)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ラベル書込みで最大サイズを超過した");
                return false;
            }

            // オフラインではモデルにだけ持つ (プロジェクトファイルに保存される)
            if (!IsOnline)
            {
                // Offline, the label is kept only in the model, and the unit is not contacted.
                Label = label;
                OnPropertyChanged(() => Label);
                return true;
            }

            if (SendCommand(comLabel) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ラベルの書き込みで失敗しました");
                return false;
            }

            // After writing, the label is saved on the unit; the model is updated only when both
            // steps succeed.
            var saveTask = new ComSave();
            if (SendCommand(saveTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ラベルの保存に失敗しました");
                return false;
            }

            Label = label;
            OnPropertyChanged(() => Label);

            return true;
        }

        /// <summary>
        /// IPv4情報を書き込みます。
        /// </summary>
        /// <param name="portNo">ポート番号</param>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="subnetMask">サブネット</param>
        /// <param name="defaultGateway">デフォルトゲートウェイ</param>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool WriteEthernetConfig(ushort portNo, string ipAddress, string subnetMask, string defaultGateway)
        {
            // The new address, mask, gateway and port are written and then saved on the unit.
            var comEhernetConfigTask = new ComEthernetConfig(portNo, ipAddress, subnetMask, defaultGateway);

            //IPv4情報の書き込み
            if (SendCommand(comEhernetConfigTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "Ethernet設定の書き込みに失敗しました");
                return false;
            }

            // The model is updated from the command before the save, so a failed save still leaves
            // the new values in Ipv4Info.
            Ipv4Info.IpAddress = comEhernetConfigTask.IpAddress;
            Ipv4Info.Subnet = comEhernetConfigTask.SubnetMask;
            Ipv4Info.Gateway = comEhernetConfigTask.DefaultGateway;
            Ipv4Info.Port1.Number = comEhernetConfigTask.PortNo;

            var saveTask = new ComSave();
            if (SendCommand(saveTask) == false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "Ethernet設定の保存に失敗しました");
                return false;
            }

            return true;
        }

        /// <summary>
        /// オートゼロを設定します。
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool ZeroSetSetting()
        {
            // Switches zero set on, then reads back the correction value the unit applied.
            var zeroSetTask = new ComZeroSet(true);
            if (SendCommand(zeroSetTask) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ゼロセットの設定に失敗しました");
                return false;
            }

            var zeroSetValueTask = new ComZeroSetValue();
            if (SendCommand(zeroSetValueTask) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ゼロセット補正値の取得に失敗しました");
                return false;
            }
            Settings.ZeroSet = ConvertToRangeDouble(zeroSetValueTask.ZeroSetValue);
            // ZeroSet is copied into DisplaySettings too, so zero set does not make the controller
            // look modified.
            DisplaySettings.ZeroSet = Settings.ZeroSet;

            return true;
        }

        /// <summary>
        /// オートゼロを解除します。
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool ZeroSetOff()
        {
            var zeroSetTask = new ComZeroSet(false);
            if (SendCommand(zeroSetTask) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "ゼロセットの解除に失敗しました");
                return false;
            }

            // Turning zero set off clears the stored correction in both copies for the same
            // reason.
            Settings.ZeroSet = 0.0;
            DisplaySettings.ZeroSet = Settings.ZeroSet;

            return true;
        }

        /// <summary>
        /// メンテナンスに表示する情報を読み込む
        /// </summary>
        /// <returns>成功なら<c>true</c>、失敗なら<c>false</c>。</returns>
        public bool ReadMaintenanceInfo()
        {
            // The product number read here is the only place an online controller learns its
            // product and range.
            var productNumberTask = new ComProductNumber();
            if (SendCommand(productNumberTask) == false)
            {
                return false;
            }

            // Both enums are filled from the same code, as in the product constructor, and later
            // conversions use the new range.
            ProductType = (HLG2ProductTypes)productNumberTask.ProductCode;
            RangeType = (HLG2RangeTypes)productNumberTask.ProductCode;

            return true;
        }

        /// <summary>
        /// シリアル番号を読み込みデバイスインスタンスに格納する
        /// Prodict.jsonとの整合性を確認するために使用する
        /// </summary>
        /// <returns>成功ならシリアル番号バイト配列、失敗なら空のバイト配列</returns>
        public byte[] ReadSerialNumber()
        {
            var serialNumberTask = new ComSerialNumber();
            if (SendCommand(serialNumberTask) == false)
            {
                // A failed read returns an empty array rather than null.
                return new byte[0];
            }

            return serialNumberTask.SerialNumber;
        }

        /// <summary>
        /// 設定をペーストして同期を行う
        /// </summary>
        /// <param name="sourceObject"></param>
        /// <returns></returns>
        public bool Paste(object sourceObject)
        {
            // Copies this controller's edited settings into the DisplaySettings of the given
            // controller; the target's unit is not written, so the target shows as modified until
            // its settings are written.
            var target = sourceObject as HLGController;
            if (target == null)
            {
                return false;
            }

            // A deep copy keeps the two controllers' settings independent after the paste.
            target.DisplaySettings = DeepCopyHelper.DeepCopy(DisplaySettings);
            return true;
        }

        /// <summary>
        /// 指定した項目をペーストする（HLG2は設定全体を1項目として扱う）
        /// </summary>
        public bool SelectPaste(object sourceObject, List<Enum> pasteList)
        {
            // Any non-empty selection pastes all settings; the entries of the list are not
            // inspected.
            return pasteList.Count > 0 && Paste(sourceObject);
        }

        public CopyStatus CanCopy()
        {
            // Copying is always allowed.
            return CopyStatus.Possible;
        }

        /// <summary>
        /// 表示中の設定の複製を返す
        /// </summary>
        public object Copy()
        {
            // A deep copy of the edited settings is returned, not of the values last read from the
            // unit.
            return DeepCopyHelper.DeepCopy(DisplaySettings);
        }

        /// <summary>
        /// 同じ機種の他のHLG2にペーストできる
        /// </summary>
        public PasteStatus CanPaste(object sourceObject)
        {
            var target = sourceObject as HLGController;
            // Pasting is allowed only onto another controller instance of the same product type.
            return target != null && target != this && target.ProductType == ProductType ? PasteStatus.Possible : PasteStatus.Disabled;
        }

        /// <summary>
        /// コマンドを通信インスタンスに送る
        /// 通信エラーを補足してfalse
        /// </summary>
        /// <param name="command">送るコマンド</param>
        /// <returns>送信成功ならTrue、失敗ならFalseを返す</returns>
        private bool SendCommand(CommandBase command)
        {
            // The status starts as Ok and becomes Error only on a timeout or exception, so any
            // other result, even a failed one, marks the connection healthy.
            Solriro.Types.ConetEnums.ConnectionStatus connectionState = Solriro.Types.ConetEnums.ConnectionStatus.Ok;
            bool result;
            // A Loop connection never uses comm: the command builds its own dummy reply from
            // SerialNo and its result is set from that.
            if (DeviceInfo.ConnectionInfo.Type.HasFlag(Solriro.Types.ConetEnums.ConnectionTypes.Loop))
            {
                // 模擬動作
                // ダミーレスポンスを作る
                command.DummyResponse(SerialNo);

                // ダミー接続を行い、レスポンスを得る
                result = command.DummyConnection(SerialNo);

                // 接続結果を反映する
                if (result)
                {
                    command.Result = CommandBase.CommandResultTypes.OkResponse;
                }
                else
                {
                    command.Result = CommandBase.CommandResultTypes.Exception;
                }
            }
            else
            {
                // Locking comm serialises commands from different polling threads on one channel,
                // so their requests and replies cannot interleave.
                lock (comm)
                {
                    result = comm.SendCommand(command);
                }
            }

            // コマンドの結果を調べて、コネクションステートと接続状態を更新
            // タイムアウト、例外の場合はステートをエラーにする
            if (command.Result == CommandBase.CommandResultTypes.Timeout ||
                command.Result == CommandBase.CommandResultTypes.Exception)
            {
                connectionState = Solriro.Types.ConetEnums.ConnectionStatus.Error;
            }

            // 接続状態が変わった場合は切り替える
            if (ConnectionState != connectionState)
            {
                // The connection state is written only when it changes; the setter has no effect
                // on an offline controller.
                ConnectionState = connectionState;
                OnPropertyChanged(() => ConnectionState);
            }

            return result;
        }

        /// <summary>
        /// コントローラのエラー情報を読み、アラーム状態を更新します
        /// </summary>
        /// <returns>結果が正常なら<c>true</c>、異常なら<c>false</c>。</returns>
        private bool ReadErrorItems()
        {
            var errorCommand = new ComError();
            if (SendCommand(errorCommand) is false)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.IG, "エラー情報取得に失敗しました");
                return false;
            }

            // Error code 0 means no errors; the list is cleared only if it held items, which
            // avoids needless notifications.
            if (errorCommand.ErrorCode == 0)
            {
                if (ErrorItems.Count > 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ErrorItems.Clear();
                        OnPropertyChanged(() => ErrorCount);
                        OnPropertyChanged(() => WarningCount);
                    });
                }

                return true;
            }

            // The list is rebuilt on the UI thread because ErrorItems is a bound collection.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ErrorItems.Clear();
                // Walks bit values 1, 2, 4 up to 1 << 30; the next shift gives a negative int and
                // ends the loop, so 31 bits are checked. For an error code of 5, items are built
                // for bits 1 and 4.
                for (int i = 1; i > 0; i <<= 1)
                {
                    if ((errorCommand.ErrorCode & i) != 0)
                    {
                        // Each set bit is looked up by product key and bit value in the
                        // notification table, which supplies its type, display code, title and
                        // text; a text is split into lines at newline characters.
                        if (ConetManager.Instance.NotificationInfo.ContainsKey(ProductInfo.Key))
                        {
                            if (ConetManager.Instance.NotificationInfo[ProductInfo.Key].ContainsKey(i))
                            {
                                var notificationInfo = ConetManager.Instance.NotificationInfo[ProductInfo.Key][i];

                                List<string> contents = null;
                                if (!string.IsNullOrEmpty(notificationInfo.Content))
                                {
                                    contents = new List<string>(notificationInfo.Content.Split('\n'));
                                }

                                var deviceError = new Solriro.Models.DeviceError(ProductInfo.Key, i, int.MaxValue, null, notificationInfo.Type);

                                ErrorItems.Add(new DeviceErrorItem(deviceError, notificationInfo.DisplayCode, notificationInfo.Title, contents));
                            }
                            else
                            {
                                // Notification.jsonにエラー項目が存在しないのでデフォルトのエラー情報を設定する
                                var deviceError = new Solriro.Models.DeviceError(ProductInfo.Key, i, int.MaxValue, null, Solriro.Types.ConetEnums.DeviceNotifyTypes.Error);
                                // Only bits without a notification entry are also added to the
                                // device's status error list, as generic Error items titled
                                // Undefined Error.
                                DeviceInfo.Status.Errors.Add(deviceError);
                                ErrorItems.Add(new DeviceErrorItem(deviceError, "ERROR", "Undefined Error", null));
                            }
                        }
                        else
                        {
                            // Notification.jsonにエラー項目が存在しないのでデフォルトのエラー情報を設定する
                            var deviceError = new Solriro.Models.DeviceError(ProductInfo.Key, i, int.MaxValue, null, Solriro.Types.ConetEnums.DeviceNotifyTypes.Error);
                            DeviceInfo.Status.Errors.Add(deviceError);
                            ErrorItems.Add(new DeviceErrorItem(deviceError, "ERROR", "Undefined Error", null));
                        }
                    }
                }

                OnPropertyChanged(() => ErrorCount);
                OnPropertyChanged(() => WarningCount);
            });

            return true;
        }

        /// <summary>
        /// ロギング用のデータを読み込む
        /// </summary>
        /// <returns>ロギング用のデータ配列。取得失敗時はnull。</returns>
        private LoggingData[] ReadLoggingData()
        {
            // Reads the unit's 40-sample logging buffer and returns it rotated into sample-number
            // order, or null when the read fails.
            var loggingTask = new ComLoggingData();

            if (SendCommand(loggingTask) == false)
            {
                /* 呼び出し元で処理 */
                return null;
            }

            LoggingData[] orderedLoggingData;

            // Samples are numbered 1 to 255; a buffer holding both number 1 and number 255 spans
            // the wrap, and a plain minimum no longer marks the oldest sample.
            bool isFoundBothEnd = false;

            var endLoggingDataList = loggingTask.Datas.Where((data) => data.No == loggingDataNoMax);
            var topLoggingDataList = loggingTask.Datas.Where((data) => data.No == 1);

            // The ordering method below is chosen by whether the lowest and highest numbers are
            // both present.
            if (endLoggingDataList.Count() > 0 && topLoggingDataList.Count() > 0)
            {
                // 配列の両端にデータがある場合は、配列合わせしない。
                isFoundBothEnd = true;
            }

            // Without the wrap, the buffer is rotated to start at the smallest number; a buffer
            // holding 121–140 at indexes 0–19 and 101–120 at indexes 20–39 starts at index 20 and
            // yields 101–140.
            if (isFoundBothEnd == false)
            {
                // 最小番号のデータから、最大番号のデータを設定する。
                orderedLoggingData = new LoggingData[40];

                // If several entries share the smallest number, the rotation starts at the first
                // of them.
                var minData = loggingTask.Datas.Min((data) => data.No);
                var index = Array.IndexOf(loggingTask.Datas, loggingTask.Datas.Where((data) => data.No == minData).First());

                // The index wraps from 39 back to 0, so all 40 entries are taken exactly once.
                for (int i = 0; i < 40; ++i)
                {
                    orderedLoggingData[i] = loggingTask.Datas[index];
                    ++index;

                    if (index >= 40)
                    {
                        index = 0;
                    }
                }
            }
            else
            {
                // 最新番号のデータから、最大番号のデータを設定し、次に最小番号のデータから最新番号のデータを設定
                var tmpNewDataList = new List<LoggingData>();

                // With the wrap, the walk starts at the entry numbered 1, the start of the newest
                // run.
                var topIndex = Array.IndexOf(loggingTask.Datas, topLoggingDataList.First());

                // 最新番号のデータから、最大番号のデータを設定する。
                for (int i = 0; i < 40; ++i)
                {
                    tmpNewDataList.Add(loggingTask.Datas[topIndex]);
                    ++topIndex;

                    if (topIndex >= 40)
                    {
                        topIndex = 0;
                    }

                    // The newest run stops before the first entry numbered above 214 (255 - 40 -
                    // 1), which marks the start of the high-numbered run.
                    if (loggingTask.Datas[topIndex].No > (loggingDataNoMax - 40 - 1))
                    {
                        break;
                    }
                }

                // 最小番号のデータから、最新番号のデータを設定する。
                var tmpOldDataList = new List<LoggingData>();
                // The walk continues from where the newest run stopped and collects the older
                // entries, stopping at an entry numbered 0 or after 40 entries.
                for (int i = 0; i < 40; ++i)
                {
                    tmpOldDataList.Add(loggingTask.Datas[topIndex]);
                    ++topIndex;

                    if (topIndex >= 40)
                    {
                        topIndex = 0;
                    }

                    if (loggingTask.Datas[topIndex].No == 0)
                    {
                        break;
                    }
                }

                // 最小番号のデータから、最大番号のデータを設定する。
                tmpOldDataList.AddRange(tmpNewDataList);

                // The older run is placed before the newest run, so the result ends with the
                // newest samples.
                orderedLoggingData = tmpOldDataList.ToArray();
            }

            return orderedLoggingData;
        }

        /// <summary>
        /// ロギングデータを更新する
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="measuredValue"></param>
        /// <param name="alarmInfo"></param>
        /// <param name="isAcquired"></param>
        private void UpdateLoggingData(int targetIndex, double measuredValue, byte alarmInfo, bool isAcquired)
        {
            // All fields of a slot are written under the list lock.
            lock (loggingDataListLock)
            {
                LoggingDataList[targetIndex].MeasuredValue = measuredValue;
                LoggingDataList[targetIndex].AlarmInfo = alarmInfo;
                LoggingDataList[targetIndex].IsAcquired = isAcquired;

                // Only an acquired sample is marked Valid; a failed read leaves the slot's
                // existing property and relies on IsAcquired false instead.
                if (isAcquired)
                {
                    LoggingDataList[targetIndex].MeasuredValueProperty = MeasuredValuePropertyType.Valid;
                }

                // Every write, success or failure, marks the slot as updated, which is what
                // UpdateMeasuredGraph counts and what ReadLoggingValue checks before overwriting.
                LoggingDataList[targetIndex].IsUpdated = true;
            }
        }

        /// <summary>
        /// 測定値グラフをクリアする
        /// </summary>
        private void ClearMeasuredValueGraph()
        {
            // Clears the points and resets the window, the counters and the slider for a new
            // logging run.
            MeasuredValues.Clear();

            lastBackgroundColorType = AnnotationEventArgs.ColorType.Normal;

            // The sampling cycle is divided by 1000 to give the point interval in seconds; a cycle
            // of 100 gives 0.1 s.
            plotInterval = AppManager.Instance.SamplingCycle / 1000.0;
            axisXLastValue = 0;

            AxisXMin = 0;
            // The first window is 120 intervals wide; with 0.1 s that is 0 to 12 s.
            AxisXMax = 120 * plotInterval;
            // Four gridline intervals per window; with 0.1 s each step is 3 s.
            AxisXMajorStep = 120 * plotInterval / 4;

            plottedCount = 0;

            // If a drag was active, this setter recomputes the axes from 120 and yields the same
            // 0-to-120-interval window set above.
            SliderValue = AxisXBasePlotCount;
            SliderMaximum = AxisXBasePlotCount;
            // Dragging ends last, so the next UpdateMeasuredGraph call plots again.
            isSliderDrag = false;

        }

        /// <summary>
        /// int型の値を表示レンジで割って、小数点にして返す
        /// </summary>
        /// <param name="value">変換する測定値</param>
        /// <returns>小数点になった測定値</returns>
        private double ConvertToRangeDouble(int value)
        {
            // Raw integers are multiplied in decimal, so results like 1.2345 are exact before
            // conversion to double.
            switch (RangeType)
            {
                case HLG2RangeTypes.Range30:
                    // Range30 uses four decimals, Range50/80/120 three and Range250 two; raw 12345
                    // gives 1.2345, 12.345 or 123.45.
                    return Convert.ToDouble(Convert.ToDecimal(value) * 0.0001M);
                case HLG2RangeTypes.Range50:
                case HLG2RangeTypes.Range80:
                case HLG2RangeTypes.Range120:
                    return Convert.ToDouble(Convert.ToDecimal(value) * 0.001M);
                case HLG2RangeTypes.Range250:
                default:
                    return Convert.ToDouble(Convert.ToDecimal(value) * 0.01M);
            }
        }

        /// <summary>
        /// double型の値を表示レンジを掛けて、小数点を消し整数にして返す
        /// </summary>
        /// <param name="value">変換する測定値</param>
        /// <returns>整数になった測定値</returns>
        private int ConvertToRangeInt(double value)
        {
            // The inverse of ConvertToRangeDouble: the value is converted to decimal, divided by
            // the same step, and rounded to the nearest integer.
            switch (RangeType)
            {
                case HLG2RangeTypes.Range30:
                    // For Range30, 1.2345 becomes 12345; a result beyond the int range makes
                    // Convert.ToInt32 throw OverflowException.
                    return Convert.ToInt32(Convert.ToDecimal(value) / 0.0001M);
                case HLG2RangeTypes.Range50:
                case HLG2RangeTypes.Range80:
                case HLG2RangeTypes.Range120:
                    return Convert.ToInt32(Convert.ToDecimal(value) / 0.001M);
                case HLG2RangeTypes.Range250:
                default:
                    return Convert.ToInt32(Convert.ToDecimal(value) / 0.01M);
            }
        }

        /// <summary>
        /// ファイルから読み込んだときの初期処理
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // シリアルナンバー作成
            Id = GetUniqueId();

            // DisplaySettings is not a data member, so after loading it is rebuilt from the loaded
            // Settings, which makes the controller start unmodified.
            DisplaySettings = DeepCopyHelper.DeepCopy(Settings);

            // サムネイル画像 (UIスレッドで読み込む)
            LoadDeviceImage();
        }
    }
}
