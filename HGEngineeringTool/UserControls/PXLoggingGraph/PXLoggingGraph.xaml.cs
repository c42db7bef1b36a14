/*
 * Plots logged measurements with OxyPlot as a filled area for undetected ranges, with dot-only
 * points drawn over it. When the DataContext becomes a page view model, both series are bound to
 * its collections and its events are subscribed, after the previous model is detached. Each redraw
 * reloads the bound data. The static MoveFlag is shared by every instance and suppresses redraws
 * while a guide is dragged.
 */
using HGEngineeringTool.ViewModel.Pages;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace HGEngineeringTool.UserControls.PXLoggingGraph
{
    /// <summary>
    /// PXモニタ画面のロギンググラフ（測定点と未検出エリア）
    /// </summary>
    public partial class PXLoggingGraph : UserControl
    {
        /// <summary>
        /// 測定点
        /// </summary>
        private readonly LineSeries viewDataSeries = new LineSeries { DataFieldX = "X", DataFieldY = "Y", LineStyle = LineStyle.None, MarkerType = MarkerType.Circle, MarkerSize = 1 };

        /// <summary>
        /// 未検出エリア
        /// </summary>
        private readonly AreaSeries undetectAreaSeries = new AreaSeries { DataFieldX = "X", DataFieldY = "Y" };

        /// <summary>
        /// ガイドのドラッグ中か否か（ドラッグ中は再描画しない）
        /// </summary>
        public static bool MoveFlag { get; set; }

        /// <summary>
        /// グラフのモデル
        /// </summary>
        public PlotModel Model { get; } = new PlotModel { PlotType = PlotType.Cartesian };

        public PXLoggingGraph()
        {
            // InitializeComponent must run first because it creates plotView, which receives the
            // model below.
            InitializeComponent();

            Model.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom });
            Model.Axes.Add(new LinearAxis { Position = AxisPosition.Left });
            // Series draw in insertion order, so the area goes in first and the points stay
            // visible on top.
            Model.Series.Add(undetectAreaSeries);
            Model.Series.Add(viewDataSeries);
            plotView.Model = Model;
        }

        /// <summary>
        /// ページのViewModelの測定データを表示し、更新通知を受け取る
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is PXControllerMonitorTabPageVm oldVm)
            {
                // Detaching keeps the old view model from triggering redraws of a graph it no
                // longer feeds.
                oldVm.GraphUpdated -= ViewDataUpdated;
                oldVm.PropertyChanged -= Vm_PropertyChanged;
            }

            if (e.NewValue is PXControllerMonitorTabPageVm vm)
            {
                viewDataSeries.ItemsSource = vm.ViewDataItems;
                undetectAreaSeries.ItemsSource = vm.UndetectAreaSeries;
                vm.GraphUpdated += ViewDataUpdated;
                vm.PropertyChanged += Vm_PropertyChanged;
            }

            Model.InvalidatePlot(true);
        }

        /// <summary>
        /// ページが測定データのコレクションを差し替えたら、新しいコレクションを表示する
        /// </summary>
        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty property name signals that any property may have changed, so the
            // point source is re-read then too. The area source keeps the binding made on
            // DataContext change.
            if (e.PropertyName == nameof(PXControllerMonitorTabPageVm.ViewDataItems) || string.IsNullOrEmpty(e.PropertyName))
            {
                viewDataSeries.ItemsSource = ((PXControllerMonitorTabPageVm)sender).ViewDataItems;
                ViewDataUpdated(sender, e);
            }
        }

        /// <summary>
        /// 表示グラフの再描画（ガイドのドラッグ中は行わない）
        /// </summary>
        private void ViewDataUpdated(object sender, EventArgs e)
        {
            if (MoveFlag)
            {
                // A skipped update is not queued, but the next redraw reloads every point anyway.
                return;
            }

            Model.InvalidatePlot(true);
        }
    }
}
