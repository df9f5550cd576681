/*
 * Backs an editor for a vibration test profile made of a random table (frequency, PSD and slope
 * breakpoints) and a sine tone table (start and end frequency and acceleration per tone), with
 * RandomNotSineTone choosing which table is being edited. Commands edit, scale, import or fill the
 * tables. DoCalculate verifies both tables, lets CalculateBroadband and CalculateNarrowband fill
 * the results and the base Acceleration, Velocity and Displacement properties, combines them in
 * CalculateTotals, and lays the combined profile on a 0.25 Hz grid through ExpandProfileData.
 * While LoadingProfile is set, calculation is suppressed as a profile is filled in, and
 * ProfileValid records whether the last calculation completed. Profiles persist as XML elements
 * and reports as tab-separated text, and stored values are rescaled when the units change.
 */
using System;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.SoR.Data;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.SoR.ViewModels
{
    /// <summary>
    /// Four SoRProfileResult objects hold the results; the calculation methods write into them in
    /// place through the fields, and only DoClearProfile replaces them with fresh instances.
    /// </summary>
    public class SoRProfileViewModel : ProfileViewModel
    {
        /// <summary>
        /// Records which unit the stored PSD and tone accelerations are in, so ConvertToGn and
        /// ConvertToMs act only on a real change and a repeated notification converts nothing
        /// twice.
        /// </summary>
        private bool m_isUnitGn = false;
        private double m_lfRollOff;
        private double m_crestFactor;
        private double m_frequencyDelta;
        private bool m_useLfRollOff;
        private bool m_randomNotSineTone;
        private bool m_singleNotMultiTone;
        private bool m_useAdvancedProfile;
        /// <summary>
        /// Last example chosen when ExampleProfile runs with a null parameter; starting null, the
        /// first such call picks "Random", and later calls alternate.
        /// </summary>
        private string m_example;
        private readonly ISyncCommand m_close;
        private readonly ISyncCommand m_defineSlope;
        private readonly ISyncCommand m_quickPlot;
        private readonly ISyncCommand m_toggleRollOff;
        private readonly ISyncCommand m_isoProfile;
        private readonly ISyncCommand<string> m_exampleProfile;
        private readonly ISyncCommand m_importProfile;
        private readonly ISyncCommand m_toggleProfile;
        private readonly ISyncCommand m_calculate;
        private readonly ISyncCommand m_plus3dB;
        private readonly ISyncCommand m_minus3dB;
        private readonly ISyncCommand m_setPsd;
        private readonly ISyncCommand m_setProfile;
        private SoRProfileResult m_broadband;
        private SoRProfileResult m_narrowband;
        private SoRProfileResult m_overall;
        private SoRProfileResult m_expected;
        /// <summary>
        /// Readonly, so a binding to RandomData or SineToneData keeps the same collection; loading
        /// and clearing empty and refill them rather than replacing them.
        /// </summary>
        private readonly ObservableCollection<RandomProfileData> m_randomProfileData;
        private readonly ObservableCollection<ToneProfileData> m_sineToneProfileData;
        /// <summary>
        /// Null until the first DoCalculate or close that completes; afterwards the 0.25 Hz grid of
        /// the random profile with the tone energy added.
        /// </summary>
        private ReadOnlyCollection<IRandomData> m_expandedProfileData;
        /// <summary>
        /// Choices offered for FrequencyDelta, in Hz; the constructor's default of 2.5 is one of
        /// them.
        /// </summary>
        private readonly double[] m_frequencyDeltaItems = new[] { 1.25, 2.5, 5.0 };

        /// <summary>
        /// The import, ISO, ±3 dB and set-PSD commands can run only while the random table is
        /// edited, and SetAdvancedProfile only while the tone table is. Defaults are set through
        /// the properties before the collections exist, and each table starts with two blank rows.
        /// </summary>
        public SoRProfileViewModel()
        {
            m_close = new DelegateCommand(DoCloseView);
            m_calculate = new DelegateCommand(DoCalculate);
            m_defineSlope = new DelegateCommand(DoDefineSlope);
            m_toggleRollOff = new DelegateCommand(DoToggleRollOff);
            m_exampleProfile = new DelegateCommand<string>(DoExampleProfile);
            m_toggleProfile = new DelegateCommand(DoToggleProfile);
            m_importProfile = new DelegateCommand(DoImportProfile, () => RandomNotSineTone);
            m_isoProfile = new DelegateCommand(DoIsoProfile, () => RandomNotSineTone);
            m_plus3dB = new DelegateCommand(DoPlus3dB, () => RandomNotSineTone);
            m_minus3dB = new DelegateCommand(DoMinus3dB, () => RandomNotSineTone);
            m_setPsd = new DelegateCommand(DoSetPSD, () => RandomNotSineTone);
            // When UseAdvancedProfile is off, VerifySineToneProfile copies each tone's
            // Acceleration1 into Acceleration2.
            m_setProfile = new DelegateCommand(() => UseAdvancedProfile = !UseAdvancedProfile, () => !RandomNotSineTone);

            UseAdvancedProfile = false;
            RandomNotSineTone = true;
            UseLfRollOff = true;
            LfRollOff = 24.0;
            CrestFactor = 3.0;
            FrequencyDelta = 2.5;

            FrequencyBand = "0.25 Hz - 2,000 Hz";
            ProfileFileFilter = "SoR Profiles (*.sor)|*.sor";
            ReportFileFilter = "SoR Report (*.rst)|*.rst";

            NarrowbandResult = new SoRProfileResult();
            BroadbandResult = new SoRProfileResult();
            OverallResult = new SoRProfileResult();
            ExpectedResult = new SoRProfileResult();

            m_randomProfileData = new ObservableCollection<RandomProfileData>() { new RandomProfileData(), new RandomProfileData() };
            m_sineToneProfileData = new ObservableCollection<ToneProfileData>() { new ToneProfileData(), new ToneProfileData() };
        }

        /// <summary>
        /// Runs the default constructor, then subscribes to unit changes and records the starting
        /// unit in m_isUnitGn, so the first UnitsChanged converts from the right unit.
        /// </summary>
        public SoRProfileViewModel(Units units)
            : this()
        {
            Units = units;
            Units.UnitsChanged += SoRUnits_UnitsChanged;
            m_isUnitGn = units.IsUnitGn;
        }

        public ISyncCommand Close
        {
            get { return m_close; }
        }

        public ISyncCommand DefineSlope
        {
            get { return m_defineSlope; }
        }

        public ISyncCommand ToggleProfile
        {
            get { return m_toggleProfile; }
        }

        public ISyncCommand ToggleRollOff
        {
            get { return m_toggleRollOff; }
        }

        public ISyncCommand IsoProfile
        {
            get { return m_isoProfile; }
        }

        public ISyncCommand<string> ExampleProfile
        {
            get { return m_exampleProfile; }
        }

        public ISyncCommand ImportProfile
        {
            get { return m_importProfile; }
        }

        public ISyncCommand Calculate
        {
            get { return m_calculate; }
        }

        public ISyncCommand Plus3dB
        {
            get { return m_plus3dB; }
        }

        public ISyncCommand Minus3dB
        {
            get { return m_minus3dB; }
        }

        public ISyncCommand SetPSD
        {
            get { return m_setPsd; }
        }

        public ISyncCommand SetAdvancedProfile
        {
            get { return m_setProfile; }
        }

        public SoRProfileResult BroadbandResult
        {
            get { return m_broadband; }
            private set { m_broadband = value; }
        }

        public SoRProfileResult NarrowbandResult
        {
            get { return m_narrowband; }
            private set { m_narrowband = value; }
        }

        public SoRProfileResult OverallResult
        {
            get { return m_overall; }
            private set { m_overall = value; }
        }

        public SoRProfileResult ExpectedResult
        {
            get { return m_expected; }
            private set { m_expected = value; }
        }

        public ObservableCollection<RandomProfileData> RandomData
        {
            get { return m_randomProfileData; }
        }

        public ObservableCollection<ToneProfileData> SineToneData
        {
            get { return m_sineToneProfileData; }
        }

        public ReadOnlyCollection<IRandomData> ExpandedProfileData
        {
            get { return m_expandedProfileData; }
            private set { m_expandedProfileData = value; }
        }

        public double[] FrequencyDeltaItems
        {
            get { return m_frequencyDeltaItems; }
        }

        public double FrequencyDelta
        {
            get { return m_frequencyDelta; }
            set { SetValue(ref m_frequencyDelta, value, "FrequencyDelta"); }
        }

        public bool RandomNotSineTone
        {
            get { return m_randomNotSineTone; }
            set { SetValue(ref m_randomNotSineTone, value, "RandomNotSineTone"); }
        }

        public bool UseLfRollOff
        {
            get { return m_useLfRollOff; }
            set { SetValue(ref m_useLfRollOff, value, "UseLfRollOff"); }
        }

        public double LfRollOff
        {
            get { return m_lfRollOff; }
            set { SetValue(ref m_lfRollOff, value, "LfRollOff"); }
        }

        public double CrestFactor
        {
            get { return m_crestFactor; }
            set { SetValue(ref m_crestFactor, value, "CrestFactor"); }
        }

        public bool SingleNotMultiTone
        {
            get { return m_singleNotMultiTone; }
            set { SetValue(ref m_singleNotMultiTone, value, "SingleNotMultiTone"); }
        }

        public bool UseAdvancedProfile
        {
            get { return m_useAdvancedProfile; }
            set { SetValue(ref m_useAdvancedProfile, value, "UseAdvancedProfile"); }
        }

        /// <summary>
        /// Builds the plain-text report: tab-separated rows of both tables, the settings, then the
        /// four result groups with unit labels, numbers in the current culture's format. The cast
        /// requires Units to be a SoRUnits instance, or an InvalidCastException is thrown.
        /// </summary>
        public override string ToString()
        {
            var randomText = "UnitType: " + ((SoRUnits) Units).PSD + (Units.IsUnitGn ? " (Gn)" : " (m/s/s)") + "\r\n";
            foreach (var d in RandomData)
            {
                randomText += string.Format("{0}{1}{2}{3}{4}{5}", d.Frequency, "\t", d.PSD, "\t", d.Slope, "\r\n");
            }
            var toneText = "UnitType: " + Units.Acceleration + "\r\nTF Type: " + (Units.IsUnitGn ? "Gn" : "m/s/s") + Units.Acceleration + "\r\n";
            foreach (var c in SineToneData)
            {
                toneText += string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", c.Frequency1, "\t", c.Frequency2, "\t", c.Acceleration1, "\t", c.Acceleration2, "\r\n");
            }
            return "Random Profile (Acceleration):\r\n" + randomText + "Sine Tone Profile:\r\n" + toneText + "Description: " +
                   Description + "\r\n" +
                   string.Format("{0}{1} Hz{2}", "Frequency Delta:\t\t", FrequencyDelta, "\r\n") +
                   string.Format("{0}{1}{2}", "Crest Factor (N):\t", CrestFactor, "\r\n") +
                   string.Format("{0}{1} (dB/Octave){2}", "Low Frequency Roll-Off:\t", LfRollOff, "\r\n") +
                   "\r\nResults\r\n" +
                   string.Format("{0}{1} {2}{3}", "Broadband PSD:\t\t", BroadbandResult.Acceleration, Units.Acceleration, "\r\n") +
                   string.Format("{0}{1} {2}{3}", "Broadband Velocity:\t", BroadbandResult.Velocity, Units.Velocity, "\r\n") +
                   string.Format("{0}{1} {2}{3}", "Broadband Displacement:\t", BroadbandResult.Displacement, Units.Displacement, "\r\n") +
                   "\r\n" +
                   string.Format("{0}{1} {2}{3}", "Narrowband PSD:\t", NarrowbandResult.Acceleration, Units.Acceleration, "\r\n") +
                   string.Format("{0}{1} {2}{3}", "Narrowband Velocity:\t", NarrowbandResult.Velocity, Units.Velocity, "\r\n") +
                   string.Format("{0}{1} {2}{3}", "Narrowband Displacement:\t", NarrowbandResult.Displacement, Units.Displacement, "\r\n") +
                   "\r\n" +
                   string.Format("{0}{1} {2}{3}", "Overall PSD:\t\t", OverallResult.Acceleration, Units.Acceleration, "\r\n") +
                   string.Format("{0}{1} {2}{3}", "Overall Velocity:\t", OverallResult.Velocity, Units.Velocity, "\r\n") +
                   string.Format("{0}{1} {2}{3}", "Overall Displacement:\t", OverallResult.Displacement, Units.Displacement, "\r\n") +
                   "\r\n" +
                   string.Format("{0}{1} {2}{3}", "Qualification PSD:\t", ExpectedResult.Acceleration, Units.Acceleration, "\r\n") +
                   string.Format("{0}{1} {2}{3}", "Qualification Velocity:\t", ExpectedResult.Velocity, Units.Velocity, "\r\n") +
                   string.Format("{0}{1} {2}{3}", "Qualification Displacement:\t", ExpectedResult.Displacement, Units.Displacement, "\r\n");
        }

        /// <summary>
        /// Settings go in attributes and rows in child elements L1, L2… (frequency, PSD, slope) and
        /// T1, T2… (two frequencies, two accelerations), tab-separated. The numbering must stay
        /// contiguous because FromXml stops at the first missing number. Row text takes the current
        /// culture's number format, which FromXml guesses back.
        /// </summary>
        public override XElement ToXml()
        {
            var xml = new XElement(new XElement("Profile"));
            xml.SetAttributeValue("Name", Description);
            xml.SetAttributeValue("FrequencyDelta", FrequencyDelta);
            xml.SetAttributeValue("PersistSine", SingleNotMultiTone);
            xml.SetAttributeValue("UseAdvancedProfile", UseAdvancedProfile);
            xml.SetAttributeValue("CrestFactorN", CrestFactor);
            xml.SetAttributeValue("UseRollOff", UseLfRollOff);
            xml.SetAttributeValue("RollOff", LfRollOff);

            var count = 1;
            foreach (var d in RandomData)
            {
                var line = string.Format("{0}\t{1}\t{2}", d.Frequency, d.PSD, d.Slope);
                xml.Add(new XElement("L" + count++, line));
            }

            count = 1;
            foreach (var d in SineToneData)
            {
                var line = string.Format("{0}\t{1}\t{2}\t{3}", d.Frequency1, d.Frequency2, d.Acceleration1, d.Acceleration2);
                xml.Add(new XElement("T" + count++, line));
            }

            return xml;
        }

        /// <summary>
        /// LoadingProfile is set first so DoCalculate returns early while properties are filled in;
        /// it is cleared before the closing SetFrequencyBand and DoCalculate. Attributes are read
        /// typed, rows parsed from text.
        /// </summary>
        public override void FromXml(XElement xml)
        {
            LoadingProfile = true;
            Description = xml.GetAttributeValue("Name");
            FrequencyDelta = xml.GetAttributeValue<double>("FrequencyDelta");
            SingleNotMultiTone = xml.GetAttributeValue<bool>("PersistSine");
            UseAdvancedProfile = xml.GetAttributeValue<bool>("UseAdvancedProfile");
            CrestFactor = xml.GetAttributeValue<double>("CrestFactorN");
            UseLfRollOff = xml.GetAttributeValue<bool>("UseRollOff");
            LfRollOff = xml.GetAttributeValue<double>("RollOff");

            // Both tables are emptied even if the XML holds rows for only one; a profile without
            // any L element leaves RandomData empty, and SetFrequencyBand's Min then throws
            // InvalidOperationException.
            RandomData.Clear();
            SineToneData.Clear();

            // Delimiter and culture are guessed from the whole element text, attributes excluded:
            // a tab (as ToXml writes), else ';', else ','. Any '.' anywhere in the row text selects
            // en-US parsing; otherwise de-DE, where ',' is the decimal mark.
            var delimiter = xml.Value.Contains('\t') ? '\t' : xml.Value.Contains(';') ? ';' : ',';
            var provider = CultureInfo.GetCultureInfo(xml.Value.Contains('.') ? "en-US" : "de-DE");
            string line;

            var index = 1;
            // Reads L1, L2, … until a number is missing, so a gap ends the table there. A field
            // that fails to parse becomes 0, as TryParse sets its out value to 0 on failure; a row
            // with fewer than three fields throws IndexOutOfRangeException.
            while ((line = xml.GetChildElementValue("L" + index++)) != null)
            {
                var values = line.Split(delimiter);
                double.TryParse(values[0], NumberStyles.Float, provider, out double frequency);
                double.TryParse(values[1], NumberStyles.Float, provider, out double psd);
                double.TryParse(values[2], NumberStyles.Float, provider, out double slope);
                RandomData.Add(new RandomProfileData(frequency, psd, slope));
            }

            index = 1;
            // Tone rows need four fields each, numbered T1 upward without gaps.
            while ((line = xml.GetChildElementValue("T" + index++)) != null)
            {
                var values = line.Split(delimiter);
                double.TryParse(values[0], NumberStyles.Float, provider, out double freq1);
                double.TryParse(values[1], NumberStyles.Float, provider, out double freq2);
                double.TryParse(values[2], NumberStyles.Float, provider, out double acc1);
                double.TryParse(values[3], NumberStyles.Float, provider, out double acc2);
                SineToneData.Add(new ToneProfileData(freq1, freq2, acc1, acc2));
            }

            LoadingProfile = false;
            SetFrequencyBand();
            DoCalculate();
        }

        /// <summary>
        /// Inserts a blank row above the selected row of the table being edited; with no selection
        /// (-1) nothing happens.
        /// </summary>
        protected override void DoInsertRow()
        {
            if (SelectedIndex >= 0)
            {
                if (RandomNotSineTone)
                {
                    RandomData.Insert(SelectedIndex, new RandomProfileData());
                }
                else
                {
                    SineToneData.Insert(SelectedIndex, new ToneProfileData());
                }
            }
        }

        /// <summary>
        /// Deletes the selected row of the shown table, then writes the saved index back so the
        /// same position stays selected.
        /// </summary>
        protected override void DoDeleteRow()
        {
            var index = SelectedIndex;
            if (index >= 0)
            {
                if (RandomNotSineTone)
                {
                    if (index < RandomData.Count)
                    {
                        RandomData.RemoveAt(SelectedIndex);
                    }
                }
                else
                {
                    if (index < SineToneData.Count)
                    {
                        SineToneData.RemoveAt(SelectedIndex);
                    }
                }
                SelectedIndex = index;
            }
        }

        /// <summary>
        /// Recalculates first, which also refreshes each row's Slope that ExpandProfile reads, and
        /// stops when the profile is invalid. From the 0.25 Hz grid it keeps each tone's start and
        /// end, the points FrequencyDelta outside a tone band, and the random breakpoints, the last
        /// two only when no tone band widened by FrequencyDelta contains them.
        /// </summary>
        protected override void DoDisplayGraph()
        {
            DoCalculate();
            if (!ProfileValid)
            {
                return;
            }
            var expanded = ExpandProfile(RandomData);
            // Frequencies are snapped to quarter hertz as ExpandProfile does, and quarter steps
            // are exact in binary, so Equals finds the matching grid point. Example: 100.1 Hz
            // gives round(400.4)/4 = 100.0.
            var tonePoints = expanded.Where(x => SineToneData.FirstOrDefault(p => x.Frequency.Equals(Math.Round(p.Frequency1 * 4) / 4) || x.Frequency.Equals(Math.Round(p.Frequency2 * 4) / 4)) != null);
            // An edge point is kept only when it lies strictly inside no widened band, so where
            // widened bands of two tones overlap, an edge falling inside the neighbour's band is
            // dropped.
            var edgePoints = expanded.Where(x => SineToneData.FirstOrDefault(p => x.Frequency.Equals(Math.Round((p.Frequency1 - FrequencyDelta) * 4) / 4) || x.Frequency.Equals(Math.Round((p.Frequency2 + FrequencyDelta) * 4) / 4)) != null && SineToneData.FirstOrDefault(p => x.Frequency > Math.Round((p.Frequency1 - FrequencyDelta) * 4) / 4 && x.Frequency < Math.Round((p.Frequency2 + FrequencyDelta) * 4) / 4) == null);
            var randomPoints = expanded.Where(x => RandomData.FirstOrDefault(p => x.Frequency.Equals(Math.Round(p.Frequency * 4) / 4)) != null && SineToneData.FirstOrDefault(p => x.Frequency > Math.Round((p.Frequency1 - FrequencyDelta) * 4) / 4 && x.Frequency < Math.Round((p.Frequency2 + FrequencyDelta) * 4) / 4) == null);
            // Distinct removes a grid point picked by more than one filter, as all three draw from
            // the same expanded list.
            var curveData = tonePoints.Concat(edgePoints).Concat(randomPoints).Distinct().OrderBy(x => x.Frequency).Select(x =>
            {
                var toneOffset = 0.0;
                var startTone = SineToneData.FirstOrDefault(p => x.Frequency.Equals(Math.Round(p.Frequency1 * 4) / 4));
                var endTone = SineToneData.FirstOrDefault(p => x.Frequency.Equals(Math.Round(p.Frequency2 * 4) / 4));
                if (startTone != null)
                {
                    toneOffset = startTone.Acceleration1;
                }
                // When one point is both a tone's start and another tone's end, the end amplitude
                // wins.
                if (endTone != null)
                {
                    toneOffset = endTone.Acceleration2;
                }
                // The tone's mean square (A/√2)² is spread as PSD over 1.5·FrequencyDelta Hz.
                // Example: A = 10 and Δf = 2.5 give 50 / 3.75 ≈ 13.33 added to the grid PSD.
                var offsetPsd = Math.Pow((toneOffset / Math.Sqrt(2.0)), 2.0) / (FrequencyDelta * 1.5);
                return new GraphData(x.Frequency, x.PSD + offsetPsd);
            });
            var vm = new LogGraphViewModel(RandomData.Select(x => new GraphData(x.Frequency, x.PSD)), curveData, "SoR Profile", Units);
            OnShowView(new LogGraphView(vm), true);
        }

        /// <summary>
        /// Resets only the table being edited to one blank row; the other table and UseLfRollOff
        /// keep their values. LoadingProfile blocks DoCalculate during the reset, and ProfileValid
        /// ends false.
        /// </summary>
        protected override void DoClearProfile()
        {
            LoadingProfile = true;
            FrequencyBand = "0.25 Hz - 2,000 Hz";
            Description = string.Empty;
            if (RandomNotSineTone)
            {
                RandomData.Clear();
                RandomData.Add(new RandomProfileData());
            }
            else
            {
                SineToneData.Clear();
                SineToneData.Add(new ToneProfileData());
            }
            // New result objects replace the old ones here, whereas the calculations write into
            // the existing ones.
            BroadbandResult = new SoRProfileResult();
            NarrowbandResult = new SoRProfileResult();
            OverallResult = new SoRProfileResult();
            ExpectedResult = new SoRProfileResult();
            FrequencyDelta = 2.5;
            CrestFactor = 3.0;
            LfRollOff = 24.0;
            Acceleration = 0.0;
            Displacement = 0.0;
            Velocity = 0.0;
            LoadingProfile = false;
            ProfileValid = false;
        }

        private void DoSetPSD()
        {
            // The overall RMS is worked out from the random rows as they stand, so the ratio below
            // never divides by a profile not yet calculated.
            if (!VerifyRandomProfile())
            {
                return;
            }
            CalculateBroadband();
            var psdVm = new InputViewModel("Define New Overall PSD (" + Units.Acceleration + ")");
            OnShowView(new InputView(psdVm), true);
            if (psdVm.Cancelled)
            {
                return;
            }
            foreach (var d in RandomData)
            {
                // Scales every PSD by (target/current)², the square of the RMS ratio, with the
                // overall RMS taken from the Acceleration just calculated.
                var delta = 20.0 * Math.Log10(psdVm.Value / Acceleration);
                // Example: a target of 2 against a current 1 gives delta = 20·log10(2) ≈ 6.02 dB
                // and a factor 10^0.602 ≈ 4, so each PSD is quadrupled and the RMS doubles.
                d.PSD = d.PSD * Math.Pow(10.0, delta / 10.0);
            }
            DoCalculate();
        }

        /// <summary>
        /// The factor is 10^(−log10 2) = 0.5, so every PSD is halved (about −3.01 dB) and the RMS
        /// falls by √2; rows are scaled without verification, then DoCalculate recomputes.
        /// </summary>
        private void DoMinus3dB()
        {
            foreach (var d in RandomData)
            {
                d.PSD = d.PSD * Math.Pow(10.0, -10.0 * Math.Log10(2.0) / 10.0);
            }
            DoCalculate();
        }

        /// <summary>
        /// The factor is exactly 2, doubling every PSD and raising the RMS by √2 before DoCalculate
        /// recomputes.
        /// </summary>
        private void DoPlus3dB()
        {
            foreach (var d in RandomData)
            {
                d.PSD = d.PSD * Math.Pow(10.0, 10.0 * Math.Log10(2.0) / 10.0);
            }
            DoCalculate();
        }

        /// <summary>
        /// Switches the edited table, clears the selection and recomputes only the side now shown,
        /// so the base Acceleration, Velocity and Displacement reflect that side; unlike
        /// DoCalculate, nothing is verified first.
        /// </summary>
        private void DoToggleProfile()
        {
            RandomNotSineTone = !RandomNotSineTone;
            SelectedIndex = -1;
            if (RandomNotSineTone)
            {
                CalculateBroadband();
            }
            else
            {
                CalculateNarrowband();
            }
        }

        /// <summary>
        /// Fills both tables with a fixed example scaled by Units.MpsOrGn. A null parameter
        /// alternates between the two examples through m_example; any text other than "Random" or
        /// "Sine" leaves the tone table empty, and the closing DoCalculate then reports the missing
        /// tone. Ends with the tone table shown.
        /// </summary>
        private void DoExampleProfile(string example)
        {
            RandomData.Clear();
            RandomData.Add(new RandomProfileData(10.0, 0.01 * Units.MpsOrGn));
            RandomData.Add(new RandomProfileData(20.0, 0.1 * Units.MpsOrGn));
            RandomData.Add(new RandomProfileData(500.0, 0.1 * Units.MpsOrGn));
            RandomData.Add(new RandomProfileData(1000.0, 0.01 * Units.MpsOrGn));
            RandomData.Add(new RandomProfileData(2000.0, 0.01 * Units.MpsOrGn));

            SineToneData.Clear();
            if (example == null)
            {
                example = m_example = m_example == "Random" ? "Sine" : "Random";
            }
            if (example == "Random")
            {
                SineToneData.Add(new ToneProfileData(100.0, 10.0 * Units.MpsOrGn));
                SineToneData.Add(new ToneProfileData(200.0, 20.0 * Units.MpsOrGn));
                SineToneData.Add(new ToneProfileData(440.0, 10.0 * Units.MpsOrGn));
                Description = "Random Profile";
                FrequencyBand = "0.25 Hz - 2,000 Hz";
                UseAdvancedProfile = false;
                SingleNotMultiTone = false;
            }
            else if (example == "Sine")
            {
                // The sine example's bands are contiguous, each starting where the prior one ends,
                // as the single-tone rule in VerifySineToneProfile requires once
                // SingleNotMultiTone is set.
                SineToneData.Add(new ToneProfileData(100.0, 200.0, 10.0 * Units.MpsOrGn, 20.0 * Units.MpsOrGn));
                SineToneData.Add(new ToneProfileData(200.0, 300.0, 20.0 * Units.MpsOrGn, 20.0 * Units.MpsOrGn));
                SineToneData.Add(new ToneProfileData(300.0, 440.0, 20.0 * Units.MpsOrGn, 10.0 * Units.MpsOrGn));
                Description = "Sine Tone Example";
                FrequencyBand = "100 Hz - 440 Hz";
                UseAdvancedProfile = true;
                SingleNotMultiTone = true;
            }
            LfRollOff = 24.0;
            CrestFactor = 3.0;
            FrequencyDelta = 2.5;
            RandomNotSineTone = false;
            // DoCalculate sets ProfileValid false again and back to true only if both tables
            // verify.
            ProfileValid = true;
            DoCalculate();
        }

        /// <summary>
        /// Asks for an overall RMS and replaces the random table with three breakpoints; the tone
        /// table stays, so DoCalculate still needs valid tones.
        /// </summary>
        private void DoIsoProfile()
        {
            var isoVm = new InputViewModel("Define New Overall RMS (" + Units.Acceleration + ")");
            OnShowView(new InputView(isoVm), true);
            if (isoVm.Cancelled)
            {
                return;
            }

            RandomData.Clear();

            // The PSD level grows with the square of the RMS. Example: RMS 10 gives 100 ·
            // 0.5173127327e-3 ≈ 0.0517 at 100 and 2000 Hz, and 0.0517 · 0.04 ≈ 0.00207 at 20 Hz.
            var psd = Math.Pow(isoVm.Value, 2.0) * 0.5173127327 * Math.Pow(10.0, -3.0);
            var minPsd = psd;
            var lfPsd = minPsd * 40.0 * Math.Pow(10.0, -3.0);

            RandomData.Add(new RandomProfileData(20.0, lfPsd));
            RandomData.Add(new RandomProfileData(100.0, psd));
            RandomData.Add(new RandomProfileData(2000.0, minPsd));

            Description = "ISO Profile";
            FrequencyBand = "0.25 Hz - 2,000 Hz";
            CrestFactor = 3.0;
            LfRollOff = 24.0;

            ProfileValid = true;
            DoCalculate();
        }

        /// <summary>
        /// A slope spans the selected row and the next, so the last row and no selection are
        /// refused. The profile recalculates only when the dialog reports AutoCalculate; cancelling
        /// leaves it unchanged.
        /// </summary>
        private void DoDefineSlope()
        {
            if (SelectedIndex >= 0 && SelectedIndex < (RandomData.Count - 1))
            {
                var vm = new SlopeViewModel(RandomData.ToList<IRandomData>(), SelectedIndex, Units);
                OnShowView(new SlopeView(vm), true);
                if (vm.Cancelled)
                {
                    return;
                }
                if (vm.AutoCalculate)
                {
                    DoCalculate();
                }
            }
            else
            {
                OnShowWarningMessage("Unable to determine slope for the selected row.");
            }
        }

        /// <summary>
        /// Replaces the random table with frequency and PSD pairs from a text file; the delimiter
        /// is a tab if any appears, else a comma, and the culture is chosen as in FromXml. Crest
        /// factor and roll-off are reset to 3 and 24.
        /// </summary>
        private void DoImportProfile()
        {
            try
            {
                string profile;
                var dialog = new DialogService("Random Profile (*.txt)|*.txt");
                if (dialog.ShowOpenFileDialog(out profile))
                {
                    var delimiter = profile.Contains('\t') ? '\t' : ',';
                    var provider = CultureInfo.GetCultureInfo(profile.Contains('.') ? "en-US" : "de-DE");
                    RandomData.Clear();
                    // Splitting on both '\r' and '\n' leaves an empty string between the two
                    // characters of each CRLF, which the check below skips.
                    foreach (var line in profile.Split(new[] {'\n', '\r'}))
                    {
                        if (line != string.Empty)
                        {
                            var values = line.Split(delimiter);
                            // A line without a second field (blank or a single column) holds no row.
                            if (values.Length < 2)
                            {
                                continue;
                            }
                            double.TryParse(values[0], NumberStyles.Float, provider, out double frequency);
                            double.TryParse(values[1], NumberStyles.Float, provider, out double psd);
                            RandomData.Add(new RandomProfileData(frequency, psd));
                        }
                    }
                    Description = "Name: " + Path.GetFileName(dialog.FileName) + " Crest Factor: 3 LF Rolloff: 24";
                    SetFrequencyBand();
                    CrestFactor = 3.0;
                    LfRollOff = 24.0;
                    DoCalculate();
                }
            }
            catch (SystemException exc)
            {
                // An exception after RandomData.Clear leaves only the rows read so far in the
                // table.
                Helper.ShowError("Invalid Random Input File:\r\n" + exc.Message);
            }
        }

        /// <summary>
        /// VerifyProfile switches to the failing table and stops the close. The side not shown is
        /// computed first and the shown side last, as in DoCalculate, and the totals need both.
        /// </summary>
        private void DoCloseView()
        {
            if (!VerifyProfile())
            {
                return;
            }
            if (RandomNotSineTone)
            {
                CalculateNarrowband();
                CalculateBroadband();
            }
            else
            {
                CalculateBroadband();
                CalculateNarrowband();
            }
            CalculateTotals();

            ExpandProfileData();

            SetFrequencyBand();

            OnCloseView();
        }

        /// <summary>
        /// Sets the roll-off to match UseLfRollOff as it stands: 24 dB/octave when on, 0 when off.
        /// </summary>
        private void DoToggleRollOff()
        {
            LfRollOff = UseLfRollOff ? 24.0 : 0.0;
        }

        /// <summary>
        /// ProfileValid is cleared first so every early return, including while LoadingProfile is
        /// set, leaves the profile invalid. The shown table is calculated last because each
        /// Calculate method overwrites the base Acceleration, Velocity and Displacement;
        /// ProfileValid becomes true only after the totals and the expanded grid are built.
        /// </summary>
        private void DoCalculate()
        {
            ProfileValid = false;
            if (LoadingProfile)
            {
                return;
            }
            // Both calculations read both tables, so both are checked, the random one first as
            // the tone check reads its top frequency; unlike VerifyProfile, the shown side stays.
            if (RandomNotSineTone)
            {
                if (!VerifyRandomProfile() || !VerifySineToneProfile())
                {
                    return;
                }
                CalculateNarrowband();
                CalculateBroadband();
            }
            else
            {
                if (!VerifyRandomProfile() || !VerifySineToneProfile())
                {
                    return;
                }
                CalculateBroadband();
                CalculateNarrowband();
            }
            CalculateTotals();
            ExpandProfileData();
            ProfileValid = true;
        }

        /// <summary>
        /// Checks the random table first; whichever table fails becomes the edited one so its rows
        /// are on view, and ProfileValid is set to the outcome.
        /// </summary>
        protected override bool VerifyProfile()
        {
            if (!VerifyRandomProfile())
            {
                RandomNotSineTone = true;
                ProfileValid = false;
                return ProfileValid;
            }
            if (!VerifySineToneProfile())
            {
                RandomNotSineTone = false;
                ProfileValid = false;
                return ProfileValid;
            }
            ProfileValid = true;
            return ProfileValid;
        }

        /// <summary>
        /// Checks stop at the first failure and show a single message; the roll-off limits apply
        /// only while roll-off is in use.
        /// </summary>
        private bool VerifyRandomProfile()
        {
            if (RandomData.Count < 2)
            {
                OnShowErrorMessage("A band-limited profile must have at least two points.");
                return false;
            }
            if (UseLfRollOff)
            {
                if (LfRollOff < 8.0 || LfRollOff > 100.0)
                {
                    OnShowWarningMessage("Low Frequency Roll-Off must be between 8.0 and 100.0 dB/Octave.");
                    return false;
                }
            }
            if (CrestFactor < 1.0 || CrestFactor > 12.0)
            {
                OnShowWarningMessage("Crest Factor must be between 1.0 and 12.0 STD.");
                return false;
            }
            var prevFreq = 0.0;
            for (var i = 0; i < RandomData.Count; i++)
            {
                var d = RandomData[i];
                if (d.Frequency <= prevFreq || ((d.Frequency <= 0.0 && d.PSD > 0.0) || (d.Frequency > 0.0 && d.PSD <= 0.0) || (double.IsNaN(d.PSD))))
                {
                    OnShowErrorMessage("Invalid Frequency or Psd specified on line " + (i + 1));
                    return false;
                }
                prevFreq = d.Frequency;
            }
            return true;
        }

        private bool VerifySineToneProfile()
        {
            if (SineToneData.Count < 1)
            {
                OnShowErrorMessage("A sine tone profile must have at least one tone.");
                return false;
            }

            var priorFreq2 = 0.0;
            for (var i = 0; i < SineToneData.Count; i++)
            {
                var d = SineToneData[i];
                // Without the advanced profile each tone is made flat by copying Acceleration1
                // into Acceleration2, so verification also rewrites the data.
                if (!UseAdvancedProfile)
                {
                    d.Acceleration2 = d.Acceleration1;
                }
                // In single-tone mode every tone after the first must start exactly at the prior
                // tone's end; the first is exempt because priorFreq2 is still 0.
                if (SingleNotMultiTone)
                {
                    if (d.Frequency1 > priorFreq2 || d.Frequency1 < priorFreq2)
                    {
                        if (priorFreq2 > 0.0)
                        {
                            OnShowErrorMessage(string.Format("{0} {1} {2} {3}", "Single Tone: tone", i + 1, "must be at", "the end frequency of the prior tone"));
                            return false;
                        }
                    }
                }
                // Each tone must start at or after the prior end, end above its start, and pair
                // each positive frequency with a positive acceleration; all these failures share
                // one message.
                if (d.Frequency1 < priorFreq2 || d.Frequency1 >= d.Frequency2 || (d.Frequency1 <= 0.0 && d.Acceleration1 > 0.0) || (d.Frequency1 > 0.0 && d.Acceleration1 <= 0.0) || (d.Frequency2 <= 0.0 && d.Acceleration2 > 0.0) || (d.Frequency2 > 0.0 && d.Acceleration2 <= 0.0))
                {
                    OnShowErrorMessage(string.Format("Invalid {0}{1}: {2}{3}", "Frequency 2 on line ", i + 1, "Frequency 1 must be below ", "Frequency 2"));
                    return false;
                }
                priorFreq2 = d.Frequency2;
            }

            var maxSine = SineToneData.Max(x => x.Frequency2);
            var maxRandom = RandomData.Max(x => x.Frequency);
            // The highest tone end must sit more than FrequencyDelta below the top random
            // frequency. Example: random top 2000 Hz with Δf 2.5 allows ends below 1997.5 Hz.
            if (maxSine >= maxRandom - FrequencyDelta)
            {
                OnShowErrorMessage("Sine Cut Off Frequency cannot be above the random profile.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Integrates the random profile piecewise, taking the PSD between breakpoints as
        /// psd1·(f/f1)^k with k = log(psd2/psd1)/log(f2/f1). Acceleration integrates PSD, velocity
        /// PSD·(g/2π)²·f⁻² and displacement PSD·(g/(2π)²)²·f⁻⁴, with g from Units.Gravity, and each
        /// sum is square-rooted at the end. RandomData[0] is read, so the table must not be empty.
        /// </summary>
        private void CalculateBroadband()
        {
            var variance = 0.0;
            var velocity = 0.0;
            var displacement = 0.0;
            var displacementFactor = Math.Pow((Units.Gravity / Math.Pow(2.0 * Math.PI, 2.0)), 2.0);

            // Adds the displacement below the first breakpoint as if the PSD fell at LfRollOff
            // dB/octave toward zero frequency; n is that roll-off as a power exponent less 3.
            // Example: 24 dB/octave gives 24/3.0103 − 3 ≈ 4.97, and fLo is so small that (1 −
            // fLo^n) is close to 1.
            if (UseLfRollOff)
            {
                var f1 = RandomData[0].Frequency;
                var psd1 = RandomData[0].PSD;
                var fLo = 0.000000000000000000001 / f1;
                var n = (LfRollOff / (10.0 * Math.Log10(2.0))) - 3.0;
                displacement = displacementFactor * ((psd1 * Math.Pow(f1, -3.0)) / n) * (1 - Math.Pow(fLo, n));
            }

            for (var i = 0; i < (RandomData.Count - 1); i++)
            {
                var f1 = RandomData[i].Frequency;
                var psd1 = RandomData[i].PSD;
                var f2 = RandomData[i + 1].Frequency;
                var psd2 = RandomData[i + 1].PSD;

                var Beta = Math.Pow((Units.Gravity / (2.0 * Math.PI)), 2.0);
                // This reduces to k − 1, the exponent of PSD·f⁻² across the segment.
                var index = 10.0 * (Math.Log(2.0) / Math.Log(10.0)) * (Math.Log(psd2 / psd1) / Math.Log(10.0)) / (Math.Log(f2 / f1) / Math.Log(10.0)) / (10.0 * (Math.Log(2.0) / Math.Log(10.0))) + (-1.0);
                // An exponent of exactly 0 would divide by zero, so its limit, psd2/f2·ln(f2/f1),
                // is taken instead, as in the variance term.
                if (index.Equals(0.0))
                {
                    velocity = velocity + Beta * ((psd2 * (Math.Pow(f2, -1.0))) * Math.Log(f2 / f1));
                }
                else
                {
                    velocity = velocity + Beta * ((psd2 * (Math.Pow(f2, -1.0))) / index) * (1 - (Math.Pow((f1 / f2), index)));
                }

                // n = k + 1, the exponent of the acceleration area ∫psd df over the segment.
                var n = 1.0 + (Math.Log(psd2 / psd1) / Math.Log(f2 / f1));
                if (n.Equals(0.0))
                {
                    variance = variance + ((psd1 * f1) * Math.Log(f2 / f1));
                }
                else
                {
                    variance = variance + ((psd2 * f2) / (n) * (1 - (Math.Pow((f1 / f2), n))));
                }

                // Segment slope in dB/octave, stored on the segment's first row for ExpandProfile;
                // the last row's Slope is not written here. Example: 0.01 to 0.1 between 10 and 20
                // Hz gives 3.0103·1/0.30103 = 10 dB/octave.
                var slope = (10 * Math.Log10(2.0) * Math.Log10(psd2 / psd1)) / Math.Log10(f2 / f1);
                RandomData[i].Slope = slope;
                // o = k − 3, the exponent of PSD·f⁻⁴ for displacement.
                var o = (slope / (10 * Math.Log10(2.0))) - 3;

                if (o.Equals(0.0))
                {
                    displacement = displacement + displacementFactor * ((psd2 * Math.Pow(f2, -3.0)) * Math.Log(f2 / f1));
                }
                else
                {
                    displacement = displacement + displacementFactor * ((psd2 * Math.Pow(f2, -3.0)) / o) * (1 - (Math.Pow((f1 / f2), o)));
                }
            }

            // The area sums become RMS values, displacement also scaled by 1e3.
            displacement = Math.Sqrt(displacement) * 1e3;
            velocity = Math.Sqrt(velocity);
            variance = Math.Sqrt(variance);

            // The result object keeps RMS levels in the current units, while the base properties
            // get values scaled by the crest factor, displacement doubled as well. Example: RMS
            // displacement 1 with crest factor 3 shows 6.
            m_broadband.Displacement = displacement / Units.Distance;
            m_broadband.Velocity = velocity / Units.Speed;
            m_broadband.Acceleration = variance;

            Displacement = (displacement / Units.Distance) * 2.0 * CrestFactor;
            Velocity = (velocity / Units.Speed) * CrestFactor;
            Acceleration = variance;
        }

        /// <summary>
        /// Turns each tone into the mean squares of a sine of amplitude acc at fSine: (a/√2)² for
        /// acceleration, a²/2·w for velocity and a²/2·w² for displacement, with w = 1/(2πf)² and a
        /// scaled by Units.Gravity for the latter two.
        /// </summary>
        private void CalculateNarrowband()
        {
            var narrowResult = new SoRProfileResult[SineToneData.Count];
            for (var i = 0; i < SineToneData.Count; i++)
            {
                var tone = SineToneData[i];
                narrowResult[i] = new SoRProfileResult();
                double acc;
                double fSine;
                // Single-tone mode takes a tone's start values; otherwise the larger acceleration
                // and its frequency, with a tie going to Frequency1.
                if (SingleNotMultiTone)
                {
                    acc = tone.Acceleration1;
                    fSine = tone.Frequency1;
                }
                else
                {
                    acc = Math.Max(tone.Acceleration1, tone.Acceleration2);
                    fSine = tone.Acceleration1 >= tone.Acceleration2 ? tone.Frequency1 : tone.Frequency2;
                }
                narrowResult[i].Acceleration = Math.Pow(((acc / Units.MpsOrGn) * (1.0 / Math.Sqrt(2.0))), 2.0);

                var sineVariance = Math.Pow(Units.Gravity * acc, 2.0);
                var w = Math.Pow((1.0 / (2.0 * Math.PI * fSine)), 2.0);

                narrowResult[i].Displacement = sineVariance * (1.0 / 2.0) * w * w;
                narrowResult[i].Velocity = sineVariance * (1.0 / 2.0) * w;
            }

            double displacement;
            double velocity;
            double variance;

            // Single-tone mode keeps the largest mean square, each quantity taking its own maximum
            // even if from different tones; otherwise the mean squares add. Example: 50 and 200
            // give √200 ≈ 14.1 in single mode and √250 ≈ 15.8 otherwise.
            if (SingleNotMultiTone)
            {
                displacement = Math.Sqrt(narrowResult.Max(x => x.Displacement)) * 1e3;
                velocity = Math.Sqrt(narrowResult.Max(x => x.Velocity));
                variance = Math.Sqrt(narrowResult.Max(x => x.Acceleration));
            }
            else
            {
                displacement = Math.Sqrt(narrowResult.Sum(x => x.Displacement)) * 1e3;
                velocity = Math.Sqrt(narrowResult.Sum(x => x.Velocity));
                variance = Math.Sqrt(narrowResult.Sum(x => x.Acceleration));
            }

            m_narrowband.Displacement = displacement / Units.Distance;
            m_narrowband.Velocity = velocity / Units.Speed;
            // Acceleration is scaled back by Units.MpsOrGn after being divided by it per tone.
            m_narrowband.Acceleration = variance * Units.MpsOrGn;

            Displacement = (displacement / Units.Distance) * 2.0 * CrestFactor;
            Velocity = (velocity / Units.Speed) * CrestFactor;
            Acceleration = variance * Units.MpsOrGn;
        }

        /// <summary>
        /// Combines the last broadband and narrowband results as a root sum of squares, so both
        /// must be current. Example: 3 and 4 give 5; with crest factor 3 the expected acceleration
        /// is 15 and the displacement 2·3·5 = 30.
        /// </summary>
        private void CalculateTotals()
        {
            m_overall.Displacement = Math.Sqrt(Math.Pow(m_broadband.Displacement, 2.0) + Math.Pow(m_narrowband.Displacement, 2.0));
            m_overall.Velocity = Math.Sqrt(Math.Pow(m_broadband.Velocity, 2.0) + Math.Pow(m_narrowband.Velocity, 2.0));
            m_overall.Acceleration = Math.Sqrt(Math.Pow(m_broadband.Acceleration, 2.0) + Math.Pow(m_narrowband.Acceleration, 2.0));

            m_expected.Displacement = m_overall.Displacement * 2.0 * CrestFactor;
            m_expected.Velocity = m_overall.Velocity * CrestFactor;
            m_expected.Acceleration = m_overall.Acceleration * CrestFactor;
        }

        /// <summary>
        /// Builds the combined profile stored in ExpandedProfileData: the random grid with each
        /// tone's energy added over a fixed 1 Hz band from Frequency1, independent of Frequency2
        /// and FrequencyDelta. Single-tone mode keeps only the tone with the largest peak
        /// acceleration, a tie going to the later tone.
        /// </summary>
        private void ExpandProfileData()
        {
            var randomProfile = RandomData.ToArray();
            var sineProfile = SineToneData.ToArray();

            if (SingleNotMultiTone)
            {
                sineProfile = new[] { SineToneData.Aggregate((p1, p2) => Math.Max(p1.Acceleration1, p1.Acceleration2) > Math.Max(p2.Acceleration1, p2.Acceleration2) ? p1 : p2) };
            }

            var expanded = ExpandProfile(RandomData);

            // Tone points are Frequency1 and Frequency1 + 1 Hz; edge points sit 1 Hz below and 2
            // Hz above Frequency1, and random breakpoints strictly between those edges are
            // dropped. Example: a tone at 100 Hz marks 100 and 101 as tone points and 99 and 102
            // as edges.
            var tonePoints = expanded.Where(x => sineProfile.FirstOrDefault(p => x.Frequency.Equals(Math.Round(p.Frequency1 * 4) / 4) || x.Frequency.Equals(Math.Round((p.Frequency1 + 1.0) * 4) / 4)) != null);
            var edgePoints = expanded.Where(x => sineProfile.FirstOrDefault(p => x.Frequency.Equals(Math.Round((p.Frequency1 - 1.0) * 4) / 4) || x.Frequency.Equals(Math.Round((p.Frequency1 + 1.0 + 1.0) * 4) / 4)) != null && sineProfile.FirstOrDefault(p => x.Frequency > Math.Round((p.Frequency1 - 1.0) * 4) / 4 && x.Frequency < Math.Round((p.Frequency1 + 1.0 + 1.0) * 4) / 4) == null);
            var randomPoints = expanded.Where(x => randomProfile.FirstOrDefault(p => x.Frequency.Equals(Math.Round(p.Frequency * 4) / 4)) != null && sineProfile.FirstOrDefault(p => x.Frequency > Math.Round((p.Frequency1 - 1.0) * 4) / 4 && x.Frequency < Math.Round((p.Frequency1 + 1.0 + 1.0) * 4) / 4) == null);

            var expandedResult = tonePoints.Concat(edgePoints).Concat(randomPoints).Distinct().OrderBy(x => x.Frequency).Select(x =>
            {
                var toneOffset = 0.0;
                // Tone points take the larger acceleration and slope 0, so the second expansion
                // holds their PSD flat up to the next point. Example: A = 10 adds 50 / 1.5 ≈ 33.3
                // at 100 and 101 Hz, and 100.25 to 100.75 repeat the 100 Hz value.
                var tone = sineProfile.FirstOrDefault(p => x.Frequency.Equals(Math.Round(p.Frequency1 * 4) / 4) || x.Frequency.Equals(Math.Round((p.Frequency1 + 1.0) * 4) / 4));
                if (tone != null)
                {
                    toneOffset = Math.Max(tone.Acceleration1, tone.Acceleration2);
                    x.Slope = 0.0;
                }
                var offsetPsd = Math.Pow((toneOffset / Math.Sqrt(2.0)), 2.0) / (1.5);
                return new RandomProfileData(x.Frequency, x.PSD + offsetPsd, x.Slope);
            });

            // The selected points are expanded again onto the full 0.25 Hz grid, each segment
            // following its start point's slope; edge points keep the random slope.
            ExpandedProfileData = ExpandProfile(expandedResult.ToList());
        }

        /// <summary>
        /// Lays a profile on a 0.25 Hz grid: each breakpoint snaps to the nearest quarter hertz,
        /// and the points between follow psd1·(f/freq1)^(slope/3.0103) from the segment start.
        /// Example: 10 dB/octave from 10 Hz gives about 1.085·psd1 at 10.25 Hz. Fewer than two rows
        /// yield an empty list.
        /// </summary>
        private ReadOnlyCollection<IRandomData> ExpandProfile(IList<RandomProfileData> profile)
        {
            IList<IRandomData> expandedProfile = new List<IRandomData>();
            for (var i = 0; i < (profile.Count - 1); i++)
            {
                var data1 = profile[i];
                var data2 = profile[i + 1];

                var freq1 = Math.Round(data1.Frequency * 4) / 4;
                var freq2 = Math.Round(data2.Frequency * 4) / 4;

                expandedProfile.Add(new RandomProfileData(freq1, data1.PSD, data1.Slope));

                // 0.25 is exact in binary, so the running sum stays on the quarter-hertz grid that
                // the callers' Equals tests match; two breakpoints snapping to the same quarter
                // add no interior points.
                for (var freq = freq1 + 0.25; freq < freq2; freq += 0.25)
                {
                    var psd1 = data1.PSD * Math.Pow(10.0, (data1.Slope * (Math.Log(freq / freq1) / Math.Log(10.0)) / (10 * (Math.Log(2.0) / Math.Log(10.0)))));
                    expandedProfile.Add(new RandomProfileData(freq, psd1, data1.Slope));
                }

                // Only the last pair adds its end point; each earlier end is added as the next
                // segment's start.
                if (i == profile.Count - 2)
                {
                    expandedProfile.Add(new RandomProfileData(freq2, data2.PSD, data2.Slope));
                }
            }
            return new ReadOnlyCollection<IRandomData>(expandedProfile);
        }

        /// <summary>
        /// Throws InvalidOperationException when RandomData is empty; the band text takes the
        /// current culture's number format.
        /// </summary>
        private void SetFrequencyBand()
        {
            var minFreq = RandomData.Min(x => x.Frequency);
            var maxFreq = RandomData.Max(x => x.Frequency);
            FrequencyBand = string.Format("{0} Hz - {1} Hz", minFreq, maxFreq);

            if (string.IsNullOrEmpty(Description))
            {
                Description = "Untitled Profile";
            }
        }

        /// <summary>
        /// Runs only while stored values are not yet in Gn; tone accelerations are divided by
        /// Units.Gravity.
        /// </summary>
        private void ConvertToGn()
        {
            if (m_isUnitGn)
            {
                return;
            }
            // Rescaling by the unit factor squared turns PSD units from (m/s²)²/Hz into g²/Hz, so a
            // profile not yet calculated converts as well.
            var value = 1.0 / Units.Gravity;
            foreach (var d in RandomData)
            {
                // Example: if Units.Gravity were 10, delta is −20 dB and every PSD is multiplied
                // by 0.01.
                var delta = 20.0 * Math.Log10(value);
                d.PSD = d.PSD * Math.Pow(10.0, delta / 10.0);
            }
            foreach (var d in SineToneData)
            {
                d.Acceleration1 = d.Acceleration1 / Units.Gravity;
                d.Acceleration2 = d.Acceleration2 / Units.Gravity;
            }
            m_isUnitGn = true;
        }

        /// <summary>
        /// Reverses ConvertToGn, multiplying PSD by Units.MpsOrGn squared through the same decibel
        /// step and tone accelerations by Units.MpsOrGn; skipped when values are not marked as Gn.
        /// </summary>
        private void ConvertToMs()
        {
            if (!m_isUnitGn)
            {
                return;
            }
            var value = Units.MpsOrGn;
            foreach (var d in RandomData)
            {
                var delta = 20.0 * Math.Log10(value);
                d.PSD = d.PSD * Math.Pow(10.0, delta / 10.0);
            }
            foreach (var d in SineToneData)
            {
                d.Acceleration1 = d.Acceleration1 * Units.MpsOrGn;
                d.Acceleration2 = d.Acceleration2 * Units.MpsOrGn;
            }
            m_isUnitGn = false;
        }

        /// <summary>
        /// Brings stored values into the new unit, then recalculates; thanks to the m_isUnitGn
        /// guard, a notification without a real change only recalculates.
        /// </summary>
        private void SoRUnits_UnitsChanged(object sender, EventArgs e)
        {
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
