/*
 * Binds one HGController's settings to a settings tab and drives its monitor graph, measured-value
 * logging and device dialogs. Each setting property writes the controller's DisplaySettings and
 * raises IsModified, whose getter compares against a snapshot, auto-sends or opens the send popup,
 * and marks the project unsaved. EnterPage and ExitPage settle pending edits when the tab is shown
 * or left. Entering, sending, receiving and bank operations stop the shared PollingManager, wait
 * for it to go idle, do their device work and restart it. Two timers at the sampling cycle share
 * loggingIndex to fill the logging list and redraw the graph.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Microsoft.Win32;
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using SolveRex;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.ViewModel.Dialogs;

namespace HGEngineeringTool.ViewModel.Pages {
	/// <summary>
	/// Page view model for one controller: ConetDevice comes from the tree selection in EnterPage,
	/// and HgController is null when that device is not an HGController. Getters fall back to fixed
	/// defaults in that case, while setters and command handlers dereference HgController directly,
	/// so they may only run while a controller is selected.
	/// </summary>
	public class ControllerSettingTabPageVm : ViewModelBase, IPageVm {
		/// <summary>
		/// Top and bottom thresholds mirror around this value: a bottom value is 10.5 minus the
		/// opposite top value, so LowValue 3.0 gives HighBottomValue 7.5 and HighValue 8.0 gives
		/// LowBottomValue 2.5. The subtraction is done in decimal, and Convert.ToDecimal rounds a
		/// double to 15 significant digits, so 10.5 - 3.1 yields exactly 7.4 before converting
		/// back.
		/// </summary>
		const decimal TopBottomReferenceValue = (decimal)10.5;

		// ポーリング停止待ちのタイムアウト時間(ミリ秒)
		const int PollingStopTimeout = 60 * 1000;

		/// <summary>
		/// Both timers are System.Timers.Timer instances whose Elapsed handlers run on thread-pool
		/// threads, which is why the handlers marshal UI work through
		/// Application.Current.Dispatcher. This one redraws the measured-value graph; the other
		/// fills the next logging slot.
		/// </summary>
		Timer measureGraphUpdateTimer;
		/// <summary>
		/// Its Enabled state is what the Start, Stop and Pause CanExecute predicates read to decide
		/// whether logging is running.
		/// </summary>
		Timer measuredValueLoggingTimer;
		/// <summary>
		/// Re-entry guard for the graph update handler: cleared while UpdateMeasuredGraph runs so
		/// an overlapping tick skips its work, cleared by StopMeasureGraphUpdateTimer, and set
		/// again by ExecuteStartCommand.
		/// </summary>
		bool measureGraphUpdatingFlg = true;
		/// <summary>
		/// Backing field for IsOpenPopup, which the view binds.
		/// </summary>
		bool isOpenPopup;
		/// <summary>
		/// Last IsModified value pushed to the popup; IsModified only changes IsOpenPopup when the
		/// modified flag flips, so a popup the user closed is not reopened on every re-read while
		/// the settings stay modified.
		/// </summary>
		bool isOpenPopupLastState;
		/// <summary>
		/// True between the slider drag-start and drag-completed commands; the slider-backed
		/// setters skip raising IsModified while it is set, so auto-send and the popup react once
		/// when the drag ends rather than on each intermediate value.
		/// </summary>
		bool isSliderDragging;
		bool isDetailedSettingMode;
		/// <summary>
		/// Backing field for IsEnableHoldSetting, written through UpdateIsEnableHoldSetting.
		/// </summary>
		bool isEnableHoldSetting;
		/// <summary>
		/// Last derived values of HighBottomValue and LowBottomValue; the getters refresh them and
		/// the setters compare incoming values against them.
		/// </summary>
		double highBottomValue;
		double lowBottomValue;
		/// <summary>
		/// Index of the latest logging slot written by the logging timer; -1 means none yet. The
		/// handler increments before writing, so the first tick fills slot 0, and Stop or a full
		/// buffer resets it to -1.
		/// </summary>
		int loggingIndex = -1;
		/// <summary>
		/// Copy of DisplaySettings taken in EnterPage; IsModified compares the live settings
		/// against it and refreshes it whenever they differ.
		/// </summary>
		HGControllerSetting tmpSettings;
		/// <summary>
		/// Blocks a second bank dialog call while one is in progress; set before the first await
		/// and cleared in the finally block.
		/// </summary>
		bool isButtonClicked;
		/// <summary>
		/// Set while teaching results are applied so the HighValue and LowValue setters skip
		/// IsModified and the High/Low check, and IsHighLowValueError reports false during the
		/// update.
		/// </summary>
		bool isTeaching;
		GridLength gridColWidthLeft = GridLength.Auto;
		/// <summary>
		/// Last computed mask visibility, returned unchanged while polling is disabled.
		/// </summary>
		bool isVisibleMonitorMask;

		/// <summary>
		/// モニタ画面上部のマスク領域に表示するメッセージ文言
		/// </summary>
		public string MonitorMaskText { get; private set; } = string.Empty;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ControllerSettingTabPageVm() {
			// Commands bound to the view; only the three graph commands have CanExecute
			// predicates, which decide from the logging timer's state.
			ControllerTeachingDialogCommand = new DelegateCommand(ExecuteControllerTeachingDialogCommand);
			CalibrationSettingDialogCommand = new DelegateCommand(ExecuteCalibrationSettingDialogCommand);
			ControllerAdjustmentDialogCommand = new DelegateCommand(ExecuteControllerAdjustmentDialogCommand);
			BankOperationDialogCommand = new DelegateCommand(ExecuteBankOperationDialogCommand);
			SliderDragStartedCommand = new DelegateCommand(ExecuteSliderDragStartedCommand);
			SliderDragCompletedCommand = new DelegateCommand(ExecuteSliderDragCompletedCommand);
			SendDeviceCommand = new DelegateCommand(ExecuteSendDeviceCommand);
			ReceiveDeviceCommand = new DelegateCommand(ExecuteReceiveDeviceCommandAsync);
			MeasuredValueGraphStartCommand = new DelegateCommand(ExecuteStartCommand, CanExecuteStartCommand);
			MeasuredValueGraphStopCommand = new DelegateCommand(ExecuteStopCommand, CanExecuteStopCommand);
			MeasuredValueGraphPauseCommand = new DelegateCommand(ExecutePauseCommand, CanExecutePauseCommand);
			StartSliderDragCommand = new DelegateCommand(ExecuteStartSliderDragCommand);
			CompletedSliderDragCommand = new DelegateCommand(ExecuteCompletedSliderDragCommand);

			//タイマー作成
			measureGraphUpdateTimer = new Timer(SamplingCycle);
			// Both timers start with the current AppManager sampling cycle in milliseconds;
			// neither is started here, only ExecuteStartCommand starts them.
			measuredValueLoggingTimer = new Timer(SamplingCycle);
			//Elapsedイベントにイベントハンドラを追加
			measureGraphUpdateTimer.Elapsed += MeasureGraphUpdateTimer_Elapsed;
			measuredValueLoggingTimer.Elapsed += MeasuredValueLoggingTimer_Elapsed;

			// Set through the property rather than the field so the three detailed-mode error
			// flags are notified at construction.
			IsDetailedSettingMode = false;
		}

		/// <summary>
		/// ティーチング機能コマンド
		/// </summary>
		public DelegateCommand ControllerTeachingDialogCommand { get; private set; }

		/// <summary>
		/// 校正コマンド
		/// </summary>
		public DelegateCommand CalibrationSettingDialogCommand { get; private set; }

		/// <summary>
		/// コントローラ⇔IOLink通信遮断コマンド
		/// </summary>
		public DelegateCommand ControllerAdjustmentDialogCommand { get; private set; }

		/// <summary>
		/// 送信ボタンコマンド
		/// </summary>
		public DelegateCommand SendDeviceCommand { get; private set; }

		/// <summary>
		/// 受信ボタンコマンド
		/// </summary>
		public DelegateCommand ReceiveDeviceCommand { get; private set; }

		/// <summary>
		/// バンク操作ボタンコマンド
		/// </summary>
		public DelegateCommand BankOperationDialogCommand { get; private set; }

		/// <summary>
		/// スライダー操作開始コマンド
		/// </summary>
		public DelegateCommand SliderDragStartedCommand { get; private set; }

		/// <summary>
		/// スライダー操作終了コマンド
		/// </summary>
		public DelegateCommand SliderDragCompletedCommand { get; private set; }

		/// <summary>
		/// Start Command
		/// </summary>
		public DelegateCommand MeasuredValueGraphStartCommand { get; private set; }

		/// <summary>
		/// Stop Command
		/// </summary>
		public DelegateCommand MeasuredValueGraphStopCommand { get; private set; }

		/// <summary>
		/// Pause Command
		/// </summary>
		public DelegateCommand MeasuredValueGraphPauseCommand { get; private set; }

		/// <summary>
		/// スライド開始Command
		/// </summary>
		public DelegateCommand StartSliderDragCommand { get; private set; }

		/// <summary>
		/// スライド終了Command
		/// </summary>
		public DelegateCommand CompletedSliderDragCommand { get; private set; }

		/// <summary>
		/// Decides whether the monitor area is masked and, as a side effect, sets MonitorMaskText.
		/// Checks run in order: no controller hides the mask; polling off keeps the last state; a
		/// connection other than the USB converter or a nonzero communication error count shows the
		/// communication error; an incorrect measure mode shows the mode error; otherwise the mask
		/// is hidden. Because the text changes only when this getter runs, notifications for it
		/// must come before those for MonitorMaskText.
		/// </summary>
		public bool IsVisibleMonitorMask {
			get {
				if (HgController == null) {
					return false;
				}

				// ポーリング停止中は値に依存して表示非表示を切り替えない
				if (!PollingManager.Instance.IsEnabled) {
					// 表示状態を固定
					return isVisibleMonitorMask;
				}

				string commErrMessage = Properties.Resources.MonitorGraphComError;
				string modeErrMessage = Properties.Resources.MonitorGraphMesureModeError;

				// 通信モード確認
				if (HgController.ConnectionState != Solriro.Types.ConetEnums.ConnectionStatus.UsbConvertor) {
					MonitorMaskText = commErrMessage;
					isVisibleMonitorMask = true;
					return isVisibleMonitorMask;
				}

				// 通信エラーカウントを確認
				if (HgController.ErrorCount > 0) {
					MonitorMaskText = commErrMessage;
					isVisibleMonitorMask = true;
					return isVisibleMonitorMask;
				}

				// メジャーモード確認
				if (HgController.IsIncorrectMeasureMode) {
					MonitorMaskText = modeErrMessage;
					isVisibleMonitorMask = true;
					return isVisibleMonitorMask;
				}

				isVisibleMonitorMask = false;
				return isVisibleMonitorMask;
			}
		}
		/// <summary>
		/// Device selected in the project tree, assigned on each EnterPage; every setting property
		/// reaches it through HgController.
		/// </summary>
		public ConetDevice ConetDevice { get; private set; }

		/// <summary>
		/// The as-cast yields null for any other device type, which is what the null checks
		/// throughout this class test for.
		/// </summary>
		public HGController HgController {
			get {
				return ConetDevice as HGController;
			}
		}

		/// <summary>
		/// 上段 グラフ種類
		/// </summary>
		public GraphTypes SelectedGraphType {
			get {
				return AppManager.Instance.ControllerGraphType;
			}
			// Moving between graph types must undo the previous type's registration before
			// applying the new one: Wave subscribes ReceivedWaveFunc to the fast polling event,
			// Measured increments PollingManager's ReadTreeValue counter, and leaving each
			// reverses that. The equality check keeps the increment and decrement balanced when
			// the same type is set twice. The selected type is kept in AppManager rather than in
			// this object.
			set {
				if (AppManager.Instance.ControllerGraphType == value) {
					return;
				}

				// 現在のグラフ種類に合わせて前処理
				switch (AppManager.Instance.ControllerGraphType) {
				case GraphTypes.Wave:
					PollingManager.Instance.EventFast -= ReceivedWaveFunc;
					break;
				case GraphTypes.Measured:
					// This decrement pairs with the increment made when Measured was selected.
					PollingManager.Instance.ReadTreeValue--;
					break;
				default:
					// ここには来ない
					ConetLog.Print(LogLevels.Error, LogTypes.Program, "設計上ここには来ない。");
					break;
				}

				AppManager.Instance.ControllerGraphType = value;

				// 変更後のグラフ種類に合わせて後処理
				switch (AppManager.Instance.ControllerGraphType) {
				case GraphTypes.Wave:
					// 読み取りでループ処理するように イベント登録
					HgController.LoggingDataList.Clear();
					// Entering Wave discards the logging list and the measured-value graph.
					HgController.ClearMeasuredValueGraph();
					// Removing before adding leaves exactly one subscription, since EnterPage may
					// already have subscribed the same handler.
					PollingManager.Instance.EventFast -= ReceivedWaveFunc;
					PollingManager.Instance.EventFast += ReceivedWaveFunc;
					break;
				case GraphTypes.Measured:
					PollingManager.Instance.ReadTreeValue++;
					break;
				default:
					// ここには来ない
					ConetLog.Print(LogLevels.Error, LogTypes.Program, "設計上ここには来ない。");
					break;
				}
				OnPropertyChanged(() => SelectedGraphType);
			}
		}
		/// <summary>
		/// サンプリングタイム
		/// </summary>
		public int SamplingCycle {
			get {
				return AppManager.Instance.SamplingCycle;
			}
			// Changing the cycle asks for confirmation first; declining returns without changing
			// anything. On Yes the stop command runs with its own save prompt, the graph is
			// cleared, and both timer intervals and the AppManager value are updated before
			// notifying.
			set {
				if (AppManager.Instance.SamplingCycle != value) {
					MessageBoxResult mbResult = ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(
						Properties.Resources.MsgMeasureGraphSamplingChange, MessageDialog.MessageTypes.YesNo);
					if (mbResult != MessageBoxResult.Yes) {
						return;
					}

					// 計測値ログ停止 & ログクリア
					MeasuredValueGraphStopCommand.Execute(null);
					HgController.ClearMeasuredValueGraph();

					// タイマー設定
					measureGraphUpdateTimer.Interval = value;
					// Both timers always share one interval, set here from the same value.
					measuredValueLoggingTimer.Interval = value;
					AppManager.Instance.SamplingCycle = value;
					OnPropertyChanged(() => SamplingCycle);
				}
			}
		}
		public GridLength GridColWidthLeft {
			get => gridColWidthLeft;
			set {
				gridColWidthLeft = value;
				OnPropertyChanged(() => GridColWidthLeft);
			}
		}

		public bool IsOnline {
			get {
				return ConetDevice.IsOnline;
			}
		}

		/// <summary>
		/// Number of controllers in the unit holding this controller: it scans the edited devices
		/// for HGUnit objects and returns the child count of the first one whose Children_ contains
		/// this controller's Id, e.g. 3 for a unit with three children. Returns 0 when no
		/// controller is selected or no unit contains it.
		/// </summary>
		public int ConnectCount {
			get {
				if (HgController != null) {
					foreach (HGUnit unit in AppManager.Instance.EditDevices.FindAll(x => x is HGUnit).Cast<HGUnit>()) {
						if (unit.Children_.Any(x => x.Id == this.HgController.Id)) {
							return unit.Children_.Count;
						}
					}
				}
				// コントローラが見つからない
				return 0;
			}
		}

		/// <summary>
		/// True only for a selected controller whose IsMaster flag is set.
		/// </summary>
		public bool IsParent {
			get {
				return HgController != null && HgController.IsMaster;
			}
		}

		/// <summary>
		/// 変更ありフラグ
		/// </summary>
		public bool IsModified {
			// Reading this property has side effects; bindings re-read it after each IsModified
			// notification, and EnterPage and ExitPage read it directly. With auto-check on and
			// the device online, a modified state sends immediately; with auto-check off it opens
			// or closes the popup only when the flag changes; any modified state clears
			// AppManager.IsSaved. The returned value is the controller's own IsModified, read
			// before these steps.
			get {
				var retFlg = HgController.IsModified;

				// 送信完了等で tmpSettings の値と比較して値が変わったら前回のキャンセル状態を消去
				if (tmpSettings != null && !EqualsHelper.ValueEquals(tmpSettings, HgController.DisplaySettings)) {
					((MainWindowVm)Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);
					tmpSettings = DeepCopyHelper.DeepCopy(HgController.DisplaySettings);
				}

				// In auto-check mode every modified read sends through SendDeviceCommand, whose
				// handler skips the Yes/No prompt when auto-check is on.
				if (IsAutoCheck && HgController.IsOnline && retFlg) {
					SendDeviceCommand.Execute(null);
				}
				if (!IsAutoCheck && HgController.IsOnline) {
					// Only a change of the modified flag touches the popup; modified true on two
					// reads in a row opens it once.
					if (isOpenPopupLastState != retFlg) {
						IsOpenPopup = retFlg;
						isOpenPopupLastState = retFlg;
					}
				}
				if (retFlg) {
					// Only ever cleared here; this getter never marks the project saved.
					AppManager.Instance.IsSaved = false;
				}
				return retFlg;
			}
		}

		/// <summary>
		/// 自動チェックモード
		/// </summary>
		public bool IsAutoCheck {
			get {
				return AppManager.Instance.IsAutoCheck;
			}
			// Turning auto-check on under write lock shows a warning and recursively sets it back
			// to false, which takes the false branch and stops. Otherwise enabling it re-raises
			// IsModified so pending changes are sent straight away by the IsModified getter.
			set {
				AppManager.Instance.IsAutoCheck = value;
				OnPropertyChanged(() => IsAutoCheck);

				if (value) {
					if (AppSettings.Instance.IsWriteLock) {
						((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgWriteLock, MessageDialog.MessageTypes.Warning);
						IsAutoCheck = false;
						return;
					}
					OnPropertyChanged(() => IsModified);
				}
			}
		}

		/// <summary>
		/// ポップアップ表示フラグ
		/// </summary>
		public bool IsOpenPopup {
			get { return isOpenPopup; }
			set {
				isOpenPopup = value;
				OnPropertyChanged(() => IsOpenPopup);
			}
		}

		/// <summary>
		/// 詳細設定表示フラグ
		/// </summary>
		public bool IsDetailedSettingMode {
			get {
				return isDetailedSettingMode;
			}
			// The three error flags depend on detailed mode, so they are re-evaluated with it.
			set {
				isDetailedSettingMode = value;
				OnPropertyChanged(() => IsDetailedSettingMode);
				OnPropertyChanged(() => IsTabCancelError);
				OnPropertyChanged(() => IsMeasuredValueReverseError);
				OnPropertyChanged(() => IsReverseInsertionCheckError);
			}
		}

		/// <summary>
		/// 読み取り専用ファイルを開くモード
		/// </summary>
		public bool IsFileReadOnlyOpen {
			get { return AppSettings.Instance.IsFileReadOnlyOpen; }
		}

		/// <summary>
		/// センス調整
		/// </summary>
		public bool SenseAdjustment {
			get {
				return HgController != null && HgController.DisplaySettings.IsSenseAdjustment;
			}
			// The setting properties below share this shape: compare with the current value so
			// no-op writes raise nothing, write DisplaySettings, then raise IsModified, the
			// property itself and any dependents. In this class Settings is assigned only in
			// EnterPage, ExitPage and the calibration handler.
			set {
				if (value != SenseAdjustment) {
					HgController.DisplaySettings.IsSenseAdjustment = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => SenseAdjustment);
				}
			}
		}

		/// <summary>
		/// 判定条件 - 判定レベル
		/// </summary>
		public int DecisionLevel {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.DecisionLevel;
			}
			set {
				if (value != DecisionLevel) {
					HgController.DisplaySettings.DecisionLevel = value;
					// Slider-backed value: while dragging, IsModified is deferred to
					// ExecuteSliderDragCompletedCommand, but the value itself is written and
					// notified on each change.
					if (!isSliderDragging) {
						OnPropertyChanged(() => IsModified);
					}
					OnPropertyChanged(() => DecisionLevel);
				}
			}
		}
		/// <summary>
		/// Slider range 10 to 90 for the view; the setter does not clamp to it.
		/// </summary>
		public int DecisionLevelMinValue {
			get { return 10; }
		}
		public int DecisionLevelMaxValue {
			get { return 90; }
		}

		/// <summary>
		/// 判定条件 - 判定フィルタ
		/// </summary>
		public int DecisionFilter {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.DecisionFilter;
			}
			set {
				if (value != DecisionFilter) {
					HgController.DisplaySettings.DecisionFilter = value;
					if (!isSliderDragging) {
						OnPropertyChanged(() => IsModified);
					}
					OnPropertyChanged(() => DecisionFilter);
				}
			}
		}
		/// <summary>
		/// Slider range 3 to 50 for the view; not enforced by the setter.
		/// </summary>
		public int DecisionFilterMinValue {
			get { return 3; }
		}
		public int DecisionFilterMaxValue {
			get { return 50; }
		}

		/// <summary>
		/// 基本設定 - メジャーモード
		/// </summary>
		public MeasureModes MeasureMode {
			get {
				return HgController == null ? MeasureModes.OpeAT : HgController.DisplaySettings.MeasureMode;
			}
			// Switching into OpeAT re-derives both bottom values from the current top values,
			// clamped to ±199.999, through the bottom setters. For HighValue 8.0 and LowValue 3.0
			// that gives HighBottomValue 7.5 and LowBottomValue 2.5; in that example each bottom
			// setter writes back 10.5 minus its input, which equals the existing top value and so
			// changes nothing.
			set {
				if (value != MeasureMode) {
					HgController.DisplaySettings.MeasureMode = value;
					OnPropertyChanged(() => IsModified);

					if (MeasureMode == MeasureModes.OpeAT) {
						// HighValueの値セット
						var tmp = TopBottomReferenceValue - Convert.ToDecimal(LowValue);
						if (tmp > Convert.ToDecimal(HighValueMaximum)) {
							tmp = Convert.ToDecimal(HighValueMaximum);
						}
						else if (tmp < Convert.ToDecimal(HighValueMinimum)) {
							tmp = Convert.ToDecimal(HighValueMinimum);
						}
						HighBottomValue = Convert.ToDouble(tmp);

						// LowValueの値セット
						tmp = TopBottomReferenceValue - Convert.ToDecimal(HighValue);
						if (tmp > Convert.ToDecimal(LowValueMaximum)) {
							tmp = Convert.ToDecimal(LowValueMaximum);
						}
						else if (tmp < Convert.ToDecimal(LowValueMinimum)) {
							tmp = Convert.ToDecimal(LowValueMinimum);
						}
						LowBottomValue = Convert.ToDouble(tmp);
					}

					OnPropertyChanged(() => MeasureMode);
					// Mode-dependent error flags are re-evaluated after the mode changes.
					OnPropertyChanged(() => IsMeasureModeError);
					OnPropertyChanged(() => IsMeasuredValueReverseError);
					OnPropertyChanged(() => IsReverseInsertionCheckError);
				}
			}
		}
		/// <summary>
		/// Version check for the chosen measure mode, skipped for offline controllers: OpeAT,
		/// OpeOUT, OpeIN and OpeCEN need VersionMode at least CEN, OpeUSR needs at least PRO, and
		/// any other mode never reports an error. The comparisons rely on the declaration order of
		/// VersionModes.
		/// </summary>
		public bool IsMeasureModeError {
			get {
				if (HgController == null) {
					return false;
				}

				// オフラインバージョンの場合は確認しない。
				// VersionModeはバージョンを前提に比較すると値が公開前に変更された時にデグレるので公開前値を基準にして変更をしやすいように
				if (HgController.VersionMode == HGController.VersionModes.Offline) {
					return false;
				}

				switch (MeasureMode) {
				case MeasureModes.OpeAT:
				case MeasureModes.OpeOUT:
				case MeasureModes.OpeIN:
				case MeasureModes.OpeCEN:
					if (HgController.VersionMode < HGController.VersionModes.CEN) {
						return true;
					}
					break;
				case MeasureModes.OpeUSR:
					if (HgController.VersionMode < HGController.VersionModes.PRO) {
						return true;
					}
					break;
				}
				return false;
			}
		}
		public string MeasureModeErrorPopupText {
			get {
				return Properties.Resources.ErrorPopupOperationMode;
			}
		}
		/// <summary>
		/// A new list of every MeasureModes value is built on each read.
		/// </summary>
		public List<MeasureModes> MeasureModeItems {
			get { return Enum.GetValues(typeof(MeasureModes)).Cast<MeasureModes>().ToList(); }
		}

		/// <summary>
		/// 基本設定 - 計測方向
		/// </summary>
		public MeasureDirections MeasureDirection {
			get {
				return HgController == null ? MeasureDirections.Top : HgController.DisplaySettings.MeasureDirection;
			}
			set {
				if (value != MeasureDirection) {
					HgController.DisplaySettings.MeasureDirection = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => MeasureDirection);
				}
			}
		}

		/// <summary>
		/// ユーザー判定 - エッジ1 選択肢
		/// </summary>
		public List<EdgeNums> EdgeNumItems1 {
			get { return Enum.GetValues(typeof(EdgeNums)).Cast<EdgeNums>().ToList(); }
		}

		/// <summary>
		/// ユーザー判定 - エッジ2 選択肢
		/// </summary>
		public List<EdgeNums> EdgeNumItems2 {
			get { return Enum.GetValues(typeof(EdgeNums)).Cast<EdgeNums>().ToList(); }
		}

		/// <summary>
		/// ユーザー判定 - エッジ1
		/// </summary>
		public EdgeNums Edge1 {
			get {
				return HgController == null ? EdgeNums.Val01 : HgController.DisplaySettings.UserEdge1;
			}
			// Compared against DisplaySettings directly rather than through the null-safe getter.
			set {
				if (HgController.DisplaySettings.UserEdge1 != value) {
					HgController.DisplaySettings.UserEdge1 = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => Edge1);
				}
			}
		}

		/// <summary>
		/// ユーザー判定 - エッジ2
		/// </summary>
		public EdgeNums Edge2 {
			get {
				return HgController == null ? EdgeNums.Val02 : HgController.DisplaySettings.UserEdge2;
			}
			set {
				if (HgController.DisplaySettings.UserEdge2 != value) {
					HgController.DisplaySettings.UserEdge2 = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => Edge2);
				}
			}
		}

		/// <summary>
		/// Parts判定用 計測値反転 Error
		/// </summary>
		public bool IsMeasuredValueReverseError {
			// Only reported in detailed mode with reverse enabled and a non-offline controller:
			// OpeOUT, OpeIN and OpeCEN never error, OpeAT, OpeMT and OpeUSR error below PRO, and
			// any other mode hits the assert and returns false.
			get {

				if (HgController == null) {
					return false;
				}
				// オフラインバージョンの場合は確認しない。
				// VersionModeはバージョンを前提に比較すると値が公開前に変更された時にデグレるので公開前値を基準にして変更をしやすいように
				if (HgController.VersionMode == HGController.VersionModes.Offline) {
					return false;
				}

				if (IsMeasuredValueReverse && IsDetailedSettingMode) {
					switch (MeasureMode) {
					case MeasureModes.OpeOUT:
					case MeasureModes.OpeIN:
					case MeasureModes.OpeCEN:
						break;
					case MeasureModes.OpeAT:
					case MeasureModes.OpeMT:
					case MeasureModes.OpeUSR:
						if (HgController.VersionMode < HGController.VersionModes.PRO) {
							return true;
						}
						break;
					default:
						ConetLog.Assert(false, LogTypes.Program, "設計上ここには来ない。");
						break;
					}
				}

				return false;
			}
		}
		public string IsMeasuredValueReverseErrorPopupText {
			get {
				return Properties.Resources.ErrorPopupIsMeasuredValueReverse;
			}
		}
		/// <summary>
		/// Unlike the other setting getters it has no null fallback, so it needs a selected
		/// controller; the setter also re-raises the reverse error flag.
		/// </summary>
		public bool IsMeasuredValueReverse {
			get => HgController.DisplaySettings.IsMeasuredValueReverse;
			set {
				if (HgController.DisplaySettings.IsMeasuredValueReverse != value) {
					HgController.DisplaySettings.IsMeasuredValueReverse = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => IsMeasuredValueReverse);
					OnPropertyChanged(() => IsMeasuredValueReverseError);
				}
			}
		}

		/// <summary>
		/// 基本設定 - ワーク挿入方向
		/// </summary>
		public WorkInsertDirections WorkInsertDirection {
			get {
				return HgController == null ? WorkInsertDirections.Non : HgController.WorkInsertDirection;
			}
			// Read from the controller itself rather than DisplaySettings and written through
			// SetWorkInsertDirection; there is no equality check, so every assignment raises
			// IsModified.
			set {
				HgController.SetWorkInsertDirection(value);
				OnPropertyChanged(() => IsModified);
				OnPropertyChanged(() => WorkInsertDirection);
			}
		}

		/// <summary>
		/// 計測周期
		/// </summary>
		public MeasurementCycles MeasureCycle {
			get {
				return HgController == null ? MeasurementCycles.Standard : HgController.DisplaySettings.MeasureCycle;
			}
			// Tab detection time, its precision and range, and the response time are all scaled by
			// the cycle, so they are re-notified.
			set {
				if (value != MeasureCycle) {
					HgController.DisplaySettings.MeasureCycle = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => MeasureCycle);

					// 計測周期によって変わるプロパティも変更通知する。
					OnPropertyChanged(() => TabDetectionTime);
					OnPropertyChanged(() => TabDetectionTimeDecimalPlaces);
					OnPropertyChanged(() => TabDetectionTimeMinValue);
					OnPropertyChanged(() => TabDetectionTimeMaxValue);
					OnPropertyChanged(() => TabResponseTime);
				}
			}
		}

		public ResponseSpeeds ResponseSpeed {
			get {
				return HgController == null ? ResponseSpeeds.Once : HgController.DisplaySettings.ResponseSpeed;
			}
			set {
				// TabResponseTime multiplies by the speed, so it is re-notified with it.
				if (value != ResponseSpeed) {
					HgController.DisplaySettings.ResponseSpeed = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => ResponseSpeed);

					// 応答速度によって変わるプロパティも変更通知する
					OnPropertyChanged(() => TabResponseTime);
				}
			}
		}
		public List<ResponseSpeeds> ResponseSpeedItems {
			get { return Enum.GetValues(typeof(ResponseSpeeds)).Cast<ResponseSpeeds>().ToList(); }
		}

		/// <summary>
		/// プリセット
		/// </summary>
		public bool Preset {
			get {
				return HgController != null && HgController.DisplaySettings.Preset;
			}
			set {
				if (value != Preset) {
					HgController.DisplaySettings.Preset = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => Preset);
				}
			}
		}
		public double PresetValue {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.PresetValue;
			}
			set {
				// Clamped before the comparison, so 250 is stored as 199.999 and -300 as -199.999.
				value = Math.Max(PresetValueMinimum, Math.Min(PresetValueMaximum, value));
				if (value != PresetValue) {
					HgController.DisplaySettings.PresetValue = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => PresetValue);
				}
			}
		}
		public double PresetValueMinimum {
			get { return -199.999; }
		}
		public double PresetValueMaximum {
			get { return 199.999; }
		}

		/// <summary>
		/// プリセット データ
		/// </summary>
		public PresetDataTypes PresetData {
			get {
				return HgController == null ? PresetDataTypes.Normal : HgController.DisplaySettings.PresetData;
			}
			set {
				if (value != PresetData) {
					HgController.DisplaySettings.PresetData = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => PresetData);
				}
			}
		}

		/// <summary>
		/// 演算アプリケーション エッジ演算
		/// </summary>
		public bool IsOperation {
			get {
				return HgController != null && HgController.DisplaySettings.IsOperation;
			}
			// UpdateIsEnableHoldSetting runs even when the value is unchanged.
			set {
				if (value != IsOperation) {
					HgController.DisplaySettings.IsOperation = value;
					HgController.OperationAppTextMightChanged();
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => IsOperation);
				}
				// ホールド設定の表示を更新
				UpdateIsEnableHoldSetting();
			}
		}

		/// <summary>
		/// 演算アプリケーション エッジ演算処理
		/// </summary>
		public CalculationModes OperationalApp {
			get {
				return HgController == null ? CalculationModes.Stand : HgController.DisplaySettings.OperationApp;
			}
			set {
				if (value != OperationalApp) {
					HgController.DisplaySettings.OperationApp = value;
					HgController.OperationAppTextMightChanged();
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => OperationalApp);
				}
				// ホールド設定の表示を更新
				UpdateIsEnableHoldSetting();
			}
		}
		/// <summary>
		/// NonSelect is left out of the selectable items.
		/// </summary>
		public List<CalculationModes> OperationalAppItems {
			get {
				var list = Enum.GetValues(typeof(CalculationModes)).Cast<CalculationModes>().ToList();
				list.Remove(CalculationModes.NonSelect);
				return list;
			}
		}

		// TabCancel有効判定
		/// <summary>
		/// 詳細設定/ホールド設定 - タブキャンセル判定
		/// </summary>
		public bool IsEnableHoldSetting {
			get { return isEnableHoldSetting; }
			// The tab-cancel error depends on this flag, so it is re-notified together with it.
			set { isEnableHoldSetting = value; OnPropertyChanged(() => IsEnableHoldSetting); OnPropertyChanged(() => IsTabCancelError); }
		}
		/// <summary>
		/// Reported only for a non-offline controller below PRO with hold settings enabled, tab
		/// cancel on and detailed mode shown.
		/// </summary>
		public bool IsTabCancelError {
			get {
				if (HgController == null) {
					return false;
				}
				// オフラインバージョンの場合は確認しない。
				// VersionModeはバージョンを前提に比較すると値が公開前に変更された時にデグレるので公開前値を基準にして変更をしやすいように
				if (HgController.VersionMode == HGController.VersionModes.Offline) {
					return false;
				}

				if (IsEnableHoldSetting && TabCancel && IsDetailedSettingMode) {
					if (HgController.VersionMode < HGController.VersionModes.PRO) {
						return true;
					}
				}
				return false;
			}
		}
		public string TabCancelErrorPopupText {
			get {
				return Properties.Resources.ErrorPopupTabCancel;
			}
		}
		public bool TabCancel {
			get {
				return HgController != null && HgController.DisplaySettings.TabCancel;
			}
			set {
				if (value != TabCancel) {
					HgController.DisplaySettings.TabCancel = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => TabCancel);
					OnPropertyChanged(() => IsTabCancelError);
				}
			}
		}
		/// <summary>
		/// The 0.1 to 20.0 range is for the view; the setter stores any value.
		/// </summary>
		public double TabThresholdValue {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.TabThresholdValue;
			}
			set {
				if (value != TabThresholdValue) {
					HgController.DisplaySettings.TabThresholdValue = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => TabThresholdValue);
				}
			}
		}
		public double TabThresholdValueMinValue {
			get { return 0.1; }
		}
		public double TabThresholdValueMaxValue {
			get { return 20.0; }
		}

		/// <summary>
		/// Converts the stored sample count to a time: Standard uses count × 0.5 and Express count
		/// × 0.25, so count 5 gives 2.5 or 1.25 and count 23 gives 11.5 or 5.75, which are the
		/// minimum and maximum below. An unknown cycle is treated as Standard.
		/// </summary>
		public double TabDetectionTime {
			get {
				if (HgController == null) {
					return 0;
				}
				switch (MeasureCycle) {
				case MeasurementCycles.Standard:
					return HgController.DisplaySettings.TabSamplingValue * 2 / 4.0;
				case MeasurementCycles.Express:
					return HgController.DisplaySettings.TabSamplingValue / 4.0;
				default:
					return HgController.DisplaySettings.TabSamplingValue * 2 / 4.0;
				}
			}
			set {
				if (value != TabDetectionTime) {
					// それぞれの計測時間の有効桁数を考慮して、実際に機種に書き込む値を算出する。
					var timeBeforeCal = TabDetectionTime;

					// The result is not clamped; 20 in Standard mode stores count 40, above
					// TabSamplingValueMaxValue.
					switch (MeasureCycle) {
					case MeasurementCycles.Standard:
						// Snaps to the nearest 0.5 step, rounding halves up, then stores twice
						// that as the count: 3.3 gives floor(6.1) = 6, so 3.5 and count 7, while
						// 3.2 gives 3.0 and count 6.
						timeBeforeCal = Math.Floor((value - 0.25) / 0.5) * 0.5 + 0.5;
						HgController.DisplaySettings.TabSamplingValue = (int)(timeBeforeCal * 2);
						break;
					case MeasurementCycles.Express:
						// Snaps to a 0.25 step with the cut point 0.13 above each step rather than
						// the midpoint 0.125, then stores four times that: 1.4 gives floor(5.08) =
						// 5, so 1.5 and count 6, while 1.375 gives floor(4.98) = 4, so 1.25 and
						// count 5.
						timeBeforeCal = Math.Floor((value - 0.13) / 0.25) * 0.25 + 0.25;
						HgController.DisplaySettings.TabSamplingValue = (int)(timeBeforeCal * 4);
						break;
					default:
						timeBeforeCal = Math.Floor((value - 0.25) / 0.5) * 0.5 + 0.5;
						HgController.DisplaySettings.TabSamplingValue = (int)(timeBeforeCal * 2);
						break;
					}

					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => TabDetectionTime);
					OnPropertyChanged(() => TabSamplingValue);
					OnPropertyChanged(() => TabResponseTime);
				}
			}
		}
		/// <summary>
		/// Display precision follows the step size: one decimal for 0.5 steps, two for 0.25 steps.
		/// </summary>
		public double TabDetectionTimeDecimalPlaces {
			get {
				switch (MeasureCycle) {
				case MeasurementCycles.Standard:
					return 1.0;
				case MeasurementCycles.Express:
					return 2.0;
				default:
					return 1.0;
				}
			}
		}
		public double TabDetectionTimeMinValue {
			get {
				switch (MeasureCycle) {
				case MeasurementCycles.Standard:
					return 2.5;
				case MeasurementCycles.Express:
					return 1.25;
				default:
					return 2.5;
				}
			}
		}
		public double TabDetectionTimeMaxValue {
			get {
				switch (MeasureCycle) {
				case MeasurementCycles.Standard:
					return 11.5;
				case MeasurementCycles.Express:
					return 5.75;
				default:
					return 11.5;
				}
			}
		}

		/// <summary>
		/// The raw count behind TabDetectionTime; its slider range is 5 to 23, and changing it
		/// re-notifies both derived times.
		/// </summary>
		public int TabSamplingValue {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.TabSamplingValue;
			}
			set {
				if (value != TabSamplingValue) {
					HgController.DisplaySettings.TabSamplingValue = value;
					if (!isSliderDragging) {
						OnPropertyChanged(() => IsModified);
					}
					OnPropertyChanged(() => TabSamplingValue);
					OnPropertyChanged(() => TabDetectionTime);
					OnPropertyChanged(() => TabResponseTime);
				}
			}
		}
		public int TabSamplingValueMinValue {
			get { return 5; }
		}
		public int TabSamplingValueMaxValue {
			get { return 23; }
		}

		public double TabResponseTime {
			get {
				double response;

				switch (MeasureCycle) {
				case MeasurementCycles.Standard:
					response = 1;
					break;
				case MeasurementCycles.Express:
					response = 0.5;
					break;
				default:
					response = 1;
					break;
				}

				double speed;
				switch (ResponseSpeed) {
				case ResponseSpeeds.Once:
					speed = 1;
					break;
				case ResponseSpeeds.Twice:
					speed = 2;
					break;
				case ResponseSpeeds.Times4:
					speed = 4;
					break;
				case ResponseSpeeds.Times8:
					speed = 8;
					break;
				case ResponseSpeeds.Times16:
					speed = 16;
					break;
				case ResponseSpeeds.Times32:
					speed = 32;
					break;
				case ResponseSpeeds.Times64:
					speed = 64;
					break;
				case ResponseSpeeds.Times128:
					speed = 128;
					break;
				case ResponseSpeeds.Times256:
					speed = 256;
					break;
				case ResponseSpeeds.Times512:
					speed = 512;
					break;
				case ResponseSpeeds.Times1024:
					speed = 1024;
					break;
				default:
					speed = 1;
					break;
				}

				// Response time is 1 + cycle factor × (speed multiplier + count − 1), with factor
				// 1 for Standard and 0.5 for Express. Standard, Twice, count 5 gives 1 + 1 × 6 =
				// 7; Express, Times4, count 5 gives 1 + 0.5 × 8 = 5. Without a controller the
				// defaults give 1 + 1 × (1 + 0 − 1) = 1.
				return 1 + response * (speed + TabSamplingValue - 1);
			}
		}

		/// <summary>
		/// ホールド設定 - ホールド方法
		/// </summary>
		public HoldTypes HoldType {
			get {
				return HgController == null ? HoldTypes.Sample : HgController.DisplaySettings.HoldType;
			}
			set {
				if (value != HoldType) {
					HgController.DisplaySettings.HoldType = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => HoldType);
				}
				// ホールド設定の表示を更新
				UpdateIsEnableHoldSetting();
			}
		}
		public List<HoldTypes> HoldTypeItems {
			get {
				// TabCancel is excluded from the hold method choices.
				return Enum.GetValues(typeof(HoldTypes)).Cast<HoldTypes>().Where(x => x != HoldTypes.TabCancel).ToList();
			}
		}
		public HoldTriggerModes HoldTrigger {
			get {
				return HgController == null ? HoldTriggerModes.Hold : HgController.DisplaySettings.HoldTrigger;
			}
			set {
				if (value != HoldTrigger) {
					HgController.DisplaySettings.HoldTrigger = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => HoldTrigger);
				}
			}
		}

		/// <summary>
		/// 校正 - 校正タイプ
		/// </summary>
		public bool CalibrationType {
			get {
				// Any calibration type other than Default reads as true.
				return HgController != null && HgController.DisplaySettings.CalibrationType != CalibrationTypes.Default;
			}
			// Only clearing happens here: false writes the Default type, while true opens the
			// calibration dialog, which decides between User and Default. The property is
			// re-notified either way so the check box re-reads the real type, e.g. shows unchecked
			// again when calibration is not completed.
			set {
				if (value != CalibrationType) {
					if (!value) {
						HgController.DisplaySettings.CalibrationType = CalibrationTypes.Default;
						OnPropertyChanged(() => IsModified);
					}
					// true変更はダイアログ入力から
					else {
						CalibrationSettingDialogCommand.Execute(null);
					}
					OnPropertyChanged(() => CalibrationType);
				}
			}
		}
		public double CalibrationValue1 {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.CalibrationValue1;
			}
			set {
				if (value != CalibrationValue1) {
					HgController.DisplaySettings.CalibrationValue1 = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => CalibrationValue1);
				}
			}
		}
		public double CalibrationValue2 {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.CalibrationValue2;
			}
			set {
				if (value != CalibrationValue2) {
					HgController.DisplaySettings.CalibrationValue2 = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => CalibrationValue2);
				}
			}
		}

		/// <summary>
		/// 基本設定 - HIGH値/LOW値チェック
		/// </summary>
		public bool IsHighLowValueError {
			// Equal values count as an error: HighValue 5 and LowValue 5 is reported.
			get {
				if (isTeaching) {
					return false;
				}
				return HighValue <= LowValue;
			}
		}
		public string HighLowValueErrorPopupText {
			get {
				return Properties.Resources.ErrorPopupThreshold;
			}
		}

		/// <summary>
		/// 基本設定 - HIGH値
		/// </summary>
		public double HighValue {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.HighValue;
			}
			// Clamped to ±199.999 using the LowValue bounds, which carry the same numbers as
			// HighValue's. When the input was inside the range, LowBottomValue is set to 10.5
			// minus it, which calls back into this setter with the same value and stops at the
			// equality check; an out-of-range input such as 250 is stored as 199.999 without
			// moving the bottom value.
			set {
				if (value != HighValue) {
					bool isOverOrUnderValue = false;

					// 最大値、最小値チェック
					var tmp = Convert.ToDecimal(value);
					if (tmp > Convert.ToDecimal(LowValueMaximum)) {
						tmp = Convert.ToDecimal(LowValueMaximum);
						isOverOrUnderValue = true;
					}
					else if (tmp < Convert.ToDecimal(LowValueMinimum)) {
						tmp = Convert.ToDecimal(LowValueMinimum);
						isOverOrUnderValue = true;
					}

					HgController.DisplaySettings.HighValue = Convert.ToDouble(tmp);
					if (!isTeaching) {
						OnPropertyChanged(() => IsModified);
						OnPropertyChanged(() => IsHighLowValueError);
					}
					OnPropertyChanged(() => HighValue);

					// 最大値、最小値の範囲外の場合は、トップ/ボトムの連動をしない
					if (!isOverOrUnderValue) {
						var tmpBottom = TopBottomReferenceValue - Convert.ToDecimal(value);
						LowBottomValue = Convert.ToDouble(tmpBottom);
					}
				}
			}
		}

		/// <summary>
		/// 基本設定 - HIGH値Bottom
		/// </summary>
		public double HighBottomValue {
			// Derived on every read from LowValue and cached for the setter's comparison; it has
			// no storage of its own.
			get {
				if (HgController != null) {
					var tmp = TopBottomReferenceValue - Convert.ToDecimal(HgController.DisplaySettings.LowValue);
					highBottomValue = Convert.ToDouble(tmp);
					return highBottomValue;
				}
				return 0;
			}
			// Writes nothing directly: an in-range value becomes LowValue = 10.5 − value, e.g. 7.5
			// gives LowValue 3.0. An out-of-range value changes nothing, and the notification
			// makes the view read back the value derived from the current LowValue.
			set {
				if (value != highBottomValue) {
					bool isOverOrUnderValue = false;

					// 最大値、最小値チェック
					var tmp = Convert.ToDecimal(value);
					if (tmp > Convert.ToDecimal(LowValueMaximum)) {
						tmp = Convert.ToDecimal(LowValueMaximum);
						isOverOrUnderValue = true;
					}
					else if (tmp < Convert.ToDecimal(LowValueMinimum)) {
						tmp = Convert.ToDecimal(LowValueMinimum);
						isOverOrUnderValue = true;
					}

					// 最大値、最小値の範囲外の場合は、トップ/ボトムの連動をしない
					if (!isOverOrUnderValue) {
						var tmpTop = TopBottomReferenceValue - Convert.ToDecimal(value);
						LowValue = Convert.ToDouble(tmpTop);
					}

					OnPropertyChanged(() => HighBottomValue);
				}
			}
		}

		/// <summary>
		/// 基本設定 - LOW値Bottom
		/// </summary>
		public double LowBottomValue {
			// Mirror of HighValue: HighValue 8.0 reads as 2.5.
			get {
				if (HgController != null) {
					var tmp = TopBottomReferenceValue - Convert.ToDecimal(HgController.DisplaySettings.HighValue);
					lowBottomValue = Convert.ToDouble(tmp);
					return lowBottomValue;
				}
				return 0;
			}
			// Same scheme as HighBottomValue but driving HighValue; 2.5 sets HighValue to 8.0.
			set {
				if (value != lowBottomValue) {
					bool isOverOrUnderValue = false;

					// 最大値、最小値チェック
					var tmp = Convert.ToDecimal(value);
					if (tmp > Convert.ToDecimal(LowValueMaximum)) {
						tmp = Convert.ToDecimal(LowValueMaximum);
						isOverOrUnderValue = true;
					}
					else if (tmp < Convert.ToDecimal(LowValueMinimum)) {
						tmp = Convert.ToDecimal(LowValueMinimum);
						isOverOrUnderValue = true;
					}

					// 最大値、最小値の範囲外の場合は、トップ/ボトムの連動をしない
					if (!isOverOrUnderValue) {
						var tmpTop = TopBottomReferenceValue - Convert.ToDecimal(value);
						HighValue = Convert.ToDouble(tmpTop);
					}

					OnPropertyChanged(() => LowBottomValue);
				}
			}
		}

		/// <summary>
		/// These bounds clamp derived bottom values in the measure-mode switch and in EnterPage.
		/// </summary>
		public double HighValueMinimum {
			get { return -199.999; }
		}
		public double HighValueMaximum {
			get { return 199.999; }
		}

		/// <summary>
		/// 基本設定 - LOW値
		/// </summary>
		public double LowValue {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.LowValue;
			}
			set {
				// Same as HighValue but linked to HighBottomValue: LowValue 3.0 sets it to 7.5,
				// which writes LowValue 3.0 back and stops at the equality check.
				if (value != LowValue) {
					bool isOverOrUnderValue = false;

					// 最大値、最小値チェック
					var tmp = Convert.ToDecimal(value);
					if (tmp > Convert.ToDecimal(LowValueMaximum)) {
						tmp = Convert.ToDecimal(LowValueMaximum);
						isOverOrUnderValue = true;
					}
					else if (tmp < Convert.ToDecimal(LowValueMinimum)) {
						tmp = Convert.ToDecimal(LowValueMinimum);
						isOverOrUnderValue = true;
					}

					HgController.DisplaySettings.LowValue = Convert.ToDouble(tmp);
					if (!isTeaching) {
						OnPropertyChanged(() => IsModified);
						OnPropertyChanged(() => IsHighLowValueError);
					}
					OnPropertyChanged(() => LowValue);

					// 最大値、最小値の範囲外の場合は、トップ/ボトムの連動をしない
					if (!isOverOrUnderValue) {
						var tmpBottom = TopBottomReferenceValue - Convert.ToDecimal(value);
						HighBottomValue = Convert.ToDouble(tmpBottom);
					}
				}
			}
		}
		public double LowValueMinimum {
			get { return -199.999; }
		}
		public double LowValueMaximum {
			get { return 199.999; }
		}

		/// <summary>
		/// 基本設定 - ティーチングモード
		/// </summary>
		public TeachingModes TeachingMode {
			get {
				return HgController == null ? TeachingModes.Point1 : HgController.DisplaySettings.TeachingMode;
			}
			set {
				if (value != TeachingMode) {
					HgController.DisplaySettings.TeachingMode = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => TeachingMode);
				}
			}
		}

		/// <summary>
		/// 基本設定 - 認定誤差
		/// </summary>
		public double TeachingTolerance {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.TeachingTolerance;
			}
			set {
				if (value != TeachingTolerance) {
					HgController.DisplaySettings.TeachingTolerance = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => TeachingTolerance);
				}
			}
		}

		public double Hysteresis {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.Hysteresis;
			}
			set {
				// Clamped to 0…199.999 before comparing, so -1 stores 0.
				value = Math.Max(HysteresisMinimum, Math.Min(HysteresisMaximum, value));
				if (value != Hysteresis) {
					HgController.DisplaySettings.Hysteresis = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => Hysteresis);
				}
			}
		}
		public double HysteresisMinimum {
			get { return 0; }
		}
		public double HysteresisMaximum {
			get { return 199.999; }
		}

		/// <summary>
		/// 外部入力 - 外部入力機能(ライジングエッジ時処理)
		/// </summary>
		public InputFunctions ExternalInput {
			get {
				return HgController == null ? InputFunctions.BP : HgController.DisplaySettings.ExternalInput;
			}
			set {
				if (value != ExternalInput) {
					HgController.DisplaySettings.ExternalInput = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => ExternalInput);
				}
			}
		}
		public List<InputFunctions> ExternalInputItems {
			get { return Enum.GetValues(typeof(InputFunctions)).Cast<InputFunctions>().ToList(); }
		}
		public bool BatchInput {
			get {
				return HgController != null && HgController.DisplaySettings.BatchInput;
			}
			set {
				if (value != BatchInput) {
					HgController.DisplaySettings.BatchInput = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => BatchInput);
				}
			}
		}

		/// <summary>
		/// 外部出力 - 外部出力機能(OUT2設定)
		/// </summary>
		public bool IsExternalOutputError {
			// Only the Hold output function needs PRO; offline controllers are never flagged.
			get {
				if (HgController == null) {
					return false;
				}
				// オフラインバージョンの場合は確認しない。
				// VersionModeはバージョンを前提に比較すると値が公開前に変更された時にデグレるので公開前値を基準にして変更をしやすいように
				if (HgController.VersionMode == HGController.VersionModes.Offline) {
					return false;
				}

				if (ExternalOutput == OutputFunctions.Hold) {
					if (HgController.VersionMode < HGController.VersionModes.PRO) {
						return true;
					}
				}
				return false;
			}
		}
		public string ExternalOutputErrorPopupText {
			get {
				return Properties.Resources.ErrorPopupExternalOutput;
			}
		}
		public OutputFunctions ExternalOutput {
			get {
				return HgController == null ? OutputFunctions.Logic : HgController.DisplaySettings.ExternalOutput;
			}
			set {
				if (value != ExternalOutput) {
					HgController.DisplaySettings.ExternalOutput = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => ExternalOutput);
					OnPropertyChanged(() => IsExternalOutputError);
				}
			}
		}
		/// <summary>
		/// Null without a controller; BUSY is offered only on a master controller.
		/// </summary>
		public List<OutputFunctions> ExternalOutputItems {
			get {
				if (HgController == null) {
					return null;
				}

				var list = Enum.GetValues(typeof(OutputFunctions)).Cast<OutputFunctions>().ToList();
				if (!HgController.IsMaster) {
					list.Remove(OutputFunctions.BUSY);
				}
				return list;
			}
		}
		public OutputModes OutputMode {
			get {
				return HgController == null ? OutputModes.NC : HgController.DisplaySettings.OutputMode;
			}
			set {
				if (value != OutputMode) {
					HgController.DisplaySettings.OutputMode = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => OutputMode);
				}
			}
		}
		public DelayTimerTypes DelayTimerType {
			get {
				return HgController == null ? DelayTimerTypes.Off : HgController.DisplaySettings.DelayTimerType;
			}
			set {
				if (value != DelayTimerType) {
					HgController.DisplaySettings.DelayTimerType = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => DelayTimerType);
				}
			}
		}
		public List<DelayTimerTypes> DelayTimerTypeItems {
			get {
				return Enum.GetValues(typeof(DelayTimerTypes)).Cast<DelayTimerTypes>().ToList();
			}
		}
		public int DelayTimer {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.DelayTimer;
			}
			set {
				// Clamped to 1…9999, so 0 is stored as 1 and 12000 as 9999.
				value = Math.Max(DelayTimerMinimum, Math.Min(DelayTimesMaximum, value));
				if (value != DelayTimer) {
					HgController.DisplaySettings.DelayTimer = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => DelayTimer);
				}
			}
		}
		public int DelayTimerMinimum {
			get { return 1; }
		}
		public int DelayTimesMaximum {
			get { return 9999; }
		}

		/// <summary>
		/// アナログ出力
		/// </summary>
		public AnalogOutputTypes AnalogOutputType {
			get {
				return HgController == null ? AnalogOutputTypes.Current : HgController.DisplaySettings.AnalogOutputType;
			}
			set {
				if (value != AnalogOutputType) {
					HgController.DisplaySettings.AnalogOutputType = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => AnalogOutputType);
				}
			}
		}
		public bool AnalogScaling {
			get {
				return HgController != null && HgController.DisplaySettings.AnalogScaling;
			}
			set {
				if (value != AnalogScaling) {
					HgController.DisplaySettings.AnalogScaling = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => AnalogScaling);
				}
			}
		}
		public double AnalogScalingHighValue {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.AnalogScalingHighValue;
			}
			set {
				if (value != AnalogScalingHighValue) {
					HgController.DisplaySettings.AnalogScalingHighValue = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => AnalogScalingHighValue);
				}
			}
		}
		/// <summary>
		/// Scaling bounds are for the view; the scaling setters store any value.
		/// </summary>
		public double AnalogScalingHighValueMinimum {
			get { return -199.999; }
		}
		public double AnalogScalingHighValueMaximum {
			get { return 199.999; }
		}
		public double AnalogScalingLowValue {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.AnalogScalingLowValue;
			}
			set {
				if (value != AnalogScalingLowValue) {
					HgController.DisplaySettings.AnalogScalingLowValue = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => AnalogScalingLowValue);
				}
			}
		}
		public double AnalogScalingLowValueMinimum {
			get { return -199.999; }
		}
		public double AnalogScalingLowValueMaximum {
			get { return 199.999; }
		}

		/// <summary>
		/// 外部出力 - アラーム遅延回数
		/// </summary>
		public int AlarmDeferredTimes {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.AlarmDeferredTimes;
			}
			set {
				if (value != AlarmDeferredTimes) {
					HgController.DisplaySettings.AlarmDeferredTimes = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => AlarmDeferredTimes);
				}
			}
		}
		/// <summary>
		/// Range 1 to 1000 for the view, not enforced by the setter.
		/// </summary>
		public int AlarmDeferredTimesMinimum {
			get { return 1; }
		}
		public int AlarmDeferredTimesMaximum {
			get { return 1000; }
		}

		/// <summary>
		/// 外部出力 - アラーム選択状態
		/// </summary>
		public AlarmSelectionStates AlarmSelectionState {
			get {
				return HgController == null ? AlarmSelectionStates.Alarm : HgController.DisplaySettings.AlarmSelectionState;
			}
			set {
				if (value != AlarmSelectionState) {
					HgController.DisplaySettings.AlarmSelectionState = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => AlarmSelectionState);
				}
			}
		}

		/// <summary>
		/// エッジチェック
		/// </summary>
		public int EdgeCheckCountMinimum {
			// Edge check count range exposed for the view; no setter in this class uses it.
			get { return 1; }
		}
		public int EdgeCheckCountMaximum {
			get { return 10; }
		}

		/// <summary>
		/// 外部出力 - 汚れチェックタイプ
		/// </summary>
		public DirtyCheckTypes DirtyCheck {
			get {
				return HgController == null ? DirtyCheckTypes.Off : HgController.DisplaySettings.DirtyCheck;
			}
			set {
				if (value != DirtyCheck) {
					HgController.DisplaySettings.DirtyCheck = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => DirtyCheck);
				}
			}
		}
		public List<DirtyCheckTypes> DirtyCheckItems {
			get { return Enum.GetValues(typeof(DirtyCheckTypes)).Cast<DirtyCheckTypes>().ToList(); }
		}

		/// <summary>
		/// 外部出力 - 汚れチェック値
		/// </summary>
		public int DirtyCheckValue {
			get {
				return HgController == null ? 0 : HgController.DisplaySettings.DirtyCheckValue;
			}
			set {
				if (value != DirtyCheckValue) {
					HgController.DisplaySettings.DirtyCheckValue = value;
					// Slider-backed like DecisionLevel; its 50 to 95 range is not enforced here.
					if (!isSliderDragging) {
						OnPropertyChanged(() => IsModified);
					}
					OnPropertyChanged(() => DirtyCheckValue);
				}
			}
		}
		public int DirtyCheckValueMinimum {
			get { return 50; }
		}
		public int DirtyCheckValueMaximum {
			get { return 95; }
		}

		/// <summary>
		/// 設定ミス防止設定 - コントローラ接続台数確認 使用・未使用
		/// </summary>
		public bool IsConnectionCountCheck {
			get {
				return HgController != null && HgController.DisplaySettings.IsConnectionCountCheck;
			}
			set {
				if (value != IsConnectionCountCheck) {
					HgController.DisplaySettings.IsConnectionCountCheck = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => IsConnectionCountCheck);
				}
			}
		}

		/// <summary>
		/// 設定ミス防止設定 - 逆挿し確認 使用・未使用
		/// </summary>
		public bool IsReverseInsertionCheckError {
			// Only OpeMT is flagged, below CEN, and only with reverse-insertion check on and
			// detailed mode shown; other listed modes pass and unknown ones hit the assert.
			get {
				if (HgController == null) {
					return false;
				}

				// オフラインバージョンの場合は確認しない。
				// VersionModeはバージョンを前提に比較すると値が公開前に変更された時にデグレるので公開前値を基準にして変更をしやすいように
				if (HgController.VersionMode == HGController.VersionModes.Offline) {
					return false;
				}

				bool error = false;

				// DetailedSettingModeの値のみ判定に使う。
				if (IsReverseInsertionCheck && IsDetailedSettingMode) {
					switch (MeasureMode) {
					case MeasureModes.OpeAT:
					case MeasureModes.OpeOUT:
					case MeasureModes.OpeIN:
					case MeasureModes.OpeCEN:
					case MeasureModes.OpeUSR:
						break;
					case MeasureModes.OpeMT:
						if (HgController.VersionMode < HGController.VersionModes.CEN) {
							error = true;
						}
						break;
					default:
						ConetLog.Assert(false, LogTypes.Program, "設計上ここには来ない。");
						break;
					}
				}
				return error;
			}
		}
		public string IsReverseInsertionCheckErrorPopupText {
			get {
				return Properties.Resources.ErrorPopupIsReverseInsertionCheck;
			}
		}
		public bool IsReverseInsertionCheck {
			get {
				return HgController != null && HgController.DisplaySettings.IsReverseInsertionCheck;
			}
			set {
				if (value != IsReverseInsertionCheck) {
					HgController.DisplaySettings.IsReverseInsertionCheck = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => IsReverseInsertionCheck);
					OnPropertyChanged(() => IsReverseInsertionCheckError);
				}
			}
		}

		/// <summary>
		/// バンク設定 - 操作 指定
		/// </summary>
		public List<BankModes> BankSettingList {
			// All BankModes values, built fresh on each read.
			get { return Enum.GetValues(typeof(BankModes)).Cast<BankModes>().ToList(); }
		}

		/// <summary>
		/// バンク設定 - 操作
		/// </summary>
		public BankModes BankSetting {
			get {
				return HgController == null ? BankModes.SaveAll : HgController.DisplaySettings.BankSetting;
			}
			set {
				if (value != BankSetting) {
					HgController.DisplaySettings.BankSetting = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => BankSetting);
				}
			}
		}

		public bool IsExInPresetMemory {
			get {
				return HgController != null && HgController.DisplaySettings.IsExInPresetMemory;
			}
			set {
				if (value != IsExInPresetMemory) {
					HgController.DisplaySettings.IsExInPresetMemory = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => IsExInPresetMemory);
				}
			}
		}
		public bool IsExInReferenceWaveMemory {
			get {
				return HgController != null && HgController.DisplaySettings.IsExInReferenceWaveMemory;
			}
			set {
				if (value != IsExInReferenceWaveMemory) {
					HgController.DisplaySettings.IsExInReferenceWaveMemory = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => IsExInReferenceWaveMemory);
				}
			}
		}

		public bool IsInterferenceProtect {
			get {
				return HgController != null && HgController.DisplaySettings.IsInterferenceProtect;
			}
			set {
				if (value != IsInterferenceProtect) {
					HgController.DisplaySettings.IsInterferenceProtect = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => IsInterferenceProtect);
				}
			}
		}
		public DigitTypes DigitType {
			get {
				return HgController == null ? DigitTypes.Digit1 : HgController.DisplaySettings.DigitType;
			}
			set {
				if (value != DigitType) {
					HgController.DisplaySettings.DigitType = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => DigitType);
				}
			}
		}
		public bool IsEcoMode {
			get {
				return HgController != null && HgController.DisplaySettings.IsEcoMode;
			}
			set {
				if (value != IsEcoMode) {
					HgController.DisplaySettings.IsEcoMode = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => IsEcoMode);
				}
			}
		}
		public bool AutoKeyLock {
			get {
				return HgController != null && HgController.DisplaySettings.IsAutoKeyLock;
			}
			set {
				if (value != AutoKeyLock) {
					HgController.DisplaySettings.IsAutoKeyLock = value;
					OnPropertyChanged(() => IsModified);
					OnPropertyChanged(() => AutoKeyLock);
				}
			}
		}

		/// <summary>
		/// ページに移動処理
		/// </summary>
		public async void EnterPage() {
			// 前提条件: プロジェクトツリー上でコントローラ以外のデバイスが選択状態でこのページが表示されても表示うまく動かない(IsEnableなどがバグるかも)
			// なのでアサートにしておく。
			ConetLog.Assert(AppManager.Instance.SelectedDevice != null, LogTypes.Program, "設計上ここには来ない。");

			// 校正グラフイベント
			PollingManager.Instance.EventFast -= ReceivedWaveFunc;
			// Removing first keeps a single subscription when the page is entered repeatedly; the
			// handler reads the received and reference waves on each fast polling event.
			PollingManager.Instance.EventFast += ReceivedWaveFunc;
			// Assigned before the checks below, so HgController already reflects the newly
			// selected device.
			ConetDevice = AppManager.Instance.SelectedDevice;

			// The snapshot is taken before IsModified is read so that read sees no difference and
			// does not run CancelCopyCommand. Pending edits are then settled by connection: over
			// the USB converter they are sent, while over the MC module or offline they are copied
			// from DisplaySettings into Settings.
			if (HgController != null) {
				// 変更なし確認用
				tmpSettings = DeepCopyHelper.DeepCopy(HgController.DisplaySettings);

				// 無条件で書き込みは危険なので変更を反映させるかどうかはそれぞれの状況によって判断
				if (HgController.IsOnline) {
					switch (HgController.ConnectionState) {
					case Solriro.Types.ConetEnums.ConnectionStatus.UsbConvertor:
						// 最後に自動書き込みで変更したのとは違うコントローラが選択されていた場合の救済処理
						if (IsModified) {
							// 設定の画面遷移時は POST/EXECUTE すると想定外のタイミングで書き込めたりするので
							// 設定書き込みコマンドに変更する
							SendDeviceCommand.Execute(null);
						}
						break;
					case Solriro.Types.ConetEnums.ConnectionStatus.MCModule:
						if (IsModified) {
							HgController.Settings = DeepCopyHelper.DeepCopy(HgController.DisplaySettings);
						}
						break;
					default:
						ConetLog.Print(LogLevels.Error, LogTypes.Program, "設計上ここには来ない。");
						break;
					}
				} else {
					if (IsModified) {
						// 接続が切れている場合はコントローラに書き込まずデバイスツリーを保存するまで変更が失われないようにとりあえず退避させる
						HgController.Settings = DeepCopyHelper.DeepCopy(HgController.DisplaySettings);
					}
				}
				// Detached here and attached again after polling has stopped, so the page holds
				// exactly one subscription.
				HgController.EventCopyCompleted -= OnCopyCompleted;
			}

			// 以下で必要なポーリング停止が完了していることを確認する
			try {
				// Polling is switched off and the loop waits in 50 ms steps until the poller
				// reports idle, repeating the disable request each pass and giving up with a
				// warning after 60 seconds; the awaits keep the UI thread responsive. The finally
				// block turns polling back on whether the wait times out, the work throws, or no
				// controller is selected.
				PollingManager.Instance.IsEnabled = false;
				var timeoutWatcher = new Stopwatch();
				timeoutWatcher.Start();
				while (PollingManager.Instance.IsRunning) {
					PollingManager.Instance.IsEnabled = false;    // 稀に機種を変更してもポーリングが停止しない状況が発生。念のためここでも停止するように指示
					if (timeoutWatcher.ElapsedMilliseconds > PollingStopTimeout) {
						// タイムアウト発生
						ConetLog.Print(LogLevels.Warning, LogTypes.Program, $"({nameof(ControllerSettingTabPageVm)}.SelectedDeviceChanged) Polling停止待ち タイムアウト発生");
						break;
					}
					await Task.Delay(50);   // 後続処理の実行はcontinue_afterで行うので、ここではUI操作をブロックのないように待つだけでよい。
				}

				// Setting Wave is a no-op when Wave was already selected; otherwise it undoes the
				// Measured registration.
				if (HgController != null) {
					// コピー完了時、画面表示を更新できるようイベント登録
					HgController.EventCopyCompleted += OnCopyCompleted;

					// モニターグラフ部分の状態共通変数を反映
					SelectedGraphType = GraphTypes.Wave;

					// ホールド設定の表示を更新
					//      通信してホールド設定のパラメータを読んだ後、ホールド設定の表示を再更新するためこちらも呼ぶ。
					UpdateIsEnableHoldSetting();

					// 前回選択したデバイスの情報での最大値、最小値で表示するのを防ぐ
					if (HgController.IsOnline) {
						// Based on the device-side Settings rather than DisplaySettings. The work
						// insert direction is read first so the top/bottom display matches the
						// current direction, then both bottom values are re-derived with the same
						// clamping as the measure-mode setter.
						if (HgController.Settings.MeasureMode == MeasureModes.OpeAT) {
							// WorkInsertDirectionはIsOnlineで値取得するのでここで値を取得する。
							// トップ/ボトムの表示を計測方向に合わせて表示する処理が間に合わずに表示すると、
							// 前回表示していた値で表示されます。
							// したがって、下記の処理を行います。
							// 1.事前に値を取得
							// 2.取得した値で表示する処理を実施
							if (HgController.IsOnline) {
								HgController.ReadWorkInsertDirection();
							}

							// HighValueの値セット
							var tmp = TopBottomReferenceValue - Convert.ToDecimal(LowValue);
							if (tmp > Convert.ToDecimal(HighValueMaximum)) {
								tmp = Convert.ToDecimal(HighValueMaximum);
							}
							else if (tmp < Convert.ToDecimal(HighValueMinimum)) {
								tmp = Convert.ToDecimal(HighValueMinimum);
							}
							HighBottomValue = Convert.ToDouble(tmp);

							// LowValueの値セット
							tmp = TopBottomReferenceValue - Convert.ToDecimal(HighValue);
							if (tmp > Convert.ToDecimal(LowValueMaximum)) {
								tmp = Convert.ToDecimal(LowValueMaximum);
							}
							else if (tmp < Convert.ToDecimal(LowValueMinimum)) {
								tmp = Convert.ToDecimal(LowValueMinimum);
							}
							LowBottomValue = Convert.ToDouble(tmp);
						}
						// 設定値の内容によって表示が切り替わるので変更通知
						OnPropertyChanged(() => WorkInsertDirection);
					}

					// Refreshes every binding so no value from the previously selected device
					// remains on screen.
					RaiseAllPropertyChanged();
				}
			} finally {
				PollingManager.Instance.IsEnabled = true; // 稀に折角マニュアル測定中に切り替えたページがポーリング停止中になっているので、ここで確実に再開
			}
		}

		/// <summary>
		/// ページ移動前処理
		/// </summary>
		public bool ExitPage() {
			// ホールド, グラフ共通化のためページ移動時の処理を変える
			if (HgController != null) {
				// Pending edits are settled as in EnterPage, except that over the USB converter,
				// unless the controller has IsWriteConfirmation set, a write lock shows a warning
				// and otherwise the user is asked before sending. Every path returns true; the
				// write-lock and No paths return before ReceivedWaveFunc is unsubscribed.
				if (HgController.IsOnline) {
					switch (HgController.ConnectionState) {
					case Solriro.Types.ConetEnums.ConnectionStatus.UsbConvertor:
						// タブ遷移時に"送信"できるかどうかが判定できないので判定処理を見送っていたが
						// タブ間の依存関係が多いので"送信"不可の場合はメッセージを表示する
						if (IsModified && !HgController.IsWriteConfirmation) {
							if (AppSettings.Instance.IsWriteLock) {
								((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgWriteLock, MessageDialog.MessageTypes.Warning);
								return true;
							}

							var mbResult = ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgSendSettingSelectController, MessageDialog.MessageTypes.YesNo);
							if (mbResult == MessageBoxResult.Yes) {

								// The controller is passed explicitly so the background write
								// targets this controller even if the selection changes; ExitPage
								// does not wait for it.
								SendDeviceAsync(HgController);
							}
							else {
								// 指定のコントローラに書込まない場合はページ移動しない
								return true;
							}
						}
						break;
					case Solriro.Types.ConetEnums.ConnectionStatus.MCModule:
						if (IsModified) {
							HgController.Settings = DeepCopyHelper.DeepCopy(HgController.DisplaySettings);
						}
						break;
					default:
						ConetLog.Print(LogLevels.Error, LogTypes.Program, "設計上ここには来ない。");
						break;
					}
				} else {
					if (IsModified) {
						// 接続が切れている場合はコントローラに書き込まずデバイスツリーを保存するまで変更が失われないようにとりあえず退避させる
						HgController.Settings = DeepCopyHelper.DeepCopy(HgController.DisplaySettings);
					}
				}
			}

			// Stops wave reads for this page once it is left.
			PollingManager.Instance.EventFast -= ReceivedWaveFunc;

			return true;
		}

		/// <summary>
		/// ティーチングページ表示コマンド処理
		/// </summary>
		void ExecuteControllerTeachingDialogCommand() {
			if (AppSettings.Instance.IsWriteLock) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgWriteLock, MessageDialog.MessageTypes.Warning);
				return;
			}
			// Polling is restarted after the dialog closes, whatever its outcome.
			TeachingDialogVm teachingDVM = new TeachingDialogVm();
			((MainWindowVm)Application.Current.MainWindow.DataContext).ShowDialogWindow(teachingDVM);

			// ティーチング機能はポーリング停止するので停止から復元
			PollingManager.Instance.IsEnabled = true;

			// isTeaching mirrors the dialog result while the new thresholds are written, so the
			// High/Low setters neither raise IsModified nor flag High ≤ Low when the first
			// assignment briefly crosses the old opposite value, e.g. a new High of 2 set while
			// the old Low is still 3.
			isTeaching = teachingDVM.IsTeaching;
			if (teachingDVM.IsTeaching) {
				// In OpeAT with Bottom insertion the taught values go to the bottom properties,
				// which mirror them: taught High 8 and Low 3 become LowValue 2.5 and HighValue
				// 7.5. Top, or any other direction, writes them directly.
				if (MeasureMode == MeasureModes.OpeAT) {
					// ティーチング機能でトップ確認/ボトム確認されなかった場合にトップ/ボトムを計測方向に合わせて紐付けて変更処理を行わないように条件追加
					switch (WorkInsertDirection) {
					case WorkInsertDirections.Top:
						HighValue = teachingDVM.HighValue;
						LowValue = teachingDVM.LowValue;
						break;
					case WorkInsertDirections.Bottom:
						HighBottomValue = teachingDVM.HighValue;
						LowBottomValue = teachingDVM.LowValue;
						break;
					case WorkInsertDirections.Non:
					default:
						ConetLog.Assert(false, LogTypes.Program, "ワーク挿入方向に不正な値がセットされました");
						HighValue = teachingDVM.HighValue;
						LowValue = teachingDVM.LowValue;
						break;
					}
				} else {
					HighValue = teachingDVM.HighValue;
					LowValue = teachingDVM.LowValue;
				}

				// Cleared before the single IsModified and High/Low notification for the whole
				// update.
				isTeaching = false;
				OnPropertyChanged(() => IsModified);
				OnPropertyChanged(() => IsHighLowValueError);
			}
		}

		/// <summary>
		/// 校正ページ表示コマンド処理
		/// </summary>
		void ExecuteCalibrationSettingDialogCommand() {
			// Guards run in order: write lock, status read failure, optical axis adjustment
			// running, calibration running; each shows its warning and returns.
			if (AppSettings.Instance.IsWriteLock) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgWriteLock, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 他コマンド実行中は読み込み不可
			if (!HgController.ReadOpticalAxisAdjustmentAndCalibrationStatus()) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgComErrorController, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 「光軸自動調整実行中」は、「校正」ボタン押下時、"「光軸自動調整が実行中です」" のようなメッセージを表示
			if (HgController.OpticalAxisAdjustmentAndCalibrationStatus == Drivers.HGT.Command.Status2.ExecuteOpticalAxisAdjustment) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgOpticalAxisAdjustmentDoing, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 「校正実行中」時、 「校正」ボタン押下時は、"「校正中です。」" メッセージを表示
			if (HgController.OpticalAxisAdjustmentAndCalibrationStatus == Drivers.HGT.Command.Status2.ExecuteCalibration) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgCalibrationDoing, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 校正モードへ移行
			Drivers.HGT.Command.CommandBase.CommandResultTypes cmdResult;
			// The device is switched into calibration mode first; ErrorResponse shows a start
			// failure, Timeout a communication error, and any other result opens the dialog.
			HgController.WriteCalibrationMode(true, out cmdResult);

			if (cmdResult == Drivers.HGT.Command.CommandBase.CommandResultTypes.ErrorResponse) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgOpticalAxisAdjustmentStartFailure, MessageDialog.MessageTypes.Warning);
			} else if (cmdResult == Drivers.HGT.Command.CommandBase.CommandResultTypes.Timeout) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgComErrorController, MessageDialog.MessageTypes.Warning);
			} else {
				CalibrationDialogVm calibDVM = new CalibrationDialogVm();
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowDialogWindow(calibDVM);
				// The outcome is written to both Settings and DisplaySettings so it does not show
				// up as a pending edit.
				if (calibDVM.Result) {
					HgController.Settings.CalibrationType = CalibrationTypes.User;
					HgController.DisplaySettings.CalibrationType = CalibrationTypes.User;
				} else {
					HgController.Settings.CalibrationType = CalibrationTypes.Default;
					HgController.DisplaySettings.CalibrationType = CalibrationTypes.Default;
				}
				OnPropertyChanged(() => CalibrationType);
			}
		}

		/// <summary>
		/// コントローラ⇔IOLink通信遮断コマンド処理
		/// </summary>
		void ExecuteControllerAdjustmentDialogCommand() {
			// Same guard sequence as the calibration handler.
			if (AppSettings.Instance.IsWriteLock) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgWriteLock, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 他コマンド実行中は読み込み不可
			if (!HgController.ReadOpticalAxisAdjustmentAndCalibrationStatus()) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgComErrorController, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 「光軸自動調整実行中」時、 「コントローラ⇔IOLink通信遮断」ボタン押下時は、"「光軸自動調整が実行中です」" のようなメッセージを表示
			if (HgController.OpticalAxisAdjustmentAndCalibrationStatus == Drivers.HGT.Command.Status2.ExecuteOpticalAxisAdjustment) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgOpticalAxisAdjustmentDoing, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 「校正実行中」時、 「コントローラ⇔IOLink通信遮断」ボタン押下時は、"「校正中です。」" のようなメッセージを表示
			if (HgController.OpticalAxisAdjustmentAndCalibrationStatus == Drivers.HGT.Command.Status2.ExecuteCalibration) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgCalibrationDoing, MessageDialog.MessageTypes.Warning);
				return;
			}

			Drivers.HGT.Command.CommandBase.CommandResultTypes cmdResult;
			HgController.WriteAxisAdjustmentMode(true, out cmdResult);

			// OkResponse opens the axis adjustment dialog; CommandNotPossible and ErrorResponse
			// report a start failure; timeout, exception and protocol errors report a
			// communication error; anything else hits the assert.
			switch (cmdResult) {
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.CommandNotPossible:
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.ErrorResponse:
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgOpticalAxisAdjustmentStartFailure, MessageDialog.MessageTypes.Warning);
				break;
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.Timeout:
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.Exception:
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.DataLengthError:
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.DataAddressError:
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.DataValueError:
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.FunctionCodeError:
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.CRCError:
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.LRCError:
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgComErrorController, MessageDialog.MessageTypes.Warning);
				break;
			case Drivers.HGT.Command.CommandBase.CommandResultTypes.OkResponse:
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowDialogWindow(new AxisAdjustmentDialogVm());
				break;
			default:
				ConetLog.Assert(false, LogTypes.Program, $"設計上ありえないコマンド結果(CommandBase.CommandResultTypes)です: {cmdResult.ToString()}");
				break;
			}
		}
		/// <summary>
		/// 送信ボタン処理
		/// </summary>
		void ExecuteSendDeviceCommand() {
			// HIGH-LOW値チェックエラー
			if (IsHighLowValueError) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgSendSettingHighLowValueError, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 書き込みロック
			if (AppSettings.Instance.IsWriteLock) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgWriteLock, MessageDialog.MessageTypes.Warning);
				return;
			}

			// 確認ダイアログ
			if (!IsAutoCheck && ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgSendSettingSelectController, MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes) {
				return;
			}

			// Reached only when High exceeds Low, no write lock is set, and either auto-check is
			// on or the user confirmed; auto-check skips the prompt because the IsModified getter
			// invokes this command on every modified read.
			SendDeviceAsync();
		}

		/// <summary>
		/// 校正グラフイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arg"></param>
		void ReceivedWaveFunc(object sender, PollingEventArgs arg) {
			// Skips work when no controller is selected, it is offline, or the event reports the
			// poller not running. Read failures are only logged and do not stop the mask refresh.
			if (HgController == null || !HgController.IsOnline || !arg.Running) {
				return;
			}

			if (!HgController.ReadRecievedWave()) {
				ConetLog.Print(LogLevels.Error, LogTypes.Program, "設定画面で受光波形の読み込みに失敗しました。");
			}
			if (!HgController.ReadReferenceWave()) {
				ConetLog.Print(LogLevels.Error, LogTypes.Program, "設定画面で基準波形の読み込みに失敗しました。");
			}

			// Invoke runs synchronously on the UI thread; the mask property is raised before its
			// text because the text is set by the mask getter.
			Application.Current.Dispatcher.Invoke(
				() => {
					// モニター画面のマスク領域状態更新
					OnPropertyChanged(() => IsVisibleMonitorMask);
					OnPropertyChanged(() => MonitorMaskText);
				}
			);
		}

		/// <summary>
		/// 送信ボタン処理非同期呼び出し
		/// </summary>
		async void SendDeviceAsync(HGController controller) {
			((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Properties.Resources.MsgWritingSetting);

			// ポーリング停止中の送信処理実行
			PollingManager.Instance.IsEnabled = false;
			// Same bounded stop-and-wait as EnterPage: 50 ms steps, a 60-second cap and a warning
			// on timeout.
			var timeoutWatcher = new Stopwatch();
			timeoutWatcher.Start();
			while (PollingManager.Instance.IsRunning) {
				PollingManager.Instance.IsEnabled = false;    // 稀に機種を変更してもポーリングが停止しない状況が発生。念のためここでも停止するように指示
				if (timeoutWatcher.ElapsedMilliseconds > PollingStopTimeout) {
					// タイムアウト発生
					ConetLog.Print(LogLevels.Warning, LogTypes.Program, $"({nameof(ControllerSettingTabPageVm)}.{nameof(SendDeviceAsync)}) Polling停止待ち タイムアウト発生");
					break;
				}
				await Task.Delay(50);   // 後続処理の実行はcontinue_afterで行うので、ここではUI操作をブロックのないように待つだけでよい。
			}
			var unsupportedParameters = new List<string>();
			// WriteSettings runs on a thread-pool thread and fills unsupportedParameters, which is
			// read only after the await.
			var t = Task.Run(() => {
				return controller.WriteSettings(unsupportedParameters);
			});
			// Awaiting WhenAll over the single task is the same as awaiting it; t.Result is
			// already available afterwards and does not block.
			await Task.WhenAll(new Task<bool>[] { t });
			// Polling resumes as soon as the write finishes, before any result dialog.
			PollingManager.Instance.IsEnabled = true;

			// エラーチェック
			if (t.Result == false) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgComErrorController, MessageDialog.MessageTypes.Warning);
			} else {
				// After a successful write IsModified is re-read, which also refreshes the
				// snapshot; restricted parameters are then listed one per line with a "･" prefix,
				// together with the controller and head versions.
				OnPropertyChanged(() => IsModified);
				if (unsupportedParameters.Count > 0) {
					// バージョンによる書込み制限されているパラメータ
					string parameters = string.Join(Environment.NewLine, unsupportedParameters.Select(param => "･" + param));
					string msg = string.Format(Properties.Resources.MsgWriteBanParameterWarrning, controller.Version, controller.HeadVersion, parameters);
					((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(msg, MessageDialog.MessageTypes.Warning);
				}
			}

			// ワーク挿入方向(パーツ判定モード時(通常コントローラのみ))
			if (controller.Settings.MeasureMode == MeasureModes.OpeAT && controller.IsOnline) {
				// In OpeAT mode the work insert direction is read back from the device after
				// writing, so the displayed direction follows the device.
				controller.ReadWorkInsertDirection();
				OnPropertyChanged(() => WorkInsertDirection);
			}

			((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();
		}

		/// <summary>
		/// 送信ボタン処理非同期呼び出し
		/// </summary>
		async void SendDeviceAsync() {
			((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Properties.Resources.MsgWritingSetting);

			// バージョンによる書込み制限がされているパラメータを格納するリスト
			var unsupportedParameters = new List<string>();

			// ポーリング停止中の送信処理実行
			PollingManager.Instance.IsEnabled = false;
			// Same sequence as the overload taking a controller, but it reads HgController at each
			// use, so it follows the current selection rather than a captured controller.
			var timeoutWatcher = new Stopwatch();
			timeoutWatcher.Start();
			while (PollingManager.Instance.IsRunning) {
				PollingManager.Instance.IsEnabled = false;    // 稀に機種を変更してもポーリングが停止しない状況が発生。念のためここでも停止するように指示
				if (timeoutWatcher.ElapsedMilliseconds > PollingStopTimeout) {
					// タイムアウト発生
					ConetLog.Print(LogLevels.Warning, LogTypes.Program, $"({nameof(ControllerSettingTabPageVm)}.{nameof(SendDeviceAsync)}) Polling停止待ち タイムアウト発生");
					break;
				}
				await Task.Delay(50);   // 後続処理の実行はcontinue_afterで行うので、ここではUI操作をブロックのないように待つだけでよい。
			}
			var t = Task.Run(() => {
				return HgController.WriteSettings(unsupportedParameters);
			});
			await Task.WhenAll(new Task<bool>[] { t });
			PollingManager.Instance.IsEnabled = true;

			// エラーチェック
			if (t.Result == false) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgComErrorController, MessageDialog.MessageTypes.Warning);
			} else {
				OnPropertyChanged(() => IsModified);
				if (unsupportedParameters.Count > 0) {
					// バージョンによる書込み制限されているパラメータ
					string parameters = string.Join(Environment.NewLine, unsupportedParameters.Select(param => "･" + param));
					// Dispatcher.Invoke runs the delegate inline when already on the UI thread.
					Application.Current.Dispatcher.Invoke(
						() => {
							((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(
							string.Format(Properties.Resources.MsgWriteBanParameterWarrning, HgController.Version, HgController.HeadVersion, parameters), MessageDialog.MessageTypes.Warning);
						}
					);
				}
			}

			// ワーク挿入方向(パーツ判定モード時(通常コントローラのみ))
			if (HgController.Settings.MeasureMode == MeasureModes.OpeAT && HgController.IsOnline) {
				HgController.ReadWorkInsertDirection();
				OnPropertyChanged(() => WorkInsertDirection);
			}

			((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();
		}

		/// <summary>
		/// 受信ボタン処理非同期呼び出し
		/// </summary>
		async void ExecuteReceiveDeviceCommandAsync() {
			// 受信ダイアログ
			if (((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(string.Format(Properties.Resources.MsgRecvSetting, HgController.SequenceNo), MessageDialog.MessageTypes.YesNo) != MessageBoxResult.Yes) {
				// The confirmation names the controller's SequenceNo; declining returns before the
				// splash or any polling change.
				return;
			}

			((MainWindowVm)Application.Current.MainWindow.DataContext).ShowSplash(Properties.Resources.MsgReadingSetting);

			// ポーリング停止中の受信処理実行
			PollingManager.Instance.IsEnabled = false;
			var timeoutWatcher = new Stopwatch();
			timeoutWatcher.Start();
			while (PollingManager.Instance.IsRunning) {
				PollingManager.Instance.IsEnabled = false;    // 稀に機種を変更してもポーリングが停止しない状況が発生。念のためここでも停止するように指示
				if (timeoutWatcher.ElapsedMilliseconds > PollingStopTimeout) {
					// タイムアウト発生
					ConetLog.Print(LogLevels.Warning, LogTypes.Program, $"({nameof(ControllerSettingTabPageVm)}.{nameof(ExecuteReceiveDeviceCommandAsync)}) Polling停止待ち タイムアウト発生");
					break;
				}
				await Task.Delay(50);   // 後続処理の実行はcontinue_afterで行うので、ここではUI操作をブロックのないように待つだけでよい。
			}
			// リード実行
			var result = await Task.Run(new Func<bool>(HgController.ReadSettings));
			// ReadSettings is bound to the controller selected when the call starts and runs on a
			// thread-pool thread; polling resumes straight after it returns.
			PollingManager.Instance.IsEnabled = true;

			// モードで失敗する可能性を排除できないためチェック処理は残す。
			if (result == false) {
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgComErrorController, MessageDialog.MessageTypes.Warning);
			}

			((MainWindowVm)Application.Current.MainWindow.DataContext).CloseSplash();

			// 受信パラメータでDisplaySettingsを書き換えるため、変更通知する
			RaiseAllPropertyChanged();
			// ホールド設定の表示を更新
			UpdateIsEnableHoldSetting();

			// 受信成功の場合は変更なしとする。
			((MainWindowVm)Application.Current.MainWindow.DataContext).CancelCopyCommand.Execute(null);
			// After the splash closes, bindings are refreshed, the hold setting is recomputed and
			// CancelCopyCommand runs whether or not the read succeeded; IsModified is re-read last
			// so the popup and saved flag reflect the read settings.
			OnPropertyChanged(() => IsModified);
		}

		/// <summary>
		/// 測定値CSVエクスポート処理
		/// </summary>
		/// <returns>書き込みに失敗したときfalse（保存しないときはtrue）</returns>
		bool MeasuredCSVOutput() {
			// The overlay stays up for the dialog and the write and is removed in finally. Returns
			// true when saved or when the user cancels, false only when an exception occurred.
			try {
				((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = true;

				string fileName;
				SaveFileDialog saveFileDialog = new SaveFileDialog {
					Filter = Properties.Resources.OtherFileDialogCSVFilter
				};
				bool? result = saveFileDialog.ShowDialog();
				// Only an explicit false from the dialog counts as cancel.
				if (result == false) {
					return true;
				}
				fileName = saveFileDialog.FileName;

				// The file is overwritten, not appended, and written as UTF-8.
				using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8)) {
					// The title date is the first logging entry's acquisition time in short date
					// format.
					string tmpDate = HgController.LoggingDataList.FirstOrDefault().AcquiredTime.ToShortDateString();
					sw.WriteLine(Properties.Resources.OtherCSVOutputTitleMeasure, tmpDate);
					sw.WriteLine(Properties.Resources.OtherCSVOutputTitleMeasureSamplingCycle, SamplingCycle);
					// The column separator is the current culture's list separator, e.g. a comma
					// or a semicolon.
					sw.WriteLine(string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, Properties.Resources.OtherCSVOutputHeaderMeasure1, Properties.Resources.OtherCSVOutputHeaderMeasure2));

					string longTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
					// Adds milliseconds after the seconds field of the culture's long time
					// pattern, so "HH:mm:ss" becomes "HH:mm:ss.fff"; ":ss" is tried before ":s" so
					// a two-letter seconds field is kept whole.
					longTimePattern = Regex.Replace(longTimePattern, "(:ss|:s)", "$1.fff");

					// loggingIndexは一つ前のインデックスを格納している。
					for (int i = 0; i < loggingIndex; i++) {
						// Rows cover indexes 0 through loggingIndex − 1: with loggingIndex 4, rows
						// for slots 0 to 3 are written.
						var dt = HgController.LoggingDataList[i].AcquiredTime;
						var value = HgController.LoggingDataList[i].MeasuredValue;

						sw.WriteLine(
							string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator,
								dt.ToString(longTimePattern),
								HGController.MeasuredValueToString(value)
							)
						);
					}
				}
			} catch (Exception exception) {
				// 例外が発生した場合は失敗をログに残し、ユーザーに通知する
				ConetLog.Print(LogLevels.Error, LogTypes.Program, exception.Message);
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgFileSaveFailure, MessageDialog.MessageTypes.Error);
				// Any exception is logged and reported; false tells the stop command to keep the
				// log and timers.
				return false;
			} finally {
				((MainWindowVm)Application.Current.MainWindow.DataContext).OverlayVisiblity = false;
			}

			return true;
		}

		/// <summary>
		/// 測定値グラフCommand
		/// </summary>

		// Start
		void ExecuteStartCommand() {
			// Polling is switched off without waiting for it to stop and stays off until
			// StopMeasureGraphUpdateTimer turns it back on, while the logging mask covers the main
			// window. The graph flag is set before the timers start so the first tick draws.
			PollingManager.Instance.IsEnabled = false;
			((MainWindowVm)Application.Current.MainWindow.DataContext).IsVisibleLoggingMask = true;
			HgController.WriteSpeedEdgeConfig(true);
			measureGraphUpdatingFlg = true;

			measureGraphUpdateTimer.Start();
			measuredValueLoggingTimer.Start();

			// コマンドの実行可不可
			MeasuredValueGraphStartCommand.RaiseCanExecuteChanged();
			// Each CanExecute predicate reads the logging timer, so after starting, Start is
			// disabled and Pause and Stop are enabled.
			MeasuredValueGraphPauseCommand.RaiseCanExecuteChanged();
			MeasuredValueGraphStopCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Start is allowed only while the logging timer is stopped, including after Pause.
		/// </summary>
		bool CanExecuteStartCommand() {
			if (measuredValueLoggingTimer.Enabled) {
				return false;
			}
			return true;
		}

		// Stop
		/// <summary>
		/// ログ停止(ダイアログを出す場合があるので Command である)
		/// </summary>
		void ExecuteStopCommand() {
			// ロギング停止前確認
			var mb = ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgLoggingStopSave, MessageDialog.MessageTypes.YesNoCancel);
			// Yes exports first and aborts the stop if the export fails; Cancel aborts; No or any
			// other answer stops without saving. Stopping clears the graph and logging list and
			// resets loggingIndex to -1 so the next start fills from slot 0.
			switch (mb) {
			case MessageBoxResult.Yes:
				if (!MeasuredCSVOutput()) {
					return;
				}
				break;
			case MessageBoxResult.Cancel:
				return;
			case MessageBoxResult.No:
			default:
				break;
			}

			StopMeasureGraphUpdateTimer();
			HgController.ClearMeasuredValueGraph();
			HgController.ClearLoggingDataList();
			loggingIndex = -1;

			// コマンドの実行可不可
			MeasuredValueGraphStartCommand.RaiseCanExecuteChanged();
			MeasuredValueGraphPauseCommand.RaiseCanExecuteChanged();
			MeasuredValueGraphStopCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Stop and Pause are both allowed only while the logging timer runs, so neither is
		/// available after Pause.
		/// </summary>
		bool CanExecuteStopCommand() {
			if (!measuredValueLoggingTimer.Enabled) {
				return false;
			}
			return true;
		}

		// Pause
		void ExecutePauseCommand() {
			// Pause stops both timers but keeps the logging list and loggingIndex, so a later
			// Start continues from the next slot.
			StopMeasureGraphUpdateTimer();

			// コマンドの実行可不可
			MeasuredValueGraphStartCommand.RaiseCanExecuteChanged();
			MeasuredValueGraphPauseCommand.RaiseCanExecuteChanged();
			MeasuredValueGraphStopCommand.RaiseCanExecuteChanged();
		}

		bool CanExecutePauseCommand() {
			if (!measuredValueLoggingTimer.Enabled) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// 測定値グラフ用タイマーの停止
		/// </summary>
		void StopMeasureGraphUpdateTimer() {
			// 停止していなければ
			if (!measureGraphUpdateTimer.Enabled) {
				// Keyed on the graph timer, so calls after the first do nothing until the timers
				// are started again.
				return;
			}

			// Clearing the flag first keeps a tick already in flight from starting another graph
			// update.
			measureGraphUpdatingFlg = false;
			measureGraphUpdateTimer.Stop();
			measuredValueLoggingTimer.Stop();
			// Undoes the polling stop made in ExecuteStartCommand.
			PollingManager.Instance.IsEnabled = true;
			((MainWindowVm)Application.Current.MainWindow.DataContext).IsVisibleLoggingMask = false;
		}

		/// <summary>
		/// 測定値グラフ用 タイマーElapsed イベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void MeasureGraphUpdateTimer_Elapsed(object sender, EventArgs e) {
			try {
				// System.Timers.Timer can raise Elapsed again before the previous handler returns;
				// the flag makes such a tick skip the update instead of running
				// UpdateMeasuredGraph concurrently.
				if (measureGraphUpdatingFlg) {
					measureGraphUpdatingFlg = false;   // グラフ処理が終わるまでは同期アクセスを入れたくない
					HgController.UpdateMeasuredGraph();
					measureGraphUpdatingFlg = true;    // グラフ処理が終わったのでページ変更時の同期アクセスを入れる権利を与える。
				}
			} catch (Exception exception) {
				// 例外が発生しても失敗をログに残す以外の動作はない
				ConetLog.Print(LogLevels.Error, LogTypes.Program, exception.Message);
				// Restored after an exception so later ticks keep updating.
				measureGraphUpdatingFlg = true;    // 万が一例外が発生したら一生ページ遷移できないのは困るのでこちらも処理終了後にページ変更処理を行う権利を立てる。
			}
		}

		/// <summary>
		/// 測定値ロギング用 タイマーElapsed イベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void MeasuredValueLoggingTimer_Elapsed(object sender, EventArgs e) {
			// Each tick claims the next slot and stamps it with the current time before reading.
			// From the second tick on, the previous slot is first filled with NaN, alarm 0 and
			// false if it was never updated. The measured value is read only when the alarm read
			// succeeds, and a slot already marked updated is not overwritten.
			loggingIndex++;
			HgController.LoggingDataList[loggingIndex].AcquiredTime = DateTime.Now;

			if (loggingIndex > 0) {
				// まず、一個前のデバイスの情報を更新
				if (!HgController.LoggingDataList[loggingIndex - 1].IsUpdated) {
					HgController.UpdateLoggingData(loggingIndex - 1, double.NaN, 0, false);
				}

				// 次に、現時点の情報を更新
				int updateIndex = loggingIndex;
				if (HgController.ReadAlarmInfoForLogging()) {
					HgController.ReadMeasuredValueForLogging();
				}
				if (!HgController.LoggingDataList[updateIndex].IsUpdated) {
					HgController.UpdateLoggingData(updateIndex, HgController.MeasuredValue, HgController.AlarmInfo, true);
				}
			} else {
				if (HgController.ReadAlarmInfoForLogging()) {
					HgController.ReadMeasuredValueForLogging();
				}
				if (!HgController.LoggingDataList[0].IsUpdated) {
					HgController.UpdateLoggingData(0, HgController.MeasuredValue, HgController.AlarmInfo, true);
				}
			}

			// リストが最後に到達したら測定値ロギング停止
			if (loggingIndex == HgController.LoggingDataList.Count - 1) {
				// When the last slot is reached, e.g. index 999 in a 1000-entry list, the timers
				// are stopped and the save prompt is shown on the UI thread through synchronous
				// Dispatcher.Invoke calls, since this handler runs on a thread-pool thread;
				// afterwards the buffers are cleared and loggingIndex returns to -1.
				Application.Current.Dispatcher.Invoke(() => StopMeasureGraphUpdateTimer());

				Application.Current.Dispatcher.Invoke(
					() => {
						// CSV出力確認
						var mb = ((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgLoggingBufferFull, MessageDialog.MessageTypes.YesNo);
						if (mb == MessageBoxResult.Yes) {
							MeasuredCSVOutput();
						}

						HgController.ClearMeasuredValueGraph();
						HgController.ClearLoggingDataList();
						loggingIndex = -1;

						// コマンドの実行可不可
						MeasuredValueGraphStartCommand.RaiseCanExecuteChanged();
						MeasuredValueGraphPauseCommand.RaiseCanExecuteChanged();
						MeasuredValueGraphStopCommand.RaiseCanExecuteChanged();
					}
				);
			}
		}

		/// <summary>
		/// バンク操作ダイアログ
		/// </summary>
		async void ExecuteBankOperationDialogCommand() {
			// 連続クリックによる多重呼び出し防止
			if (isButtonClicked) {
				// A second click while the first call is still in progress returns here.
				return;
			}
			isButtonClicked = true;
			try {
				if (AppSettings.Instance.IsWriteLock) {
					((MainWindowVm)Application.Current.MainWindow.DataContext).ShowMessageDialog(Properties.Resources.MsgWriteLock, MessageDialog.MessageTypes.Warning);
					return;
				}

				// ポーリング停止
				PollingManager.Instance.IsEnabled = false;
				// Same bounded stop-and-wait as EnterPage before the dialog opens.
				var timeoutWatcher = new Stopwatch();
				timeoutWatcher.Start();
				while (PollingManager.Instance.IsRunning) {
					PollingManager.Instance.IsEnabled = false;    // 稀に機種を変更してもポーリングが停止しない状況が発生。念のためここでも停止するように指示
					if (timeoutWatcher.ElapsedMilliseconds > PollingStopTimeout) {
						// タイムアウト発生
						ConetLog.Print(LogLevels.Warning, LogTypes.Program, $"({nameof(ControllerSettingTabPageVm)}.{nameof(ExecuteBankOperationDialogCommand)}) Polling停止待ち タイムアウト発生");
						break;
					}
					await Task.Delay(50);   // 後続処理の実行はcontinue_afterで行うので、ここではUI操作をブロックのないように待つだけでよい。
				}

				BankDialogVm bankDVM = new BankDialogVm();
				((MainWindowVm)Application.Current.MainWindow.DataContext).ShowDialogWindow(bankDVM);

				// Every binding is refreshed after the dialog closes.
				RaiseAllPropertyChanged();
			} finally {
				// ポーリング再開
				PollingManager.Instance.IsEnabled = true;
				// Polling is re-enabled in finally, including on the write-lock return that never
				// disabled it.
				isButtonClicked = false;
			}
		}

		/// <summary>
		/// スライダー操作開始イベント
		/// </summary>
		void ExecuteSliderDragStartedCommand() {
			// Paired with the drag-completed command below through isSliderDragging.
			if (!isSliderDragging) {
				isSliderDragging = true;
			}
		}

		/// <summary>
		/// スライダー操作終了（確定）イベント
		/// </summary>
		void ExecuteSliderDragCompletedCommand() {
			if (isSliderDragging) {
				isSliderDragging = false;
				// The IsModified notification deferred during the drag is raised once here.
				OnPropertyChanged(() => IsModified);
			}
		}

		/// <summary>
		/// ホールド設定の表示を更新
		/// </summary>
		private void UpdateIsEnableHoldSetting() {
			// IOLインクイック演算が「Off」の場合は、ホールド関連は無効
			bool isOperation = true;
			// Hold settings start enabled. A master disables them when edge operation is on with
			// the Stand application. A slave is judged by the first child of the unit containing
			// it: with operation on, Stand enables, Max, Min and Average disable, and Thick
			// disables only controller number 1. So slave number 2 under a master running Thick
			// stays enabled, as does any slave whose master has operation off.
			if (HgController.IsMaster && IsOperation && OperationalApp == CalculationModes.Stand) {
				isOperation = false;
			}

			// スレーブの場合は、親の演算アプリケーションによって判定
			if (!HgController.IsMaster) {
				foreach (HGUnit unit in AppManager.Instance.EditDevices.FindAll(x => x is HGUnit).Cast<HGUnit>()) {
					if (unit.Children_.Any(x => x.Id == this.HgController.Id)) {
						// The first child in Children_ is treated as the master.
						var master = unit.Children_[0];
						if (master != null) {
							if (master.DisplaySettings.IsOperation && master.DisplaySettings.OperationApp == CalculationModes.Stand) {
								isOperation = true;
							}
							if (master.DisplaySettings.IsOperation && master.DisplaySettings.OperationApp == CalculationModes.Max) {
								isOperation = false;
							}
							if (master.DisplaySettings.IsOperation && master.DisplaySettings.OperationApp == CalculationModes.Min) {
								isOperation = false;
							}
							if (master.DisplaySettings.IsOperation && master.DisplaySettings.OperationApp == CalculationModes.Average) {
								isOperation = false;
							}
							if (master.DisplaySettings.IsOperation && master.DisplaySettings.OperationApp == CalculationModes.Thick
								&& HgController.ControllerNo == 1) {
								isOperation = false;
							}
						}
					}
				}
			}

			// Writing through the property also re-notifies IsTabCancelError.
			IsEnableHoldSetting = isOperation;
		}

		/// <summary>
		/// スライド開始Command処理
		/// </summary>
		void ExecuteStartSliderDragCommand() {
			// コントローラのスライドドラッグ開始処理
			HgController.MeasuredValueGraphStartSliderDrag();
		}

		/// <summary>
		/// スライド終了Command処理
		/// </summary>
		void ExecuteCompletedSliderDragCommand() {
			// コントローラのスライドドラッグ終了処理
			HgController.MeasuredValueGraphCompletedSliderDrag();
		}

		/// <summary>
		/// コピー完了通知ハンドラ
		/// </summary>
		private void OnCopyCompleted(object sender, EventArgs e) {
			// Handler for the controller's EventCopyCompleted, attached in EnterPage; it refreshes
			// every binding.
			RaiseAllPropertyChanged();
		}
	}
}
