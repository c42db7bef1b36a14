// Stand-in for OxyPlot.Wpf: the series elements used in XAML; only their visibility is set by
// the tool, which is handed to the Core series.
using System.Windows;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// A series of a <see cref="Plot"/>.
    /// </summary>
    public abstract class Series : PlotElement
    {
        static Series()
        {
            VisibilityProperty.OverrideMetadata(typeof(Series), new PropertyMetadata(Visibility.Visible, AppearanceChanged));
        }

        /// <summary>The Core series.</summary>
        protected abstract OxyPlot.Series.Series InternalSeries { get; }

        /// <summary>Copies the properties to the Core series and returns it.</summary>
        public OxyPlot.Series.Series CreateModel()
        {
            this.InternalSeries.IsVisible = this.Visibility == Visibility.Visible;
            return this.InternalSeries;
        }

        internal override OxyPlot.PlotElement CreateElement() => this.CreateModel();
    }

    /// <summary>
    /// A line series.
    /// </summary>
    public class LineSeries : Series
    {
        /// <inheritdoc/>
        protected override OxyPlot.Series.Series InternalSeries { get; } = new OxyPlot.Series.LineSeries();
    }

    /// <summary>
    /// An area series.
    /// </summary>
    public class AreaSeries : Series
    {
        /// <inheritdoc/>
        protected override OxyPlot.Series.Series InternalSeries { get; } = new OxyPlot.Series.AreaSeries();
    }
}
