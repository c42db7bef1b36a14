/*
 * Draws the three areas of one zone set on an OxyPlot chart that combines millimetre X/Y axes with
 * a polar angle axis, and lets the user reshape them. Changing Items or SelectedIndex runs Init,
 * which builds each area's series and hooks their mouse events; the other properties run
 * AreaActive, which refills Model.Series in draw order. Polygons change by dragging a vertex or an
 * edge and through the insert and delete commands; arcs change by dragging an end angle or the
 * radius. Fields carry drag state from press to release. Edits go to DataPoints or ArcPoints and
 * are rebuilt into GraphDataPoints, while undo and change notices go to the settings tab view
 * model.
 */
using HGEngineeringTool.Model;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Color = System.Windows.Media.Color;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace HGEngineeringTool.UserControls.PXViewGraph
{
    /// <summary>
    /// PXViewGraph.xaml の相互作用ロジック
    /// </summary>
    public partial class PXViewGraph : UserControl
    {
        #region member variable
        /// <summary>
        /// Vertex or arc handle picked by the last press, or -1 when nothing is moving. For arc
        /// outlines, 0 and 1 mean the start and end handle and 2 means a radius drag. Every series
        /// release handler sets it back to -1, and ConvertPie reads it to choose its sampling step.
        /// </summary>
        private int indexOfPointToMove = -1;
        /// <summary>
        /// Index of the vertex after indexOfPointToMove when a whole polygon edge is being dragged,
        /// or -1 for a single-vertex move. The polygon MouseMove handler picks its move branch or
        /// its drag branch from this pair of fields.
        /// </summary>
        private int indexOfOpposidePointToMove = -1;
        /// <summary>
        /// True while Shift is held during a single-vertex move; the vertex then slides along one
        /// axis only.
        /// </summary>
        private bool isLinearMode;
        /// <summary>
        /// Decided once, when Shift is first seen during a move: true when the cursor is further
        /// from the reference point in X than in Y. In that case Y is held and X follows the
        /// cursor.
        /// </summary>
        private bool isLinearModeHorizontal;
        /// <summary>
        /// Copy of the moving vertex taken when Shift mode starts. Its Y (horizontal mode) or its X
        /// (vertical mode) is forced onto every later cursor position until Shift is released.
        /// </summary>
        private PXPoint linearModeStandardPoint;

        // 色
        private OxyColor textColor;

        /// <summary>
        /// One-item list behind the blue diamond marker of the selected point. It is cleared and
        /// refilled, so the series built on it keeps reading the same collection instance.
        /// </summary>
        private ObservableCollection<PXPoint> selectedPointSeries = new ObservableCollection<PXPoint>();
        /// <summary>
        /// The four preview points of an edge drag, tagged with Index 1 to 4. A non-empty list at
        /// release is what tells the polygon MouseUp handler to validate and commit an edge drag.
        /// </summary>
        private ObservableCollection<PXPoint> dragPoints = new ObservableCollection<PXPoint>();
        /// <summary>
        /// Re-entrancy guard shared by Update and ViewDataUpdated; it is set only for the length of
        /// one redraw.
        /// </summary>
        private bool isUpdate;
        /// <summary>
        /// True from a press on the active area until its release. While it is set, Update and
        /// ViewDataUpdated do nothing, so outside data changes do not redraw in the middle of an
        /// edit.
        /// </summary>
        private bool moveFlag;
        /// <summary>
        /// Point proposed by a right-click on a polygon edge; a non-null value enables
        /// InsertCommand. Any press on the plot clears it.
        /// </summary>
        private PXPoint insertPoint;
        /// <summary>
        /// Vertex proposed by a right-click on a polygon vertex that passed the delete checks; a
        /// non-null value enables DeleteCommand.
        /// </summary>
        private PXPoint deletePoint;
        #endregion

        #region public property
        /// <summary>
        /// Angle steps are in radians because the angle axis works in radians, so 45° becomes π/4 ≈
        /// 0.785. The value is copied into Angle only in the constructor, so changing it later does
        /// not move the gridlines.
        /// </summary>
        public double MajorStep { get; set; } = 45.0 * Math.PI / 180.0;

        /// <summary>
        /// 11.25° gives π/16, a quarter of the major step, so each 45° sector holds four minor
        /// divisions.
        /// </summary>
        public double MinorStep { get; set; } = 11.25 * Math.PI / 180.0;

        /// <summary>
        /// A full turn, 2π, so the angle axis covers 0° to 360°.
        /// </summary>
        public double MaxAngle { get; set; } = 360.0 * Math.PI / 180.0;

        /// <summary>
        /// 極座標グラフに関する情報のまとめ
        /// </summary>
        public PlotModel Model { get; } = new PlotModel();
        /// <summary>
        /// 極座標をコントロールする PlotController インスタンス
        /// </summary>
        public PlotController Controller { get; } = new PlotController();
        /// <summary>
        /// x軸に関する情報
        /// </summary>
        public LinearAxis LinearAxisX { get; } = new LinearAxis();
        /// <summary>
        /// y軸（半径）に関する情報
        /// </summary>
        public MagnitudeAxis Magnitude { get; } = new MagnitudeAxis();
        /// <summary>
        /// 角度の軸ラベルのフォーマットを角度に設定
        /// </summary>
        public AngleAxis Angle { get; } = new AngleAxis();

        /// <summary>
        /// Each array has one slot per area, indexed like AreaSettings 0 to 2 and like
        /// SelectedAreaIndex. The slots stay null until Init runs, and each run of Init replaces
        /// every slot. Series draws the polygon outline with its vertex markers.
        /// </summary>
        public LineSeries[] Series { get; private set; } = new LineSeries[3];
        /// <summary>
        /// ArcSeries shows the two arc end handles from ArcPoints, with a transparent line so only
        /// the markers appear. ArcLineSeries draws the arc outline from GraphDataPoints without
        /// markers, and it is the series hit-tested for edge and radius drags.
        /// </summary>
        public LineSeries[] ArcSeries { get; private set; } = new LineSeries[3];
        public LineSeries[] ArcLineSeries { get; private set; } = new LineSeries[3];
        /// <summary>
        /// AreaSeries and PieSeries are built with the same settings over GraphDataPoints.
        /// AreaActive adds AreaSeries for polygon areas and PieSeries for arc areas, so only one of
        /// the two is drawn for each area.
        /// </summary>
        public AreaSeries[] AreaSeries { get; private set; } = new AreaSeries[3];
        public AreaSeries[] PieSeries { get; private set; } = new AreaSeries[3];
        /// <summary>
        /// AreaActive recreates the vehicle outline, fill and sensor marker series on each redraw
        /// whenever the vehicle size is shown.
        /// </summary>
        public LineSeries AgvLineSeries { get; private set; } = new LineSeries();
        public AreaSeries AgvAreaSeries { get; private set; } = new AreaSeries();
        public LineSeries AgvPieSeries { get; private set; } = new LineSeries();
        /// <summary>
        /// Filled sector that AreaActive recreates on each redraw. The plot's MouseDown and
        /// MouseMove handlers also use it to convert between screen and data coordinates, which
        /// works only once AreaActive has added it to the model.
        /// </summary>
        public AreaSeries UndetectAreaSeries { get; private set; } = new AreaSeries();
        public LineSeries SelectedPointSeries { get; private set; } = new LineSeries();
        /// <summary>
        /// Dashed preview of an edge drag. Init builds it over dragPoints, and AreaActive gives it
        /// the active area's colour.
        /// </summary>
        public LineSeries DragPointSeries { get; private set; } = new LineSeries();
        /// <summary>
        /// Slots 0 to 2 hold the colours of the three areas and slot 3 holds the overlay colour.
        /// All four are read from resources once, in the constructor.
        /// </summary>
        private OxyColor[] colorZone = new OxyColor[4];
        /// <summary>
        /// Overlay drawn from ViewItems. Its source is set to null when a drag starts and set back
        /// to ViewItems on release, so the overlay is hidden during edits.
        /// </summary>
        private LineSeries viewAreaSeries = new LineSeries();

        /// <summary>
        /// Both commands are built with a CanExecute predicate. RaiseCanExecuteChanged is called
        /// wherever insertPoint, deletePoint or the active area changes, so bound buttons follow
        /// those fields.
        /// </summary>
        public SolveRex.DelegateCommand InsertCommand { get; private set; }
        public SolveRex.DelegateCommand DeleteCommand { get; private set; }
        #endregion

        /// <summary>
        /// Sets up the plot model, the axes, the colours and the overlay series; the area series
        /// themselves are created only when Init runs.
        /// </summary>
        public PXViewGraph()
        {
            InitializeComponent();

            // Binding the grid to the control itself lets the XAML reach Model, Controller and the
            // two commands.
            this.mainGrid.DataContext = this;

            this.InsertCommand = new SolveRex.DelegateCommand(this.ExecuteInsertCommand, this.CanExecuteInsertCommand);
            this.DeleteCommand = new SolveRex.DelegateCommand(this.ExecuteDeleteCommand, this.CanExecuteDeleteCommand);

            // グラフを作成
            Model.PlotType = PlotType.XY;
            Model.PlotAreaBorderThickness = new OxyThickness(0);

            //ブラシの取得、OxyColorに変換
            SolidColorBrush ChageColor = (SolidColorBrush)FindResource("ColorFont");
            // FindResource throws when a key is missing, so every resource read here must exist
            // wherever this control is created. The brush colour is copied channel by channel into
            // an OxyColor.
            textColor = OxyColor.FromArgb(ChageColor.Color.A, ChageColor.Color.R, ChageColor.Color.G, ChageColor.Color.B);
            Color tempColor = (Color)FindResource("ColorPrimary400");
            // Gridlines use the ColorPrimary400 hue with alpha fixed at 64 of 255, about a quarter
            // opaque, whatever alpha the resource itself has.
            OxyColor rangeLineColor = OxyColor.FromArgb(64, tempColor.R, tempColor.G, tempColor.B);

            Model.PlotMargins = new OxyThickness(0);
            Model.Padding = new OxyThickness(32);

            // y軸のスタイル
            var linearAxisX = new LinearAxis
            {
                Position = AxisPosition.Left,
                PositionAtZeroCrossing = true,
                AbsoluteMaximum = 4000,
                AbsoluteMinimum = -4000,
                Maximum = 4000,
                Minimum = -4000,
                MajorStep = 1000,
                MinorStep = 500,
                Layer = AxisLayer.AboveSeries,
                LabelFormatter = d => (d / 1000).ToString(),
                MajorGridlineStyle = LineStyle.Solid,
                MajorGridlineColor = rangeLineColor,
                Title = "[m]",
                TitlePosition = 0
            };

            // The X axis, like the vertical axis built just above, spans -4000 to 4000 mm, and
            // AbsoluteMinimum and AbsoluteMaximum keep any zoom inside that range. The label
            // formatter shows metres, so the 3000 mm tick reads "3". AreaActive swaps
            // StartPosition and EndPosition when UpsideDown is set.
            LinearAxisX.Position = AxisPosition.Bottom;
            LinearAxisX.PositionAtZeroCrossing = true;
            LinearAxisX.AbsoluteMaximum = 4000;
            LinearAxisX.AbsoluteMinimum = -4000;
            LinearAxisX.Maximum = 4000;
            LinearAxisX.Minimum = -4000;
            LinearAxisX.MajorStep = 1000;
            LinearAxisX.MinorStep = 500;
            LinearAxisX.StartPosition = 0;
            LinearAxisX.EndPosition = 1;
            LinearAxisX.Layer = AxisLayer.AboveSeries;
            LinearAxisX.LabelFormatter = d => (d / 1000).ToString();
            LinearAxisX.MajorGridlineStyle = LineStyle.Solid;
            LinearAxisX.MajorGridlineColor = rangeLineColor;
            LinearAxisX.Title = "[m]";
            LinearAxisX.TitlePosition = 0;

            // The magnitude axis runs from 0 to 4000 mm, the same reach as the Cartesian axes, so
            // its circles at every 1000 mm line up with their ticks. Its labels are transparent,
            // which leaves only the rings.
            Magnitude.AbsoluteMaximum = 4000;
            Magnitude.AbsoluteMinimum = 0;
            Magnitude.Maximum = 4000;
            Magnitude.Minimum = 0;
            Magnitude.MajorStep = 1000;
            Magnitude.MinorStep = 1000;
            Magnitude.PositionAtZeroCrossing = true;
            Magnitude.TextColor = OxyColors.Transparent;
            Magnitude.MajorGridlineColor = rangeLineColor;
            Magnitude.MinorGridlineColor = rangeLineColor;
            Magnitude.Layer = AxisLayer.AboveSeries;

            // x軸（回転角）のスタイル
            /// ラベルのフォーマットをラジアンから度に変換
            Angle.LabelFormatter = val => (val * 180 / Math.PI) + "°";
            // The formatter turns the radian tick values into degrees, so π/4 is shown as "45°".
            Angle.MajorStep = MajorStep;
            Angle.Maximum = MaxAngle;
            Angle.Minimum = 0;
            Angle.MinorStep = MinorStep;
            // These start and end angles last only until the first AreaActive call, which
            // recomputes both from MountAngle and UpsideDown. The two values differ by 360°, so
            // the axis spans one full turn.
            Angle.EndAngle = 270 + MountAngle;
            Angle.StartAngle = 630 + MountAngle;
            Angle.MajorGridlineColor = rangeLineColor;
            Angle.MinorGridlineColor = rangeLineColor;
            Angle.Layer = AxisLayer.AboveSeries;

            // Model にスタイルを適用
            Model.Axes.Add(LinearAxisX);
            // The vertical axis is a local variable and is not exposed the way LinearAxisX is, so
            // only the horizontal axis can be changed after construction.
            Model.Axes.Add(linearAxisX);
            Model.Axes.Add(Magnitude);
            Model.Axes.Add(Angle);

            // Area colours are read once here, and Init uses them for each new series, so a
            // resource change after construction does not recolour the areas.
            Color changeColor;
            changeColor = (Color)FindResource("ColorZone1");
            colorZone[0] = OxyColor.FromArgb(changeColor.A, changeColor.R, changeColor.G, changeColor.B);
            changeColor = (Color)FindResource("ColorZone2");
            colorZone[1] = OxyColor.FromArgb(changeColor.A, changeColor.R, changeColor.G, changeColor.B);
            changeColor = (Color)FindResource("ColorZone3");
            colorZone[2] = OxyColor.FromArgb(changeColor.A, changeColor.R, changeColor.G, changeColor.B);
            changeColor = (Color)FindResource("ColorSecondary400");
            colorZone[3] = OxyColor.FromArgb(changeColor.A, changeColor.R, changeColor.G, changeColor.B);

            // The overlay starts on an empty collection until Update binds ViewItems. In the
            // tracker format, {2} and {4} are the X and Y values, shown as whole millimetres with
            // thousand separators.
            viewAreaSeries = new LineSeries
            {
                ItemsSource = new ObservableCollection<PXPoint>(),
                Color = colorZone[3],
                DataFieldX = @"X",
                DataFieldY = @"Y",
                TrackerFormatString = "X : {2:#,##0}[mm]\nY : {4:#,##0}[mm]",
                CanTrackerInterpolatePoints = false,
                TrackerKey = @"InvisibleTracker",
            };
        }

        #region DependencyProperty
        /// <summary>
        /// エリア設定データ
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register(
                  "Items",
                  typeof(PXZoneSetSetting[]),
                  typeof(PXViewGraph),
                  new FrameworkPropertyMetadata(null, OnGraphDataUpdated));
        /// <summary>
        /// Array of zone sets. Init uses only Items[SelectedIndex] and reads AreaSettings 0, 1 and
        /// 2 from it, so each entry must carry at least three areas.
        /// </summary>
        public PXZoneSetSetting[] Items
        {
            get { return (PXZoneSetSetting[])GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
        /// <summary>
        /// 選択中エリア設定データインデックス
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(
                "SelectedIndex",
                typeof(int),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnGraphDataUpdated));
        /// <summary>
        /// Index into Items; -1 makes Init return without building anything. It binds two-way by
        /// default, and any change rebuilds every series through Init.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
        /// <summary>
        /// 現在選択中の警告エリアインデックス
        /// </summary>
        public static readonly DependencyProperty SelectedAreaIndexProperty =
            DependencyProperty.Register(
                "SelectedAreaIndex",
                typeof(int),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(0, OnGraphPropertyUpdated));
        /// <summary>
        /// Active area, 0 to 2, used directly as an index into AreaSettings and into the series
        /// arrays. Clicking an area sets it, and each change runs AreaActive, so the active area is
        /// drawn last and shows its handles.
        /// </summary>
        public int SelectedAreaIndex
        {
            get { return (int)GetValue(SelectedAreaIndexProperty); }
            set { SetValue(SelectedAreaIndexProperty, value); }
        }
        /// <summary>
        /// エリアの設定モード
        /// </summary>
        public static readonly DependencyProperty AreaSettingModesProperty =
            DependencyProperty.Register(
                "AreaSettingModes",
                typeof(Drivers.PX.Commnad.AreaSettingModes),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(Drivers.PX.Commnad.AreaSettingModes.Polygon, OnGraphPropertyUpdated));
        /// <summary>
        /// A change here only triggers a redraw. Drawing, hit testing and both commands read each
        /// area's mode from AreaSettings[i].AreaSettingMode instead of from this property.
        /// </summary>
        public Drivers.PX.Commnad.AreaSettingModes AreaSettingModes
        {
            get { return (Drivers.PX.Commnad.AreaSettingModes)GetValue(AreaSettingModesProperty); }
            set { SetValue(AreaSettingModesProperty, value); }
        }
        /// <summary>
        /// 現在選択されているエリアの有効・無効状態 (有効：True / 無効：False）
        /// </summary>
        public static readonly DependencyProperty IsAreaEnabledProperty =
            DependencyProperty.Register(
                "IsAreaEnabled",
                typeof(bool),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(true, OnGraphPropertyUpdated));
        /// <summary>
        /// A change here only triggers a redraw. Whether an area takes clicks and shows its
        /// selected point is read from AreaSettings[i].IsEnable.
        /// </summary>
        public bool IsAreaEnabled
        {
            get { return (bool)GetValue(IsAreaEnabledProperty); }
            set { SetValue(IsAreaEnabledProperty, value); }
        }

        /// AGVサイズ有効
        public static readonly DependencyProperty IsAgvSizeEnabledProperty =
            DependencyProperty.Register(
                "IsAgvSizeEnabled",
                typeof(bool),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(true, OnGraphPropertyUpdated));
        /// <summary>
        /// When false, AreaActive skips the vehicle outline and the sensor marker.
        /// </summary>
        public bool IsAgvSizeEnabled
        {
            get { return (bool)GetValue(IsAgvSizeEnabledProperty); }
            set { SetValue(IsAgvSizeEnabledProperty, value); }
        }
        /// <summary>
        /// AGV横幅
        /// </summary>
        /// 
        public static readonly DependencyProperty AgvSideLengthProperty =
            DependencyProperty.Register(
                "AgvSideLength",
                typeof(decimal),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata((decimal)0, OnGraphPropertyUpdated));
        /// <summary>
        /// The vehicle values are in mm, with the sensor at the origin. AgvFrontLength sets the
        /// rectangle's X extent and AgvSideLength its Y extent. For example, front 1000, side 600,
        /// front-to-sensor 300 and side-to-sensor 200 give X from -800 to 200 and Y from -300 to
        /// 300.
        /// </summary>
        public decimal AgvSideLength
        {
            get { return (decimal)GetValue(AgvSideLengthProperty); }
            set { SetValue(AgvSideLengthProperty, value); }
        }
        /// <summary>
        /// AGV縦幅
        /// </summary>
        public static readonly DependencyProperty AgvFrontLengthProperty =
            DependencyProperty.Register(
                "AgvFrontLength",
                typeof(decimal),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata((decimal)0, OnGraphPropertyUpdated));
        public decimal AgvFrontLength
        {
            get { return (decimal)GetValue(AgvFrontLengthProperty); }
            set { SetValue(AgvFrontLengthProperty, value); }
        }
        /// <summary>
        /// AGVフロント-16b設置位置
        /// </summary>
        public static readonly DependencyProperty AgvFrontToLidarLengthProperty =
            DependencyProperty.Register(
                "AgvFrontToLidarLength",
                typeof(decimal),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata((decimal)0, OnGraphPropertyUpdated));
        public decimal AgvFrontToLidarLength
        {
            get { return (decimal)GetValue(AgvFrontToLidarLengthProperty); }
            set { SetValue(AgvFrontToLidarLengthProperty, value); }
        }
        /// <summary>
        /// AGVサイド-16b設置位置
        /// </summary>
        public static readonly DependencyProperty AgvSideToLidarLengthProperty =
            DependencyProperty.Register(
                "AgvSideToLidarLength",
                typeof(decimal),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata((decimal)0, OnGraphPropertyUpdated));
        public decimal AgvSideToLidarLength
        {
            get { return (decimal)GetValue(AgvSideToLidarLengthProperty); }
            set { SetValue(AgvSideToLidarLengthProperty, value); }
        }

        /// <summary>
        /// 選択中の点 情報
        /// </summary>
        public static readonly DependencyProperty SelectedPointItemProperty =
            DependencyProperty.Register(
                "SelectedPointItem",
                typeof(PXPoint),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnGraphPropertyUpdated));
        /// <summary>
        /// Point shown as the blue diamond. Vertex presses, moves and the insert and delete
        /// commands set it, and it binds two-way. DeleteCommand removes this item from the active
        /// area's DataPoints.
        /// </summary>
        public PXPoint SelectedPointItem
        {
            get { return (PXPoint)GetValue(SelectedPointItemProperty); }
            set { SetValue(SelectedPointItemProperty, value); }
        }
        /// <summary>
        /// AGV マウント角度
        /// </summary>
        public static readonly DependencyProperty MountAngleProperty =
            DependencyProperty.Register(
                "MountAngle",
                typeof(double),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnGraphPropertyUpdated));
        /// <summary>
        /// Passed in degrees to every new PXPoint and used by AreaActive to rotate the angle axis.
        /// With MountAngle 90 and UpsideDown false, EndAngle becomes 180 and StartAngle becomes
        /// 540.
        /// </summary>
        public double MountAngle
        {
            get { return (double)GetValue(MountAngleProperty); }
            set { SetValue(MountAngleProperty, value); }
        }
        /// <summary>
        /// AGV マウント角度変更中・機体反転
        /// </summary>
        public static readonly DependencyProperty MountAngleChangingProperty =
            DependencyProperty.Register(
                "MountAngleChanging",
                typeof(bool),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(false, OnGraphPropertyUpdated));
        /// <summary>
        /// A change only triggers a redraw; this control reads the value nowhere else.
        /// </summary>
        public bool MountAngleChanging
        {
            get { return (bool)GetValue(MountAngleChangingProperty); }
            set { SetValue(MountAngleChangingProperty, value); }
        }

        public static readonly DependencyProperty UpsideDownProperty =
            DependencyProperty.Register(
                "UpsideDown",
                typeof(bool),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(false, OnGraphPropertyUpdated));
        /// <summary>
        /// Mirrors the plot: while it is true, AreaActive reverses both the angle axis and the X
        /// axis.
        /// </summary>
        public bool UpsideDown
        {
            get { return (bool)GetValue(UpsideDownProperty); }
            set { SetValue(UpsideDownProperty, value); }
        }
        /// <summary>
        /// 縮尺
        /// </summary>
        public static readonly DependencyProperty ScalingProperty =
            DependencyProperty.Register(
                "Scaling",
                typeof(int),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(100, OnGraphPropertyUpdated));
        /// <summary>
        /// Percentage for the dashed scaled copy of the active area; 100 draws no copy. Every
        /// release of a drag handler sets it back to 100.
        /// </summary>
        public int Scaling
        {
            get { return (int)GetValue(ScalingProperty); }
            set { SetValue(ScalingProperty, value); }
        }

        /// <summary>
        /// The zone set chosen by Init from Items[SelectedIndex]. Every mouse handler and both
        /// commands read the areas through it, so it stays null until Init has succeeded once.
        /// </summary>
        public PXZoneSetSetting AreaGraphData { get; set; }
        /// <summary>
        /// 画面表示のためのデータ
        /// </summary>
        public static readonly DependencyProperty ViewItemsProperty =
            DependencyProperty.Register(
                "ViewItems",
                typeof(ObservableCollection<PXPoint>),
                typeof(PXViewGraph),
                new FrameworkPropertyMetadata(null, InitChanged));
        /// <summary>
        /// Points of the overlay. A change runs Update, which rebinds the overlay unless a drag or
        /// another update is in progress.
        /// </summary>
        public ObservableCollection<PXPoint> ViewItems
        {
            get => (ObservableCollection<PXPoint>)GetValue(ViewItemsProperty);
            set => SetValue(ViewItemsProperty, value);
        }

        /// <summary>
        /// エラー通知イベント
        /// </summary>
        public static readonly DependencyProperty ErrorCallBackProperty =
            DependencyProperty.Register(
                  "ErrorCallBack",
                  typeof(ICommand),
                  typeof(PXViewGraph),
                  new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Executed with CannotDraw, CannotDrop, OutOfRange or CrossLine when an edge drop is
        /// rejected, with at most one code for each drop.
        /// </summary>
        public ICommand ErrorCallBack
        {
            get => (ICommand)this.GetValue(ErrorCallBackProperty);
            set => this.SetValue(ErrorCallBackProperty, value);
        }

        /// <summary>
        /// 表示データ変更時の処理
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private static void InitChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            if (s is PXViewGraph sender)
            {
                sender.Update();
            }
        }
        #endregion

        #region method
        /// <summary>
        /// Shared by Items and SelectedIndex, so a change to either one rebuilds the series from
        /// scratch.
        /// </summary>
        private static void OnGraphDataUpdated(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            if (s is PXViewGraph sender)
            {
                sender.Init();
            }
        }
        /// <summary>
        /// Shared by the display properties; it redraws with the existing series objects without
        /// rebuilding them.
        /// </summary>
        private static void OnGraphPropertyUpdated(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            if (s is PXViewGraph sender)
            {
                sender.AreaActive();
            }
        }
        /// <summary>
        /// Builds every series of the three areas for the selected zone set, hooks their mouse
        /// events and the plot-wide mouse and layout events, then calls AreaActive to fill the
        /// model. The series of one area share its collections, so an edit to GraphDataPoints shows
        /// in whichever series AreaActive draws for that area's mode.
        /// </summary>
        private void Init()
        {
            if (SelectedIndex == -1 || Items == null)
            {
                return;
            }

            // SelectedIndex must lie inside Items; an index past the end throws
            // IndexOutOfRangeException.
            AreaGraphData = Items[SelectedIndex];

            ObservableCollection<PXPoint> GraphDataPointsArea1 = AreaGraphData.AreaSettings[0].GraphDataPoints;
            ObservableCollection<PXPoint> GraphDataPointsArea2 = AreaGraphData.AreaSettings[1].GraphDataPoints;
            ObservableCollection<PXPoint> GraphDataPointsArea3 = AreaGraphData.AreaSettings[2].GraphDataPoints;

            // zone Area1
            Series[0] = new LineSeries
            {
                ItemsSource = GraphDataPointsArea1,
                Color = colorZone[0],
                MarkerType = MarkerType.Circle,
                MarkerSize = 5,
                DataFieldX = @"X",
                DataFieldY = @"Y",
                MarkerStroke = OxyColors.White,
                MarkerFill = colorZone[0],
                MarkerStrokeThickness = 1.5,
            };
            // The handle series is the only one built on ArcPoints. Its markers are the arc ends,
            // and its transparent line keeps the segment between them invisible.
            ArcSeries[0] = new LineSeries
            {
                ItemsSource = AreaGraphData.AreaSettings[0].ArcPoints,
                Color = OxyColors.Transparent,
                MarkerType = MarkerType.Circle,
                MarkerSize = 5,
                DataFieldX = @"X",
                DataFieldY = @"Y",
                MarkerStroke = OxyColors.White,
                MarkerFill = colorZone[0],
                MarkerStrokeThickness = 1.5,
            };
            // Same points as the polygon outline, but without markers. For arc areas this outline
            // is the shape the user grabs, and the model MouseMove handler hit-tests it with a
            // wider tolerance.
            ArcLineSeries[0] = new LineSeries
            {
                ItemsSource = GraphDataPointsArea1,
                Color = colorZone[0],
                MarkerType = MarkerType.None,
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };
            AreaSeries[0] = new AreaSeries
            {
                ItemsSource = GraphDataPointsArea1,
                Color = colorZone[0],
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };
            // Same settings as AreaSeries; AreaActive adds this series instead when the area is in
            // arc mode.
            PieSeries[0] = new AreaSeries
            {
                ItemsSource = GraphDataPointsArea1,
                Color = colorZone[0],
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };
            // zone Area2
            Series[1] = new LineSeries
            {
                ItemsSource = GraphDataPointsArea2,
                Color = colorZone[1],
                MarkerType = MarkerType.Circle,
                MarkerSize = 5,
                DataFieldX = @"X",
                DataFieldY = @"Y",
                MarkerStroke = OxyColors.White,
                MarkerFill = colorZone[1],
                MarkerStrokeThickness = 1.5,
            };
            ArcSeries[1] = new LineSeries
            {
                ItemsSource = AreaGraphData.AreaSettings[1].ArcPoints,
                Color = OxyColors.Transparent,
                MarkerType = MarkerType.Circle,
                MarkerSize = 5,
                DataFieldX = @"X",
                DataFieldY = @"Y",
                MarkerStroke = OxyColors.White,
                MarkerFill = colorZone[1],
                MarkerStrokeThickness = 1.5,
            };
            ArcLineSeries[1] = new LineSeries
            {
                ItemsSource = GraphDataPointsArea2,
                Color = colorZone[1],
                MarkerType = MarkerType.None,
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };
            AreaSeries[1] = new AreaSeries
            {
                ItemsSource = GraphDataPointsArea2,
                Color = colorZone[1],
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };
            PieSeries[1] = new AreaSeries
            {
                ItemsSource = GraphDataPointsArea2,
                Color = colorZone[1],
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };
            // zone Area3
            Series[2] = new LineSeries
            {
                ItemsSource = GraphDataPointsArea3,
                Color = colorZone[2],
                MarkerType = MarkerType.Circle,
                MarkerSize = 5,
                DataFieldX = @"X",
                DataFieldY = @"Y",
                MarkerStroke = OxyColors.White,
                MarkerFill = colorZone[2],
                MarkerStrokeThickness = 1.5,
            };
            ArcSeries[2] = new LineSeries
            {
                ItemsSource = AreaGraphData.AreaSettings[2].ArcPoints,
                Color = OxyColors.Transparent,
                MarkerType = MarkerType.Circle,
                MarkerSize = 5,
                DataFieldX = @"X",
                DataFieldY = @"Y",
                MarkerStroke = OxyColors.White,
                MarkerFill = colorZone[2],
                MarkerStrokeThickness = 1.5,
            };
            ArcLineSeries[2] = new LineSeries
            {
                ItemsSource = GraphDataPointsArea3,
                Color = colorZone[2],
                MarkerType = MarkerType.None,
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };
            AreaSeries[2] = new AreaSeries
            {
                ItemsSource = GraphDataPointsArea3,
                Color = colorZone[2],
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };
            PieSeries[2] = new AreaSeries
            {
                ItemsSource = GraphDataPointsArea3,
                Color = colorZone[2],
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };

            // The edge-drag preview keeps the same dragPoints collection across rebuilds, so
            // clearing and refilling that collection redraws the preview without touching the
            // series.
            DragPointSeries = new LineSeries
            {
                ItemsSource = dragPoints,
                LineStyle = LineStyle.Dash,
                MarkerType = MarkerType.None,
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };

            // Each area gets its own handlers. The lambdas capture the area number, so a handler
            // always edits the area it was built for.
            AddClickEvent(0);
            AddClickEvent(1);
            AddClickEvent(2);

            // With all controller bindings removed, OxyPlot's own pan, zoom and tracker gestures
            // are off, and the mouse acts only through the model and series events attached here.
            Controller.UnbindAll();

            // Converts the press to model coordinates through UndetectAreaSeries, then tests the
            // areas with the active one first. OrderBy sorts false (the active index) before true
            // and keeps the rest in order, so with SelectedAreaIndex 2 the order is 2, 0, 1. The
            // first enabled area for which PXPoint.HitTest succeeds becomes active; if none
            // succeeds, the selection stays as it was.
            Model.MouseDown += (s, e) =>
            {
                // 画面上の点をモデル上の座標(直交座標)に変換
                PXPoint pnt = new PXPoint(UndetectAreaSeries.InverseTransform(e.Position).X, UndetectAreaSeries.InverseTransform(e.Position).Y, 0, 0);

                //アクティブなシリーズを優先した順序でエリアとの当たり判定
                foreach (int i in Enumerable.Range(0, 3).OrderBy(v => v != SelectedAreaIndex))
                {
                    if (!AreaGraphData.AreaSettings[i].IsEnable)
                    {
                        continue;
                    }
                    ObservableCollection<PXPoint> graphDataPoints;

                    graphDataPoints = AreaGraphData.AreaSettings[i].GraphDataPoints;
                    //クリックしたポイントとエリアが交差している場合、そのエリアをアクティブとする
                    if (PXPoint.HitTest(pnt, graphDataPoints))
                    {
                        // Setting the property runs AreaActive through its callback, which redraws
                        // with the new area on top.
                        SelectedAreaIndex = i;
                        break;
                    }
                }
                //ポイントがアクティブになっていない可能性があるため、ボタンの状態を更新する
                insertPoint = null;
                // Both candidates are dropped on this press, and the commands are re-queried, so
                // the buttons never act on a point chosen before the press.
                deletePoint = null;
                this.InsertCommand.RaiseCanExecuteChanged();
                this.DeleteCommand.RaiseCanExecuteChanged();
            };
            // Only chooses the cursor shape while hovering over the active area; the series
            // handlers do the actual moving. A vertex within 10 px gives a resize cursor from the
            // vertex angle; otherwise the direction of the nearest edge picks it.
            Model.MouseMove += (s, e) =>
            {
                ObservableCollection<PXPoint> DataPoints = AreaGraphData.AreaSettings[SelectedAreaIndex].GraphDataPoints;
                ObservableCollection<PXPoint> DataPoints2 = AreaGraphData.AreaSettings[SelectedAreaIndex].DataPoints;
                // Hovering over a disabled active area leaves the cursor as it was.
                if (AreaGraphData.AreaSettings[SelectedAreaIndex].IsEnable == false)
                {
                    return;
                }

                HitTestResult result;
                if (AreaGraphData.AreaSettings[SelectedAreaIndex].AreaSettingMode == Drivers.PX.Commnad.AreaSettingModes.Polygon)
                {
                    // The tolerance passed to HitTestArguments is in screen pixels.
                    result = Series[SelectedAreaIndex].HitTest(new HitTestArguments(e.Position, 5));
                }
                else
                {
                    //円弧を移動するため許容範囲を10にする
                    result = ArcLineSeries[SelectedAreaIndex].HitTest(new HitTestArguments(e.Position, 10));
                }
                if (result == null)
                {
                    Cursor = Cursors.Arrow;
                    return;
                }

                // The hit index can be fractional when the nearest spot lies on a segment.
                // Rounding picks the nearer vertex, so 2.3 checks vertex 2 and 2.6 checks vertex
                // 3.
                int indexTemp = (int)Math.Round(result.Index);
                ScreenVector closestPointToCursor = UndetectAreaSeries.Transform(DataPoints[indexTemp].ToDataPoint()) - e.Position;
                if (closestPointToCursor.Length < 10)
                {
                    double closestPointThToCursor;
                    if (AreaGraphData.AreaSettings[SelectedAreaIndex].AreaSettingMode == Drivers.PX.Commnad.AreaSettingModes.Polygon)
                    {
                        // The polygon's GraphDataPoints repeats the first point at the end to
                        // close the shape, so the last index maps back to vertex 0 in DataPoints.
                        int res = (indexTemp == (DataPoints.Count - 1)) ? (0) : indexTemp;
                        closestPointThToCursor = DataPoints2[res].Th - DataPoints2[res].Th0;
                    }
                    else
                    {
                        closestPointThToCursor = DataPoints[indexTemp].Th - DataPoints[indexTemp].Th0;
                    }

                    //0,45,90,135の角度の近くにカーソルが配置されていた場合、角度によりカーソルを左回転を行いことでリサイズカーソルの向きと同じ方向を向くようにする
                    switch ((((int)((closestPointThToCursor + 22.5) % 180f / 45f)) * 45))
                    {
                        // The vertex angle relative to Th0 is folded into four 45° bands. For
                        // example, 100 gives (122.5 % 180) / 45 = 2.72, truncated to 2, so case 90
                        // and SizeWE. An angle of 170 gives 12.5 / 45, truncated to 0, so SizeNS.
                        // Values that reach none of the four cases leave the cursor as it was.
                        case 0:
                            Cursor = Cursors.SizeNS;
                            return;
                        case 45:
                            Cursor = Cursors.SizeNESW;
                            return;
                        case 90:
                            Cursor = Cursors.SizeWE;
                            return;
                        case 135:
                            Cursor = Cursors.SizeNWSE;
                            return;
                    }
                    return;
                }

                // Away from a vertex, the cursor follows the direction of the segment from the hit
                // vertex to the next one, wrapping from the last vertex to vertex 0, expressed as
                // an angle from 0 to 360°.
                double deg;
                if (AreaGraphData.AreaSettings[SelectedAreaIndex].AreaSettingMode == Drivers.PX.Commnad.AreaSettingModes.Polygon)
                {
                    //線にカーソルが近い場合、点の座標から線の垂直方向をみる
                    int res1 = ((int)result.Index == (DataPoints.Count - 1)) ? (0) : (int)result.Index;
                    int count = DataPoints2.Count;
                    int index1 = (res1 + count) % count;
                    int ret1 = (res1 + 1 + count) % count;
                    double x = DataPoints2[index1].X - DataPoints2[ret1].X;
                    // For vertices (1000, 0) and (0, 1000), Atan2(-1000, 1000) is -45°, which the
                    // shift turns into 315°.
                    deg = (Math.Atan2((DataPoints2[index1].Y - DataPoints2[ret1].Y), x) * 180.0 / Math.PI + 360.0) % (360.0);
                }
                else
                {
                    //線にカーソルが近い場合、点の座標から線の垂直方向をみる
                    int res2 = (int)result.Index;
                    int count = DataPoints.Count;
                    int index2 = (res2 + count) % count;
                    int ret2 = (res2 + 1 + count) % count;
                    double x = DataPoints[index2].X - DataPoints[ret2].X;
                    deg = (Math.Atan2((DataPoints[index2].Y - DataPoints[ret2].Y), x) * 180.0 / Math.PI + 360.0) % (360.0);
                }
                //+22.5をすることで0，45，90，135の直線領域に入っている場合に値が変更されない
                //180で割ることで45の倍数でなく180の倍数ごとにカーソルタイプが変換されるようにする。
                //45で割ることで選択領域が、45°単位になる
                switch (((((int)((deg + 22.5) % 180f / 45f)) * 45 - 0)))
                {
                    // Edge angles fold into 45° bands in the same way, and an edge along the X
                    // axis (0° or 180°) gives SizeNS. For 315°, (337.5 % 180) / 45 = 3.5,
                    // truncated to 3, so case 135 and SizeNESW.
                    case 0:
                        Cursor = Cursors.SizeNS;
                        return;
                    case 45:
                        Cursor = Cursors.SizeNWSE;
                        return;
                    case 90:
                        Cursor = Cursors.SizeWE;
                        return;
                    case 135:
                        Cursor = Cursors.SizeNESW;
                        return;
                }
            };
            // Runs after each layout pass. When the plot area is wider than it is tall, the view
            // is narrowed by the difference: an 800 × 600 area in a 900 px view sets Width to 700.
            // When the area is taller than wide, the difference is negative and the view grows, so
            // 500 × 600 in a 600 px view gives 700.
            PlotView.LayoutUpdated += (d, e) =>
            {
                // プロット領域が正方形になるようにプロットビューの幅を調整する
                double value = Model.PlotArea.Width - Model.PlotArea.Height;

                PlotView.Width = (PlotView.ActualWidth - value > 0)
                                    ? PlotView.ActualWidth - value
                                    : PlotView.ActualWidth;
            };

            // Fills the model's series list for this zone set; the new series are not drawn until
            // this runs.
            AreaActive();
        }
        /// <summary>
        /// Attaches press, move and release handlers to the polygon outline, the arc handles and
        /// the arc outline of one area. OxyPlot sends the move and release events to the element
        /// that handled the press, so each drag runs within one series' handlers, and the handlers
        /// share state through the fields.
        /// </summary>
        private void AddClickEvent(int number)
        {
            // Press on the polygon outline. A press on an inactive area only activates it. On the
            // active area, the left button starts a vertex move within 10 px of a vertex and an
            // edge drag elsewhere. The right button proposes a vertex to delete or a point to
            // insert.
            Series[number].MouseDown += (s, e) =>
            {
                // 読み取り専用
                if (AppSettings.Instance.IsFileReadOnlyOpen == true)
                {
                    e.Handled = true;
                    return;
                }

                ObservableCollection<PXPoint> DataPoints = AreaGraphData.AreaSettings[number].GraphDataPoints;
                ObservableCollection<PXPoint> DataPoints2 = AreaGraphData.AreaSettings[number].DataPoints;

                // 画面上の点に最も近いデータポインタを算出
                int indexTemp = (int)Math.Round(e.HitTestResult.Index);
                // Drag state and command candidates from any earlier press are cleared first, so a
                // press that ends in neither branch leaves no stale move behind.
                indexOfPointToMove = -1;
                indexOfOpposidePointToMove = -1;
                isLinearMode = false;
                linearModeStandardPoint = null;
                dragPoints.Clear();
                insertPoint = null;
                deletePoint = null;

                // 非アクティブなエリアだった場合にアクティブ変更してKillMove
                if (SelectedAreaIndex != number)
                {
                    // Returning here, before moveFlag is set, means the first press on another
                    // area only switches the active area; a second press starts the edit.
                    SelectedAreaIndex = number;

                    e.Handled = true;
                    return;
                }

                // Set for both buttons; only a release clears it.
                moveFlag = true;

                // ゾーン表示中の色消し
                viewAreaSeries.ItemsSource = null;

                // 移動中の表示
                Cursor = Cursors.Cross;

                // 左クリックが押されていたらポイントを移動させる
                if (e.ChangedButton == OxyMouseButton.Left)
                {
                    // マウスポインタがあるDataPointを算出
                    ScreenPoint closestPointToCursorTemp = Series[number].Transform(DataPoints[indexTemp].ToDataPoint());

                    if ((closestPointToCursorTemp - e.Position).Length < 10)
                    {
                        // Undo is recorded at the press for a vertex move, because the moves write
                        // to DataPoints as the cursor goes. An edge drag records undo only when
                        // its drop is accepted.
                        PushUndoList();
                        // The last graph point is the closing duplicate of vertex 0, so grabbing
                        // it moves vertex 0.
                        indexOfPointToMove = (indexTemp == DataPoints.Count - 1) ? (0) : indexTemp;
                        // 移動対象のデータを保持
                        SelectedPointItem = DataPoints2[indexOfPointToMove];
                    }
                    else
                    {
                        // Truncating, unlike the rounding above, gives the segment's first vertex,
                        // so a hit at 2.7 drags the edge from vertex 2 to vertex 3.
                        int index = (int)e.HitTestResult.Index;

                        // Clicking on an edge rather than a vertex starts a drag of the whole
                        // segment, from this vertex to the next, with wrap-around.
                        indexOfPointToMove = ((index) == (DataPoints.Count - 1)) ? (0) : (index);
                        indexOfOpposidePointToMove = (indexOfPointToMove + 1) % DataPoints2.Count;
                        SelectedPointItem = null;
                    }

                    // 移動してる色表示
                    Series[number].LineStyle = LineStyle.DashDot;
                    // Passing true makes OxyPlot re-read the items sources, so the dash-dot style
                    // and any data change show at once.
                    this.Model.InvalidatePlot(true);
                    e.Handled = true;
                }

                // 右クリック
                if (e.ChangedButton == OxyMouseButton.Right)
                {
                    // マウスポインタがあるDataPointを算出
                    ScreenPoint closestPointToCursorTemp = Series[number].Transform(DataPoints[indexTemp].ToDataPoint());

                    // A right-press within 10 px of a vertex selects that vertex and may propose
                    // it for deletion; elsewhere on the outline the press proposes an insert.
                    if ((closestPointToCursorTemp - e.Position).Length < 10)
                    {
                        int res = ((indexTemp) == (DataPoints.Count - 1)) ? (0) : (indexTemp);
                        SelectedPointItem = DataPoints2[res];
                        // Deleting is allowed only when the neighbours span at most 180° and more
                        // than three vertices remain.
                        int first = (SelectedPointItem.Index - 1 + DataPoints2.Count) % DataPoints2.Count;
                        int last = (SelectedPointItem.Index + 1 + DataPoints2.Count) % DataPoints2.Count;
                        // Worked cases: neighbours at 100° and 250° span 150°, so the vertex can
                        // go; neighbours at 100° and 300° span 200°, so it stays. For vertex 0 the
                        // neighbours wrap, so a last vertex at 300° and a next vertex at 60° give
                        // (60 - 300 + 360) % 360 = 120°.
                        double resultTh = (DataPoints2[last].Th - DataPoints2[first].Th + 360) % 360;
                        if (resultTh > 180)
                        {
                            deletePoint = null;
                        }
                        else if (DataPoints2.Count <= 3)
                        {
                            deletePoint = null;
                        }
                        else
                        {
                            deletePoint = SelectedPointItem;
                        }
                        insertPoint = null;
                        InsertCommand.RaiseCanExecuteChanged();
                        DeleteCommand.RaiseCanExecuteChanged();
                    }
                    else
                    {
                        int index = (int)e.HitTestResult.Index;
                        int res = ((index) == (DataPoints.Count - 1)) ? (0) : (index);
                        // Hitting the segment before the closing edge maps to -1, so the new
                        // vertex is placed at index 0.
                        if (((res) == (DataPoints.Count - 2))) { res = (indexTemp == DataPoints.Count - 2) ? (res) : -1; };

                        // The new point carries index res + 1, the slot after the edge's first
                        // vertex. A hit on the edge from vertex 3 to vertex 4 proposes index 4,
                        // and ExecuteInsertCommand later projects the point onto the edge between
                        // indices 3 and 4.
                        PXPoint newItem = new PXPoint(Series[number].InverseTransform(e.Position), (res) + 1, MountAngle);
                        // A polygon holds at most 40 vertices, so no insert point is offered once
                        // that many exist.
                        insertPoint = (DataPoints2.Count < 40) ? newItem : null;
                        deletePoint = null;
                        InsertCommand.RaiseCanExecuteChanged();
                        DeleteCommand.RaiseCanExecuteChanged();
                    }

                    e.Handled = true;
                }
            };
            // Move over the polygon outline. Data changes only while a press on this series has
            // set indexOfPointToMove. A single vertex follows the cursor within the angle and
            // radius limits, while an edge drag only updates the preview.
            Series[number].MouseMove += (s, e) =>
            {
                // 読み取り専用
                if (AppSettings.Instance.IsFileReadOnlyOpen == true)
                {
                    e.Handled = true;
                    return;
                }

                ObservableCollection<PXPoint> DataPoints = AreaGraphData.AreaSettings[number].GraphDataPoints;
                ObservableCollection<PXPoint> DataPoints2 = AreaGraphData.AreaSettings[number].DataPoints;

                // moveパターン
                if (indexOfPointToMove >= 0 && indexOfOpposidePointToMove == -1)
                {
                    // マウスポインタの位置
                    PXPoint pointTemp = new PXPoint(Series[number].InverseTransform(e.Position), indexOfPointToMove, MountAngle);
                    // 移動させる対象の点の前後のデータ
                    int count = DataPoints2.Count();
                    // Neighbour indices wrap: for vertex 0 of six the previous vertex is 5, and
                    // for vertex 5 the next vertex is 0.
                    int index = (indexOfPointToMove - 1 + count) % count;
                    int ret = (indexOfPointToMove + 1 + count) % count;
                    double first = DataPoints2[index].Th;
                    double last = DataPoints2[ret].Th;

                    //線形状の操作用の処理
                    if (e.IsShiftDown)
                    {
                        //線形状モードへ移行する処理
                        if (isLinearMode == false)
                        {
                            isLinearMode = true;
                            // The reference is the vertex's current position, which earlier moves
                            // in the same drag may already have changed.
                            linearModeStandardPoint = new PXPoint(DataPoints2[indexOfPointToMove]);
                            var x = Math.Abs(linearModeStandardPoint.X - pointTemp.X);
                            var y = Math.Abs(linearModeStandardPoint.Y - pointTemp.Y);
                            // For a reference at (1000, 500) and a cursor at (1300, 550), dx 300
                            // exceeds dy 50, so the mode is horizontal and Y stays at 500.
                            isLinearModeHorizontal = x > y;
                        }
                    }
                    else
                    {
                        // Releasing Shift ends the lock, so the next Shift press picks a new
                        // reference and a new direction.
                        isLinearMode = false;
                        linearModeStandardPoint = null;
                    }

                    //線形状モード時の制御
                    if (null != linearModeStandardPoint)
                    {
                        if (isLinearModeHorizontal)
                        {
                            pointTemp.Y = linearModeStandardPoint.Y;
                        }
                        else
                        {
                            pointTemp.X = linearModeStandardPoint.X;
                        }
                    }

                    // Snaps the angle to a 0.5° step, rounding up from .24 past a step, so 10.74
                    // gives 11.0 and 10.73 gives 10.5. The same formula is used in every drag and
                    // insert path, so changing it here alone makes the saved angles disagree.
                    var roundTh = Math.Floor((pointTemp.Th - 0.24) / 0.5) * 0.5 + 0.5;
                    pointTemp.Th = roundTh;
                    // 角度制限
                    if (((pointTemp.Th - first) <= 0) && (indexOfPointToMove != 0))
                    {
                        // Each vertex must stay at least 0.5° past the previous vertex and 0.5°
                        // short of the next one, which keeps the angles increasing. With the
                        // previous vertex at 100°, a cursor at 99.5° gives 100.5°. Vertex 0 skips
                        // the lower test and the last vertex skips the upper one, because those
                        // neighbours wrap across 0°.
                        pointTemp.Th = first + 0.5;
                    }
                    else if ((last - pointTemp.Th <= 0d) && (indexOfPointToMove != DataPoints2.Count - 1))
                    {
                        pointTemp.Th = last - 0.5;
                    }

                    // 鈍角制限
                    if ((pointTemp.Th - first + 360) % 360 > 180)
                    {
                        // The gap to each neighbour may not exceed 180°. With the previous vertex
                        // at 100° and a cursor at 290°, (290 - 100 + 360) % 360 is 190, so the
                        // angle becomes 280°.
                        pointTemp.Th = first + 180;
                    }
                    else if ((last - pointTemp.Th + 360) % 360 > 180)
                    {
                        pointTemp.Th = last - 180;
                    }

                    // 有効角度制限
                    if ((pointTemp.Th) < 40)
                    {
                        // This clamp runs after the neighbour limits, so the 40°–320° range wins
                        // when the two disagree.
                        pointTemp.Th = 40;
                    }
                    else if ((pointTemp.Th) > 320)
                    {
                        pointTemp.Th = 320;
                    }

                    // 有効範囲制限
                    if (pointTemp.R >= 4000)
                    {
                        // The radius is capped at 4000 mm, the edge of the plotted range.
                        pointTemp.R = 4000;
                    }

                    // Assigning by index replaces the item in the ObservableCollection, which the
                    // outline series reads at the next InvalidatePlot.
                    DataPoints2[indexOfPointToMove] = pointTemp;
                    // The change is written to DataPoints first and then rebuilt into
                    // GraphDataPoints, so the closing duplicate point stays in step with vertex 0.
                    PXPoint.ConvertPolygon(DataPoints2, DataPoints);
                    SelectedPointItem = DataPoints2[indexOfPointToMove];
                    selectedPointSeries.Clear();
                    selectedPointSeries.Add(DataPoints2[indexOfPointToMove]);
                    this.Model.InvalidatePlot(true);
                    e.Handled = true;
                }

                // dragパターン
                if (indexOfPointToMove >= 0 && indexOfOpposidePointToMove >= 0)
                {
                    // マウスポインタの位置
                    int count = DataPoints2.Count();
                    // Edge drag: index2 and ret1 are the two ends of the edge, and index1 and ret2
                    // are the vertices on either side, all wrapping around the polygon.
                    int index1 = (indexOfPointToMove - 1 + count) % count;
                    int index2 = (indexOfPointToMove + count) % count;
                    int ret1 = (indexOfPointToMove + 1 + count) % count;
                    int ret2 = (indexOfPointToMove + 2 + count) % count;
                    double s1 = DataPoints2[index2].X;
                    double s2 = DataPoints2[index2].Y;
                    double s3 = DataPoints2[ret1].X;
                    double s4 = DataPoints2[ret1].Y;
                    double s5 = DataPoints2[index1].X;
                    double s6 = DataPoints2[index1].Y;
                    double s7 = DataPoints2[ret2].X;
                    double s8 = DataPoints2[ret2].Y;

                    double cursorX = Series[number].InverseTransform(e.Position).X;
                    double cursorY = Series[number].InverseTransform(e.Position).Y;

                    // 2次元配列
                    // [a b
                    // c d]の3番目の値
                    double a = s2 - s4;
                    double b = s3 - s1;
                    // With the edge direction (b, -a), the equation a·x + b·y + c = 0 is the line
                    // through the cursor parallel to the edge.
                    double c = (-a) * cursorX - b * cursorY;

                    // 2次元配列
                    // [a b
                    // c d]の4番目の値
                    double d = b;
                    double e_one = -a;

                    double f = a * s2 - b * s1;
                    double g = b;
                    double h = -a;
                    // The lines d·x + e_one·y + f = 0 and g·x + h·y + i = 0 are the perpendiculars
                    // to the edge through its two ends. Each new end is where its perpendicular
                    // meets the cursor line, so the edge slides parallel to itself and keeps its
                    // length.
                    double i = a * s4 - b * s3;

                    double point_one_x;
                    double point_one_y;
                    double point_two_x;
                    double point_two_y;

                    // []の隙間を0.001とするか、割る値の中に0を入れないことでエラーを回避する
                    if (Math.Abs(a) < Math.Pow(10, -3))
                    {
                        // Near-horizontal edge: both ends keep their X and take the cursor's Y,
                        // since -c / b reduces to cursorY when a is zero.
                        point_one_x = s1;
                        point_one_y = 0.0 + -(c / b);
                        point_two_x = s3;
                        point_two_y = 0.0 + -(c / b);
                    }
                    else if (Math.Abs(b) < Math.Pow(10, -3))
                    {
                        // Near-vertical edge: both ends keep their Y and take the cursor's X. For
                        // an edge from (1000, 0) to (1000, 1000) and a cursor at (1200, 400), the
                        // preview ends are (1200, 0) and (1200, 1000).
                        point_one_x = 0.0 + -(c / a);
                        point_one_y = s2;
                        point_two_x = 0.0 + -(c / a);
                        point_two_y = s4;
                    }
                    // x軸 y軸に沿っている図形以外はこっちに変換する
                    else
                    {
                        // 逆行列の計算
                        point_one_x = (b * f - e_one * c) / (a * e_one - d * b);
                        // The general branch applies Cramer's rule to each pair of lines. The
                        // determinant, -(a² + b²), is non-zero here because both a and b are at
                        // least 0.001 in size.
                        point_one_y = (d * c - a * f) / (a * e_one - d * b);
                        point_two_x = (b * i - h * c) / (a * h - g * b);
                        point_two_y = (g * c - a * i) / (a * h - g * b);
                    }

                    // Indexes 1 to 4 are tags rather than polygon positions; the release handler
                    // finds the four points by these tags.
                    PXPoint result = new PXPoint(point_one_x, point_one_y, 1, MountAngle);
                    PXPoint result2 = new PXPoint(point_two_x, point_two_y, 2, MountAngle);
                    PXPoint pointDragFirst = new PXPoint(s5, s6, 3, MountAngle);
                    PXPoint pointDragLast = new PXPoint(s7, s8, 4, MountAngle);

                    // Both end points of the dragged edge get the same 0.5° snap as single-point
                    // moves, so the preview shows the angle that will be committed on release.
                    var roundTh1 = Math.Floor((result.Th - 0.24) / 0.5) * 0.5 + 0.5;
                    result.Th = roundTh1;
                    var roundTh2 = Math.Floor((result2.Th - 0.24) / 0.5) * 0.5 + 0.5;
                    result2.Th = roundTh2;


                    // The preview runs previous vertex, new first end, new second end, next
                    // vertex, so the dashed line also shows the two neighbouring edges.
                    dragPoints.Clear();
                    dragPoints.Add(pointDragFirst);
                    dragPoints.Add(result);
                    dragPoints.Add(result2);
                    dragPoints.Add(pointDragLast);

                    // ドラッグ中のポイントの表示
                    this.Model.InvalidatePlot(true);
                    e.Handled = true;
             }
            };
            // Release over the polygon outline. An edge drag is validated on a copy and written
            // only when every check passes. A vertex move is already in DataPoints, so the release
            // only resets the display state.
            Series[number].MouseUp += (s, e) =>
            {
                // 読み取り専用
                if (AppSettings.Instance.IsFileReadOnlyOpen == true)
                {
                    e.Handled = true;
                    return;
                }

                // ドラッグ位置に移動させる
                if (dragPoints.Any())
                {
                    PXPoint p1 = dragPoints.First(p => p.Index == 1);
                    PXPoint p2 = dragPoints.First(p => p.Index == 2);
                    PXPoint p3 = dragPoints.First(p => p.Index == 3);
                    PXPoint p4 = dragPoints.First(p => p.Index == 4);

                    // Validation runs on a deep copy, so a rejected drop leaves the stored polygon
                    // untouched.
                    ObservableCollection<PXPoint> dataPoints2Temp = new ObservableCollection<PXPoint>(AreaGraphData.AreaSettings[number].DataPoints);
                    for (int i = 0; i < dataPoints2Temp.Count; i++)
                    {
                        dataPoints2Temp[i] = new PXPoint(dataPoints2Temp[i]);
                    }
                    // Only the two edge ends change in the copy; p1 and p2 still carry the preview
                    // tags 1 and 2 as their Index.
                    dataPoints2Temp[indexOfPointToMove] = p1;
                    dataPoints2Temp[indexOfOpposidePointToMove] = p2;

                    // 逆回転が存在するか
                    bool isCross = false;
                    // Any drop in angle between consecutive vertices means the dragged edge
                    // crossed a neighbour, and the drop is reported as CrossLine.
                    for (int i = 0; i < dataPoints2Temp.Count - 1; i++)
                    {
                        // The loop compares each vertex only with the next one in list order, so
                        // the pair from the last vertex back to vertex 0 is not tested.
                        if (dataPoints2Temp[i].Th > dataPoints2Temp[i + 1].Th)
                        {
                            isCross = true;
                            break;
                        }
                    }

                    // The polygon must still contain the sensor origin (0,0); otherwise the drop
                    // is reported as CannotDraw. The checks are tried in order and only the first
                    // failure is reported.
                    if (PXPoint.HitTest(
                        new PXPoint(0, 0, 0, 0),
                        dataPoints2Temp) == false)
                    {
                        // The error command is raised through a queued task onto the dispatcher,
                        // so it runs after this mouse handler has finished rather than inside it.
                        Task.Run(() =>
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                                this.ErrorCallBack.Execute(ErrorCode.CannotDraw)));
                        });
                    }
                    else if (!(p1.Th >= 40 && p1.Th <= 320) ||
                        !(p2.Th >= 40 && p2.Th <= 320))
                    {
                        Task.Run(() =>
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            this.ErrorCallBack.Execute(ErrorCode.CannotDrop)));
                        });
                    }
                    else if (p1.R > 4000 || p2.R > 4000)
                    {
                        Task.Run(() =>
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            this.ErrorCallBack.Execute(ErrorCode.OutOfRange)));
                        });
                    }
                    else if (isCross == true)
                    {
                        Task.Run(() =>
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            this.ErrorCallBack.Execute(ErrorCode.CrossLine)));
                        });
                    }
                    else
                    {
                        // Undo is recorded only for an accepted drop, just before DataPoints
                        // changes.
                        PushUndoList();
                        // Points are rebuilt from R and Th, with the vertex's own index and the
                        // current mount angle, rather than stored as the raw preview points.
                        PXPoint p1New = new PXPoint(0, 0, indexOfPointToMove, p1.R, p1.Th, MountAngle);
                        PXPoint p2New = new PXPoint(0, 0, indexOfOpposidePointToMove, p2.R, p2.Th, MountAngle);
                        AreaGraphData.AreaSettings[number].DataPoints[indexOfPointToMove] = p1New;
                        AreaGraphData.AreaSettings[number].DataPoints[indexOfOpposidePointToMove] = p2New;

                        // GraphDataPoints is rebuilt from the updated DataPoints, so the outline
                        // and fill show the accepted edge.
                        PXPoint.ConvertPolygon(AreaGraphData.AreaSettings[number].DataPoints, AreaGraphData.AreaSettings[number].GraphDataPoints);
                    }
                }
                // These resets also run after a rejected drop, so the preview disappears and the
                // stored polygon is shown unchanged.
                indexOfPointToMove = -1;
                indexOfOpposidePointToMove = -1;
                isLinearMode = false;
                linearModeStandardPoint = null;
                Series[number].LineStyle = LineStyle.Solid;
                dragPoints.Clear();
                this.Model.InvalidatePlot(true);
                // Resets the scaled preview to 100% after every edit, which removes the dashed
                // scaled overlay.
                Scaling = 100;
                moveFlag = false;

                // ゾーン表示中の色消し
                viewAreaSeries.ItemsSource = ViewItems;

                Cursor = Cursors.Arrow;

                // The page view model is told of a change after every release on the outline,
                // including plain clicks and rejected drops.
                GraphDataModified();

                e.Handled = true;
            };
            // Press on an arc end handle. As with the outline, the first press on an inactive area
            // only activates it. A left press within 10 px of a handle sets indexOfPointToMove to
            // that handle, 0 or 1.
            ArcSeries[number].MouseDown += (s, e) =>
            {
                // 読み取り専用
                if (AppSettings.Instance.IsFileReadOnlyOpen == true)
                {
                    e.Handled = true;
                    return;
                }

                ObservableCollection<PXPoint> GraphDataPoints = AreaGraphData.AreaSettings[number].GraphDataPoints;
                ObservableCollection<PXPoint> ArcPoints = AreaGraphData.AreaSettings[number].ArcPoints;

                // 画面上の点に最も近いデータポインタを算出
                int indexTemp = (int)Math.Round(e.HitTestResult.Index);
                // 非アクティブなエリアだった場合にアクティブ変更してKillMove
                if (SelectedAreaIndex != number)
                {
                    SelectedAreaIndex = number;

                    e.Handled = true;
                    return;
                }

                moveFlag = true;

                // ゾーン表示中の色消し
                viewAreaSeries.ItemsSource = null;

                // 移動中の表示
                Cursor = Cursors.Cross;
                // 左クリックが押されていたらポイントを移動させる
                if (e.ChangedButton == OxyMouseButton.Left)
                {
                    // マウスポインタがあるDataPointを算出
                    ScreenPoint closestPointToCursorTemp = ArcSeries[number].Transform(ArcPoints[indexTemp].ToDataPoint());

                    // The undo state is pushed even when the click misses both arc handles, in
                    // which case no point moves.
                    PushUndoList();
                    if ((closestPointToCursorTemp - e.Position).Length < 10)
                    {
                        indexOfPointToMove = indexTemp;
                        SelectedPointItem = ArcPoints[indexTemp];
                    }

                    // 移動してる色表示
                    PieSeries[number].LineStyle = LineStyle.DashDot;
                    this.Model.InvalidatePlot(true);
                    e.Handled = true;
                }
            };
            // Move over the handles: the grabbed end follows the cursor's angle within its limits,
            // and both ends take the grabbed end's radius.
            ArcSeries[number].MouseMove += (s, e) =>
            {
                ObservableCollection<PXPoint> GraphDataPoints = AreaGraphData.AreaSettings[number].GraphDataPoints;
                ObservableCollection<PXPoint> ArcPoints = AreaGraphData.AreaSettings[number].ArcPoints;
                // マウスポインタの位置
                if (indexOfPointToMove >= 0)
                {
                    PXPoint pointTemp = new PXPoint(ArcSeries[number].InverseTransform(e.Position), indexOfPointToMove, MountAngle);
                    // Index 0 is the arc start and index 1 the arc end. Each end must stay 0.5°
                    // inside the other and within 40°–320°.
                    double first = (indexOfPointToMove == 1) ? (ArcPoints[0].Th + 0.5) : 40d;
                    // For example, with the start at 90° the end handle can range from 90.5° to
                    // 320°, so a cursor at 330° leaves the end at 320°.
                    double last = (indexOfPointToMove == 0) ? (ArcPoints[1].Th - 0.5) : 320d;

                    var roundTh = Math.Floor((pointTemp.Th - 0.24) / 0.5) * 0.5 + 0.5;
                    pointTemp.Th = roundTh;
                    // 角度制限
                    if (first < pointTemp.Th && pointTemp.Th < last)
                    {
                        // Every branch stores pointTemp itself, so the radius check below changes
                        // the stored point.
                        ArcPoints[indexOfPointToMove] = pointTemp;
                    }
                    else if ((pointTemp.Th) <= first)
                    {
                        pointTemp.Th = first;
                        ArcPoints[indexOfPointToMove] = pointTemp;
                    }
                    else if (last <= (pointTemp.Th))
                    {
                        pointTemp.Th = last;
                        ArcPoints[indexOfPointToMove] = pointTemp;
                    }

                    // 有効範囲制限
                    if (pointTemp.R >= 4000)
                    {
                        ArcPoints[indexOfPointToMove].R = 4000;
                    }

                    // `^ 1` selects the other arc end, which is given the same radius so that both
                    // ends lie on one circle.
                    ArcPoints[indexOfPointToMove ^ 1] = new PXPoint(0, 0, ArcPoints[indexOfPointToMove ^ 1].Index, ArcPoints[indexOfPointToMove].R, ArcPoints[indexOfPointToMove ^ 1].Th, ArcPoints[indexOfPointToMove ^ 1].Th0);
                    // ConvertPie redraws the sector, sampling every 2° while indexOfPointToMove is
                    // set.
                    ConvertPie(number);
                    SelectedPointItem = ArcPoints[indexOfPointToMove];
                    selectedPointSeries.Clear();
                    selectedPointSeries.Add(ArcPoints[indexOfPointToMove]);
                    this.Model.InvalidatePlot(true);
                    e.Handled = true;
                }
            };
            // Release over the handles: clears the drag state and rebuilds the sector for the
            // final view.
            ArcSeries[number].MouseUp += (s, e) =>
            {
                // 読み取り専用
                if (AppSettings.Instance.IsFileReadOnlyOpen == true)
                {
                    e.Handled = true;
                    return;
                }

                // Clearing indexOfPointToMove before ConvertPie makes the final rebuild use the
                // 0.5° step instead of the 2° drag step.
                indexOfPointToMove = -1;
                isLinearMode = false;
                linearModeStandardPoint = null;
                PieSeries[number].LineStyle = LineStyle.Solid;
                ConvertPie(number);
                this.Model.InvalidatePlot(true);
                Scaling = 100;
                moveFlag = false;

                // ゾーン表示中の色消し
                viewAreaSeries.ItemsSource = ViewItems;

                Cursor = Cursors.Arrow;

                GraphDataModified();

                e.Handled = true;
            };
            // Press on the arc outline: picks the start edge, the end edge or the arc itself from
            // the hit index, for the move handler to act on.
            ArcLineSeries[number].MouseDown += (s, e) =>
            {
                // 読み取り専用
                if (AppSettings.Instance.IsFileReadOnlyOpen == true)
                {
                    e.Handled = true;
                    return;
                }

                ObservableCollection<PXPoint> GraphDataPoints = AreaGraphData.AreaSettings[number].GraphDataPoints;
                ObservableCollection<PXPoint> ArcPoints = AreaGraphData.AreaSettings[number].ArcPoints;

                // 非アクティブなエリアだった場合にアクティブ変更してKillMove
                if (SelectedAreaIndex != number)
                {
                    SelectedAreaIndex = number;

                    e.Handled = true;
                    return;
                }

                moveFlag = true;

                // ゾーン表示中の色消し
                viewAreaSeries.ItemsSource = null;

                // 移動中の表示
                Cursor = Cursors.Cross;

                // マウスポインタの位置
                if (e.ChangedButton == OxyMouseButton.Left)
                {
                    // Undo is recorded at the press, since the moves write straight into
                    // ArcPoints.
                    PushUndoList();
                    // Hit indices below 1 are the start edge and those past Count-2 are the end
                    // edge; GraphDataPoints begins and ends at the origin. Anything else is the
                    // arc itself, marked 2, which changes the radius.
                    if (e.HitTestResult.Index < 1)
                    {
                        // For example, with 10 arc samples GraphDataPoints holds 12 points, so an
                        // index of 0.4 picks the start edge, 10.4 the end edge and 5.0 the radius.
                        indexOfPointToMove = 0;
                    }
                    else if (e.HitTestResult.Index > (GraphDataPoints.Count - 2))
                    {
                        indexOfPointToMove = 1;
                    }
                    else
                    {
                        indexOfPointToMove = 2;
                    }

                    this.Model.InvalidatePlot(true);
                    e.Handled = true;
                }
            };
            // Move over the arc outline. Dragging an end edge changes only that end's angle, with
            // the same limits and snapping as the handles. Dragging the arc itself changes both
            // radii together.
            ArcLineSeries[number].MouseMove += (s, e) =>
            {
                // 読み取り専用
                if (AppSettings.Instance.IsFileReadOnlyOpen == true)
                {
                    e.Handled = true;
                    return;
                }

                ObservableCollection<PXPoint> GraphDataPoints = AreaGraphData.AreaSettings[number].GraphDataPoints;
                ObservableCollection<PXPoint> ArcPoints = AreaGraphData.AreaSettings[number].ArcPoints;
                // マウスポインタの位置
                if (indexOfPointToMove == 0 || indexOfPointToMove == 1)
                {
                    // ArcSeries shares the axes of this series, so its InverseTransform gives the
                    // same model coordinates.
                    PXPoint pointTemp = new PXPoint(ArcSeries[number].InverseTransform(e.Position), indexOfPointToMove, MountAngle);
                    double first = (indexOfPointToMove == 1) ? (ArcPoints[0].Th + 0.5) : 40;
                    double last = (indexOfPointToMove == 0) ? (ArcPoints[1].Th - 0.5) : 320;

                    var roundTh = Math.Floor((pointTemp.Th - 0.24) / 0.5) * 0.5 + 0.5;
                    pointTemp.Th = roundTh;
                    // 角度制限
                    if (first < pointTemp.Th && pointTemp.Th < last)
                    {
                        // The point is rebuilt with its own radius and Th0, so only the angle
                        // follows the cursor.
                        ArcPoints[indexOfPointToMove] = new PXPoint(0, 0, indexOfPointToMove, ArcPoints[indexOfPointToMove].R, pointTemp.Th, ArcPoints[indexOfPointToMove].Th0);
                    }
                    else if (pointTemp.Th <= first)
                    {
                        pointTemp.Th = first;
                        ArcPoints[indexOfPointToMove] = new PXPoint(0, 0, indexOfPointToMove, ArcPoints[indexOfPointToMove].R, pointTemp.Th, ArcPoints[indexOfPointToMove].Th0);
                    }
                    else if (last <= pointTemp.Th)
                    {
                        pointTemp.Th = last;
                        ArcPoints[indexOfPointToMove] = new PXPoint(0, 0, indexOfPointToMove, ArcPoints[indexOfPointToMove].R, pointTemp.Th, ArcPoints[indexOfPointToMove].Th0);
                    }
                    ConvertPie(number);
                    // ドラッグ中のポイントの表示
                    this.Model.InvalidatePlot(true);
                    e.Handled = true;
                }
                else if (indexOfPointToMove == 2)
                {
                    PXPoint pointDrag = new PXPoint(ArcSeries[number].InverseTransform(e.Position), indexOfPointToMove, MountAngle);
                    // A radius drag only applies while the cursor lies within the arc's angular
                    // range.
                    if (ArcPoints[0].Th <= pointDrag.Th && pointDrag.Th <= ArcPoints[1].Th)
                    {
                        // Both ends take the cursor's radius, capped at 4000 mm, and keep their
                        // angles.
                        ArcPoints[0] = new PXPoint(0, 0, 0, ((pointDrag.R > 4000) ? 4000 : (pointDrag.R)), ArcPoints[0].Th, ArcPoints[0].Th0);
                        ArcPoints[1] = new PXPoint(0, 0, 1, ((pointDrag.R > 4000) ? 4000 : (pointDrag.R)), ArcPoints[1].Th, ArcPoints[1].Th0);
                        ConvertPie(number);
                        this.Model.InvalidatePlot(true);
                    }
                    // The move is marked handled even when the cursor lies outside the arc's range
                    // and nothing changes.
                    e.Handled = true;
                }
            };
            ArcLineSeries[number].MouseUp += (s, e) =>
            {
                // 読み取り専用
                if (AppSettings.Instance.IsFileReadOnlyOpen == true)
                {
                    e.Handled = true;
                    return;
                }

                // As with the handles, the drag index is cleared before ConvertPie, so the final
                // sector uses the finer 0.5° step.
                indexOfPointToMove = -1;
                isLinearMode = false;
                linearModeStandardPoint = null;
                PieSeries[number].LineStyle = LineStyle.Solid;
                ConvertPie(number);
                this.Model.InvalidatePlot(true);
                Scaling = 100;
                moveFlag = false;

                // ゾーン表示中の色消し
                viewAreaSeries.ItemsSource = ViewItems;

                Cursor = Cursors.Arrow;

                GraphDataModified();

                e.Handled = true;
            };
        }
        /// <summary>
        /// Rebuilds the area's GraphDataPoints as a filled sector from ArcPoints. With ends at 90°
        /// and 100° and the 0.5° step, there are 21 samples (90°, 90.5°, …, 100°) between the two
        /// origin points, 23 points in all.
        /// </summary>
        private void ConvertPie(int number)
        {
            // The sector runs from the smaller to the larger of the two end angles, whichever
            // handle holds which.
            ObservableCollection<PXPoint> arcPoints = AreaGraphData.AreaSettings[number].ArcPoints;
            // 円弧の開始角と終了角
            var firstTh = Math.Min(arcPoints[0].Th, arcPoints[1].Th);
            var lastTh = Math.Max(arcPoints[0].Th, arcPoints[1].Th);
            // Uses 2° sampling while dragging to keep redraws light, and 0.5° once the drag has
            // ended.
            var spacing = indexOfPointToMove >= 0 ? 2.0d : 0.5d;
            // dataPointsを上書きして表示
            ObservableCollection<PXPoint> dataPoints = AreaGraphData.AreaSettings[number].GraphDataPoints;
            // Rebuilds the pie as origin → arc samples → origin, which closes the filled sector.
            // The arc uses arcPoints[0].R for every sample.
            dataPoints.Clear();
            dataPoints.Add(new PXPoint(0, 0, (0), 0));
            // If the end angle is not a whole step past the start, the last sample falls short of
            // lastTh.
            for (var th = firstTh; th <= lastTh; th += spacing)
            {
                dataPoints.Add(new PXPoint(0, 0, (0), arcPoints[0].R, th, MountAngle));
            }
            dataPoints.Add(new PXPoint(0, 0, (0), 0));
        }
        /// <summary>
        /// Rebuilds the model's series list from the series Init built, in drawing order: inactive
        /// areas, the active area, the overlay, the undetectable sector, the vehicle, the scaled
        /// copy, the drag preview and the selected point. The active outline is first made fully
        /// opaque, and that colour stays on the series object until Init builds a new one. Finally
        /// the angle and X axes are reoriented and the command states refreshed.
        /// </summary>
        private void AreaActive()
        {
            // Plotをクリアしないと、ずっとシリーズを増やしてしまう
            Model.Series.Clear();

            // アクティブなエリアの見やすさアップ
            Series[SelectedAreaIndex].Color = OxyColor.FromAColor(255, Series[SelectedAreaIndex].Color);
            // 非アクティブなエリアを先に描画　アクティブなエリアは最後
            foreach (int i in Enumerable.Range(0, 3).OrderBy(v => v != SelectedAreaIndex).Reverse())
            {
                // Reversing the active-first order puts the active area last, so it is drawn on
                // top. With SelectedAreaIndex 1, OrderBy gives 1, 0, 2 and the loop runs 2, 0, 1.
                if (AreaGraphData.AreaSettings[i].AreaSettingMode == Drivers.PX.Commnad.AreaSettingModes.Arc)
                {
                    // Arc areas add the filled sector, its outline and then the handles, with
                    // handles visible only on the active area.
                    Model.Series.Add(PieSeries[i]);

                    // 円弧処理を表示しているときはアクティブなPointだけ円弧表示にする
                    ArcSeries[i].MarkerType = (
                        i == SelectedAreaIndex)
                        ? (MarkerType.Circle)
                        : (MarkerType.None);

                    Model.Series.Add(ArcLineSeries[i]);
                    Model.Series.Add(ArcSeries[i]);
                }
                else
                {
                    // Polygon areas add the fill under the outline, and inactive outlines hide
                    // their vertex markers.
                    Model.Series.Add(AreaSeries[i]);

                    // アクティブなPointだけ頂点を表示
                    Series[i].MarkerType = (
                        i == SelectedAreaIndex)
                        ? (MarkerType.Circle)
                        : (MarkerType.None);

                    Model.Series.Add(Series[i]);
                }
            }

            // The overlay is added after all zones, so it draws above them.
            Model.Series.Add(viewAreaSeries);

            // ポリゴンの描画　重ねて描画できてなかったため、こっちで処理する
            ObservableCollection<PXPoint> 空間をもつポイント = new ObservableCollection<PXPoint>()
            {
                new PXPoint(0, 0,0, 0),
            };

            // Draws the -40° to 40° sector, out to 4000 mm, as a filled undetectable area,
            // matching the 40°–320° editing limit.
            for (int i = -40; i <= 40; ++i)
            {
                // One point per whole degree from -40° to 40° at 4000 mm gives 81 points between
                // the two points at (0, 0).
                空間をもつポイント.Add(new PXPoint(0, 0, (i), 4000, (i + 0), MountAngle));
            }
            空間をもつポイント.Add(new PXPoint(0, 0, (80), 0));

            Color tempColor = (Color)FindResource("ColorPrimary300");
            // A new series is created on every redraw. The plot's mouse handlers read this
            // property each time, so they always transform through the instance currently in the
            // model.
            UndetectAreaSeries = new AreaSeries
            {
                ItemsSource = 空間をもつポイント,
                Color = OxyColor.FromArgb(tempColor.A, tempColor.R, tempColor.G, tempColor.B),
                Fill = OxyColor.FromArgb(tempColor.A, tempColor.R, tempColor.G, tempColor.B),
                MarkerType = MarkerType.None,
                DataFieldX = @"X",
                DataFieldY = @"Y",
            };

            Model.Series.Add(UndetectAreaSeries);

            // The vehicle outline is drawn only when the sensor offsets fit inside the vehicle
            // dimensions.
            if ((IsAgvSizeEnabled == true)
                && (AgvFrontToLidarLength <= AgvSideLength)
                && (AgvSideToLidarLength <= AgvFrontLength))
            {
                // A closed rectangle (five points, the last equal to the first) giving the vehicle
                // body relative to the sensor at the origin.
                ObservableCollection<PXPoint> agvSize = new ObservableCollection<PXPoint>()
                {
                    new PXPoint((double)(AgvSideToLidarLength - AgvFrontLength), (double)AgvFrontToLidarLength, 0, 0),
                    new PXPoint((double)(AgvSideToLidarLength - AgvFrontLength), (double)(AgvFrontToLidarLength - AgvSideLength), 1, 0),
                    new PXPoint((double)AgvSideToLidarLength, (double)(AgvFrontToLidarLength - AgvSideLength), 2, 0),
                    new PXPoint((double)AgvSideToLidarLength, (double)AgvFrontToLidarLength, 3, 0),
                    new PXPoint((double)(AgvSideToLidarLength - AgvFrontLength), (double)AgvFrontToLidarLength, 4, 0),
                };

                // The line colour and the fill colour of the vehicle come from two separate
                // resources.
                Color changeColorPrimary500;
                changeColorPrimary500 = (Color)FindResource("ColorAGVLine");
                Color PrimaryColorLineColor = changeColorPrimary500;

                changeColorPrimary500 = (Color)FindResource("ColorAGVZone");
                Color PrimaryColorLine2Color = changeColorPrimary500;

                AgvLineSeries = new LineSeries
                {
                    ItemsSource = agvSize,
                    Color = OxyColor.FromArgb(PrimaryColorLineColor.A, PrimaryColorLineColor.R, PrimaryColorLineColor.G, PrimaryColorLineColor.B),
                    MarkerType = MarkerType.None,
                    DataFieldX = @"X",
                    DataFieldY = @"Y",
                };

                AgvAreaSeries = new AreaSeries
                {
                    ItemsSource = agvSize,
                    Color = OxyColor.FromArgb(PrimaryColorLine2Color.A, PrimaryColorLine2Color.R, PrimaryColorLine2Color.G, PrimaryColorLine2Color.B),
                    DataFieldX = @"X",
                    DataFieldY = @"Y",
                };

                Model.Series.Add(AgvLineSeries);
                Model.Series.Add(AgvAreaSeries);

                ObservableCollection<PXPoint> agvPie = new ObservableCollection<PXPoint>();
                // Draws an 11-point circle of radius 50 at 36° steps, which marks the sensor
                // position.
                for (int i = 0; i < (360 / 36) + 1; i++)
                {
                    agvPie.Add(new PXPoint(0d, 0d, i, 50, (36 * i), 0));
                }

                AgvPieSeries = new LineSeries
                {
                    ItemsSource = agvPie,
                    Color = OxyColors.Black,
                    MarkerType = MarkerType.None,
                    DataFieldX = @"X",
                    DataFieldY = @"Y",
                };

                Model.Series.Add(AgvPieSeries);
            }

            // アクティブなエリアを縮尺に応じて、重ねて描画する
            if ((Scaling != 100) && (AreaGraphData.AreaSettings[SelectedAreaIndex].IsEnable))
            {
                //縮尺データをつくる
                ObservableCollection<PXPoint> scalingPoints = new ObservableCollection<PXPoint>();
                // The scaled copy follows GraphDataPoints, so for an arc it includes the origin
                // points, whose radius of 0 stays 0 at any scale.
                for (var i = 0; i < AreaGraphData.AreaSettings[SelectedAreaIndex].GraphDataPoints.Count; i++)
                {
                    // The scaled preview multiplies each radius by Scaling percent. For example,
                    // Scaling 80 turns 2500 mm into 2000 mm, with angles kept.
                    scalingPoints.Add(new PXPoint(0, 0, (i), AreaGraphData.AreaSettings[SelectedAreaIndex].GraphDataPoints[i].R * Scaling * 0.01, AreaGraphData.AreaSettings[SelectedAreaIndex].GraphDataPoints[i].Th, AreaGraphData.AreaSettings[SelectedAreaIndex].GraphDataPoints[i].Th0));
                }

                // The dashed copy is a new series on each redraw and is not kept in a field. It
                // takes the colour of the active area's sector or fill.
                if (AreaGraphData.AreaSettings[SelectedAreaIndex].AreaSettingMode == Drivers.PX.Commnad.AreaSettingModes.Arc)
                {
                    Model.Series.Add(new LineSeries
                    {
                        ItemsSource = scalingPoints,
                        Color = PieSeries[SelectedAreaIndex].Color,
                        MarkerType = PieSeries[SelectedAreaIndex].MarkerType,
                        LineStyle = LineStyle.Dash,
                        DataFieldX = @"X",
                        DataFieldY = @"Y",
                    });
                }
                else
                {
                    Model.Series.Add(new LineSeries
                    {
                        ItemsSource = scalingPoints,
                        Color = AreaSeries[SelectedAreaIndex].Color,
                        MarkerType = AreaSeries[SelectedAreaIndex].MarkerType,
                        LineStyle = LineStyle.Dash,
                        DataFieldX = @"X",
                        DataFieldY = @"Y",
                    });
                }
            }

            // ドラッグ中のポイントの表示
            DragPointSeries.Color = colorZone[SelectedAreaIndex];
            // Added after the zones, so the dashed preview draws above them.
            Model.Series.Add(DragPointSeries);

            // 選択中ポイントの更新
            if ((SelectedPointItem != null) && (AreaGraphData.AreaSettings[SelectedAreaIndex].IsEnable))
            {
                ObservableCollection<PXPoint> DataPoints = AreaGraphData.AreaSettings[SelectedAreaIndex].GraphDataPoints;
                selectedPointSeries.Clear();
                selectedPointSeries.Add(SelectedPointItem);
                // Rebuilt on each redraw over selectedPointSeries, so the diamond follows
                // SelectedPointItem after any property change.
                SelectedPointSeries = new LineSeries
                {
                    ItemsSource = selectedPointSeries,
                    Color = OxyColors.Blue,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 5,
                    DataFieldX = @"X",
                    DataFieldY = @"Y",
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Blue,
                    MarkerStrokeThickness = 1.5,
                };
                Model.Series.Add(SelectedPointSeries);
            }

            // Swaps the start and end angles when UpsideDown is set, which mirrors the polar axis.
            // Removing and re-adding the axis makes the model pick up the changes.
            Angle.EndAngle = (UpsideDown == false)
                ? (270 - MountAngle)
                : (630 + MountAngle);
            // With MountAngle 30 and UpsideDown false, EndAngle is 240° and StartAngle 600°. With
            // UpsideDown true they become 660° and 300°, so the angles run the other way round.
            Angle.StartAngle = (UpsideDown == false)
                ? (630 - MountAngle)
                : (270 + MountAngle);
            Model.Axes.Remove(Angle);
            Model.Axes.Add(Angle);

            // The X axis is reversed along with it when UpsideDown is set.
            LinearAxisX.StartPosition = (UpsideDown == false) ? (0) : (1);
            LinearAxisX.EndPosition = (UpsideDown == false) ? (1) : (0);
            Model.Axes.Remove(LinearAxisX);
            Model.Axes.Add(LinearAxisX);

            // 表示に反映
            Model.InvalidatePlot(true);

            // The active area's mode may have changed, so the insert and delete buttons are
            // re-queried.
            this.InsertCommand.RaiseCanExecuteChanged();
            this.DeleteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Forwards an undo snapshot request to the settings tab's view model. The main window's
        /// current page must be a MainPageVm whose current tab is a PXControllerSettingTabPageVm;
        /// any other type makes a cast throw InvalidCastException.
        /// </summary>
        private void PushUndoList()
        {
            HGEngineeringTool.ViewModel.MainWindowVm vm
                = (HGEngineeringTool.ViewModel.MainWindowVm)Application.Current.MainWindow.DataContext;

            HGEngineeringTool.ViewModel.Pages.MainPageVm mainVm
                = (HGEngineeringTool.ViewModel.Pages.MainPageVm)vm.CurrentPageVm;

            HGEngineeringTool.ViewModel.Pages.PXControllerSettingTabPageVm pageVm
                = (HGEngineeringTool.ViewModel.Pages.PXControllerSettingTabPageVm)mainVm.CurrentTabPageVm;

            pageVm.PushUndoList();
        }

        /// <summary>
        /// Tells the settings tab's view model that the graph data changed, reaching it through the
        /// same chain of casts as PushUndoList.
        /// </summary>
        private void GraphDataModified()
        {
            HGEngineeringTool.ViewModel.MainWindowVm vm
                = (HGEngineeringTool.ViewModel.MainWindowVm)Application.Current.MainWindow.DataContext;

            HGEngineeringTool.ViewModel.Pages.MainPageVm mainVm
                = (HGEngineeringTool.ViewModel.Pages.MainPageVm)vm.CurrentPageVm;

            HGEngineeringTool.ViewModel.Pages.PXControllerSettingTabPageVm pageVm
                = (HGEngineeringTool.ViewModel.Pages.PXControllerSettingTabPageVm)mainVm.CurrentTabPageVm;
            pageVm.GraphDataModified();
        }

        /// <summary>
        /// Once the control is loaded, subscribes to the settings tab's two update events, which
        /// needs the same view model chain.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            HGEngineeringTool.ViewModel.Pages.PXControllerSettingTabPageVm pageVm
               = (HGEngineeringTool.ViewModel.Pages.PXControllerSettingTabPageVm)((HGEngineeringTool.ViewModel.Pages.MainPageVm)((HGEngineeringTool.ViewModel.MainWindowVm)Application.Current.MainWindow.DataContext).CurrentPageVm).CurrentTabPageVm;

            pageVm.AreaSettingUpdated += AreaGraphData_Updated;
            pageVm.GraphUpdated += ViewDataUpdated;
        }

        /// <summary>
        /// 表示グラフの再描画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewDataUpdated(object sender, EventArgs e)
        {
            // Skipped while a drag is in progress, so outside updates do not redraw mid-edit, and
            // also skipped when re-entered.
            if (isUpdate) { return; }
            if (moveFlag) { return; }

            // The flag is set only around the invalidate call, so a nested call made during that
            // call returns at once.
            isUpdate = true;
            Model.InvalidatePlot(true);
            isUpdate = false;
        }
        /// <summary>
        /// アクティブエリアのYZ調整後の再描画を行うために分けた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AreaGraphData_Updated(object sender, EventArgs e)
        {            
            // 表示に反映
            Model.InvalidatePlot(true);
        }
        /// <summary>
        /// Rebinds the overlay to ViewItems and redraws. This is skipped while a drag is running;
        /// the release handlers rebind the overlay themselves, so the latest ViewItems shows after
        /// release.
        /// </summary>
        private void Update()
        {
            if (isUpdate) { return; }
            if (moveFlag) { return; }

            isUpdate = true;

            // 表示と同じデータを持たせ閉じた図形を描画
            viewAreaSeries.ItemsSource = ViewItems;

            // 表示に反映
            Model.InvalidatePlot(true);

            isUpdate = false;
        }

        /// <summary>
        /// Classifies a point against a segment by distances. When the distances to both ends add
        /// up to the segment length within 0.001, the point lies on the segment and 0 is returned;
        /// otherwise -1 is returned if the point is nearer the first end and 1 if not. For the
        /// segment (0,0)–(2,0), (1,0) gives 1 + 1 - 2 = 0 and returns 0; (3,0) gives 3 + 1 - 2 = 2
        /// and returns 1.
        /// </summary>
        private int IsPointOnSegment(double x, double y, double x1, double y1, double x2, double y2)
        {
            double a = Math.Sqrt(Math.Pow(x - x1, 2) + Math.Pow(y - y1, 2));
            double b = Math.Sqrt(Math.Pow(x - x2, 2) + Math.Pow(y - y2, 2));
            double c = Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));

            // 誤差がある点があったため、誤差を吸収した値で比較
            if ((a + b) - c < 0.001)
            {
                // 線上の点
                return 0;
            }
            else if (a < b)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Inserts the proposed point into the active polygon. The point is first projected onto
        /// the line through vertices index-1 and index, and its radius and angle are limited.
        /// DataPoints is then re-sorted by angle and renumbered before GraphDataPoints is rebuilt.
        /// </summary>
        private void ExecuteInsertCommand()
        {
            ObservableCollection<PXPoint> pxPoints = AreaGraphData.AreaSettings[SelectedAreaIndex].DataPoints;
            ObservableCollection<PXPoint> graphDataPoints = AreaGraphData.AreaSettings[SelectedAreaIndex].GraphDataPoints;

            double r;
            double th;
            double angle = insertPoint.Th0;
            int index = insertPoint.Index;

            // Projects the requested point onto the edge between vertices index-1 and index, so
            // that inserted points lie on the existing outline.
            double pointOneX = pxPoints[(index + pxPoints.Count) % pxPoints.Count].X;
            double pointOneY = pxPoints[(index + pxPoints.Count) % pxPoints.Count].Y;
            double pointTwoX = pxPoints[(index - 1 + pxPoints.Count) % pxPoints.Count].X;
            double pointTwoY = pxPoints[(index - 1 + pxPoints.Count) % pxPoints.Count].Y;

            double a = pointOneY - pointTwoY;
            double b = pointTwoX - pointOneX;
            double c_one = (-b) * pointOneY - a * pointOneX;
            // The equation a·x + b·y + c_one = 0 is the edge line, and b·x - a·y = -c is the
            // perpendicular through the requested point; where they cross is the projection.
            double c = a * insertPoint.Y - b * insertPoint.X;

            // 2次元配列
            // [a b
            // c d]の4番目の値
            double d = b;
            // The general branch divides by a·e_one - d·b, which equals -(a² + b²) and is non-zero
            // for any edge of non-zero length.
            double e_one = -a;


            // []の隙間を0.001とするか、割る値の中に0を入れないことでエラーを回避する
            if (Math.Abs(a) < Math.Pow(10, -3))
            {
                insertPoint.X = insertPoint.X;
                // Near-horizontal edge: X is kept and Y becomes the edge's Y. For an edge from (0,
                // 1000) to (1000, 1000), a request at (400, 1100) becomes (400, 1000).
                insertPoint.Y = 0.0 + -(c_one / b);
            }
            else if (Math.Abs(b) < Math.Pow(10, -3))
            {
                // Near-vertical edge: Y is kept and X becomes the edge's X.
                insertPoint.X = 0.0 + -(c_one / a);
                insertPoint.Y = insertPoint.Y;
            }
            else
            {
                // 逆行列の計算
                insertPoint.X = (d * c - e_one * c_one) / (a * e_one - d * b);
                // The projection is onto the whole line, so a request beyond one end of the edge
                // lands beyond that end.
                insertPoint.Y = (d * c_one - a * c) / (a * e_one - d * b);
            }

            // Radius and angle are read from insertPoint after the projection has set its X and Y.
            r = insertPoint.R > 4000 ? 4000 : insertPoint.R;
            th = insertPoint.Th < 40 ? 40 : insertPoint.Th > 320 ? 320 : insertPoint.Th;
            // The inserted angle is clamped to 40°–320° and then snapped to 0.5°, the same as
            // dragged points.
            th = Math.Floor((th - 0.24) / 0.5) * 0.5 + 0.5;

            PushUndoList();

            // The insert index places the point only briefly; the sort by angle below decides its
            // final position, and the stable OrderBy keeps equal angles in their current order.
            pxPoints.Insert(index, new PXPoint(0, 0, (0), r, th, angle));

            // 角度でソートして挿入
            ObservableCollection<PXPoint> orderedPoints = new ObservableCollection<PXPoint>(
                pxPoints.OrderBy(p => p.Th).ToList());
            for (int j = 0; j < pxPoints.Count; ++j)
            {
                pxPoints[j] = orderedPoints[j];
                pxPoints[j].Index = j;
                pxPoints[j].Duplicate = 0;
            }

            // 重複判定
            foreach (var group in pxPoints.GroupBy(item => item.Th).Where(group => group.Count() > 1))
            {
                // Points that share an angle are numbered 1, 2, … through Duplicate in list order,
                // while points with a unique angle keep 0; two points at 120° get 1 and 2.
                int i = 1;
                foreach (var item in group)
                {
                    pxPoints[item.Index].Duplicate = i;
                    ++i;
                }
            }

            PXPoint.ConvertPolygon(pxPoints, graphDataPoints);
            insertPoint = null;
            this.InsertCommand.RaiseCanExecuteChanged();

            //挿入されたアイテムをアクティブ化を挿入したポインタを行うための処理
            for (int j = 0; j < pxPoints.Count(); j++)
            {
                // The new point is found by exact radius and angle. If another vertex matches
                // both, the last match in list order is selected.
                if (pxPoints[j].R.Equals(r))
                {
                    if (pxPoints[j].Th.Equals(th))
                    {
                        SelectedPointItem = pxPoints[j];
                    }
                }
            }
            this.Model.InvalidatePlot(true);
            GraphDataModified();
        }

        /// <summary>
        /// Enabled only for a polygon area that has a proposed insert point.
        /// </summary>
        private bool CanExecuteInsertCommand()
        {
            if (AreaGraphData.AreaSettings[SelectedAreaIndex].AreaSettingMode == Drivers.PX.Commnad.AreaSettingModes.Arc)
            {
                return false;
            }

            if (insertPoint == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes SelectedPointItem from the active polygon, renumbers the rest and selects the
        /// vertex now at the same position. Deleting index 2 of six selects the former vertex 3;
        /// deleting index 5 selects the new last vertex, 4.
        /// </summary>
        private void ExecuteDeleteCommand()
        {
            ObservableCollection<PXPoint> pxPoints = AreaGraphData.AreaSettings[SelectedAreaIndex].DataPoints;
            ObservableCollection<PXPoint> graphDataPoints = AreaGraphData.AreaSettings[SelectedAreaIndex].GraphDataPoints;
            int index = SelectedPointItem.Index;

            PushUndoList();

            if (SelectedPointItem != null)
            {
                if (index != -1)
                {
                    pxPoints.Remove(SelectedPointItem);
                }
            }

            for (int i = 0; i < pxPoints.Count(); i++)
            {
                pxPoints[i].Index = i;
            }

            // Clamps the index so that deleting the last vertex selects the new last one.
            index = (index > pxPoints.Count - 1) ? pxPoints.Count - 1 : index;

            PXPoint.ConvertPolygon(pxPoints, graphDataPoints);

            SelectedPointItem = pxPoints[index];
            deletePoint = null;
            this.DeleteCommand.RaiseCanExecuteChanged();

            this.Model.InvalidatePlot(true);
            GraphDataModified();
        }

        /// <summary>
        /// Enabled only for a polygon area with a vertex that passed the right-click delete checks.
        /// </summary>
        private bool CanExecuteDeleteCommand()
        {
            if (AreaGraphData.AreaSettings[SelectedAreaIndex].AreaSettingMode == Drivers.PX.Commnad.AreaSettingModes.Arc)
            {
                return false;
            }

            if (deletePoint == null)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
