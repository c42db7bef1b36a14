/*
 * Shows received-light, edge, reference and arrow data in an OxyPlot view, with the axis range,
 * colour flags and export commands supplied through dependency properties. The constructor only
 * points the inner grid's DataContext at this control. The three mouse flags each have a static
 * change callback that checks the target type and forwards the new value to an instance method.
 * Those methods change bindings on the live controller exposed by PlotController, and each one
 * acts only on a single value, either true or false.
 */
using SolveRex;
using HGEngineeringTool.Properties;
using OxyPlot;
using OxyPlot.Wpf;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.UserControls.RecievedWaveGraph
{
    /// <summary>
    /// RecievedWaveGraph.xaml の相互作用ロジック
    /// </summary>
    public partial class RecievedWaveGraph : UserControl
    {
        // 矢印アノテーションの初期フォントサイズ
        private const int NormalFontSize = 15;

        // 矢印表示数
        public static int RecievedWaveArrowsCount
        {
            get
            {
                // Fixed at 5 and static, so every instance shares the same count.
                return 5;
            }
        }

        /// <summary>
        /// グラフ画像保存用の PlotController
        ///   ・PlotModel にバインドしていると
        ///     グラフの LineSeries を WPF コントロールに View 表示しないので保存できない
        ///     そのため PlotView に表示されている PlotModel (ActualModel) を使用する。
        /// </summary>
        public IPlotController PlotController
        {
            get
            {
                // Returns the view's live controller rather than a stored copy, so the mouse-flag
                // methods below change the bindings the view actually uses.
                return this.oxyPlot.ActualController;
            }
        }

        /// <summary>
        /// 波形データの反転するかどうか
        /// </summary>
        public bool IsWaveFlip
        {
            // No change callback is registered, so setting this runs no code here; the same holds
            // for the two colour flags below.
            get { return (bool)GetValue(IsWaveFlipProperty); }
            set { SetValue(IsWaveFlipProperty, value); }
        }
        
        /// <summary>
        /// IsWaveFlip依存プロパティ
        /// </summary>
        public static readonly DependencyProperty IsWaveFlipProperty =
            DependencyProperty.Register("IsWaveFlip", typeof(bool), typeof(RecievedWaveGraph),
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
            DependencyProperty.Register("IsChangeColorReacievedWave", typeof(bool), typeof(RecievedWaveGraph),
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
            DependencyProperty.Register("IsErrorColorRecievedWave", typeof(bool), typeof(RecievedWaveGraph),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 横軸最大
        /// </summary>
        public int XAxisMax
        {
            // Defaults to 255 and has no change callback.
            get { return (int)GetValue(XAxisMaxProperty); }
            set { SetValue(XAxisMaxProperty, value); }
        }

        /// <summary>
        /// XAxisMax依存プロパティ
        /// </summary>
        public static readonly DependencyProperty XAxisMaxProperty =
            DependencyProperty.Register("XAxisMax", typeof(int), typeof(RecievedWaveGraph),
            new FrameworkPropertyMetadata(255));

        /// <summary>
        /// 横軸最小
        /// </summary>
        public int XAxisMin
        {
            // Defaults to 0, so with the default XAxisMax the horizontal range is 0 to 255.
            get { return (int)GetValue(XAxisMinProperty); }
            set { SetValue(XAxisMinProperty, value); }
        }

        /// <summary>
        /// XAxisMin依存プロパティ
        /// </summary>
        public static readonly DependencyProperty XAxisMinProperty =
            DependencyProperty.Register("XAxisMin", typeof(int), typeof(RecievedWaveGraph),
            new FrameworkPropertyMetadata(0));

        /// <summary>
        /// 受信光量グラフの波形データ
        /// </summary>
        public ObservableCollection<DataPoint> RecievedWave
        {
            // Defaults to null and has no change callback, so replacing the collection runs no
            // code in this class; the edge, arrow and reference collections below behave the same
            // way.
            get { return (ObservableCollection<DataPoint>)GetValue(RecievedWaveProperty); }
            set { SetValue(RecievedWaveProperty, value); }
        }
        /// <summary>
        /// RecievedWave依存プロパティ
        /// </summary>
        public static readonly DependencyProperty RecievedWaveProperty =
            DependencyProperty.Register("RecievedWave", typeof(ObservableCollection<DataPoint>), typeof(RecievedWaveGraph),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// 受信光量グラフのエッジの波形データ
        /// </summary>
        public ObservableCollection<DataPoint> RecievedWaveEdges
        {
            get { return (ObservableCollection<DataPoint>)GetValue(RecievedWaveEdgesProperty); }
            set { SetValue(RecievedWaveEdgesProperty, value); }
        }
        /// <summary>
        /// RecievedWaveEdges依存プロパティ
        /// </summary>
        public static readonly DependencyProperty RecievedWaveEdgesProperty =
            DependencyProperty.Register("RecievedWaveEdges", typeof(ObservableCollection<DataPoint>), typeof(RecievedWaveGraph),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// 受信光量グラフの矢印表示データ
        /// </summary>
        public ObservableCollection<ArrowGraphItem> RecievedWaveArrows
        {
            get { return (ObservableCollection<ArrowGraphItem>)GetValue(RecievedWaveArrowsProperty); }
            set { SetValue(RecievedWaveArrowsProperty, value); }
        }
        /// <summary>
        /// RecievedWaveArrows依存プロパティ
        /// </summary>
        public static readonly DependencyProperty RecievedWaveArrowsProperty =
            DependencyProperty.Register("RecievedWaveArrows", typeof(ObservableCollection<ArrowGraphItem>), typeof(RecievedWaveGraph),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// 参照光量グラフの波形データ
        /// </summary>
        public ObservableCollection<DataPoint> ReferenceWave
        {
            get { return (ObservableCollection<DataPoint>)GetValue(ReferenceWaveProperty); }
            set { SetValue(ReferenceWaveProperty, value); }
        }
        /// <summary>
        /// ReferenceWave依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ReferenceWaveProperty =
            DependencyProperty.Register("ReferenceWave", typeof(ObservableCollection<DataPoint>), typeof(RecievedWaveGraph),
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
            DependencyProperty.Register("ImageOutputCommand", typeof(DelegateCommand), typeof(RecievedWaveGraph),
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
            DependencyProperty.Register("CSVOutputCommand", typeof(DelegateCommand), typeof(RecievedWaveGraph),
            new FrameworkPropertyMetadata(null));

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

        #region マウス操作可能・不可能の変更用依存プロパティ
        /// <summary>
        /// マウスのホイールの操作の有効・無効プロパティ
        /// </summary>
        public bool EnableMouseWheel
        {
            // Defaults to true. WPF runs the change callback only when the value actually changes,
            // so the default alone alters no bindings.
            get { return (bool)GetValue(EnableMouseWheelProperty); }
            set { SetValue(EnableMouseWheelProperty, value); }
        }
        /// <summary>
        /// EnableMouseWheel依存プロパティ
        /// </summary>
        public static readonly DependencyProperty EnableMouseWheelProperty =
            DependencyProperty.Register(
                "EnableMouseWheel", typeof(bool), typeof(RecievedWaveGraph),
                new FrameworkPropertyMetadata(true, MouseWheelEnableChangedCallback));

        /// <summary>
        /// マウスの左ドラックの有効・無効プロパティ
        /// </summary>
        public bool EnableMouseDragLeft
        {
            // Defaults to false, so left-drag panning is added only once this is set to true.
            get { return (bool)GetValue(EnableMouseDragLeftProperty); }
            set { SetValue(EnableMouseDragLeftProperty, value); }
        }
        /// <summary>
        /// EnableMouseDragLeft依存プロパティ
        /// </summary>
        public static readonly DependencyProperty EnableMouseDragLeftProperty =
            DependencyProperty.Register(
                "EnableMouseDragLeft", typeof(bool), typeof(RecievedWaveGraph),
                new FrameworkPropertyMetadata(false, MouseDragLeftEnableChangedCallback));

        /// <summary>
        /// マウスの右ドラックの有効・無効プロパティ
        /// </summary>
        public bool EnableMouseDragRight
        {
            // Defaults to true; only setting it to false removes anything.
            get { return (bool)GetValue(EnableMouseDragRightProperty); }
            set { SetValue(EnableMouseDragRightProperty, value); }
        }
        /// <summary>
        /// EnableMouseDragRight依存プロパティ
        /// </summary>
        public static readonly DependencyProperty EnableMouseDragRightProperty =
            DependencyProperty.Register(
                "EnableMouseDragRight", typeof(bool), typeof(RecievedWaveGraph),
                new FrameworkPropertyMetadata(true, MouseDragRightEnableChangedCallback));
        #endregion マウス操作可能・不可能の変更用プロパティ

        public RecievedWaveGraph()
        {
            InitializeComponent();
            // The DataContext is set on the inner grid, not on the control, so the control's own
            // DataContext still inherits from its parent while bindings inside the grid resolve
            // against these properties.
            this.mainGrid.DataContext = this;
        }

        private static void MouseWheelEnableChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by the registration, so the target is type-checked
            // before the cast and any other type is ignored.
            if (d is RecievedWaveGraph == false)
            {
                return;
            }
            // マウスのホイールに関して切り替える
            ((RecievedWaveGraph)d).MouseWheelEnableChanged(e.NewValue);
        }
        private static void MouseDragLeftEnableChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RecievedWaveGraph == false)
            {
                return;
            }
            // マウスの左ドラックに関して切り替える
            ((RecievedWaveGraph)d).MouseDragLeftEnableChanged(e.NewValue);
        }
        private static void MouseDragRightEnableChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RecievedWaveGraph == false)
            {
                return;
            }
            // マウスの右ドラックに関して切り替える
            ((RecievedWaveGraph)d).MouseDragRightEnableChanged(e.NewValue);
        }

        private void MouseWheelEnableChanged(object value)
        {
            // Only a change to false acts, and it removes every wheel binding. A later change back
            // to true calls this again but does nothing, so the wheel stays unbound.
            if (value is bool && ((bool)value == false))
            {
                PlotController.UnbindMouseWheel();
            }
        }
        private void MouseDragLeftEnableChanged(object value)
        {
            // Only true acts, binding left press to PanAt; setting the flag back to false leaves
            // that binding in place.
            if (value is bool && ((bool)value == true))
            {
                PlotController.BindMouseDown(OxyMouseButton.Left, PlotCommands.PanAt);
            }
        }
        private void MouseDragRightEnableChanged(object value)
        {
            // Only false acts, removing the right-button binding; a later true does not restore
            // it.
            if (value is bool && ((bool)value == false))
            {
                PlotController.UnbindMouseDown(OxyMouseButton.Right);
            }
        }

        private void ArrowAnnotationLoaded(object sender, RoutedEventArgs e)
        {
            // Sets the font size on the model that CreateModel returns for the annotation that
            // raised the event; sender must be an ArrowAnnotation or the cast throws.
            var arrow = ((ArrowAnnotation)sender).CreateModel();
            arrow.FontSize = NormalFontSize;
        }
    }
}
