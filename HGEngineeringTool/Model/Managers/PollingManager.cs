/*
 * Drives periodic reads of connected devices from one thread-pool timer firing every 200 ms. After
 * each read pass it raises a fast event, plus a slow event on every fifth processed tick and a
 * very-slow event on every 25th. Callers switch the work on with IsEnabled and show interest by
 * making the request counters positive. Devices are contacted only while at least one counter is
 * above zero, but the events fire on every processed tick regardless. An interlocked busy flag
 * keeps ticks from overlapping, so a long pass drops later ticks instead of queueing them, and
 * handlers run on the timer thread.
 */
#region Usings

using ConetCommon.Logs;
using Solriro.Models;
using System;
using System.Linq;
using System.Threading;

#endregion

namespace HGEngineeringTool.Model.Managers
{
    /// <summary>
    /// ポーリングイベントの引数
    /// </summary>
    public class PollingEventArgs : EventArgs
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="running">ポーリングが有効なまま通知しているか</param>
        public PollingEventArgs(bool running)
        {
            Running = running;
        }

        /// <summary>
        /// ポーリングが有効なまま通知しているかを取得します（途中で無効にされた場合はfalse）。
        /// </summary>
        public bool Running { get; private set; }
    }

    /// <summary>
    /// 接続機器の定期読み込みと、周期イベントの通知を行うシングルトンクラスです。
    /// </summary>
    public class PollingManager
    {
        #region Constants

        /// <summary>
        /// 高速周期（ms）
        /// </summary>
        private const int FastInterval = 200;

        /// <summary>
        /// 低速周期（高速周期の回数）
        /// </summary>
        private const int SlowCount = 5;

        /// <summary>
        /// 超低速周期（高速周期の回数）
        /// </summary>
        private const int VerySlowCount = 25;

        #endregion

        #region Fields

        /// <summary>
        /// インスタンス
        /// </summary>
        private static PollingManager instance;

        /// <summary>
        /// インスタンス生成のロック
        /// </summary>
        private static readonly object instanceLock = new object();

        /// <summary>
        /// 周期タイマー
        /// </summary>
        private readonly Timer timer;

        /// <summary>
        /// 周期の回数
        /// </summary>
        private int tickCount;

        /// <summary>
        /// 周期処理中（1:処理中）
        /// </summary>
        private int busy;

        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="PollingManager"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        private PollingManager()
        {
            // The timer starts at once with a 200 ms first delay and period and runs for the life
            // of the instance; ticks that come before IsEnabled is set return immediately.
            this.timer = new Timer(this.OnTick, null, FastInterval, FastInterval);
        }

        #endregion

        #region Events

        /// <summary>高速周期イベント</summary>
        public event EventHandler<PollingEventArgs> EventFast;

        /// <summary>低速周期イベント</summary>
        public event EventHandler<PollingEventArgs> EventSlow;

        /// <summary>超低速周期イベント</summary>
        public event EventHandler<PollingEventArgs> EventVerySlow;

        #endregion

        #region Public Propertys

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static PollingManager Instance
        {
            get
            {
                // The lock ensures only one instance is ever created, even when several threads
                // ask at the same time, which matters because creating it starts a timer.
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new PollingManager();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// ポーリングの有効/無効を取得、もしくは設定します。
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 周期処理の実行中かを取得します。
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>全機器のツリー値読み込みの要求数（低速周期）</summary>
        public int ReadAllTreeValue { get; set; }

        /// <summary>全機器の情報読み込みの要求数（超低速周期）</summary>
        public int ReadAllInfo { get; set; }

        /// <summary>全機器のエラー・警報読み込みの要求数（低速周期）</summary>
        public int ReadAllDeviceErrorAndAlarm { get; set; }

        /// <summary>選択機器のツリー値読み込みの要求数（高速周期）</summary>
        public int ReadTreeValue { get; set; }

        /// <summary>選択機器のエラー・警報読み込みの要求数（低速周期）</summary>
        public int ReadDeviceErrorAndAlarm { get; set; }

        /// <summary>選択機器のIOインジケータ読み込みの要求数（高速周期）</summary>
        public int ReadIoIndictor { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// 周期処理。無効の間と前回の処理中は何もしない。
        /// </summary>
        private void OnTick(object state)
        {
            // IsEnabled is tested first, so a disabled tick returns without touching busy.
            // Exchange sets busy to 1 and returns the old value; an old value of 1 means an
            // earlier tick is still inside the try block, and this tick is dropped.
            if (!this.IsEnabled || Interlocked.Exchange(ref this.busy, 1) == 1)
            {
                return;
            }

            try
            {
                this.IsRunning = true;
                // tickCount advances only on ticks that actually run, so the slow cadences count
                // processed ticks, not elapsed time. Example: tickCount 25 makes both slow and
                // verySlow true; tickCount 10 makes only slow true.
                this.tickCount++;
                var slow = this.tickCount % SlowCount == 0;
                var verySlow = this.tickCount % VerySlowCount == 0;

                // 要求が無ければ機器は読まない
                if (this.ReadAllTreeValue > 0 || this.ReadAllInfo > 0 || this.ReadAllDeviceErrorAndAlarm > 0 || this.ReadTreeValue > 0 || this.ReadDeviceErrorAndAlarm > 0 || this.ReadIoIndictor > 0)
                {
                    // An exception from a device read jumps to the catch and skips every event for
                    // this tick.
                    this.ReadDevices(slow, verySlow);
                }

                // Events fire in fast, slow, very-slow order on the timer thread; an exception in
                // an earlier handler stops the later ones for this tick.
                this.Raise(this.EventFast);
                if (slow)
                {
                    this.Raise(this.EventSlow);
                }
                if (verySlow)
                {
                    this.Raise(this.EventVerySlow);
                }
            }
            catch (Exception ex)
            {
                ConetLog.Print(LogLevels.WRN, LogTypes.Application, ex);
            }
            finally
            {
                this.IsRunning = false;
                // Releasing busy in finally ensures a failing read or handler cannot block every
                // later tick.
                Interlocked.Exchange(ref this.busy, 0);
            }
        }

        /// <summary>
        /// 要求数が1以上の読み込みを行う。
        /// </summary>
        private void ReadDevices(bool slow, bool verySlow)
        {
            // The all-device pass runs only when a counter it serves is positive and this tick
            // matches that counter's cadence: tree values and errors on slow ticks, information on
            // very-slow ticks.
            var readAll = (slow && (this.ReadAllTreeValue > 0 || this.ReadAllDeviceErrorAndAlarm > 0)) || (verySlow && this.ReadAllInfo > 0);
            if (readAll)
            {
                // Only online devices are read, and devices that implement neither IMonitor nor
                // IMaintenance are passed over by the as casts.
                foreach (var device in AppManager.Instance.EditDevices.Where(x => x.IsOnline))
                {
                    // 途中で無効にされたら残りは読まない
                    if (!this.IsEnabled)
                    {
                        // Returning here also skips the selected-device reads below for this tick.
                        return;
                    }
                    if (slow && this.ReadAllTreeValue > 0)
                    {
                        (device as IMonitor)?.ReadTreeValue();
                    }
                    if (slow && this.ReadAllDeviceErrorAndAlarm > 0)
                    {
                        (device as IMaintenance)?.ReadErrorAndAlarm();
                    }
                    if (verySlow && this.ReadAllInfo > 0)
                    {
                        (device as IMaintenance)?.ReadInfo();
                    }
                }
            }

            // While requested, the selected device's tree values and IO indicators are read on
            // every tick; its errors are read only on slow ticks.
            if (this.ReadTreeValue > 0 || this.ReadIoIndictor > 0 || (slow && this.ReadDeviceErrorAndAlarm > 0))
            {
                var selected = AppManager.Instance.SelectedDevice;
                // With no selection, an offline selection, or polling disabled during the
                // all-device pass, nothing more is read this tick.
                if (selected == null || !selected.IsOnline || !this.IsEnabled)
                {
                    return;
                }
                if (this.ReadTreeValue > 0)
                {
                    (selected as IMonitor)?.ReadTreeValue();
                }
                if (this.ReadIoIndictor > 0)
                {
                    (selected as IMonitor)?.ReadIoIndicator();
                }
                if (slow && this.ReadDeviceErrorAndAlarm > 0)
                {
                    (selected as IMaintenance)?.ReadErrorAndAlarm();
                }
            }
        }

        /// <summary>
        /// イベントを通知する。
        /// </summary>
        private void Raise(EventHandler<PollingEventArgs> handler)
        {
            // Each subscriber gets IsEnabled as it is at the moment of raising, so a handler can
            // tell that polling was switched off while the tick ran.
            handler?.Invoke(this, new PollingEventArgs(this.IsEnabled));
        }

        #endregion
    }
}
