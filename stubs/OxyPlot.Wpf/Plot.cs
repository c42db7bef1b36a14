// Stand-in for OxyPlot.Wpf: a plot declared in XAML. Its PlotModel is built from the axis,
// series and annotation elements of its collections and updated through OxyPlot.Core; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// A plot whose axes, series and annotations are WPF elements.
    /// </summary>
    public class Plot : PlotBase
    {
        private readonly PlotModel model = new PlotModel();

        // 論理ツリーに追加済みの要素（Loaded と DataContext を受け取るため）
        private readonly List<PlotElement> children = new List<PlotElement>();

        public Plot()
        {
            this.Axes.CollectionChanged += this.OnElementsChanged;
            this.Series.CollectionChanged += this.OnElementsChanged;
            this.Annotations.CollectionChanged += this.OnElementsChanged;
            ((IPlotModel)this.model).AttachPlotView(this);
        }

        /// <summary>The axes.</summary>
        public ObservableCollection<Axis> Axes { get; } = new ObservableCollection<Axis>();

        /// <summary>The series.</summary>
        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();

        /// <summary>The annotations.</summary>
        public ObservableCollection<Annotation> Annotations { get; } = new ObservableCollection<Annotation>();

        /// <inheritdoc/>
        public override PlotModel ActualModel => this.model;

        /// <inheritdoc/>
        public override IPlotController ActualController => this.DefaultController;

        /// <inheritdoc/>
        protected override IEnumerator LogicalChildren => this.children.GetEnumerator();

        /// <summary>
        /// Copies the element properties to the model and updates it.
        /// </summary>
        public override void InvalidatePlot(bool updateData = true)
        {
            lock (this.model.SyncRoot)
            {
                foreach (var element in this.children)
                {
                    element.CreateElement();
                }
            }

            base.InvalidatePlot(updateData);
        }

        /// <summary>
        /// Keeps the logical children and the model's collections in step with the element collections.
        /// </summary>
        private void OnElementsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var elements = this.Axes.Cast<PlotElement>().Concat(this.Series).Concat(this.Annotations).ToList();
            foreach (var removed in this.children.Except(elements).ToList())
            {
                this.children.Remove(removed);
                this.RemoveLogicalChild(removed);
            }

            foreach (var added in elements.Except(this.children).ToList())
            {
                this.children.Add(added);
                this.AddLogicalChild(added);
            }

            lock (this.model.SyncRoot)
            {
                Sync(this.model.Axes, this.Axes.Select(a => a.CreateModel()));
                Sync(this.model.Series, this.Series.Select(s => s.CreateModel()));
                Sync(this.model.Annotations, this.Annotations.Select(a => a.CreateModel()));
            }

            this.InvalidatePlot();
        }

        /// <summary>
        /// Makes the model collection hold the given Core elements in the same order.
        /// </summary>
        private static void Sync<T>(ElementCollection<T> target, IEnumerable<T> source) where T : OxyPlot.PlotElement
        {
            var items = source.ToList();
            foreach (var item in target.Except(items).ToList())
            {
                target.Remove(item);
            }

            for (int i = 0; i < items.Count; i++)
            {
                if (i < target.Count && ReferenceEquals(target[i], items[i]))
                {
                    continue;
                }

                target.Remove(items[i]);
                target.Insert(i, items[i]);
            }
        }
    }
}
