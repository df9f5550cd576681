using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.Wpf;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.ViewModels;

namespace DALSAFEN.Eval.Common.Views
{
    /// <summary>
    /// Interaction logic for LogGraphView.xaml
    /// </summary>
    public partial class LogGraphView : BaseView
    {
        #region Fields
        private readonly LogGraphViewModel m_viewModel;
        private readonly LogarithmicAxis m_xAxis;
        private readonly LogarithmicAxis m_yAxis;
        #endregion

        #region ctor
        /// <summary>
        /// Parameterless constructor for the XAML designer; no view model is attached, so no plot
        /// is built.
        /// </summary>
        public LogGraphView()
        {
            InitializeComponent();
        }

        public LogGraphView(LogGraphViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
            m_viewModel = viewModel;

            // Both axes are logarithmic: frequency across, the profile's values up, each over the
            // range the view model worked out. ResetView brings them back to it.
            m_xAxis = new LogarithmicAxis
            {
                Position = AxisPosition.Bottom,
                Title = "Frequency",
                Unit = Units.FreqUnit,
                Minimum = viewModel.MinimumX,
                Maximum = viewModel.MaximumX,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot
            };
            m_yAxis = new LogarithmicAxis
            {
                Position = AxisPosition.Left,
                Title = viewModel.Units.YAxisTitle,
                Minimum = viewModel.MinimumY,
                Maximum = viewModel.MaximumY,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot
            };

            var plotModel = new PlotModel();
            plotModel.Legends.Add(new Legend());
            plotModel.Axes.Add(m_xAxis);
            plotModel.Axes.Add(m_yAxis);
            plotModel.Series.Add(CreateSeries("Profile", viewModel.ProfileData, OxyColors.Blue));
            if (viewModel.EnvelopeData != null)
            {
                plotModel.Series.Add(CreateSeries(viewModel.Series2Name, viewModel.EnvelopeData, OxyColors.DarkOrange));
            }

            // The bands are the view model's own lists, refilled by the tolerance command. The
            // view model's tracker reads a LimeGreen line as the low limit.
            if (viewModel.ShowTolerances)
            {
                plotModel.Series.Add(CreateSeries("High limit", viewModel.ProfilePlus, OxyColors.Red));
                plotModel.Series.Add(CreateSeries("Low limit", viewModel.ProfileMinus, Colors.LimeGreen.ToOxyColor()));
            }

            SetGridlines();

            Plot.Model = plotModel;
            // ResetView, CopyGraph and ExportGraph act on this model.
            viewModel.PlotModel = plotModel;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }
        #endregion

        #region methods
        private LineSeries CreateSeries(string title, IList<GraphData> data, OxyColor color)
        {
            return new LineSeries
            {
                Title = title,
                Color = color,
                ItemsSource = data,
                Mapping = item => new DataPoint(((GraphData)item).Frequency, ((GraphData)item).Acceleration),
                TrackerFormatString = m_viewModel.Units.TrackerFormat
            };
        }

        private void SetGridlines()
        {
            m_xAxis.MajorGridlineThickness = m_viewModel.GridlineThickness;
            m_xAxis.MinorGridlineThickness = m_viewModel.GridlineThickness;
            m_yAxis.MajorGridlineThickness = m_viewModel.GridlineThickness;
            m_yAxis.MinorGridlineThickness = m_viewModel.GridlineThickness;
        }

        /// <summary>
        /// InvalidatePlot is a change counter: each change draws the plot again from the view
        /// model's lists.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LogGraphViewModel.InvalidatePlot))
            {
                Plot.InvalidatePlot(true);
            }
            else if (e.PropertyName == nameof(LogGraphViewModel.GridlineThickness))
            {
                SetGridlines();
                Plot.InvalidatePlot(false);
            }
        }
        #endregion
    }
}
