/*
 * Shades a measured value plot's background from a controller's events and exposes the controller,
 * commands and sampling cycle that the control's markup binds to. Once loaded, it listens to the
 * controller's background-update event and its MeasuredValues collection: each update opens a new
 * coloured band or lengthens the latest one, and a Reset of the collection removes every band.
 * Unloading drops both subscriptions.
 */
using HGEngineeringTool.Model;
using ConetCommon;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OxyPlot;
using OxyPlot.Wpf;
using SolveRex;
using HGEngineeringTool.Properties;
using System.Windows.Controls.Primitives;
using HGEngineeringTool.UserControls.MeasuredValueGraph;

namespace HGEngineeringTool.UserControls.MeasuredValueGraph
{
    /// <summary>
    /// HLGMeasuredValueGraph.xaml の相互作用ロジック
    /// </summary>
    public partial class HLGMeasuredValueGraph : UserControl
    {
        /// <summary>
        /// Read from the application resources when the control is constructed, so
        /// Application.Current must define this key; the constructor then lowers its alpha.
        /// </summary>
        readonly Color errorOrAlarmBackgroundColor = (Color)System.Windows.Application.Current.FindResource("ColorError900");
        /// <summary>
        /// Same lookup for the colour used by the NotAcquired category.
        /// </summary>
        readonly Color notAquiredBackgroundColor = (Color)System.Windows.Application.Current.FindResource("ColorPrimary900");

        /// <summary>
        /// HlgController Property
        /// </summary>
        public static readonly DependencyProperty HlgControllerProperty = DependencyProperty.Register(
            "HlgController", typeof(HLGController), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                );
        /// <summary>
        /// ImageOutputCommand
        /// </summary>
        public static readonly DependencyProperty ImageOutputCommandProperty = DependencyProperty.Register(
            "ImageOutputCommand", typeof(DelegateCommand), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                );
        /// <summary>
        /// CSVOutputCommand
        /// </summary>
        public static readonly DependencyProperty CSVOutputCommandProperty = DependencyProperty.Register(
            "CSVOutputCommand", typeof(DelegateCommand), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                );

        /// <summary>
        /// No change callback is registered; the slider's DragStarted handler runs this command
        /// with the drag arguments as its parameter.
        /// </summary>
        public static readonly DependencyProperty StartSliderDragCommandProperty = DependencyProperty.Register(
            "StartSliderDragCommand", typeof(DelegateCommand), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null)
        );

        /// <summary>
        /// Run from DragCompleted; both slider commands need a bound value before a drag, since the
        /// handlers call Execute on them directly.
        /// </summary>
        public static readonly DependencyProperty CompletedSliderDragCommandProperty = DependencyProperty.Register(
            "CompletedSliderDragCommand", typeof(DelegateCommand), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null)
        );

        /// <summary>
        /// StartCommandProperty Property
        /// </summary>
        public static readonly DependencyProperty StartCommandProperty = DependencyProperty.Register(
            "StartCommand", typeof(DelegateCommand), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                );

        /// <summary>
        /// StopCommand Property
        /// </summary>
        public static readonly DependencyProperty StopCommandProperty = DependencyProperty.Register(
            "StopCommand", typeof(DelegateCommand), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                );

        /// <summary>
        /// pauseCommand Property
        /// </summary>
        public static readonly DependencyProperty PauseCommandProperty = DependencyProperty.Register(
            "PauseCommand", typeof(DelegateCommand), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                );

        /// <summary>
        /// Defaults to 0 and binds two-way by default, so a value edited through this control is
        /// written back to its bound source.
        /// </summary>
        public static readonly DependencyProperty SamplingCycleProperty = DependencyProperty.Register(
            "SamplingCycle", typeof(int), typeof(HLGMeasuredValueGraph),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
                );

        public HLGMeasuredValueGraph()
        {
            this.InitializeComponent();
            // Giving the inner grid this DataContext, not the control itself, lets grid bindings
            // reach the properties below while the DataContext a parent passes in stays in effect
            // for bindings set on this control.
            mainGrid.DataContext = this;
            Unloaded += UserControl_Unloaded;

            // Color is a struct, so this alters this instance's copy, which the constructor may do
            // to a readonly field; alpha 100 of 255 leaves plot content visible under a band.
            errorOrAlarmBackgroundColor.A = 100;
            notAquiredBackgroundColor.A = 100;
        }

        /// <summary>
        /// hgController
        /// </summary> 
        public HLGController HlgController
        {
            get { return (HLGController)GetValue(HlgControllerProperty); }
            set { SetValue(HlgControllerProperty, value); }
        }

        /// <summary>
        /// 画像で出力のCommand
        /// </summary>
        public DelegateCommand ImageOutputCommand
        {
            get { return (DelegateCommand)GetValue(ImageOutputCommandProperty); }
            set { SetValue(ImageOutputCommandProperty, value); }
        }

        /// <summary>
        /// CSVのCommand
        /// </summary>
        public DelegateCommand CSVOutputCommand
        {
            get { return (DelegateCommand)GetValue(CSVOutputCommandProperty); }
            set { SetValue(CSVOutputCommandProperty, value); }
        }

        public DelegateCommand StartSliderDragCommand
        {
            get { return (DelegateCommand)GetValue(StartSliderDragCommandProperty); }
            set { SetValue(StartSliderDragCommandProperty, value); }
        }

        public DelegateCommand CompletedSliderDragCommand
        {
            get { return (DelegateCommand)GetValue(CompletedSliderDragCommandProperty); }
            set { SetValue(CompletedSliderDragCommandProperty, value); }
        }

        /// <summary>
        /// StartCommand
        /// </summary>
        public DelegateCommand StartCommand
        {
            get { return (DelegateCommand)GetValue(StartCommandProperty); }
            set { SetValue(StartCommandProperty, value); }
        }

        /// <summary>
        /// StopCommand
        /// </summary>
        public DelegateCommand StopCommand
        {
            get { return (DelegateCommand)GetValue(StopCommandProperty); }
            set { SetValue(StopCommandProperty, value); }
        }

        /// <summary>
        /// PauseCommand
        /// </summary>
        public DelegateCommand PauseCommand
        {
            get { return (DelegateCommand)GetValue(PauseCommandProperty); }
            set { SetValue(PauseCommandProperty, value); }
        }
        public int SamplingCycle
        {
            get { return (int)GetValue(SamplingCycleProperty); }
            set { SetValue(SamplingCycleProperty, value); }
        }

        /// <summary>
        /// サンプリング周期テキストボックスのラベルのテキスト
        /// </summary>
        public string SamplingCycleLabel { get { return Properties.Resources.OtherMeasuredValueTimeLineSamplingCycle; } }

        /// <summary>
        /// The event args, not the command, are null-checked and passed on as the command
        /// parameter.
        /// </summary>
        private void Slider_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (e != null)
            {
                StartSliderDragCommand.Execute(e);
            }
        }
        private void Slider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (e != null)
            {
                CompletedSliderDragCommand.Execute(e);
            }
        }

        /// <summary>
        /// Removing before adding keeps a single subscription per handler when Loaded fires again,
        /// as it does each time the control re-enters a visual tree; removing an absent handler
        /// does nothing. Only the controller set at load time is hooked, since the property has no
        /// change callback.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (HlgController != null)
            {
                HlgController.MeasuredValues.CollectionChanged -= MeasuredValues_CollectionChanged;
                HlgController.EventMeasuredValueGraphBackgroundUpdated -= HgController_EventMeasuredValueGraphBackgroundUpdated;
                HlgController.MeasuredValues.CollectionChanged += MeasuredValues_CollectionChanged;
                HlgController.EventMeasuredValueGraphBackgroundUpdated += HgController_EventMeasuredValueGraphBackgroundUpdated;
            }
        }

        /// <summary>
        /// Detaching here stops the controller's events from reaching a control that has left the
        /// tree; the next Loaded attaches them again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (HlgController != null)
            {
                HlgController.MeasuredValues.CollectionChanged -= MeasuredValues_CollectionChanged;
                HlgController.EventMeasuredValueGraphBackgroundUpdated -= HgController_EventMeasuredValueGraphBackgroundUpdated;
            }
        }

        /// <summary>
        /// Normal draws nothing; the two other categories pick a colour, then a category that
        /// differs from the previous one opens a band and an unchanged one widens the last.
        /// Example: NotAcquired at XPoint 20, Width 5, after Normal adds a band over 20..25; the
        /// next NotAcquired update with Width 5 moves its right edge to 30.
        /// </summary>
        private void HgController_EventMeasuredValueGraphBackgroundUpdated(object sender, AnnotationEventArgs e)
        {
            Color color;
            switch (e.BackgroundColorType)
            {
                // Existing bands stay; whether the following update opens a new band depends only
                // on its LastBackgroundColorType.
                case AnnotationEventArgs.ColorType.Normal:
                    return;

                case AnnotationEventArgs.ColorType.ErrorOrAlarm:
                    color = errorOrAlarmBackgroundColor;
                    break;

                case AnnotationEventArgs.ColorType.NotAcquired:
                    color = notAquiredBackgroundColor;
                    break;

                // Unlisted enum values are ignored too.
                default:
                    return;
            }
            if (e.LastBackgroundColorType != e.BackgroundColorType)
            {
                var rectAnnotation = new RectangleAnnotation
                {
                    Fill = color,
                    MinimumX = e.XPoint,
                    MaximumX = e.XPoint + e.Width
                };
                // Bands build up in the annotation collection until a Reset of MeasuredValues
                // clears them.
                oxyPlot.Annotations.Add(rectAnnotation);
            }
            else
            {
                // An unchanged category with no annotation yet has nothing to widen and is
                // dropped.
                if (oxyPlot.Annotations.Count > 0)
                {
                    // Widening assumes the newest annotation is this category's band; a
                    // non-rectangle there makes the cast null and the update is dropped.
                    var rectAnnotation = oxyPlot.Annotations[oxyPlot.Annotations.Count - 1] as RectangleAnnotation;
                    if (rectAnnotation != null)
                    {
                        // Only the right edge moves, so consecutive updates of one category stay a
                        // single band.
                        rectAnnotation.MaximumX += e.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Only Reset is handled; adds, removes, replacements and moves leave the bands in place.
        /// </summary>
        private void MeasuredValues_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                oxyPlot.Annotations.Clear();
                // Redraws at once so the cleared bands vanish without waiting for new data.
                oxyPlot.InvalidatePlot();
            }
        }
    }
}
