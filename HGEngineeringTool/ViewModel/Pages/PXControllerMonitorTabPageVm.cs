/*
 * Drives a monitor tab for a PX controller, with three ways to use it: live monitoring while
 * polling is on, logging frames read from the device, and replaying frames loaded from a saved
 * file. One timer serves both logging and replay. In Logging it asks the controller for new values
 * and appends them to SliderItems; in Playing it advances the slider one frame per tick. A private
 * StateFlag plus the StateProperties table decide which commands and controls are enabled. The
 * same page object is what gets written to a log file, so its DataMember fields form the file
 * format that ExecutePlayCommand reads back. EnterPage must run before any command, because
 * PXController is derived from the device it assigns.
 */
namespace HGEngineeringTool.ViewModel.Pages
{
    using CommonUI.Utilities.Helpers;
    using Solriro.Types;
    using ConetCommon.Logs;
    using ConetCommon.Utilities.Helpers;
    using SolveRex;
    using HGEngineeringTool.Drivers.PX.Commnad;
    using HGEngineeringTool.Model;
    using HGEngineeringTool.Model.Managers;
    using HGEngineeringTool.Properties;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Only members marked DataMember are written when the page saves itself as a log file: the
    /// logging mode, the two versions, the zone settings and the recorded frames. IsReference keeps
    /// shared objects as references within the saved graph.
    /// </summary>
    [DataContract(IsReference = true)]
    public class PXControllerMonitorTabPageVm : ViewModelBase, IPageVm
    {
        /// <summary>
        /// Page mode. Stop is live monitoring through polling. Logging and LoggingPause record from
        /// the device. Playing and PlayingPause replay a loaded file. Every control's enabled state
        /// is looked up from this value through StateProperties.FromState.
        /// </summary>
        private enum StateFlag
        {
            /// <summary>
            /// Default value, so a new page starts in Stop with the Stop row of StateProperties.
            /// </summary>
            Stop,
            Logging,
            /// <summary>
            /// Start stays enabled here, so ExecuteStartCommand also serves as resume.
            /// </summary>
            LoggingPause,
            Playing,
            PlayingPause,
        }

        /// <summary>
        /// Picks the timer period through UpdateLoggingCycle. Normal uses normalCycle and Fast uses
        /// fastCycle. It is serialized so replaying a file restores the mode it was recorded with.
        /// </summary>
        [DataContract]
        public enum LoggingModes
        {
            [EnumMember] Normal,
            [EnumMember] Fast,
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the handler and
        /// SliderValue push UI work through Dispatcher.Invoke. Logging and playback share this one
        /// timer; its interval comes only from UpdateLoggingCycle.
        /// </summary>
        private readonly System.Timers.Timer measureGraphUpdateTimer;

        /// <summary>
        /// The elapsed handler compares the controller's LoggingDatas count against this after each
        /// read. If each tick adds one entry, the limit is reached after 80000 × 0.2 s = 16000 s in
        /// Normal mode and after 80000 × 0.053 s = 4240 s in Fast mode.
        /// </summary>
        private readonly int loggingMaxCount = 80000;

        /// <summary>
        /// Cap on the recent-file list kept by AddPathList.
        /// </summary>
        private readonly int maxPathCount = 5;

        /// <summary>
        /// Timer interval in milliseconds for LoggingModes.Normal. It also sets the timer's initial
        /// interval in the constructor.
        /// </summary>
        private readonly int normalCycle = 200;

        /// <summary>
        /// Timer interval in milliseconds for LoggingModes.Fast.
        /// </summary>
        private readonly int fastCycle = 53;

        /// <summary>
        /// Set at the start of each elapsed tick and cleared at its end. A tick that finds it still
        /// set warns and skips on non-serial connections. Start, Play and image save clear it after
        /// starting the timer.
        /// </summary>
        private bool isTimerEventExecuting = false;

        /// <summary>
        /// Backing field for SelectedZoneIndex. ExecuteForcedSwitchingCommand writes it directly so
        /// the setter's device write is not triggered.
        /// </summary>
        private int selectedZoneIndex;

        /// <summary>
        /// Current frame position as a double. Every index into SliderItems or LoggingDatas
        /// truncates it with an int cast.
        /// </summary>
        private double silderValue;

        /// <summary>
        /// True only while SliderValue is raising its notifications. A second set that arrives
        /// during that window, with the timer running, stores the value but skips the redraw.
        /// </summary>
        private bool isShowExecute;

        /// <summary>
        /// Stays false until the controller first reports ViewDatas. Until then
        /// IsVisibleMonitorMask returns false, so no mask shows before any data has arrived.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// True while a stop-and-save dialog is open during logging. The elapsed handler still
        /// reads from the device but does not append to SliderItems while it is set.
        /// </summary>
        private bool isdialogShown = false;

        /// <summary>
        /// Makes the deserialize in ExecutePlayCommand and the serialize in
        /// ExecuteLogDataSaveCommand exclusive of each other, since one runs on a background task.
        /// </summary>
        private readonly object fileLockObject = new object();

        /// <summary>
        /// Read by every CanExecute method and enablement property. It is changed only through
        /// UpdateState, so the matching notifications are always raised.
        /// </summary>
        private StateFlag currentState;

        /// <summary>
        /// Serialized so a loaded file restores its sampling mode. Change it through LoggingMode,
        /// or call UpdateLoggingCycle afterwards, so the timer interval follows.
        /// </summary>
        [DataMember]
        private LoggingModes loggingMode;

        /// <summary>
        /// File-format version stored in every saved log.
        /// </summary>
        [DataMember]
        private readonly Version fileVersion = new Version(1, 0, 0, 0);

        /// <summary>
        /// Version of the running assembly, recorded in each saved log.
        /// </summary>
        [DataMember]
        private readonly Version toolVersion = Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// The path most recently added by AddPathList. UpdatePathList uses it to decide whether to
        /// pick a new selection after pruning missing files.
        /// </summary>
        private string lastSavedPath = string.Empty;

        private bool isVisibleZoomLimit;

        /// <summary>
        /// Builds every command and the timer, then applies the default Normal mode so Interval and
        /// LoggingCycle agree. The timer is created stopped, and ConetDevice stays null until
        /// EnterPage, so the CanExecute methods that dereference PXController are not ready before
        /// then.
        /// </summary>
        public PXControllerMonitorTabPageVm()
        {
            this.StartCommand = new DelegateCommand(this.ExecuteStartCommand, this.CanExecuteStartCommand);
            this.StopCommand = new DelegateCommand(this.ExecuteStopCommand, this.CanExecuteStopCommand);
            this.PauseCommand = new DelegateCommand(this.ExecutePauseCommand, this.CanExecutePauseCommand);
            this.PlayCommand = new DelegateCommand(this.ExecutePlayCommand, this.CanExecutePlayCommand);
            this.OpenFileDialogCommand = new DelegateCommand(this.ExecuteOpenFileDialogCommand, this.CanExecuteOpenFileDialogCommand);
            this.FrameFeedCommand = new DelegateCommand(this.ExecuteFrameFeedCommand, this.CanExecuteFrameFeedCommand);
            this.FrameBackCommand = new DelegateCommand(this.ExecuteFrameBackCommand, this.CanExecuteFrameBackCommand);
            this.ImageSaveCommand = new DelegateCommand(this.ExecuteImageSaveCommand, this.CanExecuteImageSaveCommand);
            this.LogDataSaveCommand = new DelegateCommand(this.ExecuteLogDataSaveCommand, this.CanExecuteLogDataSaveCommand);
            this.ForcedSwitchingCommand = new DelegateCommand(this.ExecuteForcedSwitchingCommand, this.CanExecuteForcedSwitchingCommand);
            this.ForcedOutputModeSwitchingCommand = new DelegateCommand(this.ExecuteForcedOutputModeSwitchingCommand, this.CanExecuteForcedOutputModeSwitchingCommand);
            // All four entries share one handler pair. The command parameter, a 1-based output
            // number, selects which output is forced.
            this.ForcedOutputOnCommand[0] = new DelegateCommand(this.ExecuteForcedOutputOnCommand, this.CanExecuteForcedOutputOnCommand);
            this.ForcedOutputOnCommand[1] = new DelegateCommand(this.ExecuteForcedOutputOnCommand, this.CanExecuteForcedOutputOnCommand);
            this.ForcedOutputOnCommand[2] = new DelegateCommand(this.ExecuteForcedOutputOnCommand, this.CanExecuteForcedOutputOnCommand);
            this.ForcedOutputOnCommand[3] = new DelegateCommand(this.ExecuteForcedOutputOnCommand, this.CanExecuteForcedOutputOnCommand);
            this.ForcedOutputOffCommand[0] = new DelegateCommand(this.ExecuteForcedOutputOffCommand, this.CanExecuteForcedOutputOffCommand);
            this.ForcedOutputOffCommand[1] = new DelegateCommand(this.ExecuteForcedOutputOffCommand, this.CanExecuteForcedOutputOffCommand);
            this.ForcedOutputOffCommand[2] = new DelegateCommand(this.ExecuteForcedOutputOffCommand, this.CanExecuteForcedOutputOffCommand);
            this.ForcedOutputOffCommand[3] = new DelegateCommand(this.ExecuteForcedOutputOffCommand, this.CanExecuteForcedOutputOffCommand);
            // Created with the Normal interval and not started; only Start, Play and the
            // image-save finally block start it.
            this.measureGraphUpdateTimer = new System.Timers.Timer(this.normalCycle);
            this.measureGraphUpdateTimer.Elapsed += this.MeasureGraphUpdateTimer_Elapsed;
            this.UpdateLoggingCycle(this.loggingMode);
        }

        /// <summary>
        /// Raised by AreaSettingUpdate on every ViewDatas change from the controller, with a boxed
        /// true as sender and null arguments.
        /// </summary>
        public event EventHandler GraphUpdated;

        public DelegateCommand StartCommand { get; private set; }

        public DelegateCommand StopCommand { get; private set; }

        public DelegateCommand PauseCommand { get; private set; }

        public DelegateCommand PlayCommand { get; private set; }

        public DelegateCommand OpenFileDialogCommand { get; private set; }

        public DelegateCommand FrameFeedCommand { get; private set; }

        public DelegateCommand FrameBackCommand { get; private set; }

        public DelegateCommand ImageSaveCommand { get; private set; }

        public DelegateCommand LogDataSaveCommand { get; private set; }

        public DelegateCommand ForcedSwitchingCommand { get; private set; }

        public DelegateCommand ForcedOutputModeSwitchingCommand { get; private set; }

        /// <summary>
        /// Assigned in EnterPage from AppManager's selected device; null before the first
        /// EnterPage.
        /// </summary>
        public ConetDevice ConetDevice { get; private set; }

        /// <summary>
        /// Uses an as cast, so it is null whenever the selected device is not a PXController.
        /// </summary>
        public PXController PXController
        {
            get
            {
                return this.ConetDevice as PXController;
            }
        }

        /// <summary>
        /// 1 when the controller is mounted upside down, otherwise 0. EndPosition returns the
        /// opposite value, so the two ends swap with orientation.
        /// </summary>
        public int StartPosition
        {
            get
            {
                if (this.PXController.Settings.IsUpsideDown)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int EndPosition
        {
            get
            {
                if (this.PXController.Settings.IsUpsideDown)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Filled by ZoneSettingCopyForGraph with a closed fan shape starting and ending at the
        /// origin.
        /// </summary>
        public ObservableCollection<PXPoint> UndetectAreaSeries { get; set; } = new ObservableCollection<PXPoint>();

        /// <summary>
        /// Holds the controller's zone settings in live mode and the loaded file's settings during
        /// replay. ZoneSettingCopyForGraph expects 16 entries, each with at least 3 area settings.
        /// </summary>
        [DataMember]
        public PXZoneSetSetting[] ZoneSelectorItems { get; set; }

        /// <summary>
        /// Points currently drawn. They are replaced with a new reference rather than edited, and
        /// each replacement is followed by an explicit notification. In live mode this is the
        /// controller's own ViewGraphDatas collection.
        /// </summary>
        public ObservableCollection<PXPoint> ViewDataItems { get; private set; } = new ObservableCollection<PXPoint>();

        [DataMember]
        public ObservableCollection<PXLoggingData> SliderItems { get; private set; } = new ObservableCollection<PXLoggingData>();

        /// <summary>
        /// Path that ExecutePlayCommand reads when starting from Stop. AddPathList and
        /// UpdatePathList set it.
        /// </summary>
        public string SelectedLoggingFile { get; set; } = string.Empty;

        /// <summary>
        /// Recent paths, newest first, capped at maxPathCount by AddPathList.
        /// </summary>
        public ObservableCollection<string> SavedLoggingFiles { get; private set; } = new ObservableCollection<string>();

        public int SwitchingInterval { get; set; } = 10;

        /// <summary>
        /// A change needs the user's consent. If logging is active, the user is also offered a
        /// save, and logging is then stopped whatever the answer. Only after that do the field,
        /// LoggingCycle and the timer interval change. Declining the first dialog leaves the old
        /// mode and raises no notification.
        /// </summary>
        public LoggingModes LoggingMode
        {
            get { return this.loggingMode; }

            set
            {
                if (this.loggingMode != value)
                {
                    if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgMeasureGraphSamplingChange, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    // In the Playing states IsLoggingModeEnabled is false, so this branch deals
                    // with the two logging states.
                    if (this.currentState == StateFlag.Logging || this.currentState == StateFlag.LoggingPause)
                    {
                        // Keeps the elapsed handler from appending frames while the modal dialog
                        // is up.
                        this.isdialogShown = true;
                        try
                        {
                            MessageBoxResult result = ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgLoggingStopSave, MessageDialog.MessageTypes.YesNo);
                            switch (result)
                            {
                                case MessageBoxResult.Yes:
                                    this.LogDataSaveCommand.Execute(null);
                                    break;
                                case MessageBoxResult.No:
                                    break;
                            }
                        }
                        finally
                        {
                            this.isdialogShown = false;
                            // Runs in finally, so logging stops even if the save throws. Only
                            // after that is the new interval applied.
                            this.DoStopProcess();
                        }
                    }

                    this.loggingMode = value;
                    this.OnPropertyChanged(() => this.LoggingMode);
                    // Applies the new interval to the timer at once, whether or not it is running.
                    this.UpdateLoggingCycle(this.loggingMode);
                }
            }
        }

        /// <summary>
        /// Current timer period in milliseconds, published for the view. It is updated only by
        /// UpdateLoggingCycle.
        /// </summary>
        public int LoggingCycle { get; private set; }

        /// <summary>
        /// Read from the state table. UpdateState raises its change notification.
        /// </summary>
        public bool IsLoggingModeEnabled
        {
            get
            {
                var prop = StateProperties.FromState(this.currentState);
                return prop.LoggingModeEnabled;
            }
        }

        public bool IsLoggingFileComboBoxEnabled
        {
            get
            {
                var prop = StateProperties.FromState(this.currentState);
                return prop.FileSelectEnabled;
            }
        }

        /// <summary>
        /// Zero-based zone set selection. While forced zone switching is on, a value from 0 to 15
        /// is first written to the device as zone set value + 1; for example 3 writes ZoneSetTypes
        /// 4. A failed write shows an error and keeps the previous index. When switching is off,
        /// the value is only stored, so syncing it from frame data never writes to the device.
        /// </summary>
        public int SelectedZoneIndex
        {
            get
            {
                return this.selectedZoneIndex;
            }

            set
            {
                // Limits device writes to the 16 zone sets that ZoneSettingCopyForGraph handles.
                // Values outside that range are stored without any write.
                if ((this.IsForcedZoneSwitching && value >= 0) && value <= 15)
                {
                    if (!this.PXController.WriteZoneSetNo((ZoneSetTypes)(value + 1)))
                    {
                        ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingFailure, MessageDialog.MessageTypes.Error);
                        return;
                    }
                }

                this.selectedZoneIndex = value;
                this.OnPropertyChanged(() => this.SelectedZoneIndex);
            }
        }

        /// <summary>
        /// Zone set number reported by the frame on display. It falls back to 1 when the frame has
        /// no view data or is not ranging.
        /// </summary>
        public int OutputSelectedZoneIndex { get; set; }

        /// <summary>
        /// True from EnterPage until ExitPage completes. Controller_PropertyChanged ignores every
        /// event while it is false.
        /// </summary>
        public bool IsMonitoring { get; set; }

        /// <summary>
        /// Mirrors the controller's ZoneSetType != 0 through ZoneSetTypeUpdate. While it is true,
        /// frames no longer drive SelectedZoneIndex.
        /// </summary>
        public bool IsForcedZoneSwitching { get; set; }

        public bool IsContinuousSwitching { get; set; }

        public bool IsSliderEnabled
        {
            get
            {
                var prop = StateProperties.FromState(this.currentState);
                return prop.SliderEnabled;
            }
        }

        /// <summary>
        /// Moves playback or review to frame (int)value. Changes smaller than 1e-6 and negative
        /// values are ignored. A value past the end of SliderItems is stored but draws nothing. How
        /// a frame is drawn depends on currentState.
        /// </summary>
        public double SliderValue
        {
            get
            {
                return this.silderValue;
            }

            set
            {
                // Skips the redraw when the value has not really changed, for example when a bound
                // slider echoes the same position back.
                if (Math.Abs(this.silderValue - value) < 0.000001)
                {
                    return;
                }

                if (value < 0)
                {
                    return;
                }

                this.silderValue = value;

                if (this.SliderItems.Count > value)
                {
                    // While the timer is running and an earlier set is still notifying, the new
                    // position is kept but not drawn.
                    if (this.measureGraphUpdateTimer.Enabled && this.isShowExecute)
                    {
                        return;
                    }
                    if (this.SliderItems.Count <= (int)this.silderValue)
                    {
                        return;
                    }

                    var data = this.SliderItems[(int)this.silderValue];
                    // Playing draws every frame, whatever its operation state, using the live
                    // mount angle. It copies the frame's outputs into the intrusion flags.
                    if (this.currentState == StateFlag.Playing)
                    {
                        this.ViewDataItems = data.GetGraphicDatas(this.PXController.Settings.MountAngle);

                        Array.Copy(data.Outputs, this.AreaIntrusionResults, this.AreaIntrusionResults.Length);
                        this.OutputSelectedZoneIndex = data.ViewDatas[0].ZoneSetNo;
                    }
                    else if (this.currentState == StateFlag.PlayingPause)
                    {
                        this.ViewDataItems = data.GetGraphicDatas(this.PXController.Settings.MountAngle);

                        Array.Copy(data.Outputs, this.AreaIntrusionResults, this.AreaIntrusionResults.Length);
                        this.OutputSelectedZoneIndex = data.ViewDatas[0].ZoneSetNo;
                        if (!this.IsForcedZoneSwitching)
                        {
                            if (this.SelectedZoneIndex != data.ViewDatas[0].ZoneSetNo)
                            {
                                this.SelectedZoneIndex = data.ViewDatas[0].ZoneSetNo;
                            }
                        }
                    }
                    else
                    {
                        if (data.OperationState == OperationState.Ranging)
                        {
                            this.ViewDataItems = data.GetGraphicDatas(this.PXController.Settings.MountAngle);

                            Array.Copy(data.Outputs, this.AreaIntrusionResults, this.AreaIntrusionResults.Length);
                            this.OutputSelectedZoneIndex = data.ViewDatas[0].ZoneSetNo;
                        }
                        else
                        {
                            // The view data is swapped for a fresh empty collection, so bindings
                            // see a new reference.
                            this.ViewDataItems.Clear();
                            this.ViewDataItems = null;
                            this.ViewDataItems = new ObservableCollection<PXPoint>();
                            this.AreaIntrusionResults[0] = false;
                            this.AreaIntrusionResults[1] = false;
                            this.AreaIntrusionResults[2] = false;
                            this.OutputSelectedZoneIndex = 1;
                        }
                    }

                    // Marks the notification window checked above. Dispatcher.Invoke is used
                    // because this setter is also reached from the timer thread, and it blocks
                    // until the UI has taken the notifications.
                    this.isShowExecute = true;
                    Application.Current.Dispatcher.Invoke(
                        () =>
                        {
                            this.OnPropertyChanged(() => this.ViewDataItems);
                            this.OnPropertyChanged(() => this.AreaIntrusionResults);
                            this.OnPropertyChanged(() => this.OutputSelectedZoneIndex);
                            // The mask depends on the frame at the new index, so it is refreshed
                            // together with the graph.
                            this.OnPropertyChanged(() => this.IsVisibleMonitorMask);
                        });
                    this.isShowExecute = false;
                }
            }
        }

        public bool IsVisibleZoomLimit
        {
            get { return this.isVisibleZoomLimit; }
            set
            {
                this.isVisibleZoomLimit = value;
                this.OnPropertyChanged(nameof(this.IsVisibleZoomLimit));
            }
        }

        /// <summary>
        /// Enable table for the page's controls. Each instance is built from one StateFlag and is
        /// read by the CanExecute methods and the Is...Enabled properties.
        /// </summary>
        private struct StateProperties
        {
            public bool SliderEnabled { get; private set; }

            public bool LoggingModeEnabled { get; private set; }

            public bool PauseButtonEnabled { get; private set; }

            public bool StopButtonEnabled { get; private set; }

            public bool StartButtonEnabled { get; private set; }

            public bool FeedButtonEnabled { get; private set; }

            public bool PlayButtonEnabled { get; private set; }

            public bool FileSelectEnabled { get; private set; }

            public bool ImageSaveButtonEnabled { get; private set; }

            public bool LogDataSaveButtonEnabled { get; private set; }

            public static StateProperties FromState(StateFlag state)
            {
                // These defaults are the Stop row: the slider, pause, stop and feed are off, while
                // start, play, file selection and both saves are on.
                StateProperties prop = default(StateProperties);
                prop.SliderEnabled = false;
                prop.LoggingModeEnabled = true;
                prop.PauseButtonEnabled = false;
                prop.StopButtonEnabled = false;
                prop.StartButtonEnabled = true;
                prop.FeedButtonEnabled = false;
                prop.PlayButtonEnabled = true;
                prop.FileSelectEnabled = true;
                prop.ImageSaveButtonEnabled = true;
                prop.LogDataSaveButtonEnabled = true;

                switch (state)
                {
                    // While logging, only pause, stop, the slider and the two save commands are
                    // active. Start, play and file selection are off.
                    case StateFlag.Logging:
                        prop.SliderEnabled = true;
                        prop.LoggingModeEnabled = true;
                        prop.PauseButtonEnabled = true;
                        prop.StopButtonEnabled = true;
                        prop.StartButtonEnabled = false;
                        prop.FeedButtonEnabled = false;
                        prop.PlayButtonEnabled = false;
                        prop.FileSelectEnabled = false;
                        prop.ImageSaveButtonEnabled = true;
                        prop.LogDataSaveButtonEnabled = true;
                        break;
                    // A logging pause re-enables start, which resumes logging, and enables frame
                    // stepping, while play stays off.
                    case StateFlag.LoggingPause:
                        prop.SliderEnabled = true;
                        prop.LoggingModeEnabled = true;
                        prop.PauseButtonEnabled = false;
                        prop.StopButtonEnabled = true;
                        prop.StartButtonEnabled = true;
                        prop.FeedButtonEnabled = true;
                        prop.PlayButtonEnabled = false;
                        prop.FileSelectEnabled = false;
                        prop.ImageSaveButtonEnabled = true;
                        prop.LogDataSaveButtonEnabled = true;
                        break;
                    // In both playback states the logging mode and log save are disabled, while
                    // stop, feed and the slider stay on. Play is on only while paused, and pause
                    // only while playing.
                    case StateFlag.PlayingPause:
                        prop.SliderEnabled = true;
                        prop.LoggingModeEnabled = false;
                        prop.PauseButtonEnabled = false;
                        prop.StopButtonEnabled = true;
                        prop.StartButtonEnabled = false;
                        prop.FeedButtonEnabled = true;
                        prop.PlayButtonEnabled = true;
                        prop.FileSelectEnabled = false;
                        prop.ImageSaveButtonEnabled = true;
                        prop.LogDataSaveButtonEnabled = false;
                        break;
                    case StateFlag.Playing:
                        prop.SliderEnabled = true;
                        prop.LoggingModeEnabled = false;
                        prop.PauseButtonEnabled = true;
                        prop.StopButtonEnabled = true;
                        prop.StartButtonEnabled = false;
                        prop.FeedButtonEnabled = true;
                        prop.PlayButtonEnabled = false;
                        prop.FileSelectEnabled = false;
                        prop.ImageSaveButtonEnabled = true;
                        prop.LogDataSaveButtonEnabled = false;
                        break;
                    default:
                        break;  // StateFlag.Stop;
                }

                return prop;
            }
        }

        /// <summary>
        /// One flag per area, three in all. Filled with Array.Copy from the controller or from a
        /// frame's outputs, taking only the first three elements, so the source needs at least
        /// three.
        /// </summary>
        public bool[] AreaIntrusionResults { get; private set; } = new bool[3];

        /// <summary>
        /// Stored on the main window's view model rather than here, so the logging mask is shared
        /// with the rest of the window.
        /// </summary>
        public bool IsVisibleLoggingMask
        {
            get {

                return ((MainWindowVm)Application.Current.MainWindow.DataContext).IsVisibleLoggingMask;

            }
            private set
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).IsVisibleLoggingMask = value;
                OnPropertyChanged(() => this.IsVisibleLoggingMask);
            }
        }

        /// <summary>
        /// Decides whether the graph is masked. With polling on, the live controller is masked when
        /// it is not connected or not ranging. With polling off, the frame at the slider position
        /// is masked when it was recorded disconnected or not ranging. It is false with no frames,
        /// with the position past the end, or before the first data.
        /// </summary>
        public bool IsVisibleMonitorMask
        {
            get
            {
                if (!this.initialized)
                {
                    return false;
                }

                if (this.PXController == null)
                {
                    return false;
                }

                if (PollingManager.Instance.IsEnabled)
                {
                    // オンライン時の現在値モニタ表示

                    if (this.PXController.ConnectionState != ConetEnums.ConnectionStatus.Connected)
                    {
                        return true;
                    }

                    if (this.PXController.OperationStatus != OperationState.Ranging)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    // ローカルで現在値モニタデータを解析

                    if (this.PXController.LoggingDatas.Count == 0)
                    {
                        return false;
                    }

                    if (this.PXController.LoggingDatas.Count <= (int)this.silderValue)
                    {
                        return false;
                    }

                    if (this.PXController.LoggingDatas[(int)this.silderValue].IsDisconnect)
                    {
                        return true;
                    }

                    if (this.PXController.LoggingDatas[(int)this.silderValue].OperationState != OperationState.Ranging)
                    {
                        return true;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Bound toggle state. The dialogs revert it when the user declines or a write fails, and
        /// IoIndicatorUpdate resyncs it from the controller.
        /// </summary>
        public bool IsForcedOutputMode { get; set; }

        /// <summary>
        /// One command per output, reached with parameters 1 to 4. CanExecute turns on only the
        /// command that would change the output's current state.
        /// </summary>
        public DelegateCommand[] ForcedOutputOnCommand { get; private set; } = new DelegateCommand[4];

        public DelegateCommand[] ForcedOutputOffCommand { get; private set; } = new DelegateCommand[4];

        /// <summary>
        /// First detaches the callbacks from whichever controller this page held before, and copies
        /// that controller's frames into the slider when it is online. It then switches to
        /// AppManager's selected device and attaches. The ReadIoIndictor increment here is paired
        /// with a decrement on every path where ExitPage returns true.
        /// </summary>
        public void EnterPage()
        {
            // First, you need to check the connection state and release the event.

            ConetLog.Assert(AppManager.Instance.SelectedDevice != null, LogTypes.App, "設計上ここには来ない。");
            this.IsMonitoring = true;

            // On the first entry ConetDevice is still null, so this block is skipped.
            if (this.PXController != null)
            {
                if (this.PXController.IsOnline)
                {
                    switch (this.PXController.DeviceInfo.ConnectionInfo.ConnectionState)
                    {
                        case ConetEnums.ConnectionStatus.Connected:
                        case ConetEnums.ConnectionStatus.Timeout:
                            break;
                        default:
                            ConetLog.Print(LogLevels.Error, LogTypes.App, "設計上ここには来ない。");
                            break;
                    }

                    Application.Current.Dispatcher.Invoke(
                        () =>
                        {
                            this.SliderItems.Clear();
                            if (this.PXController.LoggingDatas != null && this.PXController.LoggingDatas.Count > 0)
                            {
                                foreach (var item in this.PXController.LoggingDatas)
                                {
                                    this.SliderItems.Add(item);
                                }
                            }
                        });

                }

                // Stops the previously held controller from calling back into this page.
                this.PXController.IoIndicatorUpdate = null;
                this.PXController.ZoneSetTypeUpdate = null;
            }

            this.ConetDevice = AppManager.Instance.SelectedDevice;

            if (this.PXController != null)
            {
                if (this.PXController.IsOnline)
                {
                    // The output mode is read only when the device is online; offline devices keep
                    // their last values.
                    this.PXController.ReadOutputMode();
                }

                PollingManager.Instance.ReadIoIndictor++;
                this.PXController.IoIndicatorUpdate = this.IoIndicatorUpdate;
                this.PXController.ZoneSetTypeUpdate = this.ZoneSetTypeUpdate;
                // Removing before adding keeps a single subscription when the same controller is
                // entered again.
                this.PXController.PropertyChanged -= this.Controller_PropertyChanged;
                this.PXController.PropertyChanged += this.Controller_PropertyChanged;

                // In live mode the page draws the controller's own point collection.
                this.ViewDataItems = this.PXController.ViewGraphDatas;
                this.ZoneSelectorItems = this.PXController.Settings.ZoneSetting;

                // Needs ZoneSelectorItems assigned first, since it rebuilds the graph shapes from
                // those settings.
                this.ZoneSettingCopyForGraph();
                this.RaiseAllPropertyChanged();
            }
        }

        /// <summary>
        /// Returns false, which cancels leaving, only when the user declines turning off forced
        /// output or zone switching. A failed write still returns true, after decrementing the
        /// counter and showing an error. Forced output is undone before zone switching, and in the
        /// same order as ExecuteForcedOutputModeSwitchingCommand: outputs first, then the test
        /// setting.
        /// </summary>
        public bool ExitPage()
        {
            if (this.PXController.IsForcedOutputMode)
            {
                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputOffCheck, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }

                if (!this.PXController.WriteForcedOutput(this.PXController.Outputs, false))
                {
                    PollingManager.Instance.ReadIoIndictor--;
                    this.IsMonitoring = false;
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputModeOffChangedFailure, MessageDialog.MessageTypes.Error);
                    return true;
                }

                if (!this.PXController.WriteTestSetting(false))
                {
                    PollingManager.Instance.ReadIoIndictor--;
                    this.IsMonitoring = false;
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputModeOffChangedFailure, MessageDialog.MessageTypes.Error);
                    return true;
                }
            }

            // A non-zero ZoneSetType means the zone set is forced. It is handed back to the inputs
            // with FollowInputInformation.
            if (this.PXController.ZoneSetType != 0)
            {
                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingOffCheck, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }

                if (!this.PXController.WriteZoneSetNo(ZoneSetTypes.FollowInputInformation))
                {
                    PollingManager.Instance.ReadIoIndictor--;
                    this.IsMonitoring = false;
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingFailure, MessageDialog.MessageTypes.Error);
                    return true;
                }
            }

            PollingManager.Instance.ReadIoIndictor--;
            this.IsMonitoring = false;
            return true;
        }

        /// <summary>
        /// Prunes the recent list whenever the file combo box drops down, so deleted files are not
        /// offered.
        /// </summary>
        public void LoggingFileComboBoxOpened(object sender, EventArgs e)
        {
            this.UpdatePathList();
        }

        /// <summary>
        /// Handles only "ViewDatas", and only while monitoring. It marks the first data, refreshes
        /// the mask, applies the mount angle to the graph points, syncs the zone indices,
        /// republishes the points, raises GraphUpdated and copies the controller's intrusion flags.
        /// </summary>
        private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.IsMonitoring)
            {
                switch (e.PropertyName)
                {
                    case "ViewDatas":
                        if (!this.initialized)
                        {
                            this.initialized = true;
                        }

                        this.OnPropertyChanged(() => this.IsVisibleMonitorMask);

                        if (this.PXController.ViewDatas != null && this.PXController.ViewDatas.Length > 0)
                        {
                            foreach (var p in this.PXController.ViewGraphDatas)
                            {
                                // Every point takes the current mount angle as its Th0, so the
                                // graph follows orientation changes.
                                p.Th0 = this.PXController.Settings.MountAngle;
                            }

                            // Frame data drives the zone selector only while forced switching is
                            // off, so a forced selection is never overwritten.
                            if (!this.IsForcedZoneSwitching)
                            {
                                if (this.SelectedZoneIndex != this.PXController.ViewDatas[0].ZoneSetNo)
                                {
                                    this.SelectedZoneIndex = this.PXController.ViewDatas[0].ZoneSetNo;
                                }
                            }

                            if (this.OutputSelectedZoneIndex != this.PXController.ViewDatas[0].ZoneSetNo)
                            {
                                this.OutputSelectedZoneIndex = this.PXController.ViewDatas[0].ZoneSetNo;
                                Application.Current.Dispatcher.Invoke(
                                    () =>
                                    {
                                        this.OnPropertyChanged(() => this.OutputSelectedZoneIndex);
                                    });
                            }
                        }
                        else
                        {
                            // With no view data the displayed output zone falls back to 1, as the
                            // replay path does.
                            this.OutputSelectedZoneIndex = 1;
                        }

                        this.ViewDataItems = this.PXController.ViewGraphDatas;

                        this.AreaSettingUpdate();

                        // Copies the first three flags rather than sharing the array, so the
                        // page's array reference never changes.
                        Array.Copy(this.PXController.AreaIntrusionResults, this.AreaIntrusionResults, this.AreaIntrusionResults.Length);
                        Application.Current.Dispatcher.Invoke(
                            () =>
                            {
                                this.OnPropertyChanged(() => this.ViewDataItems);
                                this.OnPropertyChanged(() => this.AreaIntrusionResults);
                            });
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Tells listeners the graph needs a refresh; it carries no data.
        /// </summary>
        private void AreaSettingUpdate()
        {
            this.GraphUpdated?.Invoke(true, null);
        }

        /// <summary>
        /// Only Logging and Playing show the logging mask, and only Stop hides it; the pause states
        /// leave it as it was. After the state changes, the enablement properties are notified and
        /// every state-driven command re-queries CanExecute. The forced-output commands are not
        /// refreshed here.
        /// </summary>
        private void UpdateState(StateFlag state)
        {
            if (state == StateFlag.Logging || state == StateFlag.Playing)
            {
                this.IsVisibleLoggingMask = true;
            }
            else if (state == StateFlag.Stop)
            {
                this.IsVisibleLoggingMask = false;
            }

            this.currentState = state;

            this.OnPropertyChanged(() => this.IsSliderEnabled);
            this.OnPropertyChanged(() => this.IsLoggingModeEnabled);
            this.OnPropertyChanged(() => this.IsLoggingFileComboBoxEnabled);

            this.StartCommand.RaiseCanExecuteChanged();
            this.StopCommand.RaiseCanExecuteChanged();
            this.PauseCommand.RaiseCanExecuteChanged();
            this.PlayCommand.RaiseCanExecuteChanged();
            this.FrameBackCommand.RaiseCanExecuteChanged();
            this.FrameFeedCommand.RaiseCanExecuteChanged();
            this.OpenFileDialogCommand.RaiseCanExecuteChanged();
            this.ImageSaveCommand.RaiseCanExecuteChanged();
            this.LogDataSaveCommand.RaiseCanExecuteChanged();
            this.ForcedSwitchingCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rebuilds the drawable outline of each of 16 zone sets × 3 areas. Disabled areas get an
        /// empty collection. Polygon areas are converted point by point, and any other mode is
        /// drawn as a pie. It then builds the undetected fan: the origin, 81 points at radius 4000
        /// for angles −40 to 40, and the origin again, 83 points in all.
        /// </summary>
        private void ZoneSettingCopyForGraph()
        {
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    this.ZoneSelectorItems[i].AreaSettings[j].GraphDataPoints = new ObservableCollection<PXPoint>();
                    if (this.ZoneSelectorItems[i].AreaSettings[j].IsEnable)
                    {
                        if (this.ZoneSelectorItems[i].AreaSettings[j].AreaSettingMode == AreaSettingModes.Polygon)
                        {
                            this.ConvertPolygon(i, j);
                        }
                        else
                        {
                            this.ConvertPie(i, j);
                        }
                    }
                }
            }

            this.UndetectAreaSeries.Clear();
            this.UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 0, 0, this.PXController.Settings.MountAngle));

            for (var ii = -40; ii <= 40; ii++)
            {
                this.UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 4000, ii, this.PXController.Settings.MountAngle));
            }

            this.UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 0, 0, this.PXController.Settings.MountAngle));
        }

        /// <summary>
        /// Builds a closed pie outline from the first two ArcPoints. The angle sweeps from the
        /// smaller Th to the larger in steps of 0.5 at the first point's radius, with the origin at
        /// both ends. Example: Th 10 and −5 give 31 arc points (−5, −4.5, … 10) plus 2 origins, 33
        /// points in all. The second point's radius is not used.
        /// </summary>
        private void ConvertPie(int zoneindex, int areaIndex)
        {
            var sourcePoints = this.ZoneSelectorItems[zoneindex].AreaSettings[areaIndex].ArcPoints;
            var th1 = Math.Min(sourcePoints[0].Th, sourcePoints[1].Th);
            var th2 = Math.Max(sourcePoints[0].Th, sourcePoints[1].Th);

            var destPoints = this.ZoneSelectorItems[zoneindex].AreaSettings[areaIndex].GraphDataPoints;
            destPoints.Clear();
            destPoints.Add(new PXPoint(0, 0, 0, 0));
            for (var th = th1; th <= th2; th += 0.5)
            {
                destPoints.Add(new PXPoint(0, 0, 0, sourcePoints[0].R, th, sourcePoints[0].Th0));
            }
            destPoints.Add(new PXPoint(0, 0, 0, 0));
        }

        /// <summary>
        /// Delegates to PXPoint.ConvertPolygon, which fills the area's graph collection from its
        /// data points.
        /// </summary>
        private void ConvertPolygon(int zoneindex, int areaIndex)
        {
            var sourcePoints = this.ZoneSelectorItems[zoneindex].AreaSettings[areaIndex].DataPoints;
            var destPoints = this.ZoneSelectorItems[zoneindex].AreaSettings[areaIndex].GraphDataPoints;

            PXPoint.ConvertPolygon(sourcePoints, destPoints);
        }

        /// <summary>Triggered at Start button ON.</summary>
        private void ExecuteStartCommand()
        {
            PollingManager.Instance.IsEnabled = false;
            this.UpdateLoggingCycle(this.loggingMode);
            this.measureGraphUpdateTimer.Start();
            this.isTimerEventExecuting = false;
            this.UpdateState(StateFlag.Logging);
        }

        /// <summary>Judge whether the Start button can order.</summary>
        /// <returns>It is true when the start button can push.</returns>
        private bool CanExecuteStartCommand()
        {
            // Forced output mode blocks starting; IoIndicatorUpdate re-queries this when the mode
            // changes.
            if (this.PXController.IsForcedOutputMode)
            {
                return false;
            }

            var prop = StateProperties.FromState(this.currentState);
            return prop.StartButtonEnabled;
        }

        /// <summary>Triggered at Stop button ON.</summary>
        private void ExecuteStopCommand()
        {
            if (this.currentState == StateFlag.Logging || this.currentState == StateFlag.LoggingPause)
            {
                this.isdialogShown = true;
                try
                {
                    MessageBoxResult result = ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgLoggingStopSave, MessageDialog.MessageTypes.YesNoCancel);
                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            this.LogDataSaveCommand.Execute(null);
                            break;
                        case MessageBoxResult.Cancel:
                            return;
                        case MessageBoxResult.No:
                            break;
                    }
                }
                finally
                {
                    this.isdialogShown = false;
                }
            }

            this.DoStopProcess();
        }

        /// <summary>
        /// Shared by Stop, the logging mode change and a full buffer. It discards the recorded
        /// frames, restores the live view and the controller's zone settings, re-enables polling
        /// and returns to Stop.
        /// </summary>
        private void DoStopProcess()
        {
            this.measureGraphUpdateTimer.Enabled = false;
            // Waits two timer periods, 400 ms in Normal or 106 ms in Fast, so a tick already
            // running can finish. The calling thread is blocked for that time.
            Thread.Sleep((int)this.measureGraphUpdateTimer.Interval * 2);   // 一応、念のための待機。
            // Clears the controller's list as well, so the next logging run starts from an empty
            // buffer.
            this.PXController.LoggingDatas.Clear();

            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    this.SliderItems.Clear();
                });
            this.ViewDataItems = this.PXController.ViewGraphDatas;
            this.OnPropertyChanged(() => this.ViewDataItems);

            this.ZoneSelectorItems = this.PXController.Settings.ZoneSetting;
            this.OnPropertyChanged(() => this.ZoneSelectorItems);

            PollingManager.Instance.IsEnabled = true;
            this.UpdateState(StateFlag.Stop);
        }

        /// <summary>Judge whether the Stop button can order.</summary>
        /// <returns>It is true when the Stop button can push.</returns>
        private bool CanExecuteStopCommand()
        {
            var prop = StateProperties.FromState(this.currentState);
            return prop.StopButtonEnabled;
        }

        /// <summary>Triggered at Pause button ON.</summary>
        private void ExecutePauseCommand()
        {
            this.measureGraphUpdateTimer.Stop();
            if (this.currentState == StateFlag.Logging)
            {
                this.UpdateState(StateFlag.LoggingPause);
            }
            else if (this.currentState == StateFlag.Playing)
            {
                this.UpdateState(StateFlag.PlayingPause);
            }
        }

        /// <summary>Judge whether the Pause button can order.</summary>
        /// <returns>It is true when the Pause button can push.</returns>
        private bool CanExecutePauseCommand()
        {
            var prop = StateProperties.FromState(this.currentState);
            return prop.PauseButtonEnabled;
        }

        /// <summary>Triggered at Play button ON.</summary>
        private async void ExecutePlayCommand()
        {
            if (this.PXController.ZoneSetType != 0)
            {
                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingOffCheck, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }

                if (!this.PXController.WriteZoneSetNo(ZoneSetTypes.FollowInputInformation))
                {
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingFailure, MessageDialog.MessageTypes.Error);
                    return;
                }
            }

            if (this.currentState == StateFlag.Stop)
            {
                try
                {
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = true;
                    PXControllerMonitorTabPageVm tmp = null;
                    var loadTask = Task.Run(
                        () =>
                        {
                            try
                            {
                                // A missing file is thrown and caught below, so it ends up as a
                                // false result like a read failure.
                                if (!File.Exists(this.SelectedLoggingFile))
                                {
                                    throw new Exception("The logging file is unfound");
                                }

                                // The old frames are cleared before reading, so a failed load
                                // leaves the slider empty.
                                if (this.PXController.LoggingDatas.Count() > 0)
                                {
                                    this.PXController.LoggingDatas.Clear();
                                }

                                if (this.SliderItems.Count > 0)
                                {
                                    this.SliderItems.Clear();
                                }

                                object obj = null;
                                lock (this.fileLockObject)
                                {
                                    // Only FailedFileRead is treated as failure here; the object
                                    // obtained is then cast to this page type.
                                    if (FileHelper.Deserialize<PXControllerMonitorTabPageVm>(this.SelectedLoggingFile, out obj, new List<Type> { typeof(PXControllerMonitorTabPageVm) }) == FileHelper.DeserializeErrors.FailedFileRead)
                                    {
                                        return false;
                                    }
                                }

                                tmp = (PXControllerMonitorTabPageVm)obj;
                            }
                            catch (Exception)
                            {
                                return false;
                            }

                            return true;
                        });
                    // Awaiting resumes on the captured UI context, so the copies below run on the
                    // UI thread.
                    await Task.WhenAll(loadTask);

                    // tmp is assigned only inside the task, so it stays null whenever
                    // deserialization did not produce an object.
                    if (tmp != null)
                    {
                        this.loggingMode = tmp.loggingMode;
                        this.OnPropertyChanged(() => this.LoggingMode);
                        // Restores the recorded mode's interval, so frames replay at the period
                        // they were logged with.
                        this.UpdateLoggingCycle(this.loggingMode);

                        foreach (var slder in tmp.SliderItems)
                        {
                            this.SliderItems.Add(slder);
                        }

                        this.ZoneSelectorItems = tmp.ZoneSelectorItems;
                        // Rebuilds the shapes from the file's zone settings, so replay shows the
                        // areas as they were when recorded.
                        this.ZoneSettingCopyForGraph();
                        this.OnPropertyChanged(() => this.ZoneSelectorItems);

                        this.SliderValue = 0;
                    }

                    if (!loadTask.Result)
                    {
                        ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgFileLoadFailure, MessageDialog.MessageTypes.Error);
                        return;
                    }
                }
                finally
                {
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
                }
            }

            // Polling stays off during playback; DoStopProcess restores it when playback stops.
            PollingManager.Instance.IsEnabled = false;
            this.measureGraphUpdateTimer.Start();
            this.isTimerEventExecuting = false;
            this.UpdateState(StateFlag.Playing);
        }

        /// <summary>Judge whether the Play button can order.</summary>
        /// <returns>It is true when the Play button can push.</returns>
        private bool CanExecutePlayCommand()
        {
            if (this.PXController.IsForcedOutputMode)
            {
                return false;
            }

            var prop = StateProperties.FromState(this.currentState);
            return prop.PlayButtonEnabled;
        }

        /// <summary>Triggered at OpenFileDialog button ON.</summary>
        private void ExecuteOpenFileDialogCommand()
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = Resources.OtherFileDialogBinaryFilter;
            var result = dlg.ShowDialog();
            if (result == true)
            {
                this.AddPathList(dlg.FileName);
            }
        }

        /// <summary>Judge whether the OpenFileDialog button can order.</summary>
        /// <returns>It is true when the OpenFileDialog button can push.</returns>
        private bool CanExecuteOpenFileDialogCommand()
        {
            if (this.PXController.IsForcedOutputMode)
            {
                return false;
            }

            var prop = StateProperties.FromState(this.currentState);
            return prop.FileSelectEnabled;
        }

        /// <summary>Triggered at FrameFeed button ON.</summary>
        private void ExecuteFrameFeedCommand()
        {
            if (this.SliderValue <= this.SliderItems.Count)
            {
                byte zoneNo = 0xFF;

                if (this.SliderItems[(int)this.SliderValue].ViewDatas != null && this.SliderItems[(int)this.SliderValue].ViewDatas.Length > 0)
                {
                    zoneNo = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                }

                // The scan starts at the current frame, which matches itself and is passed over.
                for (int i = (int)this.SliderValue; i < this.SliderItems.Count; i++)
                {
                    var item = this.SliderItems[i];
                    if (item.ViewDatas != null && item.ViewDatas.Length > 0 && zoneNo != item.ViewDatas[0].ZoneSetNo)
                    {
                        this.SliderValue = i;
                        this.OnPropertyChanged(() => this.SliderValue);
                        if (!this.IsForcedZoneSwitching)
                        {
                            if (this.SelectedZoneIndex != this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo)
                            {
                                this.SelectedZoneIndex = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                            }
                        }

                        return;
                    }
                }

                // No zone change ahead, so the last frame is shown.
                this.SliderValue = this.SliderItems.Count - 1;
                this.OnPropertyChanged(() => this.SliderValue);
                if (!this.IsForcedZoneSwitching)
                {
                    if (this.SelectedZoneIndex != this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo)
                    {
                        this.SelectedZoneIndex = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                    }
                }
            }
        }

        /// <summary>Judge whether the FrameFeed button can order.</summary>
        /// <returns>It is true when the FrameFeed button can push.</returns>
        private bool CanExecuteFrameFeedCommand()
        {
            if (this.PXController.IsForcedOutputMode)
            {
                return false;
            }

            var prop = StateProperties.FromState(this.currentState);
            return prop.FeedButtonEnabled && this.SliderItems.Count > 0;
        }

        /// <summary>Triggered at FrameBack button ON.</summary>
        private void ExecuteFrameBackCommand()
        {
            if (this.SliderValue <= this.SliderItems.Count)
            {
                if (this.SliderItems[(int)this.SliderValue].ViewDatas != null && this.SliderItems[(int)this.SliderValue].ViewDatas.Length > 0)
                {
                    var zoneNo = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                }

                for (int i = (int)this.SliderValue; i >= 0; i--)
                {
                    if (i <= 0)
                    {
                        this.SliderValue = 0;
                        this.OnPropertyChanged(() => this.SliderValue);
                        if (!this.IsForcedZoneSwitching)
                        {
                            if (this.SelectedZoneIndex != this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo)
                            {
                                this.SelectedZoneIndex = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                            }
                        }

                        return;
                    }

                    var startItem = this.SliderItems[i];
                    if (startItem.ViewDatas != null && startItem.ViewDatas.Length >= 0)
                    {
                        // Walks back from the previous frame to the first one that has view data,
                        // whose zone set becomes the run being measured.
                        for (int k = i - 1; k >= 0; k--)
                        {
                            if (k <= 0)
                            {
                                this.SliderValue = 0;
                                this.OnPropertyChanged(() => this.SliderValue);
                                if (!this.IsForcedZoneSwitching)
                                {
                                    if (this.SelectedZoneIndex != this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo)
                                    {
                                        this.SelectedZoneIndex = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                                    }
                                }

                                return;
                            }

                            if (this.SliderItems[k].ViewDatas != null && this.SliderItems[k].ViewDatas.Length > 0)
                            {
                                var zoneNo = this.SliderItems[k].ViewDatas[0].ZoneSetNo;
                                // Walks back until the zone set changes; the frame after that
                                // change, j + 1, is the start of the run.
                                for (int j = k - 1; j >= 0; j--)
                                {
                                    if (j <= 0)
                                    {
                                        this.SliderValue = 0;
                                        this.OnPropertyChanged(() => this.SliderValue);
                                        if (!this.IsForcedZoneSwitching)
                                        {
                                            if (this.SelectedZoneIndex != this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo)
                                            {
                                                this.SelectedZoneIndex = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                                            }
                                        }

                                        return;
                                    }

                                    if (this.SliderItems[j].ViewDatas != null && this.SliderItems[j].ViewDatas.Length > 0)
                                    {
                                        if (zoneNo != this.SliderItems[j].ViewDatas[0].ZoneSetNo)
                                        {
                                            this.SliderValue = j + 1;
                                            this.OnPropertyChanged(() => this.SliderValue);
                                            if (!this.IsForcedZoneSwitching)
                                            {
                                                if (this.SelectedZoneIndex != this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo)
                                                {
                                                    this.SelectedZoneIndex = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                                                }
                                            }

                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Judge whether the FrameBack button can order.</summary>
        /// <returns>It is true when the FrameBack button can push.</returns>
        private bool CanExecuteFrameBackCommand()
        {
            if (this.PXController.IsForcedOutputMode)
            {
                return false;
            }

            var prop = StateProperties.FromState(this.currentState);
            return prop.FeedButtonEnabled && this.SliderItems.Count > 0;
        }

        /// <summary>Judge whether the ImageSave button can order.</summary>
        /// <param name="parameter">It is a GUI object.</param>
        /// <returns>It is true when the ImageSave button can push.</returns>
        private bool CanExecuteImageSaveCommand(object parameter)
        {
            var prop = StateProperties.FromState(this.currentState);
            return prop.ImageSaveButtonEnabled;
        }

        /// <summary>Triggered at ImageSave button ON.</summary>
        /// <param name="parameter">It is a GUI object.</param>
        private void ExecuteImageSaveCommand(object parameter)
        {
            try
            {
                this.measureGraphUpdateTimer.Stop();
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = true;
                VisualCaptureHelper.SaveCapture(VisualCaptureHelper.GetCapture(parameter as Visual));
            }
            catch (Exception ex)
            {
                // A failed capture is logged at Info level and reported to the user. The timer is
                // still restarted.
                ConetLog.Print(LogLevels.Info, LogTypes.App, ex.Message);
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgFileSaveFailure, MessageDialog.MessageTypes.Error);
            }
            finally
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
                this.measureGraphUpdateTimer.Start();
                this.isTimerEventExecuting = false;
            }
        }

        /// <summary>Judge whether the LogDataSave button can order.</summary>
        /// <param name="parameter">It is a GUI object.</param>
        /// <returns>It is true when the LogDataSave button can push.</returns>
        private bool CanExecuteLogDataSaveCommand(object parameter)
        {
            var prop = StateProperties.FromState(this.currentState);
            return prop.LogDataSaveButtonEnabled;
        }

        /// <summary>Triggered at LogDataSave button ON.</summary>
        /// <param name="parameter">It is a GUI object.</param>
        private void ExecuteLogDataSaveCommand(object parameter)
        {
            try
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = true;
                var dlg = new SaveFileDialog();
                dlg.Filter = Resources.OtherFileDialogBinaryFilter;
                var result = dlg.ShowDialog();
                // A cancelled dialog returns at once; the finally block still hides the overlay.
                if (result == false)
                {
                    return;
                }

                lock (this.fileLockObject)
                {
                    // A failed serialization is reported as a thrown one is, and its path is not
                    // added to the recent list.
                    if (!FileHelper.Serialize(this, new List<Type> { typeof(PXControllerMonitorTabPageVm) }, dlg.FileName, FileHelper.SerializeFormat.Binary))
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.App, "[ExecuteLogDataSaveCommand]FileWriteError");
                        ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgFileSaveFailure, MessageDialog.MessageTypes.Error);
                        return;
                    }
                }

                this.AddPathList(dlg.FileName);
            }
            catch (Exception ex)
            {
                ConetLog.Print(LogLevels.Info, LogTypes.App, ex.Message);
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgFileSaveFailure, MessageDialog.MessageTypes.Error);
            }
            finally
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
            }
        }

        /// <summary>Judge whether the ForcedSwitching button can order.</summary>
        /// <returns>It is true when the ForcedSwitching button can push.</returns>
        private bool CanExecuteForcedSwitchingCommand()
        {
            if (this.currentState == StateFlag.Playing || this.currentState == StateFlag.PlayingPause)
            {
                return false;
            }

            return true;
        }

        /// <summary>Triggered at ForcedSwitching button ON.</summary>
        private void ExecuteForcedSwitchingCommand()
        {
            if (this.PXController.ZoneSetType == 0)
            {
                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingOnCheck, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                {
                    this.IsForcedZoneSwitching = false;
                    this.OnPropertyChanged(() => this.IsForcedZoneSwitching);
                    return;
                }

                if (!this.PXController.WriteZoneSetNo(ZoneSetTypes.SelectedZoneSet1))
                {
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingModeStartFailure, MessageDialog.MessageTypes.Error);
                }

                this.selectedZoneIndex = 0;
                this.OnPropertyChanged(() => this.SelectedZoneIndex);
            }
            else
            {
                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingOffCheck, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                {
                    this.IsForcedZoneSwitching = true;
                    this.OnPropertyChanged(() => this.IsForcedZoneSwitching);
                    return;
                }

                if (!this.PXController.WriteZoneSetNo(ZoneSetTypes.FollowInputInformation))
                {
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerZoneSwitchingModeEndFailure, MessageDialog.MessageTypes.Error);
                }
            }

            this.OnPropertyChanged(() => this.IsForcedZoneSwitching);
            this.StartCommand.RaiseCanExecuteChanged();
            this.PlayCommand.RaiseCanExecuteChanged();
            this.OpenFileDialogCommand.RaiseCanExecuteChanged();

            this.ZoneSetTypeUpdate();
        }

        /// <summary>Triggered at ForcedOutputMode button ON.</summary>
        private void ExecuteForcedOutputModeSwitchingCommand()
        {
            if (!this.PXController.IsForcedOutputMode)
            {
                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputOnCheck, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                {
                    this.IsForcedOutputMode = !this.IsForcedOutputMode;
                    this.OnPropertyChanged(() => this.IsForcedOutputMode);
                    return;
                }
            }
            else
            {
                if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputOffCheck, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes)
                {
                    this.IsForcedOutputMode = !this.IsForcedOutputMode;
                    this.OnPropertyChanged(() => this.IsForcedOutputMode);
                    return;
                }
            }

            if (!this.PXController.IsForcedOutputMode)
            {
                if (!this.PXController.WriteTestSetting(true))
                {
                    this.IsForcedOutputMode = !this.IsForcedOutputMode;
                    this.OnPropertyChanged(() => this.IsForcedOutputMode);
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputModeOnChangedFailure, MessageDialog.MessageTypes.Error);
                    return;
                }

                if (!this.PXController.WriteForcedOutput(this.PXController.Outputs, true))
                {
                    this.IsForcedOutputMode = !this.IsForcedOutputMode;
                    this.OnPropertyChanged(() => this.IsForcedOutputMode);
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputModeOnChangedFailure, MessageDialog.MessageTypes.Error);
                    return;
                }
            }
            else
            {
                if (!this.PXController.WriteForcedOutput(this.PXController.Outputs, false))
                {
                    this.IsForcedOutputMode = !this.IsForcedOutputMode;
                    this.OnPropertyChanged(() => this.IsForcedOutputMode);
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputModeOnChangedFailure, MessageDialog.MessageTypes.Error);
                    return;
                }

                if (!this.PXController.WriteTestSetting(false))
                {
                    this.IsForcedOutputMode = !this.IsForcedOutputMode;
                    this.OnPropertyChanged(() => this.IsForcedOutputMode);
                    ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.ControllerForcedOutputModeOnChangedFailure, MessageDialog.MessageTypes.Error);
                    return;
                }
            }

            this.StartCommand.RaiseCanExecuteChanged();
            this.PlayCommand.RaiseCanExecuteChanged();
            this.OpenFileDialogCommand.RaiseCanExecuteChanged();

            this.IoIndicatorUpdate();
        }

        /// <summary>
        /// The mode toggle is always enabled, so forced output can be left in any page state.
        /// </summary>
        private bool CanExecuteForcedOutputModeSwitchingCommand()
        {
            return true;
        }

        /// <summary>
        /// param is a 1-based output number in text form; for example "2" sets element 1. Only a
        /// copy of the controller's outputs is edited, and the write carries forced mode true. The
        /// write's result is not checked here.
        /// </summary>
        private void ExecuteForcedOutputOnCommand(object param)
        {
            if (param == null)
            {
                return;
            }

            var tempOutputs = new bool[this.PXController.Outputs.Length];
            Array.Copy(this.PXController.Outputs, tempOutputs, tempOutputs.Length);

            int outputIndex = int.Parse(param.ToString());
            tempOutputs[outputIndex - 1] = true;

            this.PXController.WriteForcedOutput(tempOutputs, true);
        }

        /// <summary>
        /// Enabled only in forced output mode and only when that output is currently off, so each
        /// output shows one usable On/Off button.
        /// </summary>
        private bool CanExecuteForcedOutputOnCommand(object param)
        {
            if (!this.PXController.IsForcedOutputMode)
            {
                return false;
            }

            if (param == null)
            {
                return false;
            }

            if (this.PXController == null)
            {
                return false;
            }

            var outputIndex = int.Parse(param.ToString());
            if (this.PXController.Outputs[outputIndex - 1] == false)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Mirror of the On command: clears the selected output in a copy and writes it with forced
        /// mode still true.
        /// </summary>
        private void ExecuteForcedOutputOffCommand(object param)
        {
            if (param == null)
            {
                return;
            }

            var tempOutputs = new bool[this.PXController.Outputs.Length];
            Array.Copy(this.PXController.Outputs, tempOutputs, tempOutputs.Length);

            int outputIndex = int.Parse(param.ToString());
            tempOutputs[outputIndex - 1] = false;

            this.PXController.WriteForcedOutput(tempOutputs, true);
        }

        /// <summary>
        /// Enabled only in forced output mode and only when that output is currently on.
        /// </summary>
        private bool CanExecuteForcedOutputOffCommand(object param)
        {
            if (!this.PXController.IsForcedOutputMode)
            {
                return false;
            }

            if (param == null)
            {
                return false;
            }

            if (this.PXController == null)
            {
                return false;
            }

            var outputIndex = int.Parse(param.ToString());
            if (this.PXController.Outputs[outputIndex - 1] == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Attached as the controller's IoIndicatorUpdate callback in EnterPage and also called
        /// after a mode switch. It refreshes all eight output commands and mirrors the controller's
        /// forced-output flag. It then re-queries Start, Play and file selection, which forced
        /// output mode blocks.
        /// </summary>
        private void IoIndicatorUpdate()
        {
            this.ForcedOutputOnCommand[0].RaiseCanExecuteChanged();
            this.ForcedOutputOnCommand[1].RaiseCanExecuteChanged();
            this.ForcedOutputOnCommand[2].RaiseCanExecuteChanged();
            this.ForcedOutputOnCommand[3].RaiseCanExecuteChanged();
            this.ForcedOutputOffCommand[0].RaiseCanExecuteChanged();
            this.ForcedOutputOffCommand[1].RaiseCanExecuteChanged();
            this.ForcedOutputOffCommand[2].RaiseCanExecuteChanged();
            this.ForcedOutputOffCommand[3].RaiseCanExecuteChanged();
            this.IsForcedOutputMode = this.PXController.IsForcedOutputMode;
            this.OnPropertyChanged(() => this.IsForcedOutputMode);

            this.StartCommand.RaiseCanExecuteChanged();
            this.PlayCommand.RaiseCanExecuteChanged();
            this.OpenFileDialogCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Attached as the controller's ZoneSetTypeUpdate callback. Any non-zero ZoneSetType counts
        /// as forced switching.
        /// </summary>
        private void ZoneSetTypeUpdate()
        {
            this.IsForcedZoneSwitching = this.PXController.ZoneSetType != 0;

            this.OnPropertyChanged(() => this.IsForcedZoneSwitching);
        }

        /// <summary>Reading the measurement value at measureGraphUpdateTimer timeout.</summary>
        /// <param name="sender">It is an object of an event sender.</param>
        /// <param name="e">It is event parameters.</param>
        private void MeasureGraphUpdateTimer_Elapsed(object sender, EventArgs e)
        {
            // Discards a tick that was already queued when DoStopProcess or Pause disabled the
            // timer.
            if (!this.measureGraphUpdateTimer.Enabled)
            {
                return;
            }

            // An overlapping tick is skipped with a warning unless the connection is serial; on
            // serial connections it runs anyway.
            if (this.isTimerEventExecuting)
            {
                if (!this.PXController.ConnectionType.HasFlag(ConetEnums.ConnectionTypes.Serial))
                {
                    ConetLog.Print(LogLevels.Warning, LogTypes.App, "前回のタイマ処理が終わっていません。");
                    this.isTimerEventExecuting = false;
                    return;
                }
            }

            this.isTimerEventExecuting = true;
            if (this.currentState == StateFlag.Logging)
            {
                this.PXController.ReadLoggingValue();
                // While the stop-and-save dialog is open, frames are read but not appended.
                if (this.isdialogShown)
                {
                    return;
                }

                Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        // Appends only the entries added since the last tick, so SliderItems stays
                        // an in-order copy of LoggingDatas.
                        if (this.PXController.LoggingDatas.Count() > this.SliderItems.Count)
                        {
                            for (int i = this.SliderItems.Count; i < this.PXController.LoggingDatas.Count(); i++)
                            {
                                this.SliderItems.Add(this.PXController.LoggingDatas[i]);
                            }

                            if (!this.IsForcedZoneSwitching)
                            {
                                var lastsel = this.SliderItems.Last();
                                // When the newest recorded frame's zone set differs from the
                                // selection, the selection is taken from the controller's current
                                // view data.
                                if (this.SelectedZoneIndex != lastsel.ViewDatas?[0].ZoneSetNo)
                                {
                                    this.SelectedZoneIndex = this.PXController.ViewDatas[0].ZoneSetNo;
                                }
                            }
                        }
                    });

                // Checked after the append, so the full buffer is shown before the pause, save
                // prompt and stop run on the UI thread.
                if (this.PXController.LoggingDatas.Count() > this.loggingMaxCount)
                {
                    Application.Current.Dispatcher.Invoke(
                        () =>
                        {
                            this.PauseCommand.Execute(null);
                            if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgLoggingBufferFull, MessageDialog.MessageTypes.YesNo) == MessageBoxResult.Yes)
                            {
                                this.LogDataSaveCommand.Execute(null);
                            }

                            this.DoStopProcess();
                        });
                }
            }
            else if (this.currentState == StateFlag.Playing)
            {
                // Advances while a later frame exists; at the last frame playback pauses through
                // PauseCommand on the UI thread.
                if (this.SliderValue < this.SliderItems.Count - 1)
                {
                    this.SliderValue++;
                    this.OnPropertyChanged(() => this.SliderValue);
                    if (!this.IsForcedZoneSwitching && this.SliderItems.Count > 0)
                    {
                        if (this.SelectedZoneIndex != this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo)
                        {
                            this.SelectedZoneIndex = this.SliderItems[(int)this.SliderValue].ViewDatas[0].ZoneSetNo;
                        }
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(
                        () =>
                        {
                            this.PauseCommand.Execute(null);
                        });
                }
            }

            // Cleared on every path that reaches here, so the next tick is not treated as
            // overlapping.
            this.isTimerEventExecuting = false;
        }

        /// <summary>
        /// Moves a path to the front of the recent list, removing any duplicate, and selects it.
        /// Example: with five entries, adding a new path makes six, and RemoveAt(4) brings the list
        /// back to five.
        /// </summary>
        private void AddPathList(string newPath)
        {
            this.lastSavedPath = newPath;
            if (this.SavedLoggingFiles.Contains(this.lastSavedPath))
            {
                foreach (var removeitem in this.SavedLoggingFiles.Where((path) => path == this.lastSavedPath).ToList())
                {
                    this.SavedLoggingFiles.Remove(removeitem);
                }
            }

            this.SavedLoggingFiles.Insert(0, this.lastSavedPath);
            if (this.SavedLoggingFiles.Count > this.maxPathCount)
            {
                this.SavedLoggingFiles.RemoveAt(this.maxPathCount - 1);
            }

            this.OnPropertyChanged(() => this.SavedLoggingFiles);
            this.SelectedLoggingFile = this.lastSavedPath;
            this.OnPropertyChanged(() => this.SelectedLoggingFile);
        }

        /// <summary>
        /// Removes recent paths that no longer exist on disk. If the last added path was among
        /// them, the newest remaining path is selected instead.
        /// </summary>
        private void UpdatePathList()
        {
            bool isdelete = false;
            foreach (var deleteitem in this.SavedLoggingFiles.Where((path) => !File.Exists(path)).ToList())
            {
                if (deleteitem == this.lastSavedPath)
                {
                    isdelete = true;
                }

                this.SavedLoggingFiles.Remove(deleteitem);
            }

            this.OnPropertyChanged(() => this.SavedLoggingFiles);
            if (isdelete && this.SavedLoggingFiles.Count > 0)
            {
                this.SelectedLoggingFile = this.SavedLoggingFiles[0];
                this.OnPropertyChanged(() => this.SelectedLoggingFile);
            }
        }

        /// <summary>
        /// Fast gives 53 ms and anything else 200 ms. The same value goes to the timer and to the
        /// published LoggingCycle, so the two never disagree.
        /// </summary>
        private void UpdateLoggingCycle(LoggingModes mode)
        {
            int cycle = (mode == LoggingModes.Fast) ? this.fastCycle : this.normalCycle;
            this.measureGraphUpdateTimer.Interval = cycle;
            this.LoggingCycle = cycle;
            this.OnPropertyChanged(() => this.LoggingCycle);
        }
    }
}
