// Stand-in for OxyPlot.Wpf: the series elements used in XAML; their visibility, ItemsSource and
// data fields are handed to the Core series, and a change of the items updates the plot.
using System;
using System.Collections;
using System.Collections.Specialized;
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

        /// <summary>ItemsSource dependency property.</summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(Series), new PropertyMetadata(null, ItemsSourceChanged));

        /// <summary>DataFieldX dependency property.</summary>
        public static readonly DependencyProperty DataFieldXProperty = DependencyProperty.Register(
            nameof(DataFieldX), typeof(string), typeof(Series), new PropertyMetadata(null, AppearanceChanged));

        /// <summary>DataFieldY dependency property.</summary>
        public static readonly DependencyProperty DataFieldYProperty = DependencyProperty.Register(
            nameof(DataFieldY), typeof(string), typeof(Series), new PropertyMetadata(null, AppearanceChanged));

        /// <summary>The items to plot (DataPoints, or items read through DataFieldX/DataFieldY).</summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>The name of the items' X property.</summary>
        public string DataFieldX
        {
            get { return (string)this.GetValue(DataFieldXProperty); }
            set { this.SetValue(DataFieldXProperty, value); }
        }

        /// <summary>The name of the items' Y property.</summary>
        public string DataFieldY
        {
            get { return (string)this.GetValue(DataFieldYProperty); }
            set { this.SetValue(DataFieldYProperty, value); }
        }

        /// <summary>The Core series.</summary>
        protected abstract OxyPlot.Series.DataPointSeries InternalSeries { get; }

        /// <summary>Copies the properties to the Core series and returns it.</summary>
        public OxyPlot.Series.Series CreateModel()
        {
            this.InternalSeries.IsVisible = this.Visibility == Visibility.Visible;
            this.InternalSeries.ItemsSource = this.ItemsSource;
            this.InternalSeries.DataFieldX = this.DataFieldX;
            this.InternalSeries.DataFieldY = this.DataFieldY;
            return this.InternalSeries;
        }

        /// <summary>
        /// Follows the changes of a new items collection and updates the plot's data.
        /// </summary>
        private static void ItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var series = (Series)d;
            if (e.OldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= series.OnItemsChanged;
            }

            if (e.NewValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += series.OnItemsChanged;
            }

            series.UpdateData();
        }

        /// <summary>
        /// Updates the plot's data after the items changed; a change made on another thread is
        /// handed to the UI thread.
        /// </summary>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(this.UpdateData));
                return;
            }

            this.UpdateData();
        }

        /// <summary>Updates the owning plot and its data, if any.</summary>
        private void UpdateData()
        {
            (this.Parent as Plot)?.InvalidatePlot(true);
        }

        internal override OxyPlot.PlotElement CreateElement() => this.CreateModel();
    }

    /// <summary>
    /// A line series.
    /// </summary>
    public class LineSeries : Series
    {
        /// <inheritdoc/>
        protected override OxyPlot.Series.DataPointSeries InternalSeries { get; } = new OxyPlot.Series.LineSeries();
    }

    /// <summary>
    /// An area series.
    /// </summary>
    public class AreaSeries : Series
    {
        /// <inheritdoc/>
        protected override OxyPlot.Series.DataPointSeries InternalSeries { get; } = new OxyPlot.Series.AreaSeries();
    }
}
