/*
 * Holds one detection area of a PX zone set, either a polygon of vertices or an arc between two
 * angles, and turns it into the per-angle distance table sent to the device. CreateZoneData
 * samples 561 directions from 40° to 320° in 0.5° steps. In arc mode each sample gets the first
 * arc radius inside the arc's angle range; in polygon mode a ray is cast from the sensor origin
 * and the nearest edge crossing is taken. Only DataMember properties are persisted, and the
 * drawing collection is rebuilt after deserialization.
 */
using HGEngineeringTool.Drivers.PX.Commnad;
using System;
using System.Collections.Generic;
using System.Linq;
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
        /// ゾーンデータの点数(40°～320°を0.5°ごと)
        /// </summary>
        private const int ZoneDataCount = 561;

        /// <summary>
        /// コンストラクタ
        /// 初期値はエリア番号に応じた半径(1000mm, 2000mm, 3000mm)の三角形と円弧
        /// </summary>
        /// <param name="no">エリア番号(0-2)</param>
        public PXAreaSetting(int no)
        {
            No = no;
            // The default radius grows with the area number: area 0 gets 1000, area 1 gets 2000,
            // area 2 gets 3000.
            double r = (no + 1) * 1000;
            // The default polygon is a triangle with vertices at 40°, 180° and 320°, all at that
            // radius; its closing edge runs from 320° back to 40°.
            DataPoints = new ObservableCollection<PXPoint>
            {
                new PXPoint(0, 0, 0, r, 40, 0),
                new PXPoint(0, 0, 1, r, 180, 0),
                new PXPoint(0, 0, 2, r, 320, 0),
            };
            // The default arc spans the whole 40°–320° range at the same radius.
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
        /// エリアの設定から、40°～320°の0.5°ごとの検知距離(ゾーンデータ)を作る
        /// 無効なエリアと範囲外の角度は0、4000mmを上限とする。
        /// </summary>
        public List<PXPoint> CreateZoneData()
        {
            // 設置角度なしのセンサ座標で計算する
            var vertices = DataPoints.Select(p => new PXPoint(0, 0, p.Index, p.R, p.Th, 0)).ToList();
            // The arc ends are ordered here, so the two arc points may be stored in either order,
            // but both must exist.
            double arcMin = Math.Min(ArcPoints[0].Th, ArcPoints[1].Th);
            double arcMax = Math.Max(ArcPoints[0].Th, ArcPoints[1].Th);

            var zoneData = new List<PXPoint>();
            for (int i = 0; i < ZoneDataCount; i++)
            {
                // i runs from 0 to 560, giving th = 40, 40.5, …, 320, since (320 − 40) / 0.5 + 1 =
                // 561.
                double th = 40 + i * 0.5;
                double r = 0;
                if (IsEnable && AreaSettingMode == AreaSettingModes.Arc)
                {
                    // Only the first arc point's radius is used; the second point supplies only
                    // its angle. Example: an arc from 90° to 270° at 1500 gives 1500 for every th
                    // from 90 to 270 and 0 elsewhere.
                    r = (arcMin <= th && th <= arcMax) ? ArcPoints[0].R : 0;
                }
                else if (IsEnable)
                {
                    // The direction point has radius 1, so the t returned by CalcPolygonR is the
                    // distance along that angle itself.
                    r = CalcPolygonR(vertices, new PXPoint(0, 0, 0, 1, th, 0));
                }
                // Math.Round uses banker's rounding by default, so 2.5 becomes 2, and the result
                // is capped: a computed 4123.6 becomes 4000. A disabled area leaves r at 0 for
                // every sample.
                zoneData.Add(new PXPoint(0, 0, i, Math.Min(Math.Round(r), 4000), th, 0));
            }
            return zoneData;
        }

        /// <summary>
        /// 原点から方向(単位ベクトル)への半直線が多角形の辺と交わる最も近い距離を求める
        /// 交わらなければ0
        /// </summary>
        private static double CalcPolygonR(List<PXPoint> vertices, PXPoint direction)
        {
            double result = 0;
            // The modulo pairs the last vertex with the first, closing the polygon; an empty
            // vertex list skips the loop and returns 0.
            for (int i = 0; i < vertices.Count; i++)
            {
                var a = vertices[i];
                var b = vertices[(i + 1) % vertices.Count];
                double dx = b.X - a.X;
                double dy = b.Y - a.Y;
                // Solves origin + t·direction = a + s·(b − a) with 2D cross products; a near-zero
                // denominator means the edge is parallel to the ray and has no single crossing.
                double denominator = direction.X * dy - direction.Y * dx;
                if (Math.Abs(denominator) < 1e-9)
                {
                    continue;
                }
                double t = (a.X * dy - a.Y * dx) / denominator;
                double s = (a.X * direction.Y - a.Y * direction.X) / denominator;
                // t > 0 keeps crossings ahead of the sensor, 0 ≤ s ≤ 1 keeps them on the edge, and
                // the nearest one wins; a result of 0 also means no crossing found yet. Example:
                // for the default triangle with radius 1000, the ray at 110° hits the 40°–180°
                // edge at its midpoint, about 1000·cos 70° ≈ 342.
                if (t > 0 && s >= 0 && s <= 1 && (result == 0 || t < result))
                {
                    result = t;
                }
            }
            return result;
        }

        /// <summary>
        /// ファイルから読み込んだときの初期処理
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // DataContract deserialization runs neither constructors nor property initializers,
            // and this collection is not a DataMember, so without this line it would be null.
            GraphDataPoints = new ObservableCollection<PXPoint>();
        }
    }
}
