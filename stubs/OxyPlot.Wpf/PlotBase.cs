// Stand-in for OxyPlot.Wpf: the view side that Plot and PlotView share. It keeps the PlotModel
// updated through OxyPlot.Core; there is no renderer, so nothing is drawn, mouse input is not
// handed to the controller (its manipulators need the screen transforms a render sets), and the
// tracker, zoom rectangle and cursor requests are ignored.
using System.Windows;
using System.Windows.Controls;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// A plot view that holds a model and a controller and updates the model when invalidated.
    /// </summary>
    public abstract class PlotBase : Control, IPlotView
    {
        private readonly PlotController defaultController = new PlotController();

        /// <summary>The model this view shows.</summary>
        public abstract PlotModel ActualModel { get; }

        /// <summary>The controller that handles the input of this view.</summary>
        public abstract IPlotController ActualController { get; }

        Model IView.ActualModel => this.ActualModel;

        IController IView.ActualController => this.ActualController;

        /// <summary>The area of the view in device-independent units.</summary>
        public OxyRect ClientArea => new OxyRect(0, 0, this.ActualWidth, this.ActualHeight);

        /// <summary>The controller used while none is given.</summary>
        protected IPlotController DefaultController => this.defaultController;

        /// <summary>
        /// Updates the model (and its data when <paramref name="updateData"/> is true).
        /// </summary>
        public virtual void InvalidatePlot(bool updateData = true)
        {
            var model = this.ActualModel;
            if (model == null)
            {
                return;
            }

            lock (model.SyncRoot)
            {
                ((IPlotModel)model).Update(updateData);
            }
        }

        /// <summary>Hands the model over to this view, taking it from the view it was attached to.</summary>
        protected void AttachModel(PlotModel oldModel, PlotModel newModel)
        {
            ((IPlotModel)oldModel)?.AttachPlotView(null);
            if (newModel != null)
            {
                ((IPlotModel)newModel).AttachPlotView(this);
            }

            this.InvalidatePlot();
        }

        /// <inheritdoc/>
        public void SetClipboardText(string text) => Clipboard.SetText(text);

        /// <inheritdoc/>
        public void SetCursorType(CursorType cursorType)
        {
        }

        /// <inheritdoc/>
        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        /// <inheritdoc/>
        public void HideTracker()
        {
        }

        /// <inheritdoc/>
        public void ShowZoomRectangle(OxyRect rectangle)
        {
        }

        /// <inheritdoc/>
        public void HideZoomRectangle()
        {
        }
    }
}
