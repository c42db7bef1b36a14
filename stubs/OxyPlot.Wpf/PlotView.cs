// Stand-in for OxyPlot.Wpf: a view of a PlotModel built in code (Model and Controller are bound).
// It keeps the model attached and updated; nothing is drawn.
using System.Windows;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// Shows the bound <see cref="PlotModel"/>.
    /// </summary>
    public class PlotView : PlotBase
    {
        /// <summary>Model dependency property.</summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(PlotModel), typeof(PlotView),
            new PropertyMetadata(null, (d, e) =>
            {
                ((PlotView)d).actualModel = (PlotModel)e.NewValue;
                ((PlotView)d).AttachModel((PlotModel)e.OldValue, (PlotModel)e.NewValue);
            }));

        // The model as last set: a model invalidated from another thread reads it without the
        // dispatcher, which the dependency property would refuse.
        private PlotModel actualModel;

        /// <summary>Controller dependency property.</summary>
        public static readonly DependencyProperty ControllerProperty = DependencyProperty.Register(
            nameof(Controller), typeof(IPlotController), typeof(PlotView), new PropertyMetadata(null));

        /// <summary>The model to show.</summary>
        public PlotModel Model
        {
            get { return (PlotModel)this.GetValue(ModelProperty); }
            set { this.SetValue(ModelProperty, value); }
        }

        /// <summary>The controller for the input; the default one while unset.</summary>
        public IPlotController Controller
        {
            get { return (IPlotController)this.GetValue(ControllerProperty); }
            set { this.SetValue(ControllerProperty, value); }
        }

        /// <inheritdoc/>
        public override PlotModel ActualModel => this.actualModel;

        /// <inheritdoc/>
        public override IPlotController ActualController => this.Controller ?? this.DefaultController;
    }
}
