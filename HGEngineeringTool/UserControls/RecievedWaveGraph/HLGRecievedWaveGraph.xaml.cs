/*
 * Shows a received-light waveform in an OxyPlot view and adds wheel zoom that stops at fixed
 * limits. The wave data, arrow marker, colour flags and export commands all come in through
 * dependency properties. The constructor points the inner grid's DataContext at this control and
 * keeps the plot's ActualModel for reading axis ranges. It shows the connected series, hides the
 * discrete one, and rebinds the controller so that wheel and Ctrl+wheel go to HandleZoomByWheel
 * and only left drag pans. HandleZoomByWheel checks the ranges a zoom would produce, calls
 * PopupZoomLimit when a limit is reached, and hands a possibly reduced step to a
 * ZoomStepManipulator.
 */
using SolveRex;
using HGEngineeringTool.Properties;
using OxyPlot;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.UserControls.RecievedWaveGraph
{
    /// <summary>
    /// HLGRecievedWaveGraph.xaml の相互作用ロジック
    /// </summary>
    public partial class HLGRecievedWaveGraph : UserControl
    {
        // 矢印アノテーションの初期フォントサイズ
        private const int NormalFontSize = 15;

        // 矢印表示数
        public static int RecievedWaveArrowsCount
        {
            get
            {
                // Fixed at 5: a static get-only value, so every instance shares it and nothing can
                // change it.
                return 5;
            }
        }

        /// <summary>
        /// ズーム制限に達した場合の通知をするかどうか
        /// </summary>
        public bool IsVisibleZoomLimit
        {
            // Inside this class only PopupZoomLimit writes this, and it always sets the value back
            // to false, so observers see only a momentary true.
            get { return (bool)GetValue(IsVisibleZoomLimitProperty); }
            set { SetValue(IsVisibleZoomLimitProperty, value); }
        }
        /// <summary>
        /// IsVisibleZoomLimit依存プロパティ
        /// </summary>
        public static readonly DependencyProperty IsVisibleZoomLimitProperty =
            DependencyProperty.Register("IsVisibleZoomLimit", typeof(bool), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 波形データの反転するかどうか
        /// </summary>
        public bool IsWaveFlip
        {
            // No change callback is registered, so setting this runs no code in this class; the
            // same holds for the two colour flags below.
            get { return (bool)GetValue(IsWaveFlipProperty); }
            set { SetValue(IsWaveFlipProperty, value); }
        }
        /// <summary>
        /// IsWaveFlip依存プロパティ
        /// </summary>
        public static readonly DependencyProperty IsWaveFlipProperty =
            DependencyProperty.Register("IsWaveFlip", typeof(bool), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 受信光量グラフの色を変更するかどうか
        /// </summary>
        public bool IsChangeColorReacievedWave
        {
            get { return (bool)GetValue(IsChangeColorReacievedWaveProperty); }
            set { SetValue(IsChangeColorReacievedWaveProperty, value); }
        }
        /// <summary>
        /// IsChangeColorReacievedWave依存プロパティ
        /// </summary>
        public static readonly DependencyProperty IsChangeColorReacievedWaveProperty =
            DependencyProperty.Register("IsChangeColorReacievedWave", typeof(bool), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 受信光量グラフを赤くするかどうか
        /// </summary>
        public bool IsErrorColorRecievedWave
        {
            get { return (bool)GetValue(IsErrorColorRecievedWaveProperty); }
            set { SetValue(IsErrorColorRecievedWaveProperty, value); }
        }
        /// <summary>
        /// IsErrorColorRecievedWave依存プロパティ
        /// </summary>
        public static readonly DependencyProperty IsErrorColorRecievedWaveProperty =
            DependencyProperty.Register("IsErrorColorRecievedWave", typeof(bool), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 受信光量グラフの波形データ
        /// </summary>
        public List<DataPoint> RecievedWave
        {
            // Only assigning a different list instance runs RecievedWaveChangedCallback and
            // redraws. Adding to or clearing the same List<DataPoint> raises no property change,
            // so the plot keeps its old data until a new list is assigned.
            get { return (List<DataPoint>)GetValue(RecievedWaveProperty); }
            set { SetValue(RecievedWaveProperty, value); }
        }
        /// <summary>
        /// RecievedWave依存プロパティ
        /// </summary>
        public static readonly DependencyProperty RecievedWaveProperty =
            DependencyProperty.Register("RecievedWave", typeof(List<DataPoint>), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(null, RecievedWaveChangedCallback));

        /// <summary>
        /// A new wave list replaces the old one on every read, so the plot's data is updated.
        /// </summary>
        private static void RecievedWaveChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HLGRecievedWaveGraph)d).oxyPlot.InvalidatePlot(true);
        }

        /// <summary>
        /// 受信光量グラフの矢印表示するデータ
        /// </summary>
        public DataPoint PeekPoint
        {
            // Defaults to default(DataPoint), which is (0, 0). With no change callback, a new
            // value triggers no redraw from this class.
            get { return (DataPoint)GetValue(PeekPointProperty); }
            set { SetValue(PeekPointProperty, value); }
        }
        /// <summary>
        /// PeekPoint依存プロパティ
        /// </summary>
        public static readonly DependencyProperty PeekPointProperty =
            DependencyProperty.Register("PeekPoint", typeof(DataPoint), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(default(DataPoint)));

        /// <summary>
        /// 受信光量グラフの矢印表示するデータ
        /// </summary>
        public DataPoint PeekCellPoint
        {
            get { return (DataPoint)GetValue(PeekCellPointProperty); }
            set { SetValue(PeekCellPointProperty, value); }
        }
        /// <summary>
        /// PeekCellPoint依存プロパティ
        /// </summary>
        public static readonly DependencyProperty PeekCellPointProperty =
            DependencyProperty.Register("PeekCellPoint", typeof(DataPoint), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(default(DataPoint)));

        /// <summary>
        /// 矢印の始点座標
        /// </summary>
        public DataPoint ArrowStartPoint
        {
            // The arrow start, end and text points below all default to (0, 0) and have no
            // callbacks, so each takes effect only through whatever binds to it.
            get { return (DataPoint)GetValue(ArrowStartPointProperty); }
            set { SetValue(ArrowStartPointProperty, value); }
        }
        /// <summary>
        /// ArrowStartPoint依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ArrowStartPointProperty =
            DependencyProperty.Register("ArrowStartPoint", typeof(DataPoint), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(default(DataPoint)));

        /// <summary>
        /// 矢印の終点座標
        /// </summary>
        public DataPoint ArrowEndPoint
        {
            get { return (DataPoint)GetValue(ArrowEndPointProperty); }
            set { SetValue(ArrowEndPointProperty, value); }
        }
        /// <summary>
        /// ArrowEndPoint依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ArrowEndPointProperty =
            DependencyProperty.Register("ArrowEndPoint", typeof(DataPoint), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(default(DataPoint)));

        /// <summary>
        /// 矢印に添えるテキストの座標
        /// </summary>
        public DataPoint ArrowTextPoint
        {
            get { return (DataPoint)GetValue(ArrowTextPointProperty); }
            set { SetValue(ArrowTextPointProperty, value); }
        }
        /// <summary>
        /// ArrowTextPoint依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ArrowTextPointProperty =
            DependencyProperty.Register("ArrowTextPoint", typeof(DataPoint), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(default(DataPoint)));

        /// <summary>
        /// 矢印に添えるテキスト
        /// </summary>
        public string ArrowTextContent
        {
            // Defaults to null and has no change callback.
            get { return (string)GetValue(ArrowTextContentProperty); }
            set { SetValue(ArrowTextContentProperty, value); }
        }
        /// <summary>
        /// ArrowTextContent依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ArrowTextContentProperty =
            DependencyProperty.Register("ArrowTextContent", typeof(string), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Supplied from outside and null by default; this class never assigns or executes it.
        /// </summary>
        public DelegateCommand ImageOutputCommand
        {
            get { return (DelegateCommand)GetValue(ImageOutputCommandProperty); }
            set { SetValue(ImageOutputCommandProperty, value); }
        }
        public static readonly DependencyProperty ImageOutputCommandProperty =
            DependencyProperty.Register("ImageOutputCommand", typeof(DelegateCommand), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Like ImageOutputCommand, this is null until set from outside and is never invoked by
        /// this class.
        /// </summary>
        public DelegateCommand CSVOutputCommand
        {
            get { return (DelegateCommand)GetValue(CSVOutputCommandProperty); }
            set { SetValue(CSVOutputCommandProperty, value); }
        }
        public static readonly DependencyProperty CSVOutputCommandProperty =
            DependencyProperty.Register("CSVOutputCommand", typeof(DelegateCommand), typeof(HLGRecievedWaveGraph),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// [命令] 折れ線グラフ表示
        /// </summary>
        public DelegateCommand ShowConnectedGraphCommand { get; set; }

        /// <summary>
        /// [命令] 矩形グラフ表示
        /// </summary>
        public DelegateCommand ShowDiscreteGraphCommand { get; set; }
        
        /// <summary>
        /// 受光軸タイトル
        /// </summary>
        public string YAxisTitle => Properties.Resources.OtherLightReceivingWaveFormYAxisTitle;

        /// <summary>
        /// グラフ画像出力ボタンタイトル
        /// </summary>
        public string ImageOutputButtonContent => Properties.Resources.OtherLightReceivingWaveFormButtonContentImageOutput;

        /// <summary>
        /// グラフCSV出力ボタンタイトル
        /// </summary>
        public string CSVOutputButtonContent => Properties.Resources.OtherLightReceivingWaveFormButtonContentCSVOutput;

        /// <summary>
        /// Cached plot model that HandleZoomByWheel reads axis ranges from; it is taken once in the
        /// constructor and not refreshed afterwards.
        /// </summary>
        private OxyPlot.PlotModel plotModel;

        public HLGRecievedWaveGraph()
        {
            // InitializeComponent must run first, because mainGrid, oxyPlot and both series are
            // created by it and used on the following lines.
            InitializeComponent();
            // The DataContext is set on the inner grid rather than on the control itself. That way
            // bindings inside the grid resolve against this control's properties, while the
            // control's own DataContext still inherits from its parent.
            this.mainGrid.DataContext = this;

            // Taken after InitializeComponent so that the view's model exists; Axes[0] and Axes[1]
            // are later read through this field.
            this.plotModel = this.oxyPlot.ActualModel;

            // デフォルトでは折れ線グラフを表示
            this.ConnectSeries.Visibility = Visibility.Visible;
            // Hidden rather than Collapsed; the two commands below toggle the same pair of values.
            this.DiscreteSeries.Visibility = Visibility.Hidden;

            // These are plain properties without change notification, so they are assigned once
            // here and never replaced.
            this.ShowConnectedGraphCommand = new DelegateCommand(this.ExecuteShowConnectedGraphCommand);
            this.ShowDiscreteGraphCommand = new DelegateCommand(this.ExecuteShowDiscreteGraphCommand);

            // ズーム設定
            oxyPlot.ActualController.BindMouseWheel(new DelegatePlotCommand<OxyMouseWheelEventArgs>
                ((view, controller, args) => this.HandleZoomByWheel(view, args)));
            // ズーム設定(微調整)
            oxyPlot.ActualController.BindMouseWheel(OxyModifierKeys.Control, new DelegatePlotCommand<OxyMouseWheelEventArgs>
                ((view, controller, args) => this.HandleZoomByWheel(view, args, 0.1)));

            // マウスの左右ドラックを無効
            oxyPlot.ActualController.UnbindMouseDown(OxyMouseButton.Left);
            // Both mouse-down bindings are removed first, so that after the next line left drag
            // only pans and a right press has no binding at all.
            oxyPlot.ActualController.UnbindMouseDown(OxyMouseButton.Right);
            // マウスの左ドラックのみ有効
            oxyPlot.ActualController.BindMouseDown(OxyMouseButton.Left, PlotCommands.PanAt);
        }

        /// <summary>
        /// Sets the font size on the model returned by CreateModel for the annotation that raised
        /// the event; sender must be an ArrowAnnotation or the cast throws.
        /// </summary>
        private void ArrowAnnotationLoaded(object sender, RoutedEventArgs e)
        {
            var arrow = ((ArrowAnnotation)sender).CreateModel();
            arrow.FontSize = NormalFontSize;
        }

        /// <summary>
        /// グラフズーム
        /// </summary>
        private void HandleZoomByWheel(IPlotView view, OxyMouseWheelEventArgs args, double factor = 1)
        {
            // Delta(120)で 1 ステップとする
            double step = args.Delta * 0.001 * factor;
            // Axes[0] is treated as the horizontal (clock) axis and Axes[1] as the vertical (LED)
            // axis, matching the 64 and 32 limits used below; the model must have at least two
            // axes.
            double valueX = this.plotModel.Axes[0].ActualMaximum - this.plotModel.Axes[0].ActualMinimum;
            double valueY = this.plotModel.Axes[1].ActualMaximum - this.plotModel.Axes[1].ActualMinimum;

            double newstep = step;
            // With Ctrl held the step is tripled again for the check, so Delta 120 gives newstep 1
            // + 0.012 × 3 = 1.036, against 1.12 without Ctrl.
            if (args.IsControlDown)
            {
                newstep *= 3.0;
            }

            // 1.0 くらいがベースらしい
            newstep = 1.0 + newstep;
            // The clamp only affects the check values below; step, which is passed to the
            // manipulator, is left as it is. For example, Delta −1000 without Ctrl gives 1 + (−1)
            // = 0, which is clamped to 0.1.
            if (newstep < 0.1)
            {
                // 10倍がズーム限界
                newstep = 0.1;
            }

            // 微調整を無視し、ズームの倍率を計算
            double valueXZoom = valueX / newstep;
            double valueYZoom = valueY / newstep;
            // A negative Delta zooms out: newstep is below 1, so the divided ranges grow. For
            // example, with Delta −120 and an X range of 1000, valueXZoom is 1000 / 0.88 ≈ 1136 >
            // 1024, so the popup shows but the zoom still runs.
            if (args.Delta < 0)
            {
                // 縮小：現在の大きさでズームすると範囲を超える時
                if ((valueXZoom > 1024) || (valueYZoom > 511))
                {
                    this.PopupZoomLimit();
                }
            }
            else
            {
                // 拡大：既にズーム限界に達している
                if ((Math.Abs((64 - (this.plotModel.Axes[0].ActualMaximum - this.plotModel.Axes[0].ActualMinimum))) < 0.000001) ||
                    (Math.Abs((32 - (this.plotModel.Axes[1].ActualMaximum - this.plotModel.Axes[1].ActualMinimum))) < 0.000001))
                {
                    // The range already sits on 64 clocks or 32 LEDs, to within 0.000001, so
                    // zooming in is refused entirely.
                    this.PopupZoomLimit();
                    // Returning here skips the manipulator, so this wheel event changes nothing.
                    return;
                }

                // 拡大：現在の大きさでズームすると限界を超える時
                // 「横: 64クロック」「縦: 32LED」未満になる時
                int minValue = 64;
                // The shorter range is the one that hits its limit first, so the check switches to
                // the Y values and the 32-LED minimum whenever X is the wider range.
                if (valueX > valueY)
                {
                    // 短辺で限界を決める ※32LED未満になる
                    valueXZoom = valueYZoom;
                    valueX = valueY;
                    minValue = 32;
                }

                // チェックして、問題あったら修正する
                if (valueXZoom < minValue)
                {
                    // The step is reduced so the zoom lands exactly on the minimum. For example,
                    // with a Y range of 34 and no Ctrl, 34 / 1.12 ≈ 30.4 is below 32, so step
                    // becomes 34 / 32 − 1 = 0.0625, which scales 34 down to 32.
                    step = (valueX / minValue) - 1;
                    if (args.IsControlDown)
                    {
                        // Dividing by 3 undoes the tripling applied to newstep above, so that 1 +
                        // 3 × step still equals valueX / minValue when Ctrl is held.
                        step /= 3.0;
                    }
                    // ズーム制限のポップアップ表示
                    this.PopupZoomLimit();
                }
            }
            // The manipulator receives step rather than newstep, together with FineControl taken
            // from the Ctrl state.
            new OxyPlot.ZoomStepManipulator(view)
            {
                Step = step,
                FineControl = args.IsControlDown
            }.Started(args);
        }

        /// <summary>
        /// ズーム制限のポップアップ表示
        /// </summary>
        private void PopupZoomLimit()
        {
            // Setting true and then false right away produces a false-to-true change on every
            // call, even on repeated calls. Anything watching IsVisibleZoomLimit must react to
            // that change, because the value does not stay true.
            this.IsVisibleZoomLimit = true;
            this.IsVisibleZoomLimit = false;
        }

        #region コマンド

        /// <summary>
        ///   [命令] 折れ線グラフ表示
        /// </summary>
        private void ExecuteShowConnectedGraphCommand()
        {
            // The two series are switched only by visibility; both stay in the plot.
            this.ConnectSeries.Visibility = Visibility.Visible;
            this.DiscreteSeries.Visibility = Visibility.Hidden;
        }

        /// <summary>
        ///   [命令] 矩形グラフ表示
        /// </summary>
        private void ExecuteShowDiscreteGraphCommand()
        {
            // This is the reverse of ExecuteShowConnectedGraphCommand: the same two Visibility
            // values are swapped.
            this.ConnectSeries.Visibility = Visibility.Hidden;
            this.DiscreteSeries.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
