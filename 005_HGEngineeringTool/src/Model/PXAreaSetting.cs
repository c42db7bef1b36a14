using HGEngineeringTool.Drivers.PX.Commnad;
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// PXのエリア設定(ゾーンセットごとに3エリア)
    /// </summary>
    [Serializable]
    [DataContract]
    public class PXAreaSetting
    {
        /// <summary>
        /// コンストラクタ
        /// 初期値はエリア番号に応じた半径(1000mm, 2000mm, 3000mm)の三角形と円弧
        /// </summary>
        /// <param name="no">エリア番号(0-2)</param>
        public PXAreaSetting(int no)
        {
            No = no;
            double r = (no + 1) * 1000;
            DataPoints = new ObservableCollection<PXPoint>
            {
                new PXPoint(0, 0, 0, r, 40, 0),
                new PXPoint(0, 0, 1, r, 180, 0),
                new PXPoint(0, 0, 2, r, 320, 0),
            };
            ArcPoints = new ObservableCollection<PXPoint>
            {
                new PXPoint(0, 0, 0, r, 40, 0),
                new PXPoint(0, 0, 1, r, 320, 0),
            };
        }

        /// <summary>
        /// エリア番号(0-2)
        /// </summary>
        [DataMember]
        public int No { get; private set; }

        /// <summary>
        /// 有効/無効
        /// </summary>
        [DataMember]
        public bool IsEnable { get; set; } = true;

        /// <summary>
        /// 設定モード(ポリゴン/円弧)
        /// </summary>
        [DataMember]
        public AreaSettingModes AreaSettingMode { get; set; } = AreaSettingModes.Polygon;

        /// <summary>
        /// ポリゴンの頂点(角度順、最大40点)
        /// </summary>
        [DataMember]
        public ObservableCollection<PXPoint> DataPoints { get; set; }

        /// <summary>
        /// 円弧の開始点と終了点
        /// </summary>
        [DataMember]
        public ObservableCollection<PXPoint> ArcPoints { get; set; }

        /// <summary>
        /// 描画用のポイント(DataPoints/ArcPointsから作るので保存しない)
        /// </summary>
        public ObservableCollection<PXPoint> GraphDataPoints { get; set; } = new ObservableCollection<PXPoint>();

        /// <summary>
        /// ONディレイ時間
        /// </summary>
        [DataMember]
        public short OnDelayTime { get; set; } = 2;

        /// <summary>
        /// OFFディレイ時間
        /// </summary>
        [DataMember]
        public short OffDelayTime { get; set; } = 2;

        /// <summary>
        /// 検知する最小遮光範囲(3-999)
        /// </summary>
        [DataMember]
        public short MinimumDetectionSize { get; set; } = 3;

        /// <summary>
        /// ファイルから読み込んだときの初期処理
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            GraphDataPoints = new ObservableCollection<PXPoint>();
        }
    }
}
