using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using DALSAFEN.Eval.Common;
using DALSAFEN.MVVM;
using Word = Microsoft.Office.Interop.Word;
using DALSAFEN.Eval.Common.Properties;

namespace DALSAFEN.Eval.Shock.ViewModels {
    /// <summary>
    /// Used to present a shock matrix.
    /// </summary>
    public class ShockMatrixViewModel : ViewModelBase {
        #region enums
        /// <summary>
        /// The type of a shock matrix
        /// </summary>
        public enum ShockMatrixType {
            /// <summary>
            /// User load
            /// </summary>
            UserLoad,

            /// <summary>
            /// Displacement
            /// </summary>
            Displacement,

            /// <summary>
            /// Velocity
            /// </summary>
            Velocity
        }
        #endregion

        #region fields

        private int m_scaleGn;
        private int m_scaleMs;
        private int m_systemLimit;
        private ShockMatrixType m_matrixType;
        private string m_matrixDescription;

        private readonly ISyncCommand m_close;
        private readonly ISyncCommand m_copyMatrix;
        private readonly ISyncCommand m_exportMatrix;

        #endregion

        #region ctor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="shockViewModel"></param>
        public ShockMatrixViewModel(ShockViewModel shockViewModel) {
            m_close = new DelegateCommand(OnCloseView);
            m_copyMatrix = new DelegateCommand(DoCopyMatrix);
            m_exportMatrix = new DelegateCommand(DoExportMatrix);

            ShockViewModel = shockViewModel;
            FieldLevel = shockViewModel.FieldLevel;

            Units = shockViewModel.Units;
            Title = shockViewModel.SystemDescription;

            // A field level of 100 or more adds no level suffix to the title.
            if (FieldLevel < 100)
                Title += CommonResources.Current.Level + FieldLevel;

            ScaleListMs = new[] {30, 10};
            m_scaleMs = 30;

            ScaleListGn = new[] {300, 200, 180, 160, 140, 120, 100, 80, 40, 20};
            // Default y scale of 100 times the unit factor, which is also the fourth-last entry of
            // ScaleListGn after scaling.
            m_scaleGn = 100 * (int) Math.Round(Units.MpsOrGn);

            // Scales every entry so the list matches the current unit; a factor of 10 turns 300
            // into 3000.
            for (var i = 0; i < ScaleListGn.Length; i++)
                ScaleListGn[i] *= (int) Math.Round(Units.MpsOrGn);

            LimitList = new[] {100, 90, 80, 70, 60, 50};
            m_systemLimit = 100;

            ShockMatrix = new ReadOnlyCollection<ShockMatrixType>((ShockMatrixType[]) Enum.GetValues(typeof(ShockMatrixType)));
            m_matrixType = ShockMatrixType.UserLoad;

            MatrixXAxis = new ObservableCollection<double>();
            MatrixYAxis = new ObservableCollection<double>();
            MatrixData = new ObservableCollection<double[]>();

            // Axes must be filled before CalculateMatrixData, which indexes 20 y values and 10 x
            // values.
            ApplyXAxis();
            ApplyYAxis();
            CalculateMatrixData();
        }
        #endregion

        #region properties

        /// <summary>
        /// Close command
        /// </summary>
        public ISyncCommand Close {
            get { return m_close; }
        }

        /// <summary>
        /// Copy matrix command
        /// </summary>
        public ISyncCommand CopyMatrix {
            get { return m_copyMatrix; }
        }

        /// <summary>
        /// Export matrix command
        /// </summary>
        public ISyncCommand ExportMatrix {
            get { return m_exportMatrix; }
        }

        /// <summary>
        /// Contains all the different shock matrix types
        /// </summary>
        public static ReadOnlyCollection<ShockMatrixType> ShockMatrix { get; private set; }

        /// <summary>
        /// The title
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// mps^2 or GN
        /// </summary>
        public Units Units { get; private set; }

        /// <summary>
        /// Returns the underlying ShockViewModel
        /// </summary>
        public ShockViewModel ShockViewModel { get; private set; }

        /// <summary>
        /// Keeps track of the FieldLevel (Test Item indicator)
        /// </summary>
        public int FieldLevel { get; private set; }

        /// <summary>
        /// Contains the valid limit designations
        /// </summary>
        public int[] LimitList { get; private set; }

        /// <summary>
        /// Contains the available scale parameters for x-axis ; ms
        /// </summary>
        public int[] ScaleListMs { get; private set; }

        /// <summary>
        /// Contains the available scale parameters for y-axis; Gn
        /// </summary>
        public int[] ScaleListGn { get; private set; }

        /// <summary>
        /// Contains the values for the matrix's x-axis
        /// </summary>
        public ObservableCollection<double> MatrixXAxis { get; private set; }

        /// <summary>
        /// Contains the values for the matrix's y-axis
        /// </summary>
        public ObservableCollection<double> MatrixYAxis { get; private set; }

        /// <summary>
        /// Contains the matrix data that will be displayed
        /// </summary>
        public ObservableCollection<double[]> MatrixData { get; private set; }

        /// <summary>
        /// Used to find the window that is copied to the clipboard
        /// </summary>
        public Visual VisualGrid { get; set; }

        /// <summary>
        /// The matrix type
        /// </summary>
        public ShockMatrixType MatrixType {
            get { return m_matrixType; }
            set {
                // Any change rebuilds the whole matrix, 200 calculations on the shared model.
                SetValue(ref m_matrixType, value);
                CalculateMatrixData();
            }
        }

        /// <summary>
        /// The system limit used to calculate Userload / Displacement / Velocity
        /// </summary>
        public int SystemLimit {
            get { return m_systemLimit; }
            set {
                SetValue(ref m_systemLimit, value);
                CalculateMatrixData();
            }
        }

        /// <summary>
        /// ms scale
        /// </summary>
        public int ScaleMs {
            get { return m_scaleMs; }
            set {
                // ScaleMs decides the x values, so the axis must be rebuilt before the data.
                SetValue(ref m_scaleMs, value);
                ApplyXAxis();
                CalculateMatrixData();
            }
        }

        /// <summary>
        /// Gn scale
        /// </summary>
        public int ScaleGn {
            get { return m_scaleGn; }
            set {
                // The y axis is rebuilt before the data because each row reads MatrixYAxis.
                SetValue(ref m_scaleGn, value);
                ApplyYAxis();
                CalculateMatrixData();
            }
        }

        /// <summary>
        /// Dynamic text displayed above matrix (bound in view)
        /// </summary>
        public string MatrixDescription {
            get { return m_matrixDescription; }
            private set {
                SetValue(ref m_matrixDescription, value);
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Sets the x-axis when the ScaleMS property changes
        /// </summary>
        private void ApplyXAxis() {
            MatrixXAxis.Clear();

            // Any ScaleMs other than 10 gives the 30 ms axis.
            if (ScaleMs == 10)
                for (var i = 1; i <= 10; i++)
                    MatrixXAxis.Add(i);
            else
                for (var x = 3; x <= 30; x += 3)
                    MatrixXAxis.Add(x + (x == 15 ? 1 : (x == 12 ? -1 : 0)));
        }

        /// <summary>
        /// Sets the y-axis
        /// </summary>
        private void ApplyYAxis() {
            MatrixYAxis.Clear();

            // Twenty rows from ScaleGn falling in equal integer steps; with 100 they run 100, 95,
            // ... 5, never reaching zero. Integer division drops any remainder of ScaleGn / 20.
            for (var i = 0; i < 20; i++)
                MatrixYAxis.Add(ScaleGn - (ScaleGn/20*i));
        }

        /// <summary>
        /// Calculates the matrix data
        /// </summary>
        private void CalculateMatrixData() {
            // keep a backup of current model
            ShockViewModel.SuspendPropertyChanged = true;

            // The matrix is computed by reusing the shared ShockViewModel, so all values it
            // overwrites are saved first and restored afterwards.
            var acceleration = ShockViewModel.TotalAcceleration;
            var displacement = ShockViewModel.TotalDisplacement;
            var velocity = ShockViewModel.TotalVelocity;
            var pulseDuration = ShockViewModel.PulseDuration;
            var userLoad = ShockViewModel.UserLoad;
            var systemValid = ShockViewModel.SystemValid;

            MatrixData.Clear();

            // Row count 20 and column count 10 must match the sizes built by ApplyYAxis and
            // ApplyXAxis.
            for (var i = 0; i < 20; i++) {
                // Each row sets the acceleration once; every column then sets the pulse duration
                // before calculating.
                ShockViewModel.TotalAcceleration = MatrixYAxis[i];
                var matrixDataSet = new double[10];

                for (var j = 0; j < 10; j++) {
                    ShockViewModel.PulseDuration = MatrixXAxis[j];

                    switch (MatrixType) {
                        case ShockMatrixType.UserLoad:
                            // The description is the same for every cell and is set 200 times; it
                            // is kept inside the switch so it follows MatrixType.
                            MatrixDescription = string.Format(Resources.Current.DisplayMatrix,
                                ShockMatrixType.UserLoad);
                            ShockViewModel.CalculateMaxUserLoad(SystemLimit);
                            matrixDataSet[j] = ShockViewModel.UserLoad;
                            break;
                        case ShockMatrixType.Displacement:
                            MatrixDescription = string.Format(Resources.Current.DisplayMatrixSystemLimit,
                                ShockMatrixType.Displacement, Units.Displacement);
                            ShockViewModel.CalculateMaxDisplacement(SystemLimit);
                            matrixDataSet[j] = ShockViewModel.TotalDisplacement;
                            break;
                        case ShockMatrixType.Velocity:
                            MatrixDescription = string.Format(Resources.Current.DisplayMatrixSystemLimit,
                                ShockMatrixType.Velocity, Units.Velocity);
                            ShockViewModel.CalculateMaxVelocity(SystemLimit);
                            matrixDataSet[j] = ShockViewModel.TotalVelocity;
                            break;
                        default:
                            // Reached only if MatrixType holds a value outside the enum.
                            throw new ArgumentOutOfRangeException();
                    }
                }

                MatrixData.Add(matrixDataSet);
            }

            // Reset to current settings
            ShockViewModel.TotalAcceleration = acceleration;
            // Restore happens before property change notifications resume so the view never shows
            // a matrix cell as the live value.
            ShockViewModel.TotalDisplacement = displacement;
            ShockViewModel.TotalVelocity = velocity;
            ShockViewModel.PulseDuration = pulseDuration;
            ShockViewModel.UserLoad = userLoad;
            ShockViewModel.SystemValid = systemValid;
            ShockViewModel.SuspendPropertyChanged = false;
            // Recalculates the shared model from its restored inputs to refresh values derived
            // from them.
            ShockViewModel.ReCalculate.Execute(null);
        }

        /// <summary>
        /// Copies the view to the clipboard
        /// </summary>
        private void DoCopyMatrix() {
            var window = Window.GetWindow(VisualGrid);

            if (window == null)
                return;

            // Uses the window's rendered size truncated to whole pixels; 96 dpi renders one pixel
            // per device-independent unit.
            var width = (int)window.ActualWidth;
            var height = (int)window.ActualHeight;

            // Pbgra32 is the premultiplied format RenderTargetBitmap supports.
            var renderTargetBitmap = new RenderTargetBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            renderTargetBitmap.Render(window);
            Clipboard.SetImage(BitmapFrame.Create(renderTargetBitmap));
        }

        /// <summary>
        /// Exports the view to Word
        /// </summary>
        private void DoExportMatrix()
        {
            Word._Application application = null;
            Word._Document newDoc = null;
            try
            {

                // Starts Word through its COM class id, so no project reference is needed at the
                // call site.
                var wordApplication = (Word.Application) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                wordApplication.Visible = true;

                application = wordApplication;
                var documents = wordApplication.Documents;
                // Type.Missing lets Word use its defaults for the optional Add arguments; they are
                // passed by ref as the interop signature needs.
                object template = System.Type.Missing;
                object newTemplate = System.Type.Missing;
                var documentTemplateType = System.Type.Missing;
                var visible = System.Type.Missing;

                newDoc = documents.Add(ref template, ref newTemplate, ref documentTemplateType, ref visible);
                newDoc.Activate();

                // Saves the user's clipboard because the export passes the picture through the
                // clipboard.
                var clipboardObject = Clipboard.GetDataObject();

                DoCopyMatrix();
                // Pastes the window image that DoCopyMatrix just placed on the clipboard.
                newDoc.Content.Paste();

                // An empty clipboard before the export leaves the matrix image in place.
                if (clipboardObject != null)
                    Clipboard.SetDataObject(clipboardObject);
            }
            catch (Exception ex) {
                // Any failure, including Word missing, is shown as a message rather than thrown to
                // the caller.
                OnShowErrorMessage(Resources.Current.ExceptionWord + ex.Message);
            }
            finally {
                // Releases the COM references so the runtime drops its hold on Word; Word stays
                // open and visible for the user.
                if (newDoc != null)
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(newDoc);

                if (application != null)
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(application);
            }
        }
        #endregion
    }
}
