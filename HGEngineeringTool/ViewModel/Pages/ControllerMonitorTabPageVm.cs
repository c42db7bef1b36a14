/*
 * A WPF view model for a controller monitor page that shows either a live received-wave monitor or
 * a logged measured-value graph for the device selected in AppManager. EnterPage binds to the
 * selected device and subscribes ReceivedWaveFunc to the polling manager's fast event, and
 * ExitPage undoes that subscription. Start, pause and stop commands move a small
 * Stop/Logging/LoggingPause state machine through UpdateState. UpdateState starts or stops a
 * sampling timer whose ticks read logged values until the device reports Stop, BufferFull or
 * Error. Polling is turned off while logging runs and turned back on whenever the state returns to
 * Stop. Export commands write PNG captures or CSV files under names built by GetOutputFileName.
 */
namespace HGEngineeringTool.ViewModel.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq.Expressions;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using CommonUI.Utilities.Helpers;
    using Solriro.Models;
    using static Solriro.Types.ConetEnums;
    using ConetCommon.Logs;
    using SolveRex;
    using static SolveRex.MessageDialog;
    using HGEngineeringTool.Drivers.HLG.Command;
    using HGEngineeringTool.Model;
    using HGEngineeringTool.Model.Managers;
    using HGEngineeringTool.Model.Managers.LoggingCsvModels;
    using HGEngineeringTool.Properties;
    using Microsoft.Win32;
    using OxyPlot;
    using OxyPlot.Axes;

    /// <summary>
    /// コントローラ監視タブページのViewModel。
    /// </summary>
    public class ControllerMonitorTabPageVm : ViewModelBase, IPageVm
    {
        /// <summary>
        /// System.Timers.Timer whose interval tracks SamplingCycle; it runs only in the Logging
        /// state and raises Elapsed on a thread-pool thread, which is why its handler marshals UI
        /// work through the Dispatcher.
        /// </summary>
        private Timer measuredValueLoggingTimer;
        /// <summary>
        /// Backing field for IsVisibleZoomLimit.
        /// </summary>
        private bool isVisibleZoomLimit;
        /// <summary>
        /// Current logging state; change it only through UpdateState so the timer, the logging mask
        /// and the command enablement stay in step.
        /// </summary>
        private StateFlag currentState = StateFlag.Stop;
        /// <summary>
        /// Re-entrancy guard shared by the start and stop commands, because both are async void and
        /// yield the UI thread while awaiting.
        /// </summary>
        private bool isButtonClicked = false;
        /// <summary>
        /// Last mask decision on the HG path, returned unchanged while polling is disabled (that
        /// is, during logging).
        /// </summary>
        private bool isVisibleMonitorMask;

        /// <summary>状態フラグ</summary>
        private enum StateFlag
        {
            /// <summary>停止状態</summary>
            Stop,

            /// <summary>ロギング中状態</summary>
            Logging,

            /// <summary>ロギング一時停止中状態</summary>
            LoggingPause,
        }

        /// <summary>
        /// 状態プロパティ
        /// </summary>
        private struct StateProperties
        {
            public bool PauseButtonEnabled { get; private set; }

            public bool StopButtonEnabled { get; private set; }

            public bool StartButtonEnabled { get; private set; }

            /// <summary>
            /// 状態から状態プロパティを取得する。
            /// </summary>
            public static StateProperties FromState(StateFlag state)
            {
                // Defaults describe the Stop state: only Start is enabled, so the Stop case and
                // any unlisted value fall through to them.
                var properties = new StateProperties();
                properties.PauseButtonEnabled = false;
                properties.StopButtonEnabled = false;
                properties.StartButtonEnabled = true;

                switch (state)
                {
                    case StateFlag.Logging:
                        properties.PauseButtonEnabled = true;
                        properties.StopButtonEnabled = true;
                        properties.StartButtonEnabled = false;
                        break;
                    // Paused: Start is enabled so logging can resume, and Stop stays enabled so
                    // the paused session can still be ended and saved.
                    case StateFlag.LoggingPause:
                        properties.PauseButtonEnabled = false;
                        properties.StopButtonEnabled = true;
                        properties.StartButtonEnabled = true;
                        break;
                    case StateFlag.Stop:
                        // Do nothing
                        break;
                }

                return properties;
            }
        }

        /// <summary>
        /// Both image-export commands share one handler, which captures whatever Visual is passed
        /// as the command parameter. Start, stop and pause get CanExecute predicates driven by
        /// currentState.
        /// </summary>
        public ControllerMonitorTabPageVm()
        {
            this.RecieveWaveImageOutputCommand = new DelegateCommand(this.ExecuteImageOutputCommand);
            this.RecieveWaveCSVOutputCommand = new DelegateCommand(this.ExecuteWaveCSVOutputCommand);
            this.MeasuredValueGraphImageOutputCommand = new DelegateCommand(this.ExecuteImageOutputCommand);
            this.MeasuredValueGraphCSVOutputCommand = new DelegateCommand(this.ExecuteMeasuredCSVOutputCommand);
            this.MeasuredValueGraphStartCommand = new DelegateCommand(this.ExecuteStartCommand, this.CanExecuteStartCommand);
            this.MeasuredValueGraphStopCommand = new DelegateCommand(this.ExecuteStopCommand, this.CanExecuteStopCommand);
            this.MeasuredValueGraphPauseCommand = new DelegateCommand(this.ExecutePauseCommand, this.CanExecutePauseCommand);
            this.ControllerHistoryDialogCommand = new DelegateCommand(this.ExecuteControllerHistoryDialogCommand);
            this.StartSliderDragCommand = new DelegateCommand(this.ExecuteStartSliderDragCommand);
            this.CompletedSliderDragCommand = new DelegateCommand(this.ExecuteCompletedSliderDragCommand);

            // The timer takes its interval from the stored SamplingCycle; a zero or negative value
            // makes the Timer constructor throw ArgumentException.
            this.measuredValueLoggingTimer = new Timer(this.SamplingCycle);
            this.measuredValueLoggingTimer.Elapsed += this.MeasuredValueLoggingTimer_Elapsed;
        }

        /// <summary>
        /// 受信波形タブでのグラフ画像出力要求コマンド
        /// </summary>
        public DelegateCommand RecieveWaveImageOutputCommand { get; private set; }

        /// <summary>
        /// 受信波形タブでのCSV出力要求コマンド
        /// </summary>
        public DelegateCommand RecieveWaveCSVOutputCommand { get; private set; }

        /// <summary>
        /// 実測値グラフでのグラフ画像出力要求コマンド
        /// </summary>
        public DelegateCommand MeasuredValueGraphImageOutputCommand { get; private set; }

        /// <summary>
        /// 実測値グラフでのCSV出力要求コマンド
        /// </summary>
        public DelegateCommand MeasuredValueGraphCSVOutputCommand { get; private set; }

        /// <summary>
        /// グラフ開始ボタンコマンド
        /// </summary>
        public DelegateCommand MeasuredValueGraphStartCommand { get; private set; }

        /// <summary>
        /// グラフ停止ボタンコマンド
        /// </summary>
        public DelegateCommand MeasuredValueGraphStopCommand { get; private set; }

        /// <summary>
        /// グラフ一時停止ボタンコマンド
        /// </summary>
        public DelegateCommand MeasuredValueGraphPauseCommand { get; private set; }

        /// <summary>
        /// 履歴ダイアログコマンド
        /// </summary>
        public DelegateCommand ControllerHistoryDialogCommand { get; private set; }

        /// <summary>
        /// スライダーコントロールのドラッグ開始コマンド
        /// </summary>
        public DelegateCommand StartSliderDragCommand { get; private set; }

        /// <summary>
        /// スライダーコントロールのドラッグ完了コマンド
        /// </summary>
        public DelegateCommand CompletedSliderDragCommand { get; private set; }

        /// <summary>
        /// モニター表示をマスクする場合はtrue
        /// </summary>
        public bool IsVisibleMonitorMask
        {
            get
            {
                // HG checks run in a fixed order, and the first failing one both selects the mask
                // text and caches the result: not connected through the USB converter, then any
                // pending errors, then a wrong measure mode.
                if (this.HgController != null)
                {
                    // Polling is disabled during logging, so the cached value keeps the mask as it
                    // was when logging started.
                    if (!PollingManager.Instance.IsEnabled)
                    {
                        // PollingManager.Instance.IsEnabled：false時は前回の状態を維持する。
                        return this.isVisibleMonitorMask;
                    }

                    string conectionErrorText = Properties.Resources.MonitorGraphComError;
                    string mesureModeErrorText = Properties.Resources.MonitorGraphMesureModeError;

                    if (HgController.ConnectionState != ConnectionStatus.UsbConvertor)
                    {
                        this.MonitorMaskText = conectionErrorText;
                        this.isVisibleMonitorMask = true;
                        return this.isVisibleMonitorMask;
                    }

                    if (HgController.ErrorCount > 0)
                    {
                        this.MonitorMaskText = conectionErrorText;
                        this.isVisibleMonitorMask = true;
                        return this.isVisibleMonitorMask;
                    }

                    if (HgController.IsIncorrectMeasureMode)
                    {
                        this.MonitorMaskText = mesureModeErrorText;
                        this.isVisibleMonitorMask = true;
                        return this.isVisibleMonitorMask;
                    }

                    this.isVisibleMonitorMask = false;
                    return this.isVisibleMonitorMask;
                }

                // The HLG path returns directly without touching isVisibleMonitorMask or
                // MonitorMaskText, so its mask shows whatever text was last set.
                if (this.HlgController != null)
                {
                    // PollingManager.Instance.IsEnabled：false時はモニター表示をしない。
                    if (PollingManager.Instance.IsEnabled)
                    {
                        if (HlgController.ConnectionState != ConnectionStatus.Open)
                        {
                            return true;
                        }

                        // エラー検出中
                        if (HlgController.ErrorCount > 0)
                        {
                            return true;
                        }

                        // The mask is shown whenever the laser flag is missing from the HLG status
                        // bits, even if connection and error count are fine.
                        if (!HlgController.HLGStatus.HasFlag(HLGStatus.Lazer))
                        {
                            return true;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// モニターマスクに表示するテキスト。
        /// </summary>
        public string MonitorMaskText { get; private set; } = string.Empty;

        /// <summary>
        /// 表示するグラフタイプ。
        /// </summary>
        public GraphTypes SelectedGraphType
        {
            get
            {
                return AppManager.Instance.ControllerGraphType;
            }

            set
            {
                // The graph type lives in AppManager, so it persists across page visits; EnterPage
                // re-applies it through this setter.
                AppManager.Instance.ControllerGraphType = value;

                switch (AppManager.Instance.ControllerGraphType)
                {
                    case GraphTypes.Wave:
                        // 受信波形とモニターをLinkしているのでポーリング開始する
                        PollingManager.Instance.IsEnabled = true;
                        // Switching to Wave ends any logging session directly through UpdateState,
                        // without the save prompt that the stop command shows.
                        this.UpdateState(StateFlag.Stop);
                        (this.ConetDevice as IMonitor)?.ClearLoggingValue();
                        break;
                    // Choosing Measured has no side effects; logging begins only when the start
                    // command runs.
                    case GraphTypes.Measured:
                        break;
                    default:
                        ConetLog.Print(LogLevels.Info, LogTypes.OCCURRED, "設計上ここには来ない。");
                        break;
                }

                this.OnPropertyChanged(() => this.SelectedGraphType);
            }
        }

        /// <summary>
        /// サンプリング周期[ms]
        /// </summary>
        public int SamplingCycle
        {
            get
            {
                return AppManager.Instance.SamplingCycle;
            }

            set
            {
                // Equal values are ignored, so re-binding the same cycle never triggers the
                // confirmation dialog or a stop.
                if (AppManager.Instance.SamplingCycle != value)
                {
                    // Declining the confirmation leaves the stored cycle unchanged; bindings keep
                    // showing the old value because no change is raised.
                    if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgMeasureGraphSamplingChange, MessageTypes.Question) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    // 停止状態にすると、ロギングがないときはExecuteStopCommandで何もしない。開始中は停止通知の出力処理が行われる。
                    this.MeasuredValueGraphStopCommand.Execute(null);

                    // Cancel in the stop command's save prompt keeps logging, and with it the
                    // cycle and the logged values.
                    if (this.currentState != StateFlag.Stop)
                    {
                        // Example: logging at 100 ms and changing to 200 ms. The user answers Yes
                        // here, then Yes in the stop prompt, so the CSV is saved and the state
                        // becomes Stop; the store, the logged values and the timer interval are
                        // then updated to 200.
                        return;
                    }

                    // サンプリング周期をグラフへ反映する。
                    AppManager.Instance.SamplingCycle = value;
                    this.OnPropertyChanged(() => this.SamplingCycle);

                    (this.ConetDevice as IMonitor)?.ClearLoggingValue();
                    // Setting Interval on the stopped timer only takes effect when the next
                    // Logging state starts it.
                    this.measuredValueLoggingTimer.Interval = value;
                }
            }
        }

        /// <summary>
        /// モニター上限値付近をズームしているときエラーメッセージを表示する。
        /// </summary>
        public bool IsVisibleZoomLimit
        {
            get
            {
                return this.isVisibleZoomLimit;
            }

            set
            {
                this.isVisibleZoomLimit = value;
                this.OnPropertyChanged("IsVisibleZoomLimit");
            }
        }

        /// <summary>
        /// 実測値のロギングが完了するまでグラフの操作/詳細の表示を行えないようにするフラグ
        /// </summary>
        public bool IsVisibleLoggingMask
        {
            get
            {
                // The mask flag is held by the main window view model, so it outlives this page
                // and covers the whole window.
                return ((MainWindowVm)Application.Current.MainWindow.DataContext).IsVisibleLoggingMask;
            }

            private set
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).IsVisibleLoggingMask = value;
                this.OnPropertyChanged(() => this.IsVisibleLoggingMask);
                // IsEnableGraphChanger is derived from this flag, so it must be re-notified
                // whenever the flag changes.
                this.OnPropertyChanged(() => this.IsEnableGraphChanger);
            }
        }

        /// <summary>
        /// 受信波形と実測値の切り替えが可能なら true。その他の場合は false。
        /// </summary>
        public bool IsEnableGraphChanger
        {
            get
            {
                // Graph switching is blocked exactly while the logging mask is shown, which covers
                // the Logging state and the LoggingPause state.
                return !this.IsVisibleLoggingMask;
            }
        }

        /// <summary>
        /// 表示に使っているコントローラ
        /// </summary>
        public ConetDevice ConetDevice { get; private set; }

        /// <summary>
        /// 表示しているHGコントローラ
        /// </summary>
        public HGController HgController
        {
            get
            {
                return this.ConetDevice as HGController;
            }
        }

        public HLGController HlgController
        {
            get
            {
                return this.ConetDevice as HLGController;
            }
        }

        /// <summary>
        /// ページへの移動時の処理
        /// </summary>
        public void EnterPage()
        {
            // ガードコード
            ConetLog.Assert(AppManager.Instance.SelectedDevice != null, LogTypes.OCCURRED, "設計上ここには来ない。");

            // The device is captured once per visit; HgController and HlgController are type-tests
            // on this one reference.
            this.ConetDevice = AppManager.Instance.SelectedDevice;

            // 受信波形更新
            PollingManager.Instance.EventFast -= this.ReceivedWaveFunc;
            // Removing first keeps a single subscription even if EnterPage runs twice without
            // ExitPage.
            PollingManager.Instance.EventFast += this.ReceivedWaveFunc;
            // These counters are raised once per visit and must be lowered by the matching
            // decrements in ExitPage, or the extra reads stay requested.
            PollingManager.Instance.ReadIoIndictor++;
            PollingManager.Instance.ReadDeviceErrorAndAlarm++;

            // 実測値のロギング値をクリアしておく。
            // HLGのこともあるため、HGController専用処理にはしない。
            (this.ConetDevice as IMonitor)?.ClearLoggingValue();

            var type = AppManager.Instance.ControllerGraphType;
            // Assigning through the setter reruns its side effects. For Wave, that enables
            // polling, stops logging and clears logged values again.
            this.SelectedGraphType = type;
            this.RaiseAllPropertyChanged();
        }

        /// <summary>
        /// ページ離脱時の処理
        /// </summary>
        /// <returns>常にtrue</returns>
        public bool ExitPage()
        {
            // モニター停止
            PollingManager.Instance.IsEnabled = true;
            // Polling is re-enabled first, so leaving the page mid-logging does not leave it off.
            // Stop then halts the timer and hides the logging mask without any save prompt.
            this.UpdateState(StateFlag.Stop);

            // The handler and the counts raised in EnterPage are released for HG and HLG alike.
            if (this.ConetDevice != null)
            {
                // 受信波形更新
                PollingManager.Instance.EventFast -= this.ReceivedWaveFunc;
                // The counts are lowered only when a device was captured, which matches the
                // increments made in EnterPage after ConetDevice was set.
                PollingManager.Instance.ReadIoIndictor--;
                PollingManager.Instance.ReadDeviceErrorAndAlarm--;
            }

            return true;
        }

        /// <summary>
        /// 履歴ダイアログコマンド実行時の処理
        /// </summary>
        private void ExecuteControllerHistoryDialogCommand()
        {
        }

        /// <summary>
        /// Handler for the polling manager's fast event. It acts only when the device is online and
        /// the poll reports Running, and it raises UI notifications on the Dispatcher.
        /// </summary>
        private void ReceivedWaveFunc(object sender, PollingEventArgs arg)
        {
            if (this.HgController != null)
            {
                if (this.HgController.IsOnline)
                {
                    if (arg.Running)
                    {
                        // The HG received and reference waves are read on each running poll,
                        // before the mask is re-evaluated.
                        this.HgController.ReadRecievedWave();
                        this.HgController.ReadReferenceWave();

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // The binding's re-read of IsVisibleMonitorMask is what sets
                            // MonitorMaskText on the HG path, so the text notification has to come
                            // second.
                            this.OnPropertyChanged(() => this.IsVisibleMonitorMask);
                            this.OnPropertyChanged(() => this.MonitorMaskText);
                        }));
                    }
                }
            }

            if (this.HlgController != null)
            {
                if (this.HlgController.IsOnline)
                {
                    if (arg.Running)
                    {
                        // On HLG only the mask is notified, since the HLG branch of the getter
                        // never changes the text.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.OnPropertyChanged(() => this.IsVisibleMonitorMask);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// 開始ボタンコマンド実行時の処理
        /// </summary>
        private async void ExecuteStartCommand()
        {
            // A second click while a start or stop is still awaiting is dropped rather than
            // queued.
            if (this.isButtonClicked == true)
            {
                return;
            }

            // 操作不可にして処理実行
            this.isButtonClicked = true;
            try
            {
                // Polling処理が終わるまで待つ
                PollingManager.Instance.IsEnabled = false;
                // The wait polls every 50 ms and gives up after 60000 ms (about 1200 checks), then
                // continues with the start regardless.
                Stopwatch timeoutWatcher = new Stopwatch();
                timeoutWatcher.Start();
                while (PollingManager.Instance.IsRunning)
                {
                    // 待機中も無効の状態を保つ。
                    PollingManager.Instance.IsEnabled = false;

                    // タイムアウト監視
                    if (timeoutWatcher.ElapsedMilliseconds > 60000)
                    {
                        // タイムアウトしても待機を抜けて、次の処理を行う
                        ConetLog.Print(LogLevels.Warn, LogTypes.OCCURRED, "(ControllerMonitorTabPageVm.ExecuteStartCommand) Polling停止待ち タイムアウト発生");
                        // On timeout, logging starts even though a poll may still be in flight.
                        break;
                    }

                    await Task.Delay(50);
                }

                // Only HG controllers get the speed-edge configuration written before logging; HLG
                // starts without a device write here.
                if (this.HgController != null)
                {
                    this.HgController.WriteSpeedEdgeConfig(true);
                }

                // Entering Logging shows the logging mask and starts the sampling timer. Polling
                // stays disabled for the whole session, from here until a transition back to Stop.
                this.UpdateState(StateFlag.Logging);
            }
            finally
            {
                // The guard is cleared in finally, so an exception in the wait or the device write
                // does not lock both buttons.
                this.isButtonClicked = false;
            }
        }

        /// <summary>
        /// 開始ボタンコマンドが実行可能かどうかの判定
        /// </summary>
        /// <returns>実行可能な場合はtrue。それ以外の場合はfalse。</returns>
        private bool CanExecuteStartCommand()
        {
            // Enablement comes only from the state table, so Start is allowed in Stop and in
            // LoggingPause (where it resumes) but not in Logging.
            return StateProperties.FromState(this.currentState).StartButtonEnabled;
        }

        /// <summary>
        /// 停止ボタンコマンド実行時の処理
        /// </summary>
        private async void ExecuteStopCommand()
        {
            if (this.isButtonClicked == true)
            {
                return;
            }

            // 操作不可にして処理実行
            this.isButtonClicked = true;
            try
            {
                // ロギング中
                if (this.currentState == StateFlag.Logging || this.currentState == StateFlag.LoggingPause)
                {
                    // The save prompt appears only for an active or paused session; from Stop, the
                    // method just re-enables polling.
                    var result = ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgLoggingStopSave, MessageTypes.YesNoCancel);

                    switch (result)
                    {
                        case MessageBoxResult.No:
                            // 保存しない。
                            break;
                        // Yes runs the CSV export synchronously. If the user then cancels its file
                        // dialog, logging still stops and the logged values are still cleared.
                        case MessageBoxResult.Yes:
                            // 保存する。
                            this.MeasuredValueGraphCSVOutputCommand.Execute(null);
                            break;
                        case MessageBoxResult.Cancel:
                            // Cancel leaves the state, the timer and polling as they were; the
                            // finally block still releases the button guard.
                            return;
                    }
                }

                // Polling is resumed before the state changes, so the received-wave monitor comes
                // back as soon as logging ends.
                PollingManager.Instance.IsEnabled = true;

                this.UpdateState(StateFlag.Stop);

                // ここでClearしても、直後に通信バッファに溜まったものを読んで再び値が入ることがあるため、
                // 少し待機してからClearする。
                await Task.Delay(100);
                (this.ConetDevice as IMonitor)?.ClearLoggingValue();
            }
            finally
            {
                // The guard is released only after the delayed clear, so a click during those 100
                // ms is ignored.
                this.isButtonClicked = false;
            }
        }

        /// <summary>
        /// 停止ボタンコマンドが実行可能かどうかの判定
        /// </summary>
        /// <returns>実行可能な場合はtrue。それ以外の場合はfalse。</returns>
        private bool CanExecuteStopCommand()
        {
            return StateProperties.FromState(this.currentState).StopButtonEnabled;
        }

        /// <summary>
        /// 一時停止ボタンコマンド実行時の処理
        /// </summary>
        private void ExecutePauseCommand()
        {
            // Pause only stops the timer. Polling stays disabled, the mask stays up and logged
            // values are kept, so Start can continue the same session.
            this.UpdateState(StateFlag.LoggingPause);
        }

        /// <summary>
        /// 一時停止ボタンコマンドが実行可能かどうかの判定
        /// </summary>
        /// <returns>実行可能な場合はtrue。それ以外の場合はfalse。</returns>
        private bool CanExecutePauseCommand()
        {
            return StateProperties.FromState(this.currentState).PauseButtonEnabled;
        }

        /// <summary>
        /// グラフ画像出力コマンド実行時の処理
        /// </summary>
        private void ExecuteImageOutputCommand(object parameter)
        {
            // The main-window overlay is shown for the duration, and the finally block hides it
            // again on cancel, success or error.
            try
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = true;

                string filenamebase = this.GetOutputFileName();

                SaveFileDialog fileSelect = new SaveFileDialog
                {
                    Filter = "PNG|*.png",
                    FileName = filenamebase,
                };

                // ShowDialog returns false when the user cancels, and nothing is written in that
                // case.
                if (fileSelect.ShowDialog() == false)
                {
                    return;
                }

                // The parameter is converted with as, so anything that is not a Visual reaches
                // GetCapture as null; failures are logged and reported in the catch.
                VisualCaptureHelper.SaveCapture(VisualCaptureHelper.GetCapture(parameter as Visual), fileSelect.FileName);
            }
            catch (Exception exp)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.OCCURRED, exp.Message);
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgFileSaveFailure, MessageTypes.Error);
            }
            finally
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
            }
        }

        /// <summary>
        /// 波形CSV出力コマンド実行時の処理
        /// </summary>
        private void ExecuteWaveCSVOutputCommand()
        {
            try
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = true;

                string filenamebase = this.GetOutputFileName();

                SaveFileDialog fileSelect = new SaveFileDialog
                {
                    Filter = Resources.OtherFileDialogCSVFilter,
                    FileName = filenamebase,
                };

                if (fileSelect.ShowDialog() == false)
                {
                    return;
                }

                // Layout: a title line, a header line, then one X,Y row per point, all joined with
                // the culture's list separator. For a first point of 10 and a last point of 12,
                // the file has 5 lines.
                List<string> outputCsv = new List<string>();
                outputCsv.Add(Resources.OtherCSVOutputTitleWave);
                outputCsv.Add(string.Join(
                    CultureInfo.CurrentCulture.TextInfo.ListSeparator,
                    Resources.OtherCSVOutputHeaderWave1,
                    Resources.OtherCSVOutputHeaderWave2));

                // The bounds come from the reference-wave points but index into the received wave,
                // and the last point is included.
                for (int i = HgController.ReferenceWaveFirstPoint; i <= HgController.ReferenceWaveLastPoint; i++)
                {
                    DataPoint data = HgController.RecievedWave[i];
                    outputCsv.Add(string.Join(
                        CultureInfo.CurrentCulture.TextInfo.ListSeparator,
                        data.X,
                        data.Y));
                }

                // Encoding.UTF8 writes a byte-order mark at the start of the file.
                File.WriteAllLines(fileSelect.FileName, outputCsv, Encoding.UTF8);
            }
            catch (Exception exp)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.OCCURRED, exp.Message);
                ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgFileSaveFailure, MessageTypes.Error);
            }
            finally
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
            }
        }

        /// <summary>
        /// 実測値CSV出力コマンド実行時の処理
        /// </summary>
        private void ExecuteMeasuredCSVOutputCommand()
        {
            try
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = true;

                // The default file name is the same model-and-timestamp name used by the other
                // exports.
                string filenamebase = this.GetOutputFileName();

                SaveFileDialog fileSelect = new SaveFileDialog
                {
                    Filter = Resources.OtherFileDialogCSVFilter,
                    FileName = filenamebase,
                };

                if (fileSelect.ShowDialog() == false)
                {
                    return;
                }

                // The HG controller writes the logged data itself; a false return is shown as a
                // save failure.
                if (this.HgController != null)
                {
                    if (!this.HgController.OutputLoggingCsvData(fileSelect.FileName))
                    {
                        ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgFileSaveFailure, MessageTypes.Error);
                    }
                }
            }
            finally
            {
                ((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
            }
        }

        /// <summary>
        /// Timer tick handler, run on a thread-pool thread. It reads the device's logged values on
        /// each tick and ends the session on any terminal status.
        /// </summary>
        private void MeasuredValueLoggingTimer_Elapsed(object sender, EventArgs e)
        {
            if (this.ConetDevice is IMonitor loggingControl)
            {
                // Any status other than Stop, BufferFull or Error means logging continues, and the
                // tick does nothing further.
                switch (loggingControl.ReadLoggingValue())
                {
                    case LoggingStatus.Stop:

                        // Dispatcher.Invoke is synchronous, so this timer thread waits until
                        // polling is resumed, the state has changed and the values are cleared.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            PollingManager.Instance.IsEnabled = true;
                            this.UpdateState(StateFlag.Stop);
                            loggingControl.ClearLoggingValue();
                        }));
                        // This assertion runs after the stop has already been applied; it only
                        // records that an HG device reported Stop.
                        if (this.ConetDevice is HGController)
                        {
                            ConetLog.Assert(false, LogTypes.OCCURRED, "HG-Tの場合、設計上 LoggingStatus.Stop は発生しない");
                        }

                        break;

                    case LoggingStatus.BufferFull:

                        // HLG・HG-T共通処理。
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            PollingManager.Instance.IsEnabled = true;
                            this.UpdateState(StateFlag.Stop);

                            // The user is asked whether to save before the clear, because clearing
                            // first would discard the data that filled the buffer.
                            if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Resources.MsgLoggingBufferFull, MessageTypes.Question) == MessageBoxResult.Yes)
                            {
                                this.ExecuteMeasuredCSVOutputCommand();
                            }

                            loggingControl.ClearLoggingValue();
                        }));
                        break;

                    // On an error, the data is cleared without offering a save.
                    case LoggingStatus.Error:
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            PollingManager.Instance.IsEnabled = true;
                            this.UpdateState(StateFlag.Stop);
                            loggingControl.ClearLoggingValue();
                        }));
                        if (this.ConetDevice is HGController)
                        {
                            ConetLog.Assert(false, LogTypes.OCCURRED, "HG-Tの場合、設計上 LoggingStatus.Error は発生しない");
                        }
                        else
                        {
                            ConetLog.Print(LogLevels.Info, LogTypes.OCCURRED, "ロギングがエラー停止しました");
                        }

                        break;

                    default:
                        // ロギング継続中
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards the drag start to the current device when it is an HG or an HLG controller.
        /// </summary>
        private void ExecuteStartSliderDragCommand()
        {
            if (this.HgController != null)
            {
                this.HgController.MeasuredValueGraphStartSliderDrag();
            }

            if (this.HlgController != null)
            {
                this.HlgController.MeasuredValueGraphStartSliderDrag();
            }
        }

        /// <summary>
        /// Forwards the drag end to the same controller kind as the drag start.
        /// </summary>
        private void ExecuteCompletedSliderDragCommand()
        {
            if (this.HgController != null)
            {
                this.HgController.MeasuredValueGraphCompletedSliderDrag();
            }

            if (this.HlgController != null)
            {
                this.HlgController.MeasuredValueGraphCompletedSliderDrag();
            }
        }

        /// <summary>
        /// 状態を更新する。
        /// </summary>
        private void UpdateState(StateFlag newState)
        {
            // Re-entering the current state does nothing, so repeated Stop calls (for example from
            // ExitPage after a stop) raise no notifications.
            if (this.currentState == newState)
            {
                return;
            }

            // 状態変更に応じた個別処理を行う。
            switch (newState)
            {
                // Stop turns the timer off and drops the logging mask, which also re-enables graph
                // switching.
                case StateFlag.Stop:
                    this.measuredValueLoggingTimer.Stop();
                    this.IsVisibleLoggingMask = false;
                    break;
                // The logging mask is raised before the timer starts.
                case StateFlag.Logging:
                    this.IsVisibleLoggingMask = true;
                    this.measuredValueLoggingTimer.Start();
                    break;
                // Pause stops sampling but keeps the mask, so the graph stays locked while paused.
                case StateFlag.LoggingPause:
                    this.measuredValueLoggingTimer.Stop();
                    break;
                // This branch is reached only for values outside the enum; they are coerced to
                // Stop with the same effects as the Stop case.
                default:
                    // 未定義状態のため停止状態にする。
                    newState = StateFlag.Stop;
                    this.measuredValueLoggingTimer.Stop();
                    this.IsVisibleLoggingMask = false;
                    break;
            }

            // 状態を反映する。
            this.currentState = newState;

            // コマンドの実行可能状態を更新する。
            this.MeasuredValueGraphStartCommand.RaiseCanExecuteChanged();
            // These are raised after currentState is assigned, so each CanExecute predicate reads
            // the new state.
            this.MeasuredValueGraphPauseCommand.RaiseCanExecuteChanged();
            this.MeasuredValueGraphStopCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ファイル名を取得
        /// </summary>
        private string GetOutputFileName()
        {
            // Now is read once, so the date and time parts of the name come from the same instant.
            DateTime now = DateTime.Now;
            string filename = string.Empty;

            // The model name prefix is used only for HG or HLG devices; for any other device the
            // name is just the timestamp.
            switch (this.ConetDevice)
            {
                case HGController hgController:
                    filename = hgController.ModelName + "_";
                    break;
                case HLGController hlgController:
                    filename = hlgController.ModelName + "_";
                    break;
                default:
                    ConetLog.Assert(false, LogTypes.OCCURRED, "設計上ここには来ない。");
                    break;
            }

            // The formatted short date has the culture's date separator removed. Under ja-JP, for
            // example, the pattern yyyy/MM/dd yields yyyyMMdd digits.
            filename += now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern).Replace(CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator, string.Empty);
            // The time is appended with its separator removed. Under en-US, the pattern h:mm tt
            // leaves a space before the AM/PM marker, which the whitespace removal below strips.
            filename += now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern).Replace(CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator, string.Empty);

            // ファイル名に空白が入らないよう除去しておく
            filename = Regex.Replace(filename, @"\s", string.Empty);

            // The result carries no extension; each SaveFileDialog applies its own filter.
            return filename;
        }
    }
}
