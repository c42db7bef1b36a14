/*
 * PXPoint holds one sensor point in two linked forms: polar distance, sensor angle and mount
 * angle, plus the Cartesian X/Y used for plotting. Every constructor and setter recomputes the
 * other form through UpdateXY or UpdatePolar, so the two stay in step. Only R, Th, Th0, Index and
 * Duplicate are data members; each of the three angle and distance setters rebuilds X and Y as it
 * is deserialized. Static helpers close a polygon for drawing, run an even-odd containment test,
 * and bucket teaching data into polygon vertices.
 */
using HGEngineeringTool.Utilities.Helpers;
using OxyPlot;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// PXのポイント
    /// センサを原点とした極座標(R[mm], Th[°])と、グラフ表示用の直交座標(X, Y)を持つ。
    /// Thはセンサの角度(180°が正面、40°～320°が検出範囲)、Th0は設置角度。
    /// 画面上の角度は 270 - Th - Th0 [°](反時計回り)で、PXViewGraphの角度軸と一致する。
    /// </summary>
    [Serializable]
    [DataContract]
    public class PXPoint
    {
        /// <summary>
        /// After any constructor or public setter, the pair x/y and the trio r/th/th0 describe the
        /// same point.
        /// </summary>
        private double x;
        private double y;
        private double r;
        private double th;
        private double th0;

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        public PXPoint(PXPoint point)
        {
            // Fields are copied directly, so no conversion runs and the copy keeps the source's
            // values exactly.
            x = point.x;
            y = point.y;
            r = point.r;
            th = point.th;
            th0 = point.th0;
            Index = point.Index;
            Duplicate = point.Duplicate;
        }

        /// <summary>
        /// グラフ上の点から作成する
        /// </summary>
        public PXPoint(DataPoint point, int index, double mountAngle) : this(point.X, point.Y, index, mountAngle)
        {
        }

        /// <summary>
        /// 直交座標から作成する
        /// </summary>
        public PXPoint(double x, double y, int index, double mountAngle)
        {
            Index = index;
            // th0 must be set before UpdatePolar, because the derived angle subtracts it.
            th0 = mountAngle;
            this.x = x;
            this.y = y;
            UpdatePolar();
        }

        /// <summary>
        /// 極座標から作成する(x, yは極座標から計算し直す)
        /// </summary>
        public PXPoint(double x, double y, int index, double r, double th, double mountAngle)
        {
            // The x and y arguments are ignored here; UpdateXY overwrites them from r, th and th0.
            Index = index;
            this.r = r;
            this.th = th;
            th0 = mountAngle;
            UpdateXY();
        }

        /// <summary>
        /// ビューデータ(距離[mm]、固定小数点から変換した角度)から作成する
        /// </summary>
        public PXPoint(double x, double y, int index, int r, decimal th, double mountAngle) : this(x, y, index, r, (double)th, mountAngle)
        {
        }

        /// <summary>
        /// X座標[mm]
        /// </summary>
        public double X
        {
            get { return x; }
            set
            {
                x = value;
                // Setting X alone keeps Y and recomputes both R and Th.
                UpdatePolar();
            }
        }

        /// <summary>
        /// Y座標[mm]
        /// </summary>
        public double Y
        {
            get { return y; }
            set
            {
                y = value;
                UpdatePolar();
            }
        }

        /// <summary>
        /// 距離[mm]
        /// </summary>
        [DataMember]
        public double R
        {
            get { return r; }
            set
            {
                r = value;
                UpdateXY();
            }
        }

        /// <summary>
        /// 角度[°]
        /// </summary>
        [DataMember]
        public double Th
        {
            get { return th; }
            set
            {
                th = value;
                UpdateXY();
            }
        }

        /// <summary>
        /// 設置角度[°]
        /// </summary>
        [DataMember]
        public double Th0
        {
            get { return th0; }
            set
            {
                th0 = value;
                // Changing the mount angle keeps R and Th and rotates X/Y on the graph.
                UpdateXY();
            }
        }

        /// <summary>
        /// 番号
        /// </summary>
        [DataMember]
        public int Index { get; set; }

        /// <summary>
        /// 同じ角度の点の通し番号(重複なしは0)
        /// </summary>
        [DataMember]
        public int Duplicate { get; set; }

        /// <summary>
        /// グラフの点に変換する
        /// </summary>
        public DataPoint ToDataPoint()
        {
            return new DataPoint(X, Y);
        }

        /// <summary>
        /// ポリゴンの頂点から描画用の閉じた点列を作る(先頭の点を末尾に繰り返す)
        /// </summary>
        public static void ConvertPolygon(ObservableCollection<PXPoint> dataPoints, ObservableCollection<PXPoint> graphDataPoints)
        {
            // The target is cleared first so repeated calls do not accumulate; it receives the
            // same instances, not copies.
            graphDataPoints.Clear();
            foreach (var point in dataPoints)
            {
                graphDataPoints.Add(point);
            }
            // Empty input gives empty output; a single vertex yields two identical entries.
            if (dataPoints.Count > 0)
            {
                graphDataPoints.Add(dataPoints[0]);
            }
        }

        /// <summary>
        /// 点が多角形の内側にあるかを判定する(交差数判定)
        /// </summary>
        public static bool HitTest(PXPoint point, ObservableCollection<PXPoint> polygon)
        {
            bool isInside = false;
            // j trails i and starts at the last vertex, so the closing edge from last to first is
            // also tested.
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                var a = polygon[i];
                var b = polygon[j];
                // An edge counts only if exactly one end is strictly above the point's Y, which
                // also skips horizontal edges and avoids dividing by zero. For the square
                // (0,0),(1,0),(1,1),(0,1) and point (0.5,0.5), only the x=1 edge crosses to the
                // right, so the result is inside.
                if ((a.Y > point.Y) != (b.Y > point.Y) &&
                    point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    isInside = !isInside;
                }
            }
            return isInside;
        }

        /// <summary>
        /// ティーチングで取得したビューデータを、検出範囲40°～320°を7°ごとに区切った
        /// 最大40点のポリゴン頂点(各区間の最短距離、設置角度の補正なし)に変換する
        /// </summary>
        public static ObservableCollection<PXPoint> PolarConverterForTeaching(ObservableCollection<PXPoint> viewData)
        {
            var points = new ObservableCollection<PXPoint>();
            // th takes 40, 47, …, 313, giving 40 buckets; the last covers 313–320.
            for (double th = 40; th < 320; th += 7)
            {
                // Non-positive distances are dropped, and the half-open range puts a boundary
                // angle in the upper bucket.
                var ranges = viewData.Where(p => p.R > 0 && p.Th >= th && p.Th < th + 7).Select(p => p.R).ToList();
                if (ranges.Count > 0)
                {
                    // Empty buckets are skipped, so Index stays consecutive even when fewer than
                    // 40 vertices result; each vertex sits at the bucket centre.
                    points.Add(new PXPoint(0, 0, points.Count, ranges.Min(), th + 3.5, 0));
                }
            }
            return points;
        }

        /// <summary>
        /// 極座標から直交座標を求める
        /// </summary>
        private void UpdateXY()
        {
            // For example, Th=180 and Th0=0 give 90°, so x=0 and y=r, which puts the front of the
            // sensor straight up.
            double angle = PXMath.ConvertRadian(270 - th - th0);
            x = r * Math.Cos(angle);
            y = r * Math.Sin(angle);
        }

        /// <summary>
        /// 直交座標から極座標を求める
        /// </summary>
        private void UpdatePolar()
        {
            r = PXMath.CalcR(x, y);
            // This is the inverse of UpdateXY; the double modulo maps into [0,360) because C# %
            // keeps the dividend's sign. For x=0 and y=r, 270−0−90 gives 180.
            th = ((270 - th0 - Math.Atan2(y, x) * 180 / Math.PI) % 360 + 360) % 360;
        }
    }
}
