// Stand-in for OxyPlot.Wpf: base of the WPF wrapper elements (axes, series, annotations) that
// each keep an OxyPlot.Core counterpart and copy their properties to it.
using System.Windows;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// A XAML element of a <see cref="Plot"/> backed by a PlotModel element.
    /// </summary>
    public abstract class PlotElement : FrameworkElement
    {
        /// <summary>
        /// Asks the plot that owns this element to update its model after a property changed.
        /// </summary>
        protected static void AppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PlotElement)d).UpdatePlot();
        }

        /// <summary>Updates the owning plot, if any.</summary>
        protected void UpdatePlot()
        {
            (this.Parent as Plot)?.InvalidatePlot(false);
        }

        /// <summary>
        /// Copies the properties of this element to its Core counterpart and returns that counterpart.
        /// </summary>
        internal abstract OxyPlot.PlotElement CreateElement();
    }
}
