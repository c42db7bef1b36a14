/*
 * Backs the settings page for one HLG controller. The device setting properties read and write the
 * controller's DisplaySettings object, either directly or through Settings, which holds the same
 * object. Most of them raise IsModified after a write. The IsModified getter turns edits into
 * actions: it re-snapshots tmpSettings when the display settings drift, sends pending writes when
 * auto check is on, and sets the popup flag when it is off. EnterPage must run before the bound
 * properties are read, since it sets ConetDevice, takes the snapshot and points Settings at the
 * display settings.
 */
using Solriro.Types;
using static Solriro.Types.ConetEnums;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using SolveRex;
using static SolveRex.MessageDialog;
using HGEngineeringTool.Drivers.HLG;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.ViewModel.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace HGEngineeringTool.ViewModel.Pages
{
    public class HLGControllerSettingTabPageVm : ViewModelBase, IPageVm
    {

        /// <summary>
        /// Backing fields for GridColWidthLeft and GridColWidthRight; the constructor sets them to
        /// 180 and 240 device-independent pixels.
        /// </summary>
        private GridLength gridColWidthLeft;
        private GridLength gridColWidthRight;

        /// <summary>
        /// Backs IsOpenPopup; besides direct sets, the IsModified getter writes it through the
        /// property when auto check is off.
        /// </summary>
        private bool isOpenPopup;

        /// <summary>下部検査項目圧縮チェンジ表示時点のIsModified状態を保持し、IsOpenPopupにIsModifiedの変更時にIsModifiedの値に設定する</summary>
        private bool isOpenPopupLastState;

        /// <summary>
        /// Deep copy of the display settings, taken in EnterPage and refreshed by IsModified; it is
        /// null until the first EnterPage, so the comparison in IsModified is skipped before then.
        /// </summary>
        private HLGControllerSetting tmpSettings;

        /// <summary>
        /// Wires each command to its handler; nothing here touches a device, so ConetDevice stays
        /// unset until EnterPage runs.
        /// </summary>
        public HLGControllerSettingTabPageVm()
        {
            this.GridColWidthLeft = new GridLength(180, GridUnitType.Pixel);
            this.GridColWidthRight = new GridLength(240, GridUnitType.Pixel);

            this.SendDeviceCommand = new DelegateCommand(this.ExecuteSendDeviceCommand);
            this.ReceiveDeviceCommand = new DelegateCommand(this.ExecuteReceiveDeviceCommandAsync);

            this.BankOperationDialogCommand = new DelegateCommand(this.ExecuteBankOperationDialogCommand);
            this.ZeroSetOperationDialogCommand = new DelegateCommand(this.ExecuteZeroSetOperationDialogCommand);

            this.SenseAdjustmentChangeCommand = new DelegateCommand(this.ExecuteSenseAdjustmentChangeCommand);
        }

        #region Command

        public DelegateCommand SendDeviceCommand { get; private set; }

        public DelegateCommand ReceiveDeviceCommand { get; private set; }

        public DelegateCommand BankOperationDialogCommand { get; private set; }

        public DelegateCommand ZeroSetOperationDialogCommand { get; private set; }

        public DelegateCommand SenseAdjustmentChangeCommand { get; private set; }

        #endregion

        #region DataBinding InterFace

        /// <summary>
        /// Reads through ConetDevice, which only EnterPage and the receive command assign.
        /// </summary>
        public bool IsOnline { get { return ConetDevice.IsOnline; } }

        public bool IsFileReadOnlyOpen { get { return AppSettings.Instance.IsFileReadOnlyOpen; } }

        public bool IsModified
        {
            // The getter has side effects and runs each time a setter raises IsModified and a
            // binding reads it again. It takes the controller's own flag first. When the display
            // settings no longer equal the snapshot by value, it cancels the main window's copy
            // operation and re-snapshots, so the cancel fires once per drift. Example: ThresholdA
            // goes from 1.0 to 2.0; the comparison fails once, the copy is cancelled, and the
            // snapshot now holds 2.0, so the next read compares equal.
            get
            {
                bool result = HLGController.IsModified;

                if (this.tmpSettings != null && !EqualsHelper.ValueEquals(this.tmpSettings, HLGController.DisplaySettings))
                {
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);

                    this.tmpSettings = DeepCopyHelper.DeepCopy(HLGController.DisplaySettings);
                }
                

                // SendDeviceCommand skips its confirmation question when auto check is on, so the
                // write starts without user input.
                if (this.IsAutoCheck && HLGController.IsOnline && result)
                {
                    // 「オートチェックあり」のとき、通信されていない書き込みがあったら送信する

                    this.SendDeviceCommand.Execute(null);
                }

                // The popup flag follows the modified state only when that state differs from the
                // last value seen, so a popup the user closed comes back only after the state
                // flips.
                if (!this.IsAutoCheck && HLGController.IsOnline && this.isOpenPopupLastState != result)
                {
                    this.IsOpenPopup = result;
                    this.isOpenPopupLastState = result;
                }

                // A modified controller marks the whole application unsaved; a false result leaves
                // IsSaved as it was rather than setting it true.
                if (result == true)
                {
                    AppManager.Instance.IsSaved = false;
                }

                return result;
            }
        }

        /// <summary>
        /// The flag is stored in AppManager, not on this page, so any other reader of
        /// AppManager.Instance.IsAutoCheck sees the same value.
        /// </summary>
        public bool IsAutoCheck
        {
            get
            {
                return AppManager.Instance.IsAutoCheck;
            }
            set
            {
                AppManager.Instance.IsAutoCheck = value;

                this.OnPropertyChanged(() => this.IsAutoCheck);

                if(value == true)
                {
                    // オートチェックへの変更
                    if(AppSettings.Instance.IsWriteLock)
                    {
                        ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgWriteLock, MessageDialog.MessageTypes.Error);
                        // Setting false re-enters this setter, which stores false, notifies and
                        // skips the true branch; the return then stops the send below, so auto
                        // check can never stay on under write lock.
                        this.IsAutoCheck = false;
                        return;
                    }

                    // The controller's own flag is read: the page's IsModified already sends when
                    // auto check is on, and a second write would follow.
                    if (HLGController.IsModified)
                    {
                        this.SendDeviceCommand.Execute(null);
                    }
                }
            }
        }

        public bool IsOpenPopup
        {
            get
            {
                return this.isOpenPopup;
            }
            set
            {
                this.isOpenPopup = value;

                this.OnPropertyChanged(() => this.IsOpenPopup);
            }
        }

        public GraphTypes SelectedGraphType
        {
            get
            {
                return AppManager.Instance.ControllerGraphType;
            }
            set
            {
                // An equal value returns early, so no change notification is raised for a value
                // already stored in AppManager.
                if (AppManager.Instance.ControllerGraphType == value)
                {
                    return;
                }

                AppManager.Instance.ControllerGraphType = value;

                this.OnPropertyChanged(() => this.SelectedGraphType);
            }
        }

        /// <summary>
        /// Set only by EnterPage and the receive command, both from AppManager's selected device.
        /// </summary>
        public ConetDevice ConetDevice { get; private set; }

        /// <summary>
        /// Null when the current device is not an HLGController, because of the as cast.
        /// </summary>
        public HLGController HLGController
        {
            get
            {
                return this.ConetDevice as HLGController;
            }
        }

        #endregion

        #region DataBindingメンバフィールド

        /// <summary>
        /// After EnterPage or a command assigns it, this is the same object as
        /// HLGController.DisplaySettings, so writes through Settings change the display settings
        /// directly.
        /// </summary>
        private HLGControllerSetting settings;

        public HLGControllerSetting Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
                // DecisionLevel and SenseAdjustment both read through Settings, so this line must
                // come after the field is assigned. The shutter level itself is left as it is.
                base.OnPropertyChanged("SenseAdjustment");
            }
        }

        #endregion

        #region Colームフィールド


        public GridLength GridColWidthLeft
        {
            get { return gridColWidthLeft; }
            set
            {
                gridColWidthLeft = value;
                base.OnPropertyChanged("GridColWidthLeft");
            }
        }
        public GridLength GridColWidthRight
        {
            get { return gridColWidthRight; }
            set
            {
                gridColWidthRight = value;
                base.OnPropertyChanged("GridColWidthRight");
            }
        }

        /// <summary>
        /// True means a manual shutter level, not Auto. Setting true stores Speed1, setting false
        /// stores Auto.
        /// </summary>
        public bool SenseAdjustment
        {
            get { return Settings.ShutterValue != ShutterValueLevels.Auto; }
            set
            {
                if(value)
                {
                    Settings.ShutterValue = ShutterValueLevels.Speed1;
                }
                else
                {
                    Settings.ShutterValue = ShutterValueLevels.Auto;
                }

                base.OnPropertyChanged("SenseAdjustment");
            }
        }
        /// <summary>
        /// Writes the shutter level and raises SenseAdjustment as well, since that property derives
        /// from the same value; IsModified is raised last so its getter sees the new level.
        /// </summary>
        public ShutterValueLevels DecisionLevel
        {
            get { return Settings.ShutterValue; }
            set
            {
                Settings.ShutterValue = value;
                base.OnPropertyChanged("DecisionLevel");
                base.OnPropertyChanged("SenseAdjustment");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }

        /// <summary>
        /// Last manual shutter level, kept by ExecuteSenseAdjustmentChangeCommand for restoring
        /// after Auto; it starts at Speed1, so switching out of Auto with no earlier manual level
        /// gives Speed1.
        /// </summary>
        private ShutterValueLevels decisionLevel = ShutterValueLevels.Speed1;

        /// <summary>
        /// MeasureCycle, ResponseSpeed, MeasureMode, TimingMode and Span share one pattern: write
        /// the field of Settings, raise the property's own name, then raise IsModified so its
        /// getter can send or show the popup.
        /// </summary>
        public SamplingCycleModes MeasureCycle
        {
            get { return Settings.SamplingCycle; }
            set
            {
                Settings.SamplingCycle = value;
                base.OnPropertyChanged("MeasureCycle");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public AverageTimes ResponseSpeed
        {
            get { return Settings.ResponseSpeed; }
            set
            {
                Settings.ResponseSpeed = value;
                base.OnPropertyChanged("ResponseSpeed");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public MeasuredModes MeasureMode
        {
            get { return Settings.MeasureMode; }
            set
            {
                Settings.MeasureMode = value;
                base.OnPropertyChanged("MeasureMode");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public TimingModes TimingMode
        {
            get { return Settings.TimingMode; }
            set
            {
                Settings.TimingMode = value;
                base.OnPropertyChanged("TimingMode");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public double Span
        {
            get { return Settings.Span; }
            set
            {
                Settings.Span = value;
                base.OnPropertyChanged("Span");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        /// <summary>
        /// プリセットON/OFF
        /// </summary>
        public bool Preset
        {
            get 
            { 
                return Settings.PreSet; 
            }
            set
            {
                Settings.PreSet = value;
                // IsZeroSetEnabled is raised as well, because zero set is enabled only while
                // preset is off.
                this.OnPropertyChanged(() => this.Preset);
                this.OnPropertyChanged(() => this.IsModified);
                this.OnPropertyChanged(() => this.IsZeroSetEnabled);
            }
        }
        /// <summary>
        /// プリセットの上限
        /// </summary>
        public double PresetValueMaximum { get { return this.ThresholdMaximum; } }
        /// <summary>
        /// プリセットの下限
        /// </summary>
        public double PresetValueMinimum { get { return this.ThresholdMinimum; } }
        /// <summary>
        /// プリセットの小数点桁数
        /// </summary>
        public double PresetValueDecimalPlaces { get { return this.ThresholdDecimalPlaces; } }
        /// <summary>
        /// プリセットの値
        /// </summary>
        public double PresetValue
        {
            // The preset value is stored in the OffSet field of Settings; its bounds and decimal
            // places come from the threshold properties, so they follow HLGController.RangeType.
            get 
            { 
                return Settings.OffSet; 
            }
            set
            {
                Settings.OffSet = value;
                this.OnPropertyChanged(() => this.PresetValue);
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public bool IsZeroSetEnabled
        {
            // Example: online with preset on gives false; offline gives false whatever the preset
            // is.
            get { return this.ConetDevice.IsOnline && !Settings.PreSet; }
        }
        /// <summary>
        /// ゼロセット値
        /// </summary>
        public double ZeroSet
        {
            get
            {
                return Settings.ZeroSet;
            }
            set
            {
                Settings.ZeroSet = value;
                this.OnPropertyChanged(() => this.ZeroSet);
                this.OnPropertyChanged(() => this.IsModified);
            }
        }

        /// <summary>
        /// 閾値上下限
        /// </summary>
        public double ThresholdMaximum
        {
            get
            {
                // Range30 allows up to 9.5; Range50, Range80 and Range120 allow 95.0; Range250 or
                // any other value falls through to 950.0.
                switch (HLGController.RangeType)
                {
                    case HLG2RangeTypes.Range30:
                        return 9.5;
                    case HLG2RangeTypes.Range50:
                    case HLG2RangeTypes.Range80:
                    case HLG2RangeTypes.Range120:
                        return 95.0; // Spec( Page: 3/9  T028 : 閾値A,B )
                    case HLG2RangeTypes.Range250:
                    default:
                        return 950.0; // Spec( Page: 3/9  T028 : 閾値A,B )
                }
            }
        }

        /// <summary>
        /// 閾値上下限
        /// </summary>
        public double ThresholdMinimum
        {
            get
            {
                // Mirrors ThresholdMaximum with negative signs for every range, so a change to one
                // switch needs the same change in the other.
                switch (HLGController.RangeType)
                {
                    case HLG2RangeTypes.Range30:
                        return -9.5;
                    case HLG2RangeTypes.Range50:
                    case HLG2RangeTypes.Range80:
                    case HLG2RangeTypes.Range120:
                        return -95.0; // Spec( Page: 3/9  T028 : 閾値A,B )
                    case HLG2RangeTypes.Range250:
                    default:
                        return -950.0; // Spec( Page: 3/9  T028 : 閾値A,B )
                }
            }
        }

        /// <summary>
        /// 閾値Error判定
        /// </summary>
        public bool IsThresholdError { get { return this.ThresholdA < this.ThresholdB; } }

        /// <summary>Mini Popupに表示するメッセージ</summary>
        public string HighLowValueErrorPopupText { get { return Resources.ErrorPopupThreshold; } }

        /// <summary>
        /// 小数点以下の桁数
        /// </summary>
        public int ThresholdDecimalPlaces
        {
            get
            {
                // Decimal places shrink as the range widens: Range30 gives 4, the three middle
                // ranges give 3, and Range250 or any other value gives 2.
                switch (HLGController.RangeType)
                {
                    case HLG2RangeTypes.Range30:
                        return 4;
                    case HLG2RangeTypes.Range50:
                    case HLG2RangeTypes.Range80:
                    case HLG2RangeTypes.Range120:
                        return 3;
                    case HLG2RangeTypes.Range250:
                    default:
                        return 2;
                }
            }
        }
        /// <summary>
        /// This property and the ones after it go to HLGController.DisplaySettings rather than
        /// Settings; after EnterPage both refer to the same object. Each threshold setter also
        /// raises IsThresholdError, which is true when A is below B, for example A = 1.0 and B =
        /// 2.0.
        /// </summary>
        public double ThresholdA
        {
            get
            {
                return HLGController.DisplaySettings.ThresholdA;
            }
            set
            {
                HLGController.DisplaySettings.ThresholdA = value;

                this.OnPropertyChanged(() => this.ThresholdA);
                this.OnPropertyChanged(() => this.IsModified);
                this.OnPropertyChanged(() => this.IsThresholdError);
            }
        }
        public double ThresholdB
        {
            get
            {
                return HLGController.DisplaySettings.ThresholdB;
            }
            set
            {
                HLGController.DisplaySettings.ThresholdB = value;

                this.OnPropertyChanged(() => this.ThresholdB);
                this.OnPropertyChanged(() => this.IsModified);
                this.OnPropertyChanged(() => this.IsThresholdError);
            }
        }
        public double Hysteresis
        {
            get
            {
                return HLGController.DisplaySettings.Hysteresis;
            }
            set
            {
                HLGController.DisplaySettings.Hysteresis = value;
                base.OnPropertyChanged("Hysteresis");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public List<OffDelayLevels> OffDelayLevelsItems
        {
            // Builds a new list of every OffDelayLevels value on each read.
            get { return Enum.GetValues(typeof(OffDelayLevels)).Cast<OffDelayLevels>().ToList(); }
        }

        public OffDelayLevels OffDelay
        {
            get
            {
                return HLGController.DisplaySettings.OffDelay;
            }
            set
            {
                HLGController.DisplaySettings.OffDelay = value;
                base.OnPropertyChanged("OffDelay");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public AlarmDigitalOutputTypes AlarmDigitalOutputType
        {
            get
            {
                return this.HLGController.DisplaySettings.AlarmDigitalOutputType;
            }
            set
            {
                this.HLGController.DisplaySettings.AlarmDigitalOutputType = value;
                base.OnPropertyChanged("AlarmDigitalOutputType");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }

        public bool IsAlarmDelay
        {
            get
            {
                return HLGController.DisplaySettings.IsAlarmDelay;
            }
            set
            {
                HLGController.DisplaySettings.IsAlarmDelay = value;
                base.OnPropertyChanged("IsAlarmDelay");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public ushort AlarmDelayCount
        {
            get
            {
                return HLGController.DisplaySettings.AlarmDelayCount;
            }
            set
            {
                HLGController.DisplaySettings.AlarmDelayCount = value;
                base.OnPropertyChanged("AlarmDelayCount");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public HLGDigitTypes PanelDisplay
        {
            get
            {
                return HLGController.DisplaySettings.PanelDisplay;
            }
            set
            {
                HLGController.DisplaySettings.PanelDisplay = value;
                base.OnPropertyChanged("PanelDisplay");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public bool IsEcoMode
        {
            get
            {
                return HLGController.DisplaySettings.IsEcoMode;
            }
            set
            {
                HLGController.DisplaySettings.IsEcoMode = value;
                base.OnPropertyChanged("IsEcoMode");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public ushort OrganicElExtinctionTime
        {
            get
            {
                return HLGController.DisplaySettings.OrganicElExtinctionTime;
            }
            set
            {
                HLGController.DisplaySettings.OrganicElExtinctionTime = value;
                base.OnPropertyChanged("OrganicElExtinctionTime");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public Boolean LaserStop
        {
            get
            {
                return HLGController.DisplaySettings.IsLaserStop;
            }
            set
            {
                HLGController.DisplaySettings.IsLaserStop = value;
                base.OnPropertyChanged("LaserStop");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public LuminanceModes OrganicElExtinctionluminance
        {
            get
            {
                return HLGController.DisplaySettings.OrganicElExtinctionluminance;
            }
            set
            {
                HLGController.DisplaySettings.OrganicElExtinctionluminance = value;
                base.OnPropertyChanged("OrganicElExtinctionluminance");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }
        public Boolean IsReverse
        {
            get
            {
                return HLGController.DisplaySettings.IsReverse;
            }
            set
            {
                HLGController.DisplaySettings.IsReverse = value;
                base.OnPropertyChanged("IsReverse");
                this.OnPropertyChanged(() => this.IsModified);
            }
        }

        public List<HLG2BankSetting> BankSettingList
        {
            get { return Enum.GetValues(typeof(HLG2BankSetting)).Cast<HLG2BankSetting>().ToList(); }
        }

        public HLG2BankSetting BankSetting
        {
            get
            {
                return HLGController.DisplaySettings.BankSetting;
            }
            set
            {
                // Writes and notifies only on a real change, so re-selecting the current bank
                // raises no IsModified.
                if (value != BankSetting)
                {
                    HLGController.DisplaySettings.BankSetting = value;
                    this.OnPropertyChanged(() => this.IsModified);
                    this.OnPropertyChanged(() => this.BankSetting);
                }
            }
        }
        private bool isDetailedSettingMode;
        /// <summary>
        /// A plain view mode flag; it is not part of the device settings and raises no IsModified.
        /// </summary>
        public bool IsDetailedSettingMode
        {
            get
            {
                return isDetailedSettingMode;
            }
            set
            {
                isDetailedSettingMode = value;
                base.OnPropertyChanged("IsDetailedSettingMode");
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// The first block works on the device that was selected before, because ConetDevice still
        /// holds the old one. If that device is online and writable, pending edits are sent. If it
        /// is readable or offline, the edits are committed locally by copying DisplaySettings into
        /// Settings. Reading IsModified here also runs its getter's side effects for that device.
        /// </summary>
        public void EnterPage()
        {
            ConetLog.Assert(AppManager.Instance.SelectedDevice != null, LogTypes.Error, "設計上ここには来ない。");

            if (this.HLGController != null)
            {
                // While a controller is bound, the graph type is reset to Wave on each entry.
                this.SelectedGraphType = GraphTypes.Wave;
                if (this.HLGController.IsOnline)
                {
                    switch (this.HLGController.DeviceInfo.ConnectionInfo.ConnectionState)
                    {
                        case ConnectionStatus.Writable:
                            if (this.IsModified)
                            {
                                this.SendDeviceCommand.Execute(null);
                            }
                            break;

                        case ConnectionStatus.Readable:
                            if (this.IsModified)
                            {
                                this.HLGController.Settings =
                                    DeepCopyHelper.DeepCopy(this.HLGController.DisplaySettings);
                            }

                            break;

                        default:
                            ConetLog.Print(LogLevels.Error, LogTypes.Error, "設計上ここには来ない。");
                            break;
                    }
                }
                else
                {
                    if (this.IsModified)
                    {
                        this.HLGController.Settings =
                            DeepCopyHelper.DeepCopy(this.HLGController.DisplaySettings);
                    }
                }
            }

            // From here on, HLGController refers to the newly selected device.
            this.ConetDevice = AppManager.Instance.SelectedDevice;

            // The snapshot is taken before ReadSettings, so a later IsModified read treats any
            // change the read leaves in DisplaySettings as drift and cancels the copy.
            this.tmpSettings = DeepCopyHelper.DeepCopy(this.HLGController.DisplaySettings);

            if (this.IsOnline)
            {
                // コントローラのリモート値を取得する。
                this.HLGController.ReadSettings();
            }

            // Settings is assigned after the read, in the same order the receive command uses.
            this.Settings = this.HLGController.DisplaySettings;

            if (this.HLGController != null)
            {
                // Raises every property so the view rebinds to the new device at once.
                this.RaiseAllPropertyChanged();
            }
        }

        public bool ExitPage()
        {
            // Leaving the page is never blocked.
            return true;
        }

        #endregion

        #region CommandMethod

        private void ExecuteSendDeviceCommand()
        {
            // The threshold check comes first, so an invalid pair is refused even with auto check
            // on, where the send would otherwise start without a question.
            if (this.IsThresholdError == true)
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgSendSettingHighLowValueError, MessageDialog.MessageTypes.Error);
                return;
            }

            // With auto check off, the user must answer Yes; any other answer returns without
            // writing.
            if (!IsAutoCheck && ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgSendSettingSelectController, MessageDialog.MessageTypes.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            this.SendDeviceAsync();
        }

        /// <summary>
        /// Runs WriteSettings on a thread pool thread so the UI thread stays free while the splash
        /// shows. Awaiting from the UI thread brings the continuation back to it, where dialogs and
        /// property notifications are raised.
        /// </summary>
        private async void SendDeviceAsync()
        {
            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgWritingSetting);

            var task = Task.Run(() =>
            {
                return this.HLGController.WriteSettings();
            });

            // Awaiting a one-element WhenAll behaves like awaiting the task itself; task.Result is
            // then available without blocking.
            await Task.WhenAll(new Task[] { task });

            // A false result from WriteSettings shows the communication error and leaves
            // IsModified un-raised; the splash closes in both cases.
            if (!task.Result)
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorSensor, MessageDialog.MessageTypes.Error);
            }
            else if (!this.HLGController.IsModified)
            {
                // The bound state is read again once the write left nothing modified. WriteSettings
                // carries no command for some settings (measure mode, span, …); re-reading while
                // those differ would send again in auto mode, without end.
                this.OnPropertyChanged(() => this.IsModified);
            }

            ((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();
        }

        private async void ExecuteReceiveDeviceCommandAsync()
        {
            // The confirmation message is formatted with the controller's sequence number;
            // anything but Yes returns before any splash is shown.
            if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(string.Format(Resources.MsgRecvSetting, HLGController.SequenceNo), MessageDialog.MessageTypes.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Resources.MsgReadingSetting);

            // A failed read shows the error but does not stop the rebinding below, so the page
            // still shows whatever DisplaySettings then holds.
            if (!await Task.Run(this.HLGController.ReadSettings))
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgComErrorSensor, MessageDialog.MessageTypes.Error);
            }

            ((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();

            // ConetDevice is taken again from AppManager's selected device, Settings is rebound
            // and every property is raised; the copy operation is cancelled last.
            this.ConetDevice = AppManager.Instance.SelectedDevice;
            this.Settings = this.HLGController.DisplaySettings;
            RaiseAllPropertyChanged();

            ((MainWindowVm)Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);
        }

        private void ExecuteBankOperationDialogCommand()
        {
            // Refused under write lock. Otherwise the bank dialog is shown, and once
            // ShowDialogWindow returns, Settings is rebound and every property is raised so the
            // view shows DisplaySettings as the dialog left it.
            if (AppSettings.Instance.IsWriteLock)
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgWriteLock, MessageDialog.MessageTypes.Error);
                return;
            }

            var dialog = new BankDialogVm();
            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowDialogWindow(dialog);

            this.Settings = this.HLGController.DisplaySettings;
            RaiseAllPropertyChanged();
        }
        private void ExecuteZeroSetOperationDialogCommand()
        {
            // Same flow as the bank command, with the zero-set dialog.
            if (AppSettings.Instance.IsWriteLock)
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgWriteLock, MessageDialog.MessageTypes.Error);
                return;
            }
            var dialog = new ZeroSetDialogVm();
            ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowDialogWindow(dialog);

            this.Settings = this.HLGController.DisplaySettings;
            RaiseAllPropertyChanged();
        }
        private void ExecuteSenseAdjustmentChangeCommand()
        {
            // Toggles between Auto and the last manual level. A manual level is saved in
            // decisionLevel before switching to Auto, and Auto switches back to the saved level.
            // Example: at Speed1, the level is saved and set to Auto; the next run restores
            // Speed1. Both assignments go through DecisionLevel, so SenseAdjustment and IsModified
            // are raised.
            if (this.DecisionLevel != ShutterValueLevels.Auto)
            {
                this.decisionLevel = this.DecisionLevel;
                this.DecisionLevel = ShutterValueLevels.Auto;
            }
            else
            {
                this.DecisionLevel = this.decisionLevel;
            }
        }
        #endregion
    }
}
