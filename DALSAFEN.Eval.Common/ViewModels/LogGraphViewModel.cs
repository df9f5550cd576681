/*
 * Supplies the data, axis limits and commands for a plot of frequency against acceleration points,
 * with an optional second series and plus/minus tolerance copies of the first. The constructors
 * copy the input series and call DoTolerance, which derives the axis limits and rebuilds the
 * tolerance lists; each rebuild is signalled by incrementing InvalidatePlot. The view passes in
 * its OxyPlot PlotModel through the internal setter. The reset, copy and export commands need that
 * model, and its tracker text is rewritten here to show derived velocity and displacement or
 * low/high limit labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Office.Interop.Word;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Wpf;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.ViewModels
{
    public class LogGraphViewModel : ViewModelBase
    {
        /// <summary>
        /// The counter's value has no meaning of its own; each increment gives the property a new
        /// value that a bound view can respond to.
        /// </summary>
        private int m_invalidatePlot;
        private double m_gridlineThickness;
        private PlotModel m_plotModel;
        private bool m_showTolerances;
        private readonly ISyncCommand m_closeCommand;
        private readonly ISyncCommand m_resetViewCommand;
        private readonly ISyncCommand m_showHelpCommand;
        private readonly ISyncCommand m_copyGraphCommand;
        private readonly ISyncCommand m_exportGraphCommand;
        private readonly ISyncCommand<bool> m_setGridlinesCommand;
        private readonly ISyncCommand<string> m_setToleranceCommand;
        private readonly Units m_units;
        private readonly IList<GraphData> m_graphData;
        /// <summary>
        /// Stays null when the single-series constructor is used, so DoTolerance and anything bound
        /// to EnvelopeData must allow for null.
        /// </summary>
        private readonly IList<GraphData> m_envelopeData;
        private readonly IList<GraphData> m_plusData;
        private readonly IList<GraphData> m_minusData;
        private readonly string m_series2Name;
        /// <summary>
        /// The four axis limits are written only inside DoTolerance, and their private setters
        /// raise no notification of their own; the InvalidatePlot increment that follows is the
        /// signal that they changed.
        /// </summary>
        private double m_minimumX;
        private double m_maximumX;
        private double m_minimumY;
        private double m_maximumY;

        public LogGraphViewModel()
        {
            m_closeCommand = new DelegateCommand(OnCloseView);
            m_showHelpCommand = new DelegateCommand(DoShowHelp);
            m_resetViewCommand = new DelegateCommand(DoResetView);
            m_copyGraphCommand = new DelegateCommand(DoCopyGraph);
            m_exportGraphCommand = new DelegateCommand(DoExportGraph);
            m_setGridlinesCommand = new DelegateCommand<bool>(DoGridlines);
            m_setToleranceCommand = new DelegateCommand<string>(DoTolerance);
            // Tolerance lines start visible, and gridlines start at thickness 1, the same value
            // DoGridlines(true) sets.
            ShowTolerances = true;
            GridlineThickness = 1;
            m_series2Name = string.Empty;
        }

        public LogGraphViewModel(IEnumerable<GraphData> graphData, Units units)
            : this()
        {
            // The input is copied into a new list. The empty plus/minus lists must exist before
            // DoTolerance runs, because it clears and fills them.
            m_graphData = new List<GraphData>(graphData);
            m_plusData = new List<GraphData>();
            m_minusData = new List<GraphData>();
            // Passing "0" computes the axis limits and leaves both tolerance lists empty. Max and
            // Min throw on an empty sequence, so graphData needs at least one point.
            DoTolerance("0");
            m_units = units;
        }

        public LogGraphViewModel(
            IEnumerable<GraphData> series1,
            IEnumerable<GraphData> series2,
            string name,
            Units units)
            : this()
        {
            m_graphData = new List<GraphData>(series1);
            // The second series only raises MaximumY in DoTolerance; it does not change the X
            // range or MinimumY.
            m_envelopeData = new List<GraphData>(series2);
            m_plusData = new List<GraphData>();
            m_minusData = new List<GraphData>();
            DoTolerance("0");
            m_units = units;
            m_series2Name = name;
        }

        public ISyncCommand Close
        {
            get
            {
                return m_closeCommand;
            }
        }

        public ISyncCommand ResetView
        {
            get
            {
                return m_resetViewCommand;
            }
        }

        public ISyncCommand ShowHelp
        {
            get
            {
                return m_showHelpCommand;
            }
        }

        public ISyncCommand CopyGraph
        {
            get
            {
                return m_copyGraphCommand;
            }
        }

        public ISyncCommand ExportGraph
        {
            get
            {
                return m_exportGraphCommand;
            }
        }

        public ISyncCommand<bool> Gridlines
        {
            get
            {
                return m_setGridlinesCommand;
            }
        }

        public ISyncCommand<string> Tolerance
        {
            get
            {
                return m_setToleranceCommand;
            }
        }

        public Units Units
        {
            get
            {
                return m_units;
            }
        }

        public IList<GraphData> ProfileData
        {
            get
            {
                return m_graphData;
            }
        }

        public IList<GraphData> EnvelopeData
        {
            get
            {
                return m_envelopeData;
            }
        }

        public IList<GraphData> ProfilePlus
        {
            get
            {
                return m_plusData;
            }
        }

        public IList<GraphData> ProfileMinus
        {
            get
            {
                return m_minusData;
            }
        }

        public string Series2Name
        {
            get
            {
                return m_series2Name;
            }
        }

        public double MinimumX
        {
            get
            {
                return m_minimumX;
            }

            private set
            {
                m_minimumX = value;
            }
        }

        public double MaximumX
        {
            get
            {
                return m_maximumX;
            }

            private set
            {
                m_maximumX = value;
            }
        }

        public double MinimumY
        {
            get
            {
                return m_minimumY;
            }

            private set
            {
                m_minimumY = value;
            }
        }

        public double MaximumY
        {
            get
            {
                return m_maximumY;
            }

            private set
            {
                m_maximumY = value;
            }
        }

        public bool ShowTolerances
        {
            get
            {
                return m_showTolerances;
            }
            set
            {
                SetValue(ref m_showTolerances, value, nameof(ShowTolerances));
            }
        }

        public double GridlineThickness
        {
            get
            {
                return m_gridlineThickness;
            }
            set
            {
                SetValue(ref m_gridlineThickness, value, nameof(GridlineThickness));
            }
        }

        public int InvalidatePlot
        {
            get
            {
                return m_invalidatePlot;
            }
            set
            {
                SetValue(ref m_invalidatePlot, value, nameof(InvalidatePlot));
            }
        }

        /// <summary>
        /// Assigned by the view, and every assignment subscribes PlotModel_TrackerChanged. Reset,
        /// copy and export all dereference this model, so it must be assigned before those commands
        /// run.
        /// </summary>
        internal PlotModel PlotModel
        {
            private get
            {
                return m_plotModel;
            }
            set
            {
                m_plotModel = value;
                m_plotModel.TrackerChanged += PlotModel_TrackerChanged;
            }
        }

        private void DoShowHelp()
        {
            OnShowInfoMessage(Constants.GraphInteraction);
        }

        private void DoGridlines(bool enabled)
        {
            GridlineThickness = enabled ? 1 : 0;
        }

        /// <summary>
        /// The value is the tolerance factor as an integer string, e.g. "0" from the
        /// constructors. Axis ranges are rebuilt on every call: for frequencies 10..2000 the X axis
        /// runs 5..4000, and Y spans the acceleration range widened by a factor of 50 each way.
        /// </summary>
        private void DoTolerance(string value)
        {
            // The lists are cleared first so that a repeated call replaces the tolerance points
            // instead of appending to them.
            ProfilePlus.Clear();
            ProfileMinus.Clear();
            MaximumX = ProfileData.Max(x => x.Frequency) * 2;
            MinimumX = ProfileData.Min(x => x.Frequency) / 2;
            MaximumY = ProfileData.Max(x => x.Acceleration) * 50;
            MinimumY = ProfileData.Min(x => x.Acceleration) / 50;
            if (EnvelopeData != null)
            {
                // With an envelope, the top limit is the sum of both widened maxima. For example,
                // a profile maximum of 10 and an envelope maximum of 4 give 500 + 200 = 700.
                MaximumY += EnvelopeData.Max(x => x.Acceleration) * 50;
            }

            // Convert.ToInt32 throws FormatException for text that is not an integer, such as
            // "1.5"; a null string converts to 0.
            var tolerance = Convert.ToInt32(value);
            // Zero leaves both lists empty, and the check also keeps the division below from using
            // zero. With a tolerance of 2, a point (100, 8) becomes (100, 16) on the plus line and
            // (100, 4) on the minus line.
            if (tolerance != 0)
            {
                foreach (var profilePoint in ProfileData)
                {
                    ProfilePlus.Add(new GraphData(profilePoint.Frequency, profilePoint.Acceleration * tolerance));
                    ProfileMinus.Add(new GraphData(profilePoint.Frequency, profilePoint.Acceleration / tolerance));
                }
            }

            // Incremented last, so the bound view sees the change only after both the limits and
            // the lists have been rebuilt.
            InvalidatePlot++;
        }

        private void DoResetView()
        {
            // ResetAllAxes returns every axis to its default range, undoing any zoom or pan on the
            // plot.
            PlotModel.ResetAllAxes();
            InvalidatePlot++;
        }

        private void DoCopyGraph()
        {
            // Renders the current plot at a fixed 600x400 pixels on a white background and
            // replaces the clipboard contents with the image.
            var exporter = new PngExporter { Width = 600, Height = 400, Background = OxyColors.White };
            var bitmap = exporter.ExportToBitmap(PlotModel);
            Clipboard.SetImage(bitmap);
        }

        private void DoExportGraph()
        {
            // Declared outside the try block so that the finally block can release whichever COM
            // objects were created, even when a later step throws.
            _Application application = null;
            _Document document = null;
            try
            {
                // Any exception from creating or driving the COM object, here or in the steps
                // below, is turned into an error message by the catch block instead of
                // propagating.
                var type = Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046"));
                application = (_Application)Activator.CreateInstance(type);
                // No Quit call follows, so the application is left open and visible with the new
                // document after the references are released.
                application.Visible = true;
                var documents = application.Documents;
                object missing = Type.Missing;
                // Passing Type.Missing by ref leaves each optional argument of Documents.Add at
                // its default.
                document = documents.Add(ref missing, ref missing, ref missing, ref missing);
                document.Activate();
                var exporter = new PngExporter { Width = 600, Height = 400, Background = OxyColors.White };
                var bitmap = exporter.ExportToBitmap(PlotModel);
                // The current clipboard contents are saved first because the image reaches the
                // document through the clipboard; they are put back after Paste.
                var data = Clipboard.GetDataObject();
                Clipboard.SetImage(bitmap);
                document.Content.Paste();
                if (data != null)
                {
                    Clipboard.SetDataObject(data);
                }
            }
            catch (Exception ex)
            {
                OnShowErrorMessage("Unable to create report, Microsoft Word may not be installed: " + ex.Message);
            }
            finally
            {
                if (document != null)
                {
                    // FinalReleaseComObject drops the runtime's references to the document and
                    // then to the application; neither is closed here.
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(document);
                }

                if (application != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(application);
                }
            }
        }

        /// <summary>
        /// Rewrites the hover text. If Units.TrackerFormat contains "Displacement", the point's X
        /// is treated as frequency and its Y as acceleration: velocity = Gravity·Y/(2πX)/Speed and
        /// displacement = Gravity·Y·1000/(2π²X²)/Distance. For example, Gravity 9.81, Speed and
        /// Distance 1, X 100 and Y 1 give 1.56E-02 and 4.97E-02.
        /// </summary>
        private void PlotModel_TrackerChanged(object sender, TrackerEventArgs e)
        {
            if (e.HitResult != null && Units.TrackerFormat.Contains("Displacement"))
            {
                var point = e.HitResult.DataPoint;
                var velocity = Units.Gravity * point.Y / (2 * Math.PI * point.X) / Units.Speed;
                var displacement = Units.Gravity * point.Y * 1000 / (2 * Math.Pow(Math.PI, 2) * Math.Pow(point.X, 2)) / Units.Distance;
                e.HitResult.Text = e.HitResult.Text.Replace("Velocity", velocity.ToString("0.00E+00"));
                e.HitResult.Text = e.HitResult.Text.Replace("Displacement", displacement.ToString("0.00E+00"));
            }
            else
            {
                // Otherwise, a "Limit" placeholder becomes LowLimit for a line series drawn in
                // LimeGreen and HighLimit for any other hit, including series that are not
                // LineSeries.
                if (e.HitResult != null && Units.TrackerFormat.Contains("Limit"))
                {
                    var lineSeries = e.HitResult.Series as OxyPlot.Series.LineSeries;
                    if (lineSeries?.Color != null && lineSeries.Color == System.Windows.Media.Colors.LimeGreen.ToOxyColor())
                    {
                        e.HitResult.Text = e.HitResult.Text.Replace("Limit", "LowLimit");
                        return;
                    }

                    e.HitResult.Text = e.HitResult.Text.Replace("Limit", "HighLimit");
                }
            }
        }
    }
}
