using static Solriro.Types.ConetEnums;
using ConetCommon.Logs;
using HGEngineeringTool.Drivers.HGT.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;
using HGEngineeringTool.UserControls.RecievedWaveGraph;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using SolveRex;
using Timer = System.Timers.Timer;

namespace HGEngineeringTool.ViewModel.Dialogs
{
    /// <summary>
    /// 光軸調整ダイアログのViewModel
    /// </summary>
    public class AxisAdjustmentDialogVm : IDialogVm
    {
        #region フィールド定数

        /// <summary>
        /// 受光波形グラフ更新タイマーのインターバル（ms）
        /// </summary>
        private const int RecievedWaveGraphUpdateTimerIntarval = 200;

        #endregion

        #region フィールド

        /// <summary>
        /// 受光波形グラフ更新タイマー
        /// </summary>
        private readonly Timer graphUpdateTimer;

        /// <summary>
        /// 基準波形登録済みフラグ
        /// </summary>
        private bool isReferenceWaveRegisterd;

        /// <summary>
        /// 強制ダイアログ終了フラグ
        /// </summary>
        private bool isCloseForce;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AxisAdjustmentDialogVm()
        {
            // The dialog is bound to the device selected at construction; SelectedDeviceChanged
            // only logs, so the controller is never swapped while the dialog is open.
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            WriteReferenceWaveCommand = new DelegateCommand(
                ExecuteWriteReferenceWaveCommandAsync
                , CanExecuteWriteReferenceWaveCommand);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler may do
            // blocking device reads but must marshal to the dispatcher for UI work.
            graphUpdateTimer = new Timer(RecievedWaveGraphUpdateTimerIntarval);
            graphUpdateTimer.Elapsed += GraphUpdateTimer_Elapsed;
            // The cast throws if the selected device is not an HGController, so this dialog must
            // only be opened for that device type.
            HgController = (HGController)AppManager.Instance.SelectedDevice;

            // 基準波形をクリア
            HgController.ReferenceWave.Clear();
            // Edges and arrow points are cleared together with the reference wave so the graph
            // does not show markers from a previous session.
            HgController.RecievedWaveEdges.Clear();
            foreach (var item in HgController.RecievedWaveArrows)
            {
                item.ClearPoint();
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// キャンセルコマンド
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 基準波形書込みコマンド
        /// </summary>
        public DelegateCommand WriteReferenceWaveCommand { get; private set; }

        #endregion

        #region IDialogVm 実装

        #region プロパティ

        /// <summary>
        /// ダイアログを閉じるデリゲート
        /// </summary>
        public Action CloseDialogWindow { get; set; }

        /// <summary>
        /// デバイスプロパティ
        /// </summary>
        /// <value>
        /// The hg controller.
        /// </value>
        public HGController HgController { get; private set; }

        /// <summary>
        /// メッセージダイアログ表示デリゲート
        /// </summary>
        /// <value>
        /// The show message dialog.
        /// </value>
        public Func<string, MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog { get; set; }

        /// <summary>
        /// スプラッシュ表示デリゲート
        /// </summary>
        /// <value>
        /// The show splash.
        /// </value>
        public Action<string, Action> ShowSplash { get; set; }

        /// <summary>
        /// スプラッシュ閉じるデリゲート
        /// </summary>
        /// <value>
        /// The close splash.
        /// </value>
        public Action CloseSplash { get; set; }

        /// <summary>
        /// ダイアログを表示するデリゲート
        /// </summary>
        public Action<IDialogVm> ShowDialogWindow { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        public void EnterDialog()
        {
            // エラーポーリング開始
            PollingManager.Instance.ReadDeviceErrorAndAlarm++;
            // The increment here is matched by a decrement in ExitDialog; polling of device errors
            // stays active as long as any dialog holds a count.
            PollingManager.Instance.EventSlow += ErrorPollingHander;

            // 設定値をLightColorに更新
            HgController.IsChangeColorRecievedWaveGraph = true;

            // タイマー開始
            graphUpdateTimer.Start();
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public async void ExitDialog()
        {
            // エラーポーリング終了
            PollingManager.Instance.ReadDeviceErrorAndAlarm--;
            // Unsubscribing here keeps a closed dialog from reacting to later error polls and
            // calling CloseDialogWindow again.
            PollingManager.Instance.EventSlow -= ErrorPollingHander;

            // 設定値をDarkColorに更新
            HgController.IsChangeColorRecievedWaveGraph = false;

            // The timer is stopped only here and, while a registration runs, in the write command;
            // if it is already stopped, a registration is running, so the mode-restore step is
            // skipped.
            if (!graphUpdateTimer.Enabled)
            {
                // このタイミングでは、必ずタイマーが動いていること。
                ConetLog.Print(LogLevels.Warn, LogTypes.User1, "本ページでは、必ずタイマーが動いていいるはず。");
                return;
            }

            // 受光波形グラフ更新タイマー終了
            graphUpdateTimer.Stop();

            // 基準波形登録状態に変化がなく強制終了でないとき
            if (!isReferenceWaveRegisterd && !isCloseForce)
            {
                // Stays false when the device is disconnected, so the communication error message
                // is also shown in that case.
                var isCommSuccessed = false;

                if (HgController.ConnectionState == ConnectionStatus.UsbConvertor)
                {
                    ShowSplash(Resources.MsgOpticalAxisAdjustmentLeave, null);

                    // モード変更
                    var modeRestoreTask = Task.Run(() =>
                    {
                        CommandBase.CommandResultTypes commandResult;
                        // Switching the controller out of axis-adjustment mode is needed only when
                        // no reference wave was registered and the close was not forced by an
                        // error.
                        return HgController.WriteAxisAdjustmentMode(false, out commandResult);
                    });

                    // Awaiting keeps the splash up until the mode write finishes; the caller is
                    // not blocked because this method is async void.
                    await Task.WhenAll(modeRestoreTask);

                    if (modeRestoreTask.Result)
                    {
                        isCommSuccessed = true;
                    }

                    CloseSplash();
                }

                // 通信失敗したとき
                if (!isCommSuccessed)
                {
                    ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.Ok);
                    // The log tag names a different dialog; it is kept as is to match existing log
                    // searches.
                    ConetLog.Print(LogLevels.Warn, LogTypes.User1, "[CalibrationSettingDialogVm][ExitDialog]光軸調整モード変更中に通信異常発生");
                }
            }
        }

        /// <summary>
        /// 選択デバイスが変更されたとき
        /// </summary>
        public void SelectedDeviceChanged()
        {
            ConetLog.Print(LogLevels.Warn, LogTypes.User1, "本ダイアログ表示中に選択デバイスは変更されない。");
        }

        #endregion

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// キャンセルボタン押下コマンドデリゲート
        /// </summary>
        private void ExecuteCancelCommand()
        {
            CloseDialogWindow();
        }

        /// <summary>
        /// 基準波形書込みコマンドデリゲート
        /// </summary>
        private async void ExecuteWriteReferenceWaveCommandAsync()
        {
            // タイマー停止時は、取得途中のため処理中止
            if (!graphUpdateTimer.Enabled)
            {
                // A stopped timer means a previous registration is in progress, so a second click
                // is ignored.
                return;
            }

            // タイマー停止
            graphUpdateTimer.Stop();

            // The splash covers the whole sequence below, which can take several seconds when the
            // state poll is retried.
            ShowSplash(Resources.MsgAdjustmentRegistration, null);

            // Stays Registering if every state read fails, so the outcome below is reported as a
            // communication error rather than a registration failure.
            var referenceWaveRegistStatus = ReferenceWaveRegistStatus.Registering;
            var taskResult = await Task.Run(() =>
            {
                // 基準波形メモリが内部のとき実行中に変更しないため外部に保存
                if (!HgController.Settings.IsExInReferenceWaveMemory)
                {
                    // When memory is internal it is switched to external for the duration of
                    // registration and switched back at the end.
                    if (!HgController.WriteReferenceWaveMemory(true))
                    {
                        return false;
                    }

                    // 反映待機
                    Thread.Sleep(100);
                }

                // 基準波形登録
                if (!HgController.WriteReferenceWaveRegist())
                {
                    return false;
                }

                // 処理終了待ち
                for (var i = 5; ; i--)
                {
                    // 5秒待ってダメなら諦める。
                    if (i <= 0)
                    {
                        // Up to five reads one second apart, so about five seconds in total before
                        // giving up.
                        return false;
                    }

                    // 基準波形登録処理状態を取得
                    if (HgController.ReadReferenceWaveRegistState(out referenceWaveRegistStatus)
                        && referenceWaveRegistStatus != ReferenceWaveRegistStatus.Registering)
                    {
                        // The loop ends on the first state read that is no longer Registering; a
                        // registration that did not end Done is reported as failed once the memory
                        // is given back.
                        break;
                    }

                    // 待機
                    Thread.Sleep(1000);
                }

                // 基準波形メモリが外部のまま終了
                if (HgController.Settings.IsExInReferenceWaveMemory)
                {
                    // Memory was already external, so nothing needs restoring.
                    return referenceWaveRegistStatus == ReferenceWaveRegistStatus.Done;
                }

                // 基準波形メモリが内部に戻す。
                if (!HgController.WriteReferenceWaveMemory(false))
                {
                    // Failing to restore internal memory reports the whole registration as failed
                    // even though the register command succeeded.
                    return false;
                }

                // 反映待機
                Thread.Sleep(100);

                return referenceWaveRegistStatus == ReferenceWaveRegistStatus.Done;
            });

            CloseSplash();

            if (taskResult)
            {
                // 成功メッセージ表示
                ShowMessageDialog(Resources.MsgAdjustmentRegistSuccess, MessageDialog.MessageTypes.Ok);
                // Setting this flag makes ExitDialog skip the axis-adjustment mode restore.
                isReferenceWaveRegisterd = true;
            }
            else if (referenceWaveRegistStatus == ReferenceWaveRegistStatus.Failure)
            {
                // Reached only when the device reported Failure; other false results are treated
                // as communication errors.
                ShowMessageDialog(Resources.MsgAdjustmentRegistFailure, MessageDialog.MessageTypes.Ok);
            }
            else
            {
                ShowMessageDialog(Resources.MsgComErrorController, MessageDialog.MessageTypes.Ok);
            }

            // The dialog closes on success and on failure alike. The timer runs again, so that
            // ExitDialog stops it and, when nothing was registered, takes the controller out of
            // axis-adjustment mode.
            graphUpdateTimer.Start();
            CloseDialogWindow();
        }

        /// <summary>
        /// 基準波形書込みコマンド実行可能かどうか
        /// </summary>
        /// <returns>実行可能かどうか</returns>
        private bool CanExecuteWriteReferenceWaveCommand()
        {
            // 受光強度が「Normal」の時ボタンが有効になる
            return HgController.AdjustmentStatus == OpticalAxisAdjustmentStatus.Normal;
        }

        /// <summary>
        /// 受光波形グラフ更新タイマーのElapsedイベントハンドラ
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">event args</param>
        private void GraphUpdateTimer_Elapsed(object sender, EventArgs e)
        {
            // Detaching while the read runs prevents overlapping Elapsed calls from issuing
            // concurrent device reads when a read takes longer than 200 ms.
            graphUpdateTimer.Elapsed -= GraphUpdateTimer_Elapsed;

            // 光軸調整データ、状態、受光波形取得
            if (!HgController.ReadAxisAdjustmentData())
            {
                ConetLog.Print(LogLevels.Warn, LogTypes.User1, "基準波形登録ダイアログで波形の取得に失敗しました。");
            }

            // 基準波形書込みボタンの状態更新
            Application.Current.Dispatcher.Invoke(() => { WriteReferenceWaveCommand.RaiseCanExecuteChanged(); });

            // Re-attaching resumes updates; if the timer has been stopped meanwhile, no further
            // Elapsed events arrive.
            graphUpdateTimer.Elapsed += GraphUpdateTimer_Elapsed;
        }

        /// <summary>
        /// 処理エラー検知時
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="pollingEventArgs">The polling event arguments.</param>
        private void ErrorPollingHander(object o, PollingEventArgs pollingEventArgs)
        {
            // 通信ができ、エラーがあるとき
            if (HgController.ConnectionState == ConnectionStatus.UsbConvertor && HgController.ErrorCount != 0)
            {
                // The polling event is raised off the UI thread, so the message box and close must
                // run on the dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowMessageDialog(Resources.MsgDialogError, MessageDialog.MessageTypes.Ok);
                    // Marks the close as forced so ExitDialog does not try to restore the mode on
                    // a device in error.
                    isCloseForce = true;
                    CloseDialogWindow();
                });
            }
        }

        #endregion
    }
}
