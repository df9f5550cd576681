/*
 * Edits a random-vibration PSD profile as rows of frequency and PSD, and reduces it to overall
 * acceleration, velocity and displacement. The rows come from presets, a text import, XML or user
 * edits, and most commands end by calling DoCalculate. DoCalculate first runs VerifyProfile, then
 * integrates each segment between adjacent rows as a power law, writes each row's slope back,
 * fills ExpandedProfileData at 0.25 Hz steps and finally sets ProfileValid. LoadingProfile makes
 * DoCalculate skip its work while rows are being replaced. UnitsChanged rescales every PSD between
 * g and m/s², and m_isUnitGn records which unit the rows hold now.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Random.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Random.ViewModels
{
    /// <summary>
    /// Units, Description, SelectedIndex, Acceleration, Velocity, Displacement, FrequencyBand,
    /// LoadingProfile and ProfileValid are used here but inherited through ProfileViewModel.
    /// </summary>
    public class RandomProfileViewModel : ProfileViewModel
    {
        // Fields
        private double m_lfRollOff;
        /// <summary>
        /// Multiplies Grms into a peak value, and is built into the stored Velocity and
        /// Displacement; VerifyProfile accepts only 1 to 12.
        /// </summary>
        private double m_crestFactor;
        /// <summary>
        /// When true, DoCalculate adds a displacement term for the band below the first row.
        /// </summary>
        private bool m_useLfRollOff;

        // Tracks whether acceleration is in g's (true) or m/s² (false)
        private bool m_isUnitGn;

        // Commands
        private readonly ISyncCommand m_closeCommand;
        private readonly ISyncCommand m_defineSlopeCommand;
        private readonly ISyncCommand m_toggleRollOffCommand;
        private readonly ISyncCommand m_flatProfileCommand;
        private readonly ISyncCommand m_isoProfileCommand;
        private readonly ISyncCommand m_exampleProfileCommand;
        private readonly ISyncCommand m_importProfileCommand;
        private readonly ISyncCommand m_calculateCommand;
        private readonly ISyncCommand m_plus3dBCommand;
        private readonly ISyncCommand m_minus3dBCommand;
        private readonly ISyncCommand m_setPsdCommand;
        /// <summary>
        /// One instance for the object's lifetime, so bindings to ProfileData stay attached;
        /// commands clear and refill it in place.
        /// </summary>
        private readonly ObservableCollection<ProfileData> m_profileData;

        // Constructor
        public RandomProfileViewModel()
        {
            m_defineSlopeCommand = new DelegateCommand(DoDefineSlope);
            m_toggleRollOffCommand = new DelegateCommand(DoToggleRollOff);
            m_flatProfileCommand = new DelegateCommand(DoFlatProfile);
            m_isoProfileCommand = new DelegateCommand(DoIsoProfile);
            m_exampleProfileCommand = new DelegateCommand(DoExampleProfile);
            m_importProfileCommand = new DelegateCommand(DoImportProfile);
            m_calculateCommand = new DelegateCommand(DoCalculate);
            m_plus3dBCommand = new DelegateCommand(DoPlus3dB);
            m_minus3dBCommand = new DelegateCommand(DoMinus3dB);
            m_setPsdCommand = new DelegateCommand(DoSetPSD);

            // Close recalculates first and stays open while the profile is invalid.
            m_closeCommand = new DelegateCommand(DoCloseView);

            // Set default values.
            UseLfRollOff = true;
            // These setters only store the value, so no calculation runs during construction.
            LfRollOff = 24;
            CrestFactor = 3;
            FrequencyBand = "10 Hz - 2000 Hz";
            ProfileFileFilter = "PSD Profile (*.psd)|*.psd";
            ReportFileFilter = "PSD Profile Report (*.txt)|*.txt";

            // Two blank rows, the fewest that VerifyProfile allows.
            m_profileData = new ObservableCollection<ProfileData> { new ProfileData(), new ProfileData() };
        }

        /// <summary>
        /// The second constructor takes Units and subscribes to its change event.
        /// </summary>
        public RandomProfileViewModel(Units units) : this()
        {
            Units = units;
            Units.UnitsChanged += RandomUnits_UnitsChanged;

            // Seeds the unit flag so the first UnitsChanged converts only if the unit really
            // differs.
            m_isUnitGn = units.IsUnitGn;
        }

        // Properties
        #region Commands

        public ISyncCommand Close { get { return m_closeCommand; } }
        public ISyncCommand DefineSlope { get { return m_defineSlopeCommand; } }
        public ISyncCommand ToggleRollOff { get { return m_toggleRollOffCommand; } }
        public ISyncCommand FlatProfile { get { return m_flatProfileCommand; } }
        public ISyncCommand IsoProfile { get { return m_isoProfileCommand; } }
        public ISyncCommand ExampleProfile { get { return m_exampleProfileCommand; } }
        public ISyncCommand ImportProfile { get { return m_importProfileCommand; } }
        public ISyncCommand Calculate { get { return m_calculateCommand; } }
        public ISyncCommand Plus3dB { get { return m_plus3dBCommand; } }
        public ISyncCommand Minus3dB { get { return m_minus3dBCommand; } }
        public ISyncCommand SetPSD { get { return m_setPsdCommand; } }

        #endregion Commands

        public ObservableCollection<ProfileData> ProfileData { get { return m_profileData; } }
        /// <summary>
        /// Stays null until the first DoCalculate that succeeds; after that each calculation
        /// replaces it whole rather than editing it.
        /// </summary>
        public ReadOnlyCollection<IRandomData> ExpandedProfileData { get; private set; }

        /// <summary>
        /// Changing this does not adjust LfRollOff; DoToggleRollOff does that.
        /// </summary>
        public bool UseLfRollOff
        {
            get { return m_useLfRollOff; }
            set { SetValue(ref m_useLfRollOff, value); }
        }

        /// <summary>
        /// Used as dB per octave: DoCalculate turns it into a power-law exponent by dividing by
        /// 10·log10(2).
        /// </summary>
        public double LfRollOff
        {
            get { return m_lfRollOff; }
            set { SetValue(ref m_lfRollOff, value); }
        }

        public double CrestFactor
        {
            get { return m_crestFactor; }
            set { SetValue(ref m_crestFactor, value); }
        }

        // Overrides
        #region ViewModelBase implemenation

        public override string ToString()
        {
            // Units must be a RandomUnits here, or the cast throws; each row is printed in fixed
            // columns of 10, 15, 15 and 15 characters.
            string psd = "PSD \r\n" + ((RandomUnits)Units).PSD + "\r\n";
            foreach (ProfileData d in ProfileData)
            {
                psd += string.Format("{0, 10}{1, 15}{2, 15}{3, 15}\r\n", d.Frequency, RandomUnits.FreqUnit,
                    d.PSD, d.Slope);
            }

            // Acceleration is stored as Grms, so the peak is Grms times the crest factor. Velocity
            // and Displacement already include the crest factor, so their rms values divide it
            // back out. Displacement is peak-to-peak and is halved for the peak. For example,
            // Acceleration 2 with crest factor 3 gives Gmax 6, and Displacement 6 gives Dmax 3 and
            // Drms 1.
            return "" +
                              "\r\nProfile\r\n" +
                              psd +
                              "\r\n" + Description +
                              "\r\nCrest Factor Factor: " + string.Format("{0}", CrestFactor) +
                              "\r\nLf Roll-off: " + string.Format("{0}%", LfRollOff) +
                              "\r\n" +
                              "\r\nGrms = " + string.Format("{0:0.00}", Acceleration) + " " + Units.Acceleration +
                              "\r\nGmax = " + string.Format("{0:0.00}", (Acceleration * CrestFactor)) + " " + Units.Acceleration +
                              "\r\n" +
                              "\r\nVrms = " + string.Format("{0:0.00}", (Velocity / CrestFactor)) + " " + Units.Velocity +
                              "\r\nVmax = " + string.Format("{0:0.00}", Velocity) + " " + Units.Velocity +
                              "\r\n" +
                              "\r\nDrms = " + string.Format("{0:0.00}", (Displacement / 2 / CrestFactor)) + " " + Units.PtpDistance +
                              "\r\nDmax = " + string.Format("{0:0.00}", Displacement / 2) + " " + Units.PtpDistance +
                              "\r\nDptp = " + string.Format("{0:0.00}", (Displacement)) + " " + Units.PtpDistance +
                              "\r\n\r\n";
        }

        // Read/Write to XML
        public override XElement ToXml()
        {
            // Stores the scalar settings as attributes and the rows as child elements PSD1, PSD2
            // and so on, numbered without gaps from 1, because FromXml stops at the first missing
            // index.
            XElement xmlProfile = new XElement("Profile");
            xmlProfile.SetAttributeValue("Description", Description);
            xmlProfile.SetAttributeValue("CrestFactor", CrestFactor);
            xmlProfile.SetAttributeValue("UseLfRollOff", UseLfRollOff);
            xmlProfile.SetAttributeValue("LfRollOff", LfRollOff);

            int index = 1;
            foreach (ProfileData d in ProfileData)
            {
                // Invariant culture keeps '.' as the decimal sign and ',' as the field separator
                // in saved files on every system.
                string psd = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", d.Frequency, d.PSD, d.Slope);
                xmlProfile.Add(new XElement("PSD" + index++, psd));
            }
            return xmlProfile;
        }

        #endregion

        /// <summary>
        /// Reads the layout written by ToXml, and also accepts rows separated by ';' with comma
        /// decimals.
        /// </summary>
        public override void FromXml(XElement xml)
        {
            // While this is set, DoCalculate returns at once, so the row edits below trigger no
            // half-built calculation.
            LoadingProfile = true;

            Description = xml.GetAttributeValue("Description");
            CrestFactor = (xml.GetAttributeValue<double>("CrestFactor"));
            UseLfRollOff = (xml.GetAttributeValue<bool>("UseLfRollOff"));
            LfRollOff = (xml.GetAttributeValue<double>("LfRollOff"));

            ProfileData.Clear();

            // xml.Value joins the text of every row, so one ';' anywhere makes all rows split on
            // ';'; files from ToXml contain no ';' and split on ','.
            char delimiter = xml.Value.Contains(';') ? ';' : ',';

            // Any '.' in any row selects en-US parsing; otherwise rows are read with comma
            // decimals. For example, "10,0.01,0" parses 0.01, while "10;0,01;0" parses as 0,01 =
            // 0.01.
            CultureInfo culture = CultureInfo.GetCultureInfo(xml.Value.Contains('.') ? "en-US" : "en-DE");

            string data;
            int index = 1;
            // The post-increment asks for PSD1, then PSD2, and so on, until an element is missing.
            while ((data = xml.GetChildElementValue("PSD" + index++)) != null)
            {
                // Each row needs at least three fields. A field that fails to parse becomes 0,
                // which VerifyProfile later rejects.
                string[] line = data.Split(delimiter);

                //Parse the Frequency, PSD and Slope
                double.TryParse(line[0], NumberStyles.Float, culture, out double f);
                double.TryParse(line[1], NumberStyles.Float, culture, out double p);
                double.TryParse(line[2], NumberStyles.Float, culture, out double s);

                ProfileData.Add(new ProfileData(f, p, s));
            }

            // Cleared before SetFrequencyBand and DoCalculate so the calculation really runs.
            // SetFrequencyBand needs at least one row, because Min and Max have nothing to work on
            // in an empty list.
            LoadingProfile = false;

            SetFrequencyBand();
            DoCalculate();
        }

        #region ProfileViewModel implemenation

        /// <summary>
        /// Puts a blank row before the selected row; with no selection (-1) nothing happens.
        /// </summary>
        protected override void DoInsertRow()
        {
            if (SelectedIndex >= 0)
            {
                ProfileData.Insert(SelectedIndex, new ProfileData());
            }
        }

        /// <summary>
        /// After removal the selection stays at the same index, so the row that moved up becomes
        /// selected.
        /// </summary>
        protected override void DoDeleteRow()
        {
            int index = SelectedIndex;
            if(index >= 0 && index < ProfileData.Count)
            {
                ProfileData.RemoveAt(SelectedIndex);
                SelectedIndex = index;
            }
        }

        /// <summary>
        /// Plots only the user's rows, not ExpandedProfileData, and only after a valid calculation.
        /// </summary>
        protected override void DoDisplayGraph()
        {
            DoCalculate();
            if (!ProfileValid)
                return;

            var profileData = ProfileData.Select(pd => new GraphData(pd.Frequency, pd.PSD));

            var vm = new LogGraphViewModel(profileData, Units);
            OnShowView(new LogGraphView(vm), true);
        }

        /// <summary>
        /// Leaves one blank row. ProfileValid is set false directly because no calculation runs
        /// here. UseLfRollOff keeps its current value.
        /// </summary>
        protected override void DoClearProfile()
        {
            LoadingProfile = true;

            //Clear variables.
            FrequencyBand = "10 Hz - 2000 Hz";
            Description = string.Empty;
            ProfileData.Clear();
            ProfileData.Add(new ProfileData());
            CrestFactor = 3;
            LfRollOff = 24;

            //Clear displayed outputs
            Acceleration = 0;
            Displacement = 0;
            Velocity = 0;

            //Finish Clearing variables.
            LoadingProfile = false;
            // Stays false until a later DoCalculate passes VerifyProfile.
            ProfileValid = false;
        }

        // Commands
        #region START COMMAND DEFINITIONS

        private void DoSetPSD()
        {
            // The current Grms is worked out from the rows as they stand, so the ratio below never
            // divides by a profile not yet calculated.
            DoCalculate();
            if (!ProfileValid)
                return;

            // The user gives the target Grms; Acceleration already holds the current Grms from the
            // calculation above.
            InputViewModel vm = new InputViewModel("Use G'rms " + Units.Acceleration + " as Input");

            OnShowView(new InputView(vm), true);
            // Cancelling leaves every row unchanged.
            if (vm.Cancelled) return;

            foreach (ProfileData d in ProfileData)
            {
                // Every row is scaled by the same factor (target/current)² to reach the requested
                // Grms, since PSD scales with the square of the level.
                double db = 20 * Math.Log10(vm.Value / (Acceleration));
                d.PSD = d.PSD * Math.Pow(10, db / 10);
            }

            DoCalculate();
        }

        // Reduce profile by 3 db.
        private void DoMinus3dB()
        {
            // 10^(−log10 2) is 0.5, so each PSD halves (−3.01 dB) and Grms falls by √2; for
            // example, 0.1 becomes 0.05.
            foreach (ProfileData d in ProfileData)
                d.PSD *= Math.Pow(10, -10 * Math.Log10(2) / 10);

            DoCalculate();
        }

        // Increase profile by 3 db.
        private void DoPlus3dB()
        {
            // The factor is exactly 2, so each PSD doubles and Grms rises by √2.
            foreach (ProfileData d in ProfileData)
                d.PSD *= Math.Pow(10, 10 * Math.Log10(2) / 10);

            DoCalculate();
        }

        // Display the Example Profile.
        private void DoExampleProfile()
        {
            //Fill PSD profile
            ProfileData.Clear();
            // Rises from 10 to 20 Hz, stays flat at 0.1 up to 500 Hz, then falls to 0.01 at 1000
            // Hz and stays there to 2000 Hz. Slopes are left for DoCalculate to fill in.
            ProfileData.Add(new ProfileData(10, 0.01));
            ProfileData.Add(new ProfileData(20, 0.1));
            ProfileData.Add(new ProfileData(500, 0.1));
            ProfileData.Add(new ProfileData(1000, 0.01));
            ProfileData.Add(new ProfileData(2000, 0.01));
            Description = ProfileMessageUtility.DOCUMENT_HEADER_RANDOM;
            FrequencyBand = "10 Hz - 2000 Hz";
            CrestFactor = 3;
            LfRollOff = 24;
            // DoCalculate resets this to false at its start and sets it true again only if the
            // rows verify.
            ProfileValid = true;

            DoCalculate();
        }

        private void DoIsoProfile()
        {
            // The entered level is squared, because PSD scales with the square of the
            // acceleration.
            InputViewModel vm = new InputViewModel("Use overall level in G's " + Units.Acceleration + " as Input");

            OnShowView(new InputView(vm), true);

            if (vm.Cancelled)
                return;

            //Clear old profile and fill iso
            ProfileData.Clear();

            //Calculate PSD Values
            double psd1 = Math.Pow(vm.Value, 2) * 0.5173127327 * (Math.Pow(10, -3));
            // The two upper rows share one PSD, giving a flat plateau from 100 to 2000 Hz.
            double psd2 = psd1;
            // The 20 Hz row is 0.04 times the plateau, giving a rising segment from 20 to 100 Hz.
            double psd3 = psd2 * 40 * (Math.Pow(10, -3));

            //Add Values to List
            ProfileData.Add(new ProfileData(20, psd3));
            ProfileData.Add(new ProfileData(100, psd1));
            ProfileData.Add(new ProfileData(2000, psd2));

            //Change default settings
            Description = ProfileMessageUtility.DOCUMENT_HEADER_ISO;
            FrequencyBand = "20 Hz - 2000 Hz";
            CrestFactor = 3;
            LfRollOff = 24;
            ProfileValid = true;

            DoCalculate();
        }

        private void DoFlatProfile()
        {
            InputViewModel vm = new InputViewModel("Use overall level in Grms " + Units.Acceleration + " as Input");

            OnShowView(new InputView(vm), true);

            if (vm.Cancelled)
                return;

            //Clear old profile and fill flat
            ProfileData.Clear();

            // Both rows get the same PSD, which scales with the square of the level. For example,
            // an input of 2 gives 4/1980 ≈ 0.00202.
            double psd1 = Math.Pow(vm.Value, 2) / (2080 - 100);

            ProfileData.Add(new ProfileData(20, psd1));
            ProfileData.Add(new ProfileData(2000, psd1));

            //Change default settings
            Description = ProfileMessageUtility.DOCUMENT_HEADER_FLAT;
            FrequencyBand = "20 Hz - 2000 Hz";
            CrestFactor = 3;
            LfRollOff = 24;
            ProfileValid = true;

            DoCalculate();
        }

        #endregion END COMMAND DEFINITIONS

        // Define regression slope at a specific point.
        private void DoDefineSlope()
        {
            // A slope belongs to the segment from the selected row to the next one. With no
            // selection, or with the last row selected, there is no such segment; for example,
            // with 3 rows, index 2 is refused.
            if ((SelectedIndex < 0) || (SelectedIndex >= ProfileData.Count - 1))
            {
                OnShowWarningMessage(ProfileMessageUtility.SLOPE_MUST_BE_DEFINED_BEFORE_ALLOWED);
            }
            else
            {
                // ToList makes a new list holding the same row objects, so edits made through it
                // show up in ProfileData.
                SlopeViewModel slopeViewModel = new SlopeViewModel(ProfileData.ToList<IRandomData>(), SelectedIndex, Units);
                OnShowView(new SlopeView(slopeViewModel), true);
                if (slopeViewModel.Cancelled)
                    return;

                // Without AutoCalculate the results stay as they were until the next calculation.
                if (slopeViewModel.AutoCalculate)
                {
                    DoCalculate();
                }
            }
        }

        private void DoImportProfile()
        {
            try
            {
                string txt;

                DialogService service = new DialogService("Text Profile File (*.txt)|*.txt");
                // On success, txt holds the chosen file's text and service.FileName its path.
                if (service.ShowOpenFileDialog(out txt))
                {
                    // One tab anywhere makes every line split on tabs; otherwise lines split on
                    // commas.
                    char delimiter = txt.Contains('\t') ? '\t' : ',';

                    // Same rule as FromXml: any '.' in the file selects en-US, otherwise comma
                    // decimals.
                    CultureInfo culture = CultureInfo.GetCultureInfo(txt.Contains('.') ? "en-US" : "en-DE");

                    ProfileData.Clear();

                    // Splitting on both '\r' and '\n' leaves empty strings between CRLF pairs; the
                    // check below skips them.
                    foreach (string l in txt.Split('\n', '\r'))
                    {
                        if (l == string.Empty) continue;

                        string[] line = l.Split(delimiter);
                        // A line without a second field (blank or a single column) holds no row.
                        if (line.Length < 2) continue;
                        // Only the first two columns are read. Slopes are worked out again by
                        // DoCalculate.
                        double.TryParse(line[0], NumberStyles.Float, culture, out double f);
                        double.TryParse(line[1], NumberStyles.Float, culture, out double p);
                        ProfileData.Add(new ProfileData(f, p));
                    }

                    Description = "Profile '" + Path.GetFileName(service.FileName) + "' imported";

                    // If no rows were read, Min throws InvalidOperationException, a
                    // SystemException, and the catch below reports it.
                    SetFrequencyBand();
                    CrestFactor = 3;
                    LfRollOff = 24;
                    DoCalculate();
                }
            }
            catch (SystemException ex)
            {
                // Rows already cleared or partly filled stay as they are when the error is shown.
                Helper.ShowError("Error importing profile:\n" + ex.Message);
            }
        }

        private void DoCloseView()
        {
            // The view closes only with a valid profile, and the frequency band is refreshed from
            // the rows just before closing.
            DoCalculate();
            if (!ProfileValid)
                return;

            SetFrequencyBand();
            OnCloseView();
        }

        // Toggle the LF roll-off on/off.
        private void DoToggleRollOff()
        {
            // Sets 24 when roll-off is on and 0 when it is off. It does not recalculate; the next
            // calculation uses the new value.
            LfRollOff = UseLfRollOff ? 24 : 0;
        }

        #endregion Commands

        // Calculation
        private void DoCalculate()
        {
            // Cleared first, so every early return leaves the profile marked invalid.
            ProfileValid = false;

            if ((LoadingProfile) || (!VerifyProfile()))
                return;

            double g2 = 0;
            double v2 = 0;

            double d2 = 0;
            // Displacement is acceleration divided by (2πf)², so the displacement PSD is a0·p·f⁻⁴;
            // b below does the same for velocity with f⁻².
            double a0 = Math.Pow((Units.Gravity / Math.Pow(2 * Math.PI, 2)), 2);

            //Low Frequency Roll Off PSD Calculations
            if (UseLfRollOff)
            {
                double f0 = ProfileData[0].Frequency;
                double p0 = ProfileData[0].PSD;
                double fMin = 1E-20 / f0;
                // The roll-off is turned into a power-law exponent minus 3 for the f⁻⁴ weighting.
                // At the default 24 this gives 24/3.0103 − 3 ≈ 4.97.
                double slope = (LfRollOff / (10 * Math.Log10(2))) - 3;
                // fMin is tiny, so fMin^slope is about 0 at the default exponent. With f0 = 10, p0
                // = 0.01 and slope 4.97, the term is about a0·0.01·0.001/4.97 ≈ a0·2.0e-6.
                d2 += a0 * ((p0 * Math.Pow(f0, -3) / slope) * (1 - Math.Pow(fMin, slope)));
            }

            //Middle Frequency Calculations
            for (int i = 0; i < ProfileData.Count - 1; i++)
            {
                double f0 = ProfileData[i].Frequency;
                double p0 = ProfileData[i].PSD;
                double f1 = ProfileData[i + 1].Frequency;
                double p1 = ProfileData[i + 1].PSD;

                double b = (Math.Pow((Units.Gravity / (2 * Math.PI)), 2));

                // This simplifies to n − 1, where n = log10(p1/p0)/log10(f1/f0) is the segment's
                // power-law exponent. Integrating p1·(f/f1)ⁿ·f⁻² from f0 to f1 gives the
                // expression below. A flat segment has n = 0, so slopeVal = −1.
                double slopeVal = ((10 * (Math.Log(2) / Math.Log(10)) *
                                   ((Math.Log(p1 / p0) / Math.Log(10)) / (Math.Log(f1 / f0) / Math.Log(10))) /
                                    (10 * (Math.Log(2) / Math.Log(10)))) + -1);

                // A zero exponent would divide by zero in the integral below, so its limit,
                // p1/f1·ln(f1/f0), is taken instead.
                //G^2 Value
                if (slopeVal.Equals(0.0))
                    v2 += b * (p1 * Math.Pow(f1, -1) * Math.Log(f1 / f0));
                else
                    v2 += b * ((p1 * Math.Pow(f1, -1) / slopeVal) * (1 - Math.Pow((f0 / f1), slopeVal)));

                //G'^2 Value
                double slopeCalcVal = (1 + (Math.Log(p1 / p0) / Math.Log(f1 / f0)));

                // slopeCalcVal is n + 1 for the plain acceleration integral. At n = −1, p0·f0
                // equals p1·f1, so the limit uses p0·f0. For example, a flat 0.01 from 20 to 2000
                // Hz gives 0.01·2000·(1 − 0.01) = 19.8, so Grms is √19.8 ≈ 4.45.
                if (slopeCalcVal.Equals(0.0))
                {
                    g2 += p0 * f0 * (Math.Log(f1 / f0));
                }
                else
                {
                    g2 += p1 * f1 / slopeCalcVal * (1 - (Math.Pow((f0 / f1), slopeCalcVal)));
                }

                //Slope Value
                double slopeRegVal = (10 * Math.Log10(2) * (Math.Log10(p1 / p0) / Math.Log10(f1 / f0)));
                // The slope is stored in dB per octave, about 3.01·n. For example, 10→20 Hz with
                // 0.01→0.1 gives n ≈ 3.32 and 10 dB/oct. The last row's slope is never written
                // here.
                ProfileData[i].Slope = slopeRegVal;

                //D'^2 Value
                double slopeMaxVal = (slopeRegVal / (10 * Math.Log10(2)) - 3);
                // n − 3 is the exponent of the f⁻⁴ displacement weighting; at zero its logarithmic
                // limit is used.
                if (slopeMaxVal.Equals(0.0))
                    d2 += a0 * (p1 * Math.Pow(f1, -3) * Math.Log(f1 / f0));
                else
                    d2 += a0 * ((p1 * Math.Pow(f1, -3) / slopeMaxVal) * (1 - Math.Pow((f0 / f1), slopeMaxVal)));
            }

            //Final Displacement Calculations
            d2 = Math.Sqrt(d2) * 1000 * 2 * CrestFactor;

            //The displayed values.
            v2 = Math.Sqrt(v2) * CrestFactor;
            // Only the acceleration stays rms. Velocity is turned into a peak value, and
            // displacement into a peak-to-peak value, by the lines above.
            g2 = Math.Sqrt(g2);

            //Set the values.
            Displacement = d2 / Units.Distance;
            // Velocity and displacement are divided by the Units factors; Acceleration is stored
            // as integrated.
            Velocity = v2 / Units.Speed;
            Acceleration = g2;

            // Has to run after the loop, because the expansion uses the slopes just written to
            // each row.
            ExpandProfileData();

            ProfileValid = true;
        }

        /// <summary>
        /// Checks run in this order: row count, roll-off range, crest factor, then each row. The
        /// first failure shows its message and returns false.
        /// </summary>
        protected override bool VerifyProfile()
        {
            //Check to see if their are at least 2 Frequency/Amplitude Pairs.
            if (ProfileData.Count < 2)
            {
                OnShowErrorMessage(ProfileMessageUtility.CANNOT_CALCULATE_PROFILE);
                return false;
            }

            //Check LF Roll off Range.
            if (UseLfRollOff)
            {
                // The roll-off range is checked only when roll-off is on, so the 0 set by the
                // toggle passes.
                if (LfRollOff < 8.0 || LfRollOff > 100.0)
                {
                    OnShowWarningMessage(ProfileMessageUtility.LF_ROLLOFF_MUST_BE_BETWEEN_8_100);
                    return false;
                }
            }

            //Check Crest Factor Range.
            if (CrestFactor < 1.0 || CrestFactor > 12.0)
            {
                OnShowWarningMessage(ProfileMessageUtility.CREST_FACTOR_MUST_BE_BETWEEN_1_12);
                return false;
            }

            //Check Frequency and PSD Values. 
            double previousFrequency = 0;
            for (int i = 0; i < ProfileData.Count; i++)
            {
                IRandomData psdData = ProfileData[i];

                //If the Frequency value is less than the previous freq value or the Values are zero, then it errors.
                if ((psdData.Frequency <= previousFrequency) || (psdData.Frequency <= 0 && psdData.PSD > 0) ||
                    (psdData.Frequency > 0 && psdData.PSD <= 0) || double.IsNaN(psdData.PSD))
                {
                    // Item numbers are 1-based, matching the rows as the user sees them.
                    OnShowErrorMessage("Frequency and PSD values must be positive and nonzero; frequency values must be unique and sequential." +
                                        "\n" + "Please check Item # " + (i + 1));

                    return false;
                }

                previousFrequency = psdData.Frequency;
            }

            return true;
        }

        /// <summary>
        /// Samples every segment at 0.25 Hz steps from its start row, using that row's slope. For
        /// example, 10→20 Hz gives 10, 10.25, …, 19.75, and the next segment starts at 20.
        /// </summary>
        private void ExpandProfileData()
        {
            IList<IRandomData> expandedProfile = new List<IRandomData>();
            for (int i = 0; i < ProfileData.Count - 1; i++)
            {
                IRandomData pd1 = ProfileData[i];
                IRandomData pd2 = ProfileData[i + 1];

                expandedProfile.Add(new ProfileData(pd1.Frequency, pd1.PSD));

                for (double f = pd1.Frequency + 0.25; f < pd2.Frequency; f += 0.25)
                {
                    // Equation to do slope steps: PSD 3 = PSD 1 * Base10 ^ ((Slope / (10 * log2))  * (log10 (F3/F1))
                    double newPsd = pd1.PSD * Math.Pow(10,
                                        (pd1.Slope / (10 * (Math.Log(2) / Math.Log(10)))) *
                                        ((Math.Log(f / pd1.Frequency) / Math.Log(10))));

                    expandedProfile.Add(new ProfileData(f, newPsd));
                }

                // Each segment adds only its starting row, so the final row is appended once,
                // after the last segment.
                if (i == (ProfileData.Count - 2))
                {
                    expandedProfile.Add(new ProfileData(pd2.Frequency, pd2.PSD));
                }
            }
            ExpandedProfileData = new ReadOnlyCollection<IRandomData>(expandedProfile);
        }

        // Private Methods
        private void SetFrequencyBand()
        {
            // Needs at least one row; Min throws InvalidOperationException on an empty collection.
            double minFreq = ProfileData.Min(x => x.Frequency);
            double maxFreq = ProfileData.Max(x => x.Frequency);

            FrequencyBand = string.Format("{0:0.00} Hz - {1:0.00} Hz", minFreq, maxFreq);

            // Leaves a description that is already set unchanged.
            if (string.IsNullOrEmpty(Description))
            {
                Description = ProfileMessageUtility.DOCUMENT_HEADER_RANDOM;
            }
        }

        private void ConvertToGn()
        {
            // The flag stops a repeated event from rescaling rows that are already in g.
            if (m_isUnitGn) return;

            // The scale factor depends only on the unit conversion, so a profile not yet
            // calculated converts as well.
            double factor = 1 / Units.Gravity;

            foreach (ProfileData pd in ProfileData)
            {
                // 10^(20·log10(factor)/10) equals factor², because the PSD holds acceleration
                // squared per Hz. If Gravity were 9.81, a PSD of 1 would become about 0.0104.
                double power = 20 * Math.Log10(factor);
                pd.PSD = pd.PSD * Math.Pow(10, power / 10);
            }

            m_isUnitGn = true;
        }

        private void ConvertToMs()
        {
            if (!m_isUnitGn) return;

            // Multiplies each PSD by MpsOrGn squared by the same decibel route, and only when the
            // rows are currently in g.
            double factor = Units.MpsOrGn;

            foreach (ProfileData pd in ProfileData)
            {
                double power = 20 * Math.Log10(factor);
                pd.PSD = pd.PSD * Math.Pow(10, power / 10);
            }

            m_isUnitGn = false;
        }

        // Event Handlers
        private void RandomUnits_UnitsChanged(object sender, EventArgs e)
        {
            // The rows are converted into the new unit first, so the calculation that follows
            // reports in that unit.
            if (Units.IsUnitGn)
            {
                ConvertToGn();
            }
            else
            {
                ConvertToMs();
            }

            DoCalculate();
        }
    }
}
