// Stand-in for OxyPlot.Wpf: the annotation elements the tool uses, each handing its properties
// to an OxyPlot.Core annotation.
using System.Windows;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// An annotation of a <see cref="Plot"/>.
    /// </summary>
    public abstract class Annotation : PlotElement
    {
        /// <summary>The Core annotation.</summary>
        protected abstract OxyPlot.Annotations.Annotation InternalAnnotation { get; }

        /// <summary>Copies the properties to the Core annotation and returns it.</summary>
        public virtual OxyPlot.Annotations.Annotation CreateModel()
        {
            return this.InternalAnnotation;
        }

        internal override OxyPlot.PlotElement CreateElement() => this.CreateModel();
    }

    /// <summary>
    /// An arrow annotation.
    /// </summary>
    public class ArrowAnnotation : Annotation
    {
        /// <summary>StartPoint dependency property.</summary>
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register(
            nameof(StartPoint), typeof(DataPoint), typeof(ArrowAnnotation), new PropertyMetadata(default(DataPoint), AppearanceChanged));

        /// <summary>EndPoint dependency property.</summary>
        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register(
            nameof(EndPoint), typeof(DataPoint), typeof(ArrowAnnotation), new PropertyMetadata(default(DataPoint), AppearanceChanged));

        /// <summary>Text dependency property.</summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(ArrowAnnotation), new PropertyMetadata(null, AppearanceChanged));

        /// <summary>TextPosition dependency property.</summary>
        public static readonly DependencyProperty TextPositionProperty = DependencyProperty.Register(
            nameof(TextPosition), typeof(DataPoint), typeof(ArrowAnnotation), new PropertyMetadata(DataPoint.Undefined, AppearanceChanged));

        private readonly OxyPlot.Annotations.ArrowAnnotation arrow = new OxyPlot.Annotations.ArrowAnnotation();

        /// <summary>The tail of the arrow.</summary>
        public DataPoint StartPoint
        {
            get { return (DataPoint)this.GetValue(StartPointProperty); }
            set { this.SetValue(StartPointProperty, value); }
        }

        /// <summary>The head of the arrow.</summary>
        public DataPoint EndPoint
        {
            get { return (DataPoint)this.GetValue(EndPointProperty); }
            set { this.SetValue(EndPointProperty, value); }
        }

        /// <summary>The text shown at the arrow.</summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        /// <summary>Where the text is placed (undefined: at the tail).</summary>
        public DataPoint TextPosition
        {
            get { return (DataPoint)this.GetValue(TextPositionProperty); }
            set { this.SetValue(TextPositionProperty, value); }
        }

        /// <inheritdoc/>
        protected override OxyPlot.Annotations.Annotation InternalAnnotation => this.arrow;

        /// <inheritdoc/>
        public override OxyPlot.Annotations.Annotation CreateModel()
        {
            this.arrow.StartPoint = this.StartPoint;
            this.arrow.EndPoint = this.EndPoint;
            this.arrow.Text = this.Text;
            this.arrow.TextPosition = this.TextPosition;
            return this.arrow;
        }
    }

    /// <summary>
    /// A rectangle annotation spanning MinimumX..MaximumX.
    /// </summary>
    public class RectangleAnnotation : Annotation
    {
        /// <summary>Fill dependency property.</summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            nameof(Fill), typeof(Color), typeof(RectangleAnnotation), new PropertyMetadata(Colors.LightBlue, AppearanceChanged));

        /// <summary>MinimumX dependency property.</summary>
        public static readonly DependencyProperty MinimumXProperty = DependencyProperty.Register(
            nameof(MinimumX), typeof(double), typeof(RectangleAnnotation), new PropertyMetadata(double.MinValue, AppearanceChanged));

        /// <summary>MaximumX dependency property.</summary>
        public static readonly DependencyProperty MaximumXProperty = DependencyProperty.Register(
            nameof(MaximumX), typeof(double), typeof(RectangleAnnotation), new PropertyMetadata(double.MaxValue, AppearanceChanged));

        private readonly OxyPlot.Annotations.RectangleAnnotation rectangle = new OxyPlot.Annotations.RectangleAnnotation();

        /// <summary>The fill colour.</summary>
        public Color Fill
        {
            get { return (Color)this.GetValue(FillProperty); }
            set { this.SetValue(FillProperty, value); }
        }

        /// <summary>The left end on the X axis.</summary>
        public double MinimumX
        {
            get { return (double)this.GetValue(MinimumXProperty); }
            set { this.SetValue(MinimumXProperty, value); }
        }

        /// <summary>The right end on the X axis.</summary>
        public double MaximumX
        {
            get { return (double)this.GetValue(MaximumXProperty); }
            set { this.SetValue(MaximumXProperty, value); }
        }

        /// <inheritdoc/>
        protected override OxyPlot.Annotations.Annotation InternalAnnotation => this.rectangle;

        /// <inheritdoc/>
        public override OxyPlot.Annotations.Annotation CreateModel()
        {
            var fill = this.Fill;
            this.rectangle.Fill = OxyColor.FromArgb(fill.A, fill.R, fill.G, fill.B);
            this.rectangle.MinimumX = this.MinimumX;
            this.rectangle.MaximumX = this.MaximumX;
            return this.rectangle;
        }
    }
}
