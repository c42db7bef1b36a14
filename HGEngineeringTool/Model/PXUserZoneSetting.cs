/*
 * Holds four named user zone presets, each with three areas, as flat parallel arrays: names have
 * one slot per preset, and every per-area array has twelve slots at preset * 3 + area. For
 * example, preset 2, area 1 sits at index 7 in every per-area array. The enable, mode, delay and
 * size arrays start zeroed by their initializers, and the constructor fills both point-list
 * arrays.
 */
using HGEngineeringTool.Drivers.PX.Commnad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// PXのユーザーゾーン設定(appSettings.configに保存する4件のプリセット)
    /// エリアごとの項目は プリセット番号 * 3 + エリア番号 の位置に持つ。
    /// </summary>
    [Serializable]
    [DataContract]
    public class PXUserZoneSetting
    {
        /// <summary>
        /// プリセット数
        /// </summary>
        private const int DataCount = 4;

        /// <summary>
        /// エリア数(プリセット数 * 3)
        /// </summary>
        private const int AreaCount = DataCount * 3;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PXUserZoneSetting()
        {
            // Select builds a separate empty list for each of the twelve slots, so adding a vertex
            // to one area never changes another; ToArray creates them once rather than on each
            // read.
            UserZoneDataPoints = Enumerable.Range(0, AreaCount).Select(i => new List<PXPoint>()).ToArray();
            // Arc points use the same twelve-slot layout, so the same index in both point arrays
            // describes the same area.
            UserZoneDataPointsArc = Enumerable.Range(0, AreaCount).Select(i => new List<PXPoint>()).ToArray();
        }

        /// <summary>
        /// プリセット名(未保存はnull)
        /// </summary>
        [DataMember]
        public string[] UserZoneDataName { get; set; } = new string[DataCount];

        /// <summary>
        /// エリアの有効/無効
        /// </summary>
        [DataMember]
        public bool[] UserZoneDataIsEnable { get; set; } = new bool[AreaCount];

        /// <summary>
        /// エリアの設定モード
        /// </summary>
        [DataMember]
        public AreaSettingModes[] UserZoneDataAreaSettingMode { get; set; } = new AreaSettingModes[AreaCount];

        /// <summary>
        /// ONディレイ時間
        /// </summary>
        [DataMember]
        public short[] UserZoneDataOnDelayTimes { get; set; } = new short[AreaCount];

        /// <summary>
        /// OFFディレイ時間
        /// </summary>
        [DataMember]
        public short[] UserZoneDataOffDelayTimes { get; set; } = new short[AreaCount];

        /// <summary>
        /// 検知する最小遮光範囲
        /// </summary>
        [DataMember]
        public short[] UserZoneDataMinimumDetectionSize { get; set; } = new short[AreaCount];

        /// <summary>
        /// ポリゴンの頂点
        /// </summary>
        [DataMember]
        public List<PXPoint>[] UserZoneDataPoints { get; set; }

        /// <summary>
        /// 円弧の開始点と終了点
        /// </summary>
        [DataMember]
        public List<PXPoint>[] UserZoneDataPointsArc { get; set; }
    }
}
