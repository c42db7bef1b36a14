/*
 * Runs a teaching dialog that derives a High/Low threshold pair for the selected HG controller
 * from live measurements. A 200 ms System.Timers.Timer, started in EnterDialog and stopped in
 * ExitDialog, reads the controller's normal value into up to three display rows while the matching
 * check flags are clear. Checking a flag freezes its row, and once every flag the current teaching
 * mode needs is set, ExecuteFixedMeasuredValueCommand computes HighValue and LowValue, which the
 * user can then shift by dragging grid splitters. Register closes with IsTeaching true; otherwise
 * ExitDialog restores the mode and tolerance captured in the constructor, since SelectedMode and
 * Allowance write straight into the controller's display settings. A slow-polling subscription
 * closes the dialog when the controller reports an error.
 */
using ConetCommon.Logs;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using SolveRex;
using SolveRex.Utilities.Helpers;
using HGEngineeringTool.Properties;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static Solriro.Types.ConetEnums;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    public class TeachingDialogVm : ViewModelBase, IDialogVm
    {
        /// <summary>
        /// Value that HighValue and LowValue return to on construction, on a mode change and on
        /// reset.
        /// </summary>
        private const double InitialValue = 0.0;
        /// <summary>
        /// Tick interval in milliseconds for the timer that polls measured values.
        /// </summary>
        private const int RecievedWaveGraphUpdateTimerIntarval = 200;

        /// <summary>
        /// Snapshot of the controller's teaching mode and tolerance, taken in the constructor;
        /// ExitDialog writes them back unless the user registered.
        /// </summary>
        private readonly TeachingModes showPointTeachingType;
        private readonly double showPointAllowance;

        /// <summary>
        /// Three display rows shared by all modes: Point1 uses row 0, Point2 rows 0 and 1, Point3
        /// rows 0 to 2. The dash text marks a row with no reading; JudgeMeasureValue disables
        /// fixing for it, and double.TryParse turns it into 0.
        /// </summary>
        private readonly ObservableCollection<string> measuredValue = new ObservableCollection<string>{
                                                               "------",
                                                               "------",
                                                               "------"
                                                             };
        private double highValue;
        private double lowValue;
        /// <summary>
        /// Set by Reset to hide the High/Low error until CanExecuteRecruitCommand finds all
        /// required rows fixed again and clears it.
        /// </summary>
        private bool isReset;
        private ObservableCollection<bool> isFixedMeasurementValueState = new ObservableCollection<bool>(); //固定前か後の判定状態

        private System.Timers.Timer measuredValueUpdateTimer;
        /// <summary>
        /// Cleared while a tick is running, so a tick that arrives before the previous one finishes
        /// returns at once instead of overlapping device reads.
        /// </summary>
        private bool measuredValueUpdatingFlg = true;
        /// <summary>
        /// Records whether the timer was started, so StopPolingTimer does nothing when EnterDialog
        /// never ran.
        /// </summary>
        private bool isStartMeasuredValueUpdateTimer;
        private bool isThresholdAreaEnabled;

        /// <summary>
        /// Work insert direction seen when the first value of the current mode was fixed in OpeAT
        /// mode. Non means none is recorded yet; later fixes must match the recorded direction.
        /// </summary>
        private WorkInsertDirections tempFixedWorkInsertDirection = WorkInsertDirections.Non;
        /// <summary>
        /// Border and grid captured at drag start and used by every drag delta, so a delta needs a
        /// preceding DragStarted.
        /// </summary>
        private Border borderArea;
        private Grid gridThresholdArea;

        public TeachingDialogVm()
        {
            // This is a direct cast, so it throws InvalidCastException if the selected device is
            // not an HGController.
            HgController = (HGController)AppManager.Instance.SelectedDevice;

            // The timer is only created and wired here; it first ticks after EnterDialog starts
            // it.
            InitPolingTimer();

            HighValue = InitialValue;
            LowValue = InitialValue;
            // Six check flags: index 0 for Point1, 1 and 2 for Point2, 3 to 5 for Point3.
            // IsEnableMeasuredValueEnabled uses the same indices and starts all disabled until a
            // reading arrives.
            IsFixedMeasuredValueChecked = new ObservableCollection<bool> { false, false, false, false, false, false };
            IsEnableMeasuredValueEnabled = new ObservableCollection<bool> { false, false, false, false, false, false };
            IsTeaching = false;

            // Captured at construction so that ExitDialog can undo any edit made through Allowance
            // or SelectedMode.
            showPointAllowance = HgController.DisplaySettings.TeachingTolerance;
            showPointTeachingType = HgController.DisplaySettings.TeachingMode;

            // Only Register has a can-execute predicate. It depends on the check flags and is
            // re-queried through RaiseCanExecuteChanged after fixing, a mode change and a reset.
            RecruitCommand = new DelegateCommand(ExecuteRecruitCommand, CanExecuteRecruitCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            FixedMeasuredValueCommand = new DelegateCommand(ExecuteFixedMeasuredValueCommand);
            ChahgedTeachingModeCommand = new DelegateCommand(ExecuteChahgedTeachingModeCommand);
            ResetCommand = new DelegateCommand(ExecuteResetCommand);
            DragStartedCommand = new DelegateCommand(ExecuteDragStartedCommand);
            DragDeltaCommand = new DelegateCommand(ExecuteDragDeltaCommand);
            DragCompletedCommand = new DelegateCommand(ExecuteDragCompletedCommand);

        }

        #region Properties

        /// <summary>
        /// 選択したデバイス（サブクラス（コントローラに保持しているクラス）へのアクセスをする）
        /// </summary>
        public HGController HgController
        {
            get;
            protected set;
        }
        #endregion

        #region Commands

        /// <summary>
        /// 登録押下のコマンドを設定、取得します。
        /// </summary>
        public DelegateCommand RecruitCommand { get; set; }

        /// <summary>
        /// キャンセル押下のコマンドを設定、取得します。
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// 固定測定値Chk押下のコマンドを設定、取得します。
        /// </summary>
        public DelegateCommand FixedMeasuredValueCommand { get; set; }

        /// <summary>
        /// ティーチングモード変更時のコマンドを取得または設定します。
        /// </summary>
        public DelegateCommand ChahgedTeachingModeCommand { get; set; }

        /// <summary>
        /// リセットボタン押下のコマンドを取得または設定します。
        /// </summary>
        public DelegateCommand ResetCommand { get; set; }

        /// <summary>
        /// 区間閾値エリアのドラッグ開始時のコマンドを取得、設定します。
        /// </summary>
        public DelegateCommand DragStartedCommand { get; private set; }

        /// <summary>
        /// 区間閾値エリアのドラッグ中のコマンドを取得、設定します。
        /// </summary>
        public DelegateCommand DragDeltaCommand { get; private set; }

        /// <summary>
        /// 区間閾値エリアのドラッグ完了時のコマンドを取得、設定します。
        /// </summary>
        public DelegateCommand DragCompletedCommand { get; private set; }

        #endregion

        /// <summary>
        /// ティーチングモードの一覧を取得します。
        /// </summary>
        public System.Collections.Generic.List<TeachingModes> TeachingModes
        {
            get
            {
                // Builds a fresh list of every TeachingModes value on each read.
                return Enum.GetValues(typeof(TeachingModes)).Cast<TeachingModes>().ToList();
            }
        }

        /// <summary>
        /// ティーチングモードの選択項目を取得、設定します。
        /// </summary>
        public TeachingModes SelectedMode
        {
            get
            {
                return HgController.DisplaySettings.TeachingMode;
            }

            set
            {

                // An equal value returns early so no change notification is raised. Rows and flags
                // are cleared by ExecuteChahgedTeachingModeCommand, not by this setter.
                if (HgController.DisplaySettings.TeachingMode == value)
                {
                    return;
                }
                // Writes straight into the controller's display settings; ExitDialog reverts this
                // if the dialog closes without registering.
                HgController.DisplaySettings.TeachingMode = value;
                OnPropertyChanged(() => SelectedMode);

            }
        }

        /// <summary>
        /// 閾値を取得、設定します。
        /// </summary>
        public double Allowance
        {
            get
            {
                return HgController.DisplaySettings.TeachingTolerance;
            }
            set
            {
                if (HgController.DisplaySettings.TeachingTolerance == value)
                {
                    return;
                }
                // Also written straight to the device settings. Point1 uses this as the half-width
                // around the fixed value: 5 around 1.000 gives High 6.000 and Low -4.000.
                HgController.DisplaySettings.TeachingTolerance = value;
                OnPropertyChanged(() => Allowance);
            }
        }

        /// <summary>
        /// 許容幅の最小値を取得します。
        /// </summary>
        public double AllowanceMinimum
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 許容幅の最大値を取得します。
        /// </summary>
        public double AllowanceMaximum
        {
            get
            {
                return 199.999;
            }
        }

        /// <summary>
        /// 測定値を取得します。
        /// </summary>
        public ObservableCollection<string> MeasuredValue
        {
            get { return measuredValue; }
        }

        /// <summary>
        /// しきい値のエラーフラグを取得します
        /// </summary>
        public bool IsHighLowValueError
        {
            get
            {
                // Right after Reset this reports no error, whatever the values are.
                if (isReset)
                {
                    return false;
                }

                // An error is possible only once every row the current mode needs is fixed, and
                // then it means High is not above Low. High 1.0 with Low 1.0 counts as an error;
                // High 1.001 with Low 1.0 does not.
                switch (SelectedMode)
                {
                    case Drivers.HGT.Command.TeachingModes.Point1:
                        if (IsFixedMeasuredValueChecked[0])
                        {
                            return HighValue <= LowValue;
                        }
                        break;
                    case Drivers.HGT.Command.TeachingModes.Point2:
                        if (IsFixedMeasuredValueChecked[1] && IsFixedMeasuredValueChecked[2])
                        {
                            return HighValue <= LowValue;
                        }
                        break;
                    case Drivers.HGT.Command.TeachingModes.Point3:
                        if (IsFixedMeasuredValueChecked[3] && IsFixedMeasuredValueChecked[4] && IsFixedMeasuredValueChecked[5])
                        {
                            return HighValue <= LowValue;
                        }
                        break;
                    default:
                        break;
                }
                return false;
            }
        }
        #region 区間閾値Highエリアプロパティ

        /// <summary>
        /// 区間閾値エラーポップアップに表示させるテキストを取得します。
        /// </summary>
        public string HighLowValueErrorPopupText
        {
            get
            {
                return Resources.ErrorPopupThreshold;
            }
        }

        /// <summary>
        /// 区間閾値Highを取得、設定します。
        /// </summary>
        public double HighValue
        {
            get
            {
                return highValue;
            }

            set
            {
                if (highValue == value)
                {
                    return;
                }
                highValue = value;
                OnPropertyChanged(() => HighValue);
                // IsHighLowValueError depends on both thresholds, so each setter raises a change
                // for it too.
                OnPropertyChanged(() => IsHighLowValueError);
            }
        }

        /// <summary>
        /// 区間閾値High最小値を取得します。
        /// </summary>
        public double HighValueMinimum
        {
            get
            {
                // The ±199.999 bounds are used for clamping in the Point1 calculation and in drag
                // handling.
                return -199.999;
            }
        }

        /// <summary>
        /// 区間閾値High最大値を取得します。
        /// </summary>
        public double HighValueMaximum
        {
            get
            {
                return 199.999;
            }
        }
        #endregion

        #region 区間閾値Lowエリアプロパティ

        /// <summary>
        /// 区間閾値Lowを取得、設定します。
        /// </summary>
        public double LowValue
        {
            get
            {
                return lowValue;
            }

            set
            {
                if (lowValue == value)
                {
                    return;
                }
                lowValue = value;
                OnPropertyChanged(() => LowValue);
                OnPropertyChanged(() => IsHighLowValueError);
            }
        }

        /// <summary>
        /// 区間閾値Low最小値を取得します。
        /// </summary>
        public double LowValueMinimum
        {
            get
            {
                return -199.999;
            }
        }

        /// <summary>
        /// 区間閾値Low最大値を取得します。
        /// </summary>
        public double LowValueMaximum
        {
            get
            {
                return 199.999;
            }
        }
        #endregion

        /// <summary>
        /// 固定測定値のチェック項目を取得、設定します
        /// </summary>
        public ObservableCollection<bool> IsFixedMeasuredValueChecked
        {
            // Get-only: the collection instance is set once in the constructor, and changes are
            // made by index.
            get;
        }

        /// <summary>
        /// しきい値エリアを開始できるかのフラグを取得、設定します。
        /// </summary>
        public bool IsThresholdAreaEnabled
        {
            get
            {
                return isThresholdAreaEnabled;
            }
            set
            {
                // Raised on every set, even when the value is unchanged.
                isThresholdAreaEnabled = value;
                OnPropertyChanged(() => IsThresholdAreaEnabled);
            }
        }

        /// <summary>
        /// 測定値を固定できるかのフラグを取得します。
        /// </summary>
        public ObservableCollection<bool> IsEnableMeasuredValueEnabled
        {
            get;
        }

        /// <summary>
        /// ダイアログ終了時にティーチングを行うかの判定を取得、設定します。
        /// </summary>
        public bool IsTeaching { get; set; }

        #region IDialog メンバー

        /// <summary>
        /// ダイアログを閉じます。
        /// </summary>
        public Action CloseDialogWindow { get; set; }

        /// <summary>
        /// メッセージダイアログを描画させます。
        /// </summary>
        public Func<string, MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }

        /// <summary>
        /// スプラッシュを表示（描画）させます。
        /// </summary>
        public Action<string, Action> ShowSplash { get; set; }

        /// <summary>
        /// ダイアログを描画させます。
        /// ダイアログには、プレーンなダイアログ、依存関係のあるダイアログが描画可能。
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { get; set; }

        /// <summary>
        /// スプラッシュを閉じさせます。
        /// </summary>
        public Action CloseSplash { get; set; }

        /// <summary>
        /// Dialog表示時に行う処理を記述します。
        /// </summary>
        public void EnterDialog()
        {
            // Raises the ReadDeviceErrorAndAlarm count and subscribes to the slow polling event.
            // ExitDialog undoes both, so the two calls must stay paired.
            PollingManager.Instance.ReadDeviceErrorAndAlarm++;
            PollingManager.Instance.EventSlow += ErrorPollingHander;
            // Starts measurement polling; the first reading arrives after one 200 ms interval.
            StartPolingTimer();
        }

        /// <summary>
        /// Dialog表示時に行った処理を元に戻します。
        /// ただし、測定値の固定は継続する。
        /// </summary>
        public void ExitDialog()
        {
            PollingManager.Instance.ReadDeviceErrorAndAlarm--;
            PollingManager.Instance.EventSlow -= ErrorPollingHander;
            // Stopped before the early return, so polling ends whether or not the user registered.
            StopPolingTimer();
            if (IsTeaching)
            {
                return;
            }
            // Reached on Cancel, on a close after a controller error, or on any other close
            // without a successful Register.
            HgController.DisplaySettings.TeachingTolerance = showPointAllowance;
            HgController.DisplaySettings.TeachingMode = showPointTeachingType;
        }

        /// <summary>
        /// 選択デバイスを変更した際の処理。
        /// </summary>
        public void SelectedDeviceChanged()
        {
            // タブを切り替えるためメインウィンドウが操作できないため、リークは無い。
            ConetLog.Print(LogLevels.Warn, LogTypes.Assert
                           , "本ダイアログ表示中に選択デバイスは変更されない。");
        }
        #endregion

        /// <summary>
        /// 登録押下のコマンドを実行します。
        /// </summary>
        private void ExecuteRecruitCommand()
        {
            // Register is refused while High is not above Low; the dialog stays open and shows an
            // error.
            if (IsHighLowValueError)
            {
                ShowMessageDialog(Resources.MsgSendSettingHighLowValueError, MessageDialog.MessageTypes.Error);
                return;
            }
            IsTeaching = true;
            CloseDialogWindow();
        }

        /// <summary>
        /// 登録押下のコマンドが実行可能かを判断します。
        /// </summary>
        private bool CanExecuteRecruitCommand()
        {
            // Returns true only when every row of the current mode is fixed. On success it also
            // clears isReset and re-raises IsHighLowValueError, so the error display returns as
            // soon as the button becomes enabled again after Reset.
            switch (SelectedMode)
            {
                case Drivers.HGT.Command.TeachingModes.Point1:
                    if (IsFixedMeasuredValueChecked[0])
                    {
                        isReset = false;
                        OnPropertyChanged(() => IsHighLowValueError);
                        return true;
                    }
                    break;
                case Drivers.HGT.Command.TeachingModes.Point2:
                    if (IsFixedMeasuredValueChecked[1] && IsFixedMeasuredValueChecked[2])
                    {
                        isReset = false;
                        OnPropertyChanged(() => IsHighLowValueError);
                        return true;
                    }
                    break;
                case Drivers.HGT.Command.TeachingModes.Point3:
                    if (IsFixedMeasuredValueChecked[3] && IsFixedMeasuredValueChecked[4] && IsFixedMeasuredValueChecked[5])
                    {
                        isReset = false;
                        OnPropertyChanged(() => IsHighLowValueError);
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// キャンセルボタン押下のコマンドを実行します。
        /// </summary>
        private void ExecuteCancelCommand()
        {
            CloseDialogWindow();
        }

        /// <summary>
        /// 固定測定値Chk押下のコマンドを実行します。
        /// </summary>
        private void ExecuteFixedMeasuredValueCommand(object measureValueNo)
        {
            // The parameter must be a numeric check-box index from 0 to 5; byte.Parse throws for
            // anything else.
            byte index = byte.Parse(measureValueNo.ToString());

            // The flag at this index already holds the new check state. This call may clear it
            // again if the insert direction is missing or differs, so it must run before the
            // thresholds are computed.
            ValidateWorkInsertDirection(index);

            switch (SelectedMode)
            {
                case Drivers.HGT.Command.TeachingModes.Point1:
                    // Disabled first, so unchecking the Point1 row also hides the threshold area.
                    IsThresholdAreaEnabled = false;
                    if (IsFixedMeasuredValueChecked[0])
                    {
                        // Example: fixed 199.000 with Allowance 5 gives high 204.000, clipped to
                        // 199.999, and low 194.000. Fixed -198.000 gives high -193.000 and low
                        // -203.000, which is raised to -199.999. Unparsable row text yields 0.
                        double.TryParse(MeasuredValue[0], out double measuredValue);
                        double high = measuredValue + Allowance;
                        double low = measuredValue - Allowance;
                        {
                            if (high > HighValueMaximum)
                            {
                                high = HighValueMaximum;
                            }
                            else if (low < LowValueMinimum)
                            {
                                low = LowValueMinimum;
                            }
                        }
                        HighValue = high;
                        LowValue = low;
                        IsThresholdAreaEnabled = true;
                    }
                    break;
                case Drivers.HGT.Command.TeachingModes.Point2:
                    if (IsFixedMeasuredValueChecked[1] && IsFixedMeasuredValueChecked[2])
                    {
                        double.TryParse(MeasuredValue[0], out double measuredValue1);
                        double.TryParse(MeasuredValue[1], out double measuredValue2);
                        // Point2 takes the two fixed readings as the band: 0.500 and 1.234 give
                        // High 1.234 and Low 0.500 in either fixing order. The readings sit in
                        // rows 0 and 1, while their flags are at indices 1 and 2.
                        HighValue = Math.Max(measuredValue1, measuredValue2);
                        LowValue = Math.Min(measuredValue1, measuredValue2);
                        IsThresholdAreaEnabled = true;
                    }
                    else
                    {
                        IsThresholdAreaEnabled = false;
                    }
                    break;
                case Drivers.HGT.Command.TeachingModes.Point3:
                    if (IsFixedMeasuredValueChecked[3] && IsFixedMeasuredValueChecked[4] && IsFixedMeasuredValueChecked[5])
                    {
                        double.TryParse(MeasuredValue[0], out double measuredValue1);
                        double.TryParse(MeasuredValue[1], out double measuredValue2);
                        double.TryParse(MeasuredValue[2], out double measuredValue3);
                        // Point3 puts each threshold midway between neighbouring readings: rows
                        // 1.0, 3.0 and 7.0 give High (7.0+3.0)/2 = 5.0 and Low (3.0+1.0)/2 = 2.0.
                        HighValue = (measuredValue3 + measuredValue2) / 2;
                        LowValue = (measuredValue2 + measuredValue1) / 2;
                        IsThresholdAreaEnabled = true;
                    }
                    else
                    {
                        IsThresholdAreaEnabled = false;
                    }

                    // Each fixed Point3 row has its enable flag cleared; polling re-enables only
                    // the next unfixed row through JudgeMeasureValue.
                    for (int rowIndex = 3; rowIndex <= 5; rowIndex++)
                    {
                        if (IsFixedMeasuredValueChecked[rowIndex])
                        {
                            IsEnableMeasuredValueEnabled[rowIndex] = false;
                        }
                    }
                    break;
                default:
                    ConetLog.Assert(false, LogTypes.Assert, "設計上ここには来ない。");
                    break;
            }
            // Register's enabled state depends on the flags just changed.
            RecruitCommand.RaiseCanExecuteChanged();
        }

        private void ExecuteChahgedTeachingModeCommand()
        {
            // Rows and flags have different meanings in each mode, so a mode switch clears every
            // reading, every flag and the recorded insert direction.
            HighValue = InitialValue;
            LowValue = InitialValue;
            MeasuredValue[0] = "------";
            MeasuredValue[1] = "------";
            MeasuredValue[2] = "------";
            IsFixedMeasuredValueChecked[0] = false;
            IsFixedMeasuredValueChecked[1] = false;
            IsFixedMeasuredValueChecked[2] = false;
            IsFixedMeasuredValueChecked[3] = false;
            IsFixedMeasuredValueChecked[4] = false;
            IsFixedMeasuredValueChecked[5] = false;
            IsThresholdAreaEnabled = false;
            tempFixedWorkInsertDirection = WorkInsertDirections.Non;
            RecruitCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// リセット押下のコマンドを実行します
        /// </summary>
        private void ExecuteResetCommand()
        {
            // isReset stays true until CanExecuteRecruitCommand next succeeds, which hides any
            // High/Low error in the meantime.
            isReset = true;
            HighValue = InitialValue;
            LowValue = InitialValue;
            for (int index = 0; index < IsFixedMeasuredValueChecked.Count; index++)
            {
                IsFixedMeasuredValueChecked[index] = false;
            }
            // In Point3, rows 4 and 5 are disabled so that fixing restarts from the first row; row
            // 3 is re-enabled by the next poll.
            if (SelectedMode == Drivers.HGT.Command.TeachingModes.Point3)
            {
                IsEnableMeasuredValueEnabled[4] = false;
                IsEnableMeasuredValueEnabled[5] = false;
            }
            IsThresholdAreaEnabled = false;
            tempFixedWorkInsertDirection = WorkInsertDirections.Non;
            RecruitCommand.RaiseCanExecuteChanged();
        }

        private void ValidateWorkInsertDirection(byte measureValueIndex)
        {
            // 平均値モードならスルー。
            if (HgController.Settings.MeasureMode != MeasureModes.OpeAT)
            {
                return;
            }

            // Checking: the device's current insert direction must be readable and must match the
            // direction recorded by the first fixed row.
            if (IsFixedMeasuredValueChecked[measureValueIndex])
            {
                // A failed read is handled as lost communication: it is logged, reported, and the
                // check is undone.
                if (HgController.ReadWorkInsertDirection())
                {
                    // A direction of Non means nothing is inserted, so the check is undone without
                    // a message.
                    if (HgController.WorkInsertDirection == WorkInsertDirections.Non) // (投受光されていない)
                    {
                        IsFixedMeasuredValueChecked[measureValueIndex] = false;
                        return;
                    }
                }
                else
                {
                    ConetLog.Print(LogLevels.Warn, LogTypes.Assert, "通常は起こりえない。ケーブル切断。");
                    ShowMessageDialog(Resources.MsgWorkInsertDirectionGetError, MessageDialog.MessageTypes.Error);
                    IsFixedMeasuredValueChecked[measureValueIndex] = false;
                    return;
                }

                // 固定測定値が取得されていない。
                if (tempFixedWorkInsertDirection == WorkInsertDirections.Non)
                {
                    // The first fix in this mode sets the reference direction for later fixes.
                    tempFixedWorkInsertDirection = HgController.WorkInsertDirection;
                    return;
                }

                // 過去に固定された測定値と投受光が異なる。
                if (tempFixedWorkInsertDirection != HgController.WorkInsertDirection)
                {
                    ShowMessageDialog(Resources.MsgWorkInsertDirectionMismatch, MessageDialog.MessageTypes.Error);
                    IsFixedMeasuredValueChecked[measureValueIndex] = false;
                    return;
                }
            }
            else
            {
                // Unchecking: the recorded direction is cleared only when no other slot of the
                // current mode is still fixed. Point1 has a single slot, so it is always cleared.
                switch (SelectedMode)
                {
                    case Drivers.HGT.Command.TeachingModes.Point1:
                        tempFixedWorkInsertDirection = WorkInsertDirections.Non;
                        break;
                    // 情報飛ばしを１つにする。
                    case Drivers.HGT.Command.TeachingModes.Point2:
                        // Picks the other Point2 flag: index 1 pairs with 2, and index 2 with 1.
                        byte measureValueSecondIndex = 1;

                        if (measureValueIndex == 1)
                        {
                            measureValueSecondIndex = 2;
                        }

                        if (IsFixedMeasuredValueChecked[measureValueSecondIndex])
                        {
                            break;
                        }
                        tempFixedWorkInsertDirection = WorkInsertDirections.Non;
                        break;
                    case Drivers.HGT.Command.TeachingModes.Point3:
                        // Picks the two other Point3 flags: index 3 checks 4 and 5, index 4 checks
                        // 3 and 5, index 5 checks 3 and 4.
                        byte measureValueSecondIndex1 = 4;
                        byte measureValueSecondIndex2 = 5;

                        if (measureValueIndex == 4)
                        {
                            measureValueSecondIndex1 = 3;
                            measureValueSecondIndex2 = 5;
                        }
                        else if (measureValueIndex == 5)
                        {
                            measureValueSecondIndex1 = 3;
                            measureValueSecondIndex2 = 4;
                        }

                        if (IsFixedMeasuredValueChecked[measureValueSecondIndex1] || IsFixedMeasuredValueChecked[measureValueSecondIndex2])
                        {
                            break;
                        }
                        tempFixedWorkInsertDirection = WorkInsertDirections.Non;
                        break;
                    default:
                        ConetLog.Assert(false, LogTypes.Assert, "設計上ここには来ない。");
                        break;
                }
                return;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread on each timer tick, since no SynchronizingObject is set.
        /// Only rows whose check flags are clear are refreshed.
        /// </summary>
        private void MeasuredValueUpdateTimer_Elapsed(object sender, EventArgs e)
        {
            if (!measuredValueUpdatingFlg)
            {
                return;
            }

            try
            {
                // Cleared for the length of the tick; the finally block restores it even on an
                // early return or an exception.
                measuredValueUpdatingFlg = false;
                switch (SelectedMode)
                {
                    case Drivers.HGT.Command.TeachingModes.Point1:
                        if (!IsFixedMeasuredValueChecked[0])
                        {
                            // A failed read ends the tick and leaves the displayed row unchanged;
                            // only the Point1 branch logs it.
                            if (!(HgController.ReadNormalValue()))
                            {
                                ConetLog.Print(LogLevels.Warn
                                              , LogTypes.Assert
                                              , "通信エラー発生。ダイアログ表示等の処理が無いため、検討必要");
                                return;
                            }
                            MeasuredValue[0] = HGController.MeasuredValueToString(HgController.NormalValue);
                            JudgeMeasureValue(MeasuredValue[0], 0);
                        }
                        break;
                    case Drivers.HGT.Command.TeachingModes.Point2:
                        // Point2 reads the device once for each unfixed row, so while both rows
                        // are live they show two successive readings.
                        if (!IsFixedMeasuredValueChecked[1])
                        {
                            if (!(HgController.ReadNormalValue()))
                            {
                                return;
                            }
                            MeasuredValue[0] = HGController.MeasuredValueToString(HgController.NormalValue);
                            JudgeMeasureValue(MeasuredValue[0], 1);
                        }
                        if (!IsFixedMeasuredValueChecked[2])
                        {
                            if (!(HgController.ReadNormalValue()))
                            {
                                return;
                            }
                            MeasuredValue[1] = HGController.MeasuredValueToString(HgController.NormalValue);
                            JudgeMeasureValue(MeasuredValue[1], 2);
                        }
                        break;
                    case Drivers.HGT.Command.TeachingModes.Point3:
                        // Point3 refreshes rows in sequence: row 0 until flag 3 is fixed, then row
                        // 1 until flag 4, then row 2 until flag 5. A row is live only when every
                        // earlier row is fixed and no later row is.
                        if (!IsFixedMeasuredValueChecked[3])
                        {
                            if (!(HgController.ReadNormalValue()))
                            {
                                return;
                            }
                            MeasuredValue[0] = HGController.MeasuredValueToString(HgController.NormalValue);
                            JudgeMeasureValue(MeasuredValue[0], 3);
                        }
                        if (IsFixedMeasuredValueChecked[3] && !IsFixedMeasuredValueChecked[4] && !IsFixedMeasuredValueChecked[5])
                        {

                            if (!(HgController.ReadNormalValue()))
                            {
                                return;
                            }
                            MeasuredValue[1] = HGController.MeasuredValueToString(HgController.NormalValue);
                            JudgeMeasureValue(MeasuredValue[1], 4);
                        }
                        if (IsFixedMeasuredValueChecked[3] && IsFixedMeasuredValueChecked[4] && !IsFixedMeasuredValueChecked[5])
                        {
                            if (!(HgController.ReadNormalValue()))
                            {
                                return;
                            }
                            MeasuredValue[2] = HGController.MeasuredValueToString(HgController.NormalValue);
                            JudgeMeasureValue(MeasuredValue[2], 5);
                        }
                        break;
                    default:
                        // ここには来ない。
                        ConetLog.Assert(false, LogTypes.Assert, "設計上ここには来ない。");
                        break;
                }
            }
            finally
            {
                measuredValueUpdatingFlg = true;
            }
        }

        /// <summary>
        /// Sets a row's enable flag from the text just shown and the index of its check flag.
        /// </summary>
        private void JudgeMeasureValue(string measureValue, int index)
        {
            // Invoke blocks the timer thread until the UI thread has applied the flag, so each
            // tick waits for the UI.
            Application.Current.Dispatcher.Invoke(new Action(() =>
                                                             {
                                                                 // The placeholder text means there is no usable
                                                                 // reading, so fixing is disabled.
                                                                 if (measureValue == "------")
                                                                 {
                                                                     IsEnableMeasuredValueEnabled[index] = false;
                                                                     return;
                                                                 }

                                                                 // Point3 enables only the row next in sequence:
                                                                 // index 3 while unfixed, index 4 once 3 is fixed and
                                                                 // 4 is not, and index 5 once 3 and 4 are fixed and 5
                                                                 // is not. Other modes enable any row that has a
                                                                 // reading.
                                                                 if (SelectedMode == Drivers.HGT.Command.TeachingModes.Point3)
                                                                 {
                                                                     switch (index)
                                                                     {
                                                                         case 3:
                                                                             if (!IsFixedMeasuredValueChecked[3])
                                                                             {
                                                                                 IsEnableMeasuredValueEnabled[index] = true;
                                                                             }
                                                                             else
                                                                             {
                                                                                 IsEnableMeasuredValueEnabled[index] = false;
                                                                             }
                                                                             break;
                                                                         case 4:
                                                                             if (IsFixedMeasuredValueChecked[3] && !IsFixedMeasuredValueChecked[4])
                                                                             {
                                                                                 IsEnableMeasuredValueEnabled[index] = true;
                                                                             }
                                                                             else
                                                                             {
                                                                                 IsEnableMeasuredValueEnabled[index] = false;
                                                                             }
                                                                             break;
                                                                         default:
                                                                             if (IsFixedMeasuredValueChecked[3] && IsFixedMeasuredValueChecked[4] && !IsFixedMeasuredValueChecked[5])
                                                                             {
                                                                                 IsEnableMeasuredValueEnabled[index] = true;
                                                                             }
                                                                             else
                                                                             {
                                                                                 IsEnableMeasuredValueEnabled[index] = false;
                                                                             }
                                                                             break;
                                                                     }

                                                                 }
                                                                 else
                                                                 {
                                                                     IsEnableMeasuredValueEnabled[index] = true;
                                                                 }
                                                             }));
        }

        private void InitPolingTimer()
        {
            // AutoReset keeps its default, so the timer repeats every 200 ms until stopped.
            measuredValueUpdateTimer = new System.Timers.Timer(RecievedWaveGraphUpdateTimerIntarval);
            // Removing before adding keeps a single subscription even if this method runs again.
            measuredValueUpdateTimer.Elapsed -= MeasuredValueUpdateTimer_Elapsed;
            measuredValueUpdateTimer.Elapsed += MeasuredValueUpdateTimer_Elapsed;
        }
        private void StartPolingTimer()
        {
            // Re-arms the re-entry guard in case an earlier stop left it cleared.
            measuredValueUpdatingFlg = true;
            measuredValueUpdateTimer.Start();
            isStartMeasuredValueUpdateTimer = true;
        }

        private void StopPolingTimer()
        {
            // Nothing is stopped when the timer was never started, for example when ExitDialog
            // runs without EnterDialog.
            if (!isStartMeasuredValueUpdateTimer)
            {
                return;
            }
            measuredValueUpdatingFlg = false;
            isStartMeasuredValueUpdateTimer = false;
            measuredValueUpdateTimer.Stop();
        }

        private void ExecuteDragStartedCommand(object parameter)
        {
            if (parameter is DragStartedEventArgs args)
            {
                if (args.OriginalSource is GridSplitter gridSplitter)
                {
                    // The splitter's parent grid holds the threshold layout. The border moved by
                    // each splitter is picked by child position: index 0 for gridSplitter1 and
                    // index 4 for gridSplitter2.
                    gridThresholdArea = TreeHelper.FindVisualParent<Grid>(gridSplitter);
                    switch (gridSplitter.Name)
                    {
                        case "gridSplitter1":
                            borderArea = gridThresholdArea.Children[0] as Border;
                            break;
                        case "gridSplitter2":
                            borderArea = gridThresholdArea.Children[4] as Border;
                            break;
                        default:
                            ConetLog.Assert(false, LogTypes.Assert, "設計上ここには来ない。");
                            break;
                    }
                }
            }
        }

        private void ExecuteDragDeltaCommand(object parameter)
        {
            if (parameter is DragDeltaEventArgs args)
            {
                // Horizontal movement converts at 0.01 per pixel: dragging the low splitter 50 px
                // right with Low at 1.000 gives 1.500.
                double changeValue = args.HorizontalChange;
                double tempValue = 0;
                // The Name of the border captured at drag start decides which threshold moves.
                switch (borderArea.Name)
                {
                    case "borderLowArea":
                        {
                            // The change is first limited so the low column's width stays within
                            // column 0's MinWidth and MaxWidth. For example, width 100 with
                            // MinWidth 20 turns a -90 px drag into -80 px.
                            double area = borderArea.ActualWidth + changeValue;
                            if (area < gridThresholdArea.ColumnDefinitions[0].MinWidth)
                            {
                                changeValue = gridThresholdArea.ColumnDefinitions[0].MinWidth - borderArea.ActualWidth;
                            }
                            if (area > gridThresholdArea.ColumnDefinitions[0].MaxWidth)
                            {
                                changeValue = gridThresholdArea.ColumnDefinitions[0].MaxWidth - borderArea.ActualWidth;
                            }
                        }
                        {
                            tempValue = LowValue + changeValue * 0.01;
                        }
                        {
                            // The new value is then clamped to the Low range of ±199.999.
                            if (tempValue > LowValueMaximum)
                            {
                                tempValue = LowValueMaximum;
                            }
                            else if (tempValue < LowValueMinimum)
                            {
                                tempValue = LowValueMinimum;
                            }
                        }
                        LowValue = tempValue;
                        break;
                    case "borderHighArea":
                        // Negated so that dragging left, a negative change, widens the high column
                        // at index 4 and lowers HighValue. A 20 px leftward drag with High at
                        // 3.000 gives 2.800.
                        changeValue *= -1;
                        {
                            double area = borderArea.ActualWidth + changeValue;
                            if (area < gridThresholdArea.ColumnDefinitions[4].MinWidth)
                            {
                                changeValue = gridThresholdArea.ColumnDefinitions[4].MinWidth - borderArea.ActualWidth;
                            }
                            if (area > gridThresholdArea.ColumnDefinitions[4].MaxWidth)
                            {
                                changeValue = gridThresholdArea.ColumnDefinitions[4].MaxWidth - borderArea.ActualWidth;
                            }
                        }
                        {
                            // Subtracted because a wider high column means a lower High threshold.
                            tempValue = HighValue - changeValue * 0.01;
                        }
                        {
                            if (tempValue > HighValueMaximum)
                            {
                                tempValue = HighValueMaximum;
                            }
                            else if (tempValue < HighValueMinimum)
                            {
                                tempValue = HighValueMinimum;
                            }
                        }
                        HighValue = tempValue;
                        break;
                    default:
                        ConetLog.Assert(false, LogTypes.Assert, "設計上ここには来ない。");
                        break;
                }
            }
        }

        /// <summary>
        /// Nothing is done at drag end, because each delta has already written the thresholds.
        /// </summary>
        private void ExecuteDragCompletedCommand(object parameter)
        {
        }

        /// <summary>
        /// ポーリングティックの度にエラー状態を確認しに来るAppManager.HGControllerのReadDeviceErrorAndAlarmの結果を処理します。
        /// このダイアログで対応可能なエラーはありえないが、コントローラの状態変化を考慮して確認する。
        /// </summary>
        /// <param name="o">イベント発火者の参照</param>
        /// <param name="pollingEventArgs">イベント情報</param>
        private void ErrorPollingHander(object o, PollingEventArgs pollingEventArgs)
        { // このダイアログで対応可能なエラーはありえないが、コントローラの状態変化を考慮して確認する

            // Returns early only while connected through the USB converter with no errors. Any
            // other connection state, or any nonzero error count, shows the error message and
            // closes the dialog.
            if ((HgController.ConnectionState == ConnectionStatus.UsbConvertor) && (HgController.ErrorCount == 0))
            {
                return;
            }

            // The message and the close are passed to the UI thread through the application
            // dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(() =>
                                                             {
                                                                 ShowMessageDialog(Resources.MsgDialogError, MessageDialog.MessageTypes.Error);
                                                                 CloseDialogWindow();
                                                             }));
        }
    }
}
