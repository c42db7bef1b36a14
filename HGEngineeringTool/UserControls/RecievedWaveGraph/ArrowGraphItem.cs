/*
 * Holds one arrow of the received-light waveform graph as a start point, an end point and a label.
 * These are read-only for binding and change only through SetPoint or ClearPoint, each of which
 * sets all three values before raising a single notification.
 */
using OxyPlot;
using SolveRex;

namespace HGEngineeringTool.UserControls.RecievedWaveGraph
{
    /// <summary>
    /// 受光量波形グラフの矢印1本分の表示データ
    /// </summary>
    public class ArrowGraphItem : ViewModelBase
    {
        /// <summary>
        /// 非表示位置（グラフ外）
        /// </summary>
        private static readonly DataPoint HiddenPoint = new DataPoint(-100, 0);

        /// <summary>
        /// 矢印開始地点
        /// </summary>
        public DataPoint ArrowStartPoint { get; private set; } = HiddenPoint;

        /// <summary>
        /// 矢印終了地点
        /// </summary>
        public DataPoint ArrowEndPoint { get; private set; } = HiddenPoint;

        /// <summary>
        /// 矢印文字列
        /// </summary>
        public string ArrowTextContent { get; private set; } = string.Empty;

        /// <summary>
        /// 矢印を表示する
        /// </summary>
        public void SetPoint(DataPoint startPoint, DataPoint endPoint, string textContent)
        {
            ArrowStartPoint = startPoint;
            ArrowEndPoint = endPoint;
            ArrowTextContent = textContent;
            RaiseAllPropertyChanged();
        }

        /// <summary>
        /// 矢印をグラフ外に移して消す
        /// </summary>
        public void ClearPoint()
        {
            // Both ends go to the same point, giving a zero-length arrow with an empty label.
            ArrowStartPoint = HiddenPoint;
            ArrowEndPoint = HiddenPoint;
            ArrowTextContent = string.Empty;
            RaiseAllPropertyChanged();
        }
    }
}
