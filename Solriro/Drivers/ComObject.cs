/*
 * Holds the state of simulated HL-G2 and PX devices in one shared instance, keyed by serial
 * number, so a value written by one call is returned by later reads for the same device. Every
 * public method takes lockObject and goes through Hlg2 or Px. Those create a unit in its initial
 * state the first time a serial number is seen, so even a read adds an entry. Arrays are handed
 * out and taken in as copies, so callers never share the stored buffers. Per-area PX settings live
 * in dictionaries keyed by zone-set and area number and fall back to defaults until they are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solriro.Drivers
{
    /// <summary>
    /// 模擬機器（ダミー通信）の状態を保持するシングルトン
    /// 各コマンドの DummyResponse から呼ばれ、シリアル番号ごとに書き込まれた値を読み出しで返す
    /// ポーリングはタイマースレッドで動くため、全ての操作はロックの中で行う
    /// </summary>
    public class ComObject
    {
        #region 模擬機器の状態
        /// <summary>
        /// HL-G2 1台分の状態
        /// </summary>
        private class Hlg2Unit
        {
            /// <summary>
            /// New units start connected with the laser on; every other value starts at zero or
            /// false.
            /// </summary>
            public bool IsConnected = true;
            public bool IsLaser = true;
            public bool IsZeroSet;
            public int ErrorState;
            public int MeasuredValue;
            public int OffSetValue;
            public int ZeroSetValue;
            // 履歴データ: 1行 = { 番号, フラグ, 値 }
            public int[][] LoggingData = Enumerable.Range(1, 40).Select(no => new[] { no, 0, 0 }).ToArray();
        }

        /// <summary>
        /// PX 1台分の状態
        /// </summary>
        private class PxUnit
        {
            // キー: (ゾーンセット番号, エリア番号)
            public Dictionary<Tuple<short, short>, short> MinimumDetectionSize = new Dictionary<Tuple<short, short>, short>();
            /// <summary>
            /// Filled only by SetPXOnDelayTime and SetPXOffDelayTime; pairs that were never set
            /// read as 0.
            /// </summary>
            public Dictionary<Tuple<short, short>, short> OnDelayTime = new Dictionary<Tuple<short, short>, short>();
            public Dictionary<Tuple<short, short>, short> OffDelayTime = new Dictionary<Tuple<short, short>, short>();
            public bool[] Outputs = new bool[4];
            public ushort OperationStatus;
            public short OutputMode;
            public short TeachingStatus;
            public short TestMode;
            public short ZoneSetType;
            public short ViewDataUpdateFlag;
            /// <summary>
            /// Starts empty, so GetPXViewData returns a zero-length copy.
            /// </summary>
            public byte[] ViewData = new byte[0];
            public bool SystemDataCrcError;
            // アドレス(ushort) + サイズ(ushort) が収まる大きさ
            public byte[] SystemData = new byte[0x20000];
        }
        #endregion

        /// <summary>
        /// 検知最小領域の初期値（設定範囲 3〜999 の下限）
        /// </summary>
        private const short DefaultMinimumDetectionSize = 3;

        /// <summary>
        /// Created once when the class is first used; the private constructor keeps any other code
        /// from making a second store.
        /// </summary>
        private static readonly ComObject instance = new ComObject();

        /// <summary>
        /// Guards both dictionaries and every unit inside them, because Dictionary is not safe for
        /// concurrent use.
        /// </summary>
        private readonly object lockObject = new object();
        private readonly Dictionary<string, Hlg2Unit> hlg2Units = new Dictionary<string, Hlg2Unit>();
        private readonly Dictionary<string, PxUnit> pxUnits = new Dictionary<string, PxUnit>();
        /// <summary>
        /// Fixed when the instance is created; GetHLG2OperationTime measures from it.
        /// </summary>
        private readonly DateTime startTime = DateTime.Now;
        private string hlg2Label = string.Empty;

        private ComObject()
        {
        }

        /// <summary>
        /// インスタンスを取得します
        /// </summary>
        public static ComObject Instance
        {
            get { return instance; }
        }

        #region HL-G2
        public bool GetHLG2Connection(string serialNo)
        {
            lock (lockObject) { return Hlg2(serialNo).IsConnected; }
        }

        public int GetHLG2ErrorState(string serialNo)
        {
            lock (lockObject) { return Hlg2(serialNo).ErrorState; }
        }

        public string GetHLG2Label()
        {
            lock (lockObject) { return hlg2Label; }
        }

        public int[][] GetHLG2LoggingData(string serialNo)
        {
            // Clones every row, so a caller editing the result cannot change the stored history.
            lock (lockObject) { return Hlg2(serialNo).LoggingData.Select(row => (int[])row.Clone()).ToArray(); }
        }

        public int GetHLG2MeasuredValue(string serialNo)
        {
            lock (lockObject) { return Hlg2(serialNo).MeasuredValue; }
        }

        public int GetHLG2OffSetValue(string serialNo)
        {
            lock (lockObject) { return Hlg2(serialNo).OffSetValue; }
        }

        /// <summary>
        /// 稼働時間（模擬機器の起動からの時間 [h]）
        /// </summary>
        public int GetHLG2OperationTime()
        {
            // Needs no lock because startTime never changes. The cast truncates, so 90 minutes
            // reports 1.
            return (int)(DateTime.Now - startTime).TotalHours;
        }

        /// <summary>
        /// センサー状態: 発光(0x0400)とゼロセット入力(0x0200)を反映する
        /// </summary>
        public short GetHLG2SensorState(string serialNo)
        {
            lock (lockObject)
            {
                var unit = Hlg2(serialNo);
                // Example: laser on and zero set on give 0x0400 | 0x0200 = 0x0600; both off give
                // 0.
                return (short)((unit.IsLaser ? 0x0400 : 0) | (unit.IsZeroSet ? 0x0200 : 0));
            }
        }

        public int GetHLG2ZeroSetValue(string serialNo)
        {
            lock (lockObject) { return Hlg2(serialNo).ZeroSetValue; }
        }

        public void SetHLG2IsLaser(string serialNo, bool isLaser)
        {
            lock (lockObject) { Hlg2(serialNo).IsLaser = isLaser; }
        }

        public void SetHLG2OffSetValue(string serialNo, int value)
        {
            lock (lockObject) { Hlg2(serialNo).OffSetValue = value; }
        }

        /// <summary>
        /// ゼロセット: ONで現在の測定値を補正値に取り込み、OFFで補正値を0に戻す
        /// </summary>
        public void SetHLG2ZeroSet(string serialNo, bool isZeroSetOn)
        {
            lock (lockObject)
            {
                var unit = Hlg2(serialNo);
                unit.IsZeroSet = isZeroSetOn;
                // Example: with MeasuredValue 120, turning zero set on stores 120. Turning it off
                // stores 0 whatever the measured value is.
                unit.ZeroSetValue = isZeroSetOn ? unit.MeasuredValue : 0;
            }
        }
        #endregion

        #region PX
        public short GetPXMinimumDetectionSize(string serialNo, short zoneSetNo, short areaNo)
        {
            // A (zone set, area) pair that was never set reads as DefaultMinimumDetectionSize, 3.
            lock (lockObject) { return Get(Px(serialNo).MinimumDetectionSize, zoneSetNo, areaNo, DefaultMinimumDetectionSize); }
        }

        public short GetPXOffDelayTime(string serialNo, short zoneSetNo, short areaNo)
        {
            lock (lockObject) { return Get(Px(serialNo).OffDelayTime, zoneSetNo, areaNo, 0); }
        }

        public short GetPXOnDelayTime(string serialNo, short zoneSetNo, short areaNo)
        {
            lock (lockObject) { return Get(Px(serialNo).OnDelayTime, zoneSetNo, areaNo, 0); }
        }

        public ushort GetPXOperationStatus(string serialNo)
        {
            lock (lockObject) { return Px(serialNo).OperationStatus; }
        }

        public bool[] GetPXOutput(string serialNo)
        {
            // Returns a copy, so callers cannot flip the stored outputs.
            lock (lockObject) { return (bool[])Px(serialNo).Outputs.Clone(); }
        }

        public short GetPXOutputMode(string serialNo)
        {
            lock (lockObject) { return Px(serialNo).OutputMode; }
        }

        public bool GetPXSystemDataCrcError(string serialNo)
        {
            lock (lockObject) { return Px(serialNo).SystemDataCrcError; }
        }

        public short GetPXTeachingStatus(string serialNo)
        {
            lock (lockObject) { return Px(serialNo).TeachingStatus; }
        }

        public short GetPXTestMode(string serialNo)
        {
            lock (lockObject) { return Px(serialNo).TestMode; }
        }

        public byte[] GetPXViewData(string serialNo)
        {
            lock (lockObject) { return (byte[])Px(serialNo).ViewData.Clone(); }
        }

        public short GetPXViewDataUpdateFlag(string serialNo)
        {
            lock (lockObject) { return Px(serialNo).ViewDataUpdateFlag; }
        }

        public short GetPXZoneSetType(string serialNo)
        {
            lock (lockObject) { return Px(serialNo).ZoneSetType; }
        }

        /// <summary>
        /// システムデータ領域から start 番地より size バイトを読み出す
        /// </summary>
        public byte[] GetSystemData(string serialNo, ushort start, ushort size)
        {
            lock (lockObject)
            {
                var data = new byte[size];
                // start + size is at most 0xFFFF + 0xFFFF = 0x1FFFE, which lies inside the
                // 0x20000-byte area, so any ushort pair stays in range.
                Buffer.BlockCopy(Px(serialNo).SystemData, start, data, 0, size);
                return data;
            }
        }

        public void SetPXMinimumDetectionSize(string serialNo, short zoneSetNo, short areaNo, short value)
        {
            // Tuple keys compare by value, so a newly created (zoneSet, area) pair finds the entry
            // written earlier. Setting the same pair again overwrites it.
            lock (lockObject) { Px(serialNo).MinimumDetectionSize[Tuple.Create(zoneSetNo, areaNo)] = value; }
        }

        public void SetPXOffDelayTime(string serialNo, short zoneSetNo, short areaNo, short value)
        {
            lock (lockObject) { Px(serialNo).OffDelayTime[Tuple.Create(zoneSetNo, areaNo)] = value; }
        }

        public void SetPXOnDelayTime(string serialNo, short zoneSetNo, short areaNo, short value)
        {
            lock (lockObject) { Px(serialNo).OnDelayTime[Tuple.Create(zoneSetNo, areaNo)] = value; }
        }

        public void SetPXOutput(string serialNo, bool[] outputs)
        {
            // Stores a copy, so later changes to the caller's array do not reach the unit.
            lock (lockObject) { Px(serialNo).Outputs = (bool[])outputs.Clone(); }
        }

        public void SetPXOutputMode(string serialNo, short value)
        {
            lock (lockObject) { Px(serialNo).OutputMode = value; }
        }

        public void SetPXTeachingStatus(string serialNo, short value)
        {
            lock (lockObject) { Px(serialNo).TeachingStatus = value; }
        }

        public void SetPXTestMode(string serialNo, short value)
        {
            lock (lockObject) { Px(serialNo).TestMode = value; }
        }

        public void SetPXZoneSetType(string serialNo, short value)
        {
            lock (lockObject) { Px(serialNo).ZoneSetType = value; }
        }

        /// <summary>
        /// システムデータ領域の start 番地から size バイトを書き込む
        /// </summary>
        public void SetSystemData(string serialNo, ushort start, ushort size, byte[] data)
        {
            // data must hold at least size bytes. Otherwise Buffer.BlockCopy throws before
            // copying, and the area is left unchanged.
            lock (lockObject) { Buffer.BlockCopy(data, 0, Px(serialNo).SystemData, start, size); }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// シリアル番号の HL-G2 を取得する（初めての番号なら初期状態で作る）
        /// </summary>
        private Hlg2Unit Hlg2(string serialNo)
        {
            // Must run under lockObject. A new serial number gets a fresh unit that stays for the
            // life of the process.
            if (!hlg2Units.TryGetValue(serialNo, out Hlg2Unit unit))
            {
                unit = new Hlg2Unit();
                hlg2Units.Add(serialNo, unit);
            }
            return unit;
        }

        /// <summary>
        /// シリアル番号の PX を取得する（初めての番号なら初期状態で作る）
        /// </summary>
        private PxUnit Px(string serialNo)
        {
            // Must run under lockObject. The first call for a serial number creates a PX unit with
            // empty settings and a zeroed system-data area.
            if (!pxUnits.TryGetValue(serialNo, out PxUnit unit))
            {
                unit = new PxUnit();
                pxUnits.Add(serialNo, unit);
            }
            return unit;
        }

        private static short Get(Dictionary<Tuple<short, short>, short> table, short zoneSetNo, short areaNo, short defaultValue)
        {
            // Looks up the value-equal tuple and returns defaultValue when that pair was never
            // set.
            return table.TryGetValue(Tuple.Create(zoneSetNo, areaNo), out short value) ? value : defaultValue;
        }
        #endregion
    }
}
