// Stand-in for OxyPlot.Wpf: the axis elements used in XAML (Position, Minimum and Maximum are set there).
using System.Windows;
using OxyPlot.Axes;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// An axis of a <see cref="Plot"/>.
    /// </summary>
    public abstract class Axis : PlotElement
    {
        /// <summary>Position dependency property.</summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            nameof(Position), typeof(AxisPosition), typeof(Axis), new PropertyMetadata(AxisPosition.Left, AppearanceChanged));

        /// <summary>Where the axis is placed.</summary>
        public AxisPosition Position
        {
            get { return (AxisPosition)this.GetValue(PositionProperty); }
            set { this.SetValue(PositionProperty, value); }
        }

        /// <summary>Minimum dependency property.</summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN, AppearanceChanged));

        /// <summary>Maximum dependency property.</summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN, AppearanceChanged));

        /// <summary>The shown minimum (NaN: from the data).</summary>
        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        /// <summary>The shown maximum (NaN: from the data).</summary>
        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }

        /// <summary>The Core axis.</summary>
        protected abstract OxyPlot.Axes.Axis InternalAxis { get; }

        /// <summary>Copies the properties to the Core axis and returns it.</summary>
        public OxyPlot.Axes.Axis CreateModel()
        {
            this.InternalAxis.Position = this.Position;
            this.InternalAxis.Minimum = this.Minimum;
            this.InternalAxis.Maximum = this.Maximum;
            return this.InternalAxis;
        }

        internal override OxyPlot.PlotElement CreateElement() => this.CreateModel();
    }

    /// <summary>
    /// A linear axis.
    /// </summary>
    public class LinearAxis : Axis
    {
        /// <inheritdoc/>
        protected override OxyPlot.Axes.Axis InternalAxis { get; } = new OxyPlot.Axes.LinearAxis();
    }
}
