/*
 * Edits a sine vibration profile. Each row pairs a frequency with an acceleration, velocity or
 * displacement. The code fills in missing frequencies from the row before, expands every row to
 * all three quantities and records their peaks. DoCalculate is the central path, running
 * VerifyProfile, frequency filling, VerifyFrequencies and ExpandProfileData, and ProfileValid
 * becomes true only at its end; commands, XML loading, graph display, closing, value requests and
 * unit changes all run it. Show-all mode swaps the editable rows for expanded rows and keeps the
 * originals in ProfileDataCopy for restoring. Three unit flags record how each column is currently
 * held, so a unit switch converts each value only once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Sine.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Sine.ViewModels
{
    public class SineProfileViewModel : ProfileViewModel
    {
        #region Fields

        /// <summary>
        /// True while the grid holds expanded rows instead of the user's rows; the user's rows then
        /// live in ProfileDataCopy.
        /// </summary>
        private bool m_showAllValues = false;
        /// <summary>
        /// Unit-state flag for acceleration: set true when the unit system is not metric, and
        /// updated by every Convert method after it rescales the rows.
        /// </summary>
        private bool m_gn = false;
        /// <summary>
        /// Unit-state flags for displacement and velocity: true when the unit system is not
        /// imperial. ConvertToImperial divides the column only while its flag is true, and
        /// ConvertToGeneral and ConvertToMetric multiply it only while it is false.
        /// </summary>
        private bool m_mm = false;
        private bool m_mps = false;

        #endregion
        #region Commands

        private readonly ISyncCommand m_CloseCommand;
        private readonly ISyncCommand m_CalculateCommand;
        private readonly ISyncCommand m_ExampleProfile1Command;
        private readonly ISyncCommand m_ExampleProfile2Command;
        private readonly ISyncCommand m_ToggleShowAllCommand;
        #endregion
        #region CTOR
        public SineProfileViewModel() : base()
        {
            // Initialize commands
            m_CloseCommand = new DelegateCommand(DoCloseView);
            m_CalculateCommand = new DelegateCommand(DoCalculate);
            m_ExampleProfile1Command = new DelegateCommand(DoExampleProfile1);
            m_ExampleProfile2Command = new DelegateCommand(DoExampleProfile2);
            m_ToggleShowAllCommand = new DelegateCommand(DoToggleShowAll);

            // base for save dialog
            FrequencyBand = Properties.Resources.SINE_FILE_TYPE_BAND_SUFFIX;
            // Both filters take the "name|*extension" form used by file dialogs, built from
            // resource text.
            ProfileFileFilter = $"{Properties.Resources.SINE_FILE_TYPE_NAME}|*{Properties.Resources.SINE_FILE_EXTENSION}";
            ReportFileFilter = $"{Properties.Resources.FILE_TYPE_NAME_REPORT}|*{Properties.Resources.FILE_EXTENSION_REPORT}";
            // initial data (after command initialization)
            ProfileData = new ObservableCollection<ProfileData>()
            {
                new ProfileData(), new ProfileData() // initial rows
            };
            // Static, so all instances share it, and every construction reassigns the same full
            // list of SegmentType values.
            SegmentTypes = new ReadOnlyCollection<SegmentType>((SegmentType[])Enum.GetValues(typeof(SegmentType)));

            // Every RequestValue notification reruns DoCalculate, so the peaks and expanded rows
            // reflect the current grid.
            FrequencyRequest.RequestValue += OnRequestValue;
        }


        /// <summary>
        /// Takes its starting unit flags from the current unit system, so the first UnitsChanged
        /// conversion knows what form the values are in.
        /// </summary>
        public SineProfileViewModel(Units units) : this()
        {
            Units = units;
            Units.UnitsChanged += SineUnits_UnitsChanged;
            m_gn = !Units.IsUnitMetric;
            m_mm = !Units.IsUnitImperial;
            m_mps = !Units.IsUnitImperial;
        }
        #endregion

        #region Public Properties
        public ISyncCommand Calculate => m_CalculateCommand;
        public ISyncCommand ExampleProfile1 => m_ExampleProfile1Command;
        public ISyncCommand ExampleProfile2 => m_ExampleProfile2Command;
        public ISyncCommand Close => m_CloseCommand;
        public ISyncCommand ToggleShowAll => m_ToggleShowAllCommand;


        /// <summary>
        /// Setting this only stores the flag and notifies. DoToggleShowAll acts on the value
        /// already set here, so the flag must change before the toggle runs, as DoCloseView does.
        /// </summary>
        public bool ShowAllValues
        {
            get
            {
                return m_showAllValues;
            }
            set { SetValue(ref m_showAllValues, value, nameof(ShowAllValues)); }
        }

        public static ReadOnlyCollection<SegmentType> SegmentTypes { get; private set; }
        public ObservableCollection<ProfileData> ProfileData { get; private set; }
        /// <summary>
        /// Null until a calculation succeeds. Only a successful DoCalculate replaces it, and
        /// DoClearProfile sets it back to null.
        /// </summary>
        public ReadOnlyCollection<ExpandedProfileData> ExpandedProfileData { get; private set; }

        /// <summary>
        /// Holds the same row objects that were in the grid, not copies, so unit conversions
        /// through RowsToConvert keep them in step with the shown units.
        /// </summary>
        private IList<ProfileData> ProfileDataCopy { get; set; } // store profile data to restore when the user turns off show all
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds a text report: a header, a line of unit names, one formatted line per expanded
        /// row, then the description. Before a successful calculation, no rows are written. Each
        /// column is formatted from a resource pattern, given the value and the text that follows
        /// it.
        /// </summary>
        public override string ToString()
        {
            string result = Properties.Resources.TO_STRING_SINE_HEADER;
            result += $"{Units.Acceleration},{Units.Velocity},{Units.Displacement}\r\n";
            if (ExpandedProfileData != null)
            {
                foreach (ExpandedProfileData pd in ExpandedProfileData)
                {
                    result += $"{String.Format(Properties.Resources.FORMAT_STRING_9_FLOAT, pd.Frequency, Properties.Resources.FORMAT_STRING_7_FLOAT)}" +
                              $"{String.Format(Properties.Resources.FORMAT_STRING_11_FLOAT_NE, pd.Acceleration, Properties.Resources.FORMAT_STRING_7_FLOAT)}" +
                              $"{String.Format(Properties.Resources.FORMAT_STRING_11_FLOAT_NE, pd.Velocity, Properties.Resources.FORMAT_STRING_7_FLOAT)}" +
                              $"{String.Format(Properties.Resources.FORMAT_STRING_11_FLOAT_NE, pd.Displacement, Properties.Resources.TO_STRING_HEADER_VALUES_END)}";
                }
            }
            return $"{Properties.Resources.TO_STRING_HEADER_VALUES_START}{result}{Properties.Resources.TO_STRING_DESCRIPTION_PREFIX}{Description}{Properties.Resources.TO_STRING_HEADER_VALUES_END}";
        }

        /**
         *  Output ProfileData to XML
         */
        public override XElement ToXml()
        {
            // Writes one child element per editable row, named with the column prefix and a
            // 1-based index. FromXml reads the rows back by the same names. string.Format here
            // uses the current culture, which is why FromXml has to guess the separators.
            XElement root = new XElement(Properties.Resources.SINE_PROB_DEF_FILE_ROOT);
            root.SetAttributeValue(Properties.Resources.FILE_ATTRIBUTE_DESCRIPTION, Description);

            int index = 1;
            foreach (ProfileData pd in ProfileData)
            {
                string s = string.Format(Properties.Resources.FORMAT_STRING_4xDOUBLE, pd.Frequency, pd.Acceleration, pd.Velocity, pd.Displacement);
                root.Add(new XElement($"{Properties.Resources.FILE_COLUMN_NODE_PREFIX}{index++}", s));
            }
            return root;
        }

        public override void FromXml(XElement xml)
        {
            Description = xml.GetAttributeValue(Properties.Resources.FILE_ATTRIBUTE_DESCRIPTION);

            ProfileData.Clear();
            // xml.Value joins the text of all child elements, so a single ';' anywhere makes
            // semicolons the field separator for every row.
            char chsep = (xml.Value.Contains(';')) ? ';' : ',';
            // Picks one of two resource culture names, depending on whether any '.' appears in the
            // whole text.
            CultureInfo enCulture = CultureInfo.GetCultureInfo(xml.Value.Contains('.') ? Properties.Resources.FORMAT_STRING_DECIMAL_POINT_1 : Properties.Resources.FORMAT_STRING_DECIMAL_POINT_2);
            string sChild;
            int idx = 1;
            // Reads prefix1, prefix2 and so on until the first missing index, so a gap in the
            // numbering ends the load there.
            while ((sChild = xml.GetChildElementValue($"{Properties.Resources.FILE_COLUMN_NODE_PREFIX}{idx++}")) != null)
            {
                // Each value needs at least four fields, or words[n] throws. A field that fails to
                // parse is left as 0, which the calculation treats as not given.
                string[] words = sChild.Split(chsep);
                double freq;
                Double.TryParse(words[0], NumberStyles.Float, enCulture, out freq);
                double accel;
                Double.TryParse(words[1], NumberStyles.Float, enCulture, out accel);
                double vel;
                Double.TryParse(words[2], NumberStyles.Float, enCulture, out vel);
                double disp;
                Double.TryParse(words[3], NumberStyles.Float, enCulture, out disp);
                ProfileData.Add(new ProfileData(freq, accel, vel, disp));
            }
            // The loaded rows replace the grid, so show-all is switched off without restoring the
            // backup. The band is taken from the loaded frequencies before DoCalculate fills in
            // any zero ones.
            ShowAllValues = false;
            SetFrequencyBand();
            DoCalculate();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Inserts a blank row before the selected one; with no selection (negative index), nothing
        /// happens.
        /// </summary>
        protected override void DoInsertRow()
        {
            if (SelectedIndex >= 0)
            {
                ProfileData.Insert(SelectedIndex, new ProfileData());
            }
        }

        protected override void DoDeleteRow()
        {
            // After RemoveAt, the saved index is assigned again, so the row that moved up into
            // that position is selected.
            int selIndex = SelectedIndex;
            if (selIndex >= 0 && selIndex < ProfileData.Count)
            {
                ProfileData.RemoveAt(SelectedIndex);
                SelectedIndex = selIndex;
            }
        }

        /// <summary>
        /// Recalculates first, so the graph always plots acceleration against frequency from fresh
        /// expanded rows, and nothing opens when the profile is invalid.
        /// </summary>
        protected override void DoDisplayGraph()
        {
            DoCalculate();
            if (!ProfileValid)
            {
                return;
            }
            var dataList = ExpandedProfileData.Select(pd => new GraphData(pd.Frequency, pd.Acceleration));
            LogGraphViewModel vm = new LogGraphViewModel(dataList, Units);
            OnShowView(new LogGraphView(vm), true);
        }

        /// <summary>
        /// Leaves one blank row, whereas the constructor starts with two.
        /// </summary>
        protected override void DoClearProfile()
        {
            FrequencyBand = Properties.Resources.SINE_FILE_TYPE_BAND_SUFFIX;
            Description = string.Empty;
            ExpandedProfileData = null;

            ProfileData.Clear();
            ProfileData.Add(new ProfileData());

            Acceleration = 0.0;
            Displacement = 0.0;
            Velocity = 0.0;
            ProfileValid = false;
            ShowAllValues = false;
        }
        #endregion

        #region Private Methods
        /**
         *  Process Example Profile 1
         */
        private void DoExampleProfile1()
        {
            // The order matters. ProfileValid and ShowAllValues are reset and the grid cleared
            // before the unit switch, so any conversion triggered by the switch finds no rows and
            // no backup to rescale, and the handler does not recalculate an empty grid. The values
            // below are then taken as already in the new units.
            ProfileValid = false;
            ShowAllValues = false;
            ProfileData.Clear();
            Units.SetToGeneral();
            ProfileData.Add(new ProfileData(5, 0.0, 0.0, 10));
            // Rows 2 and 3 have frequency 0, so DoCalculate derives them. Row 2 uses row 1's
            // displacement 10 and its own velocity 0.5. Row 3 uses row 2's velocity 0.5 and its
            // own acceleration 10.
            ProfileData.Add(new ProfileData(0, 0.0, 0.5, 0));
            ProfileData.Add(new ProfileData(0, 10, 0, 0));
            ProfileData.Add(new ProfileData(2000, 10, 0, 0));
            Description = Properties.Resources.SINE_EXTRAPOLATE_DEMO_DESCRIPTION;
            FrequencyBand = Properties.Resources.FILE_EXTRAPOLATE_DEMO_BAND;
            DoCalculate();
        }

        /**
         *  Process Example Profile 2
         */
        private void DoExampleProfile2()
        {
            // Same ordering as example 1, so the clearing comes before the switch to imperial
            // units and nothing is converted.
            ProfileValid = false;
            ShowAllValues = false;
            ProfileData.Clear();
            Units.SetToImperial();
            ProfileData.Add(new ProfileData(5, 0, 0, 0.200));
            ProfileData.Add(new ProfileData(0, 2, 0, 0.0));
            ProfileData.Add(new ProfileData(0, 0.0, 0.0, 0.036));
            ProfileData.Add(new ProfileData(0, 5, 0.0, 0.0));
            ProfileData.Add(new ProfileData(500, 5, 0, 0));
            Description = Properties.Resources.SINE_PROFILE_DEMO_DESCRIPTION;
            FrequencyBand = Properties.Resources.SINE_PROFILE_DEMO_BAND;
            DoCalculate();
        }

        private void DoToggleShowAll()
        {
            // Turning on: calculate first and refuse the mode (flag reset) if the profile is
            // invalid. The backup then holds the user's row objects, including any frequencies
            // DoCalculate filled in.
            if (ShowAllValues)
            {
                DoCalculate();
                // verify the profile
                if (!ProfileValid)
                {
                    ShowAllValues = false;
                    return;
                }
                ProfileDataCopy = new List<ProfileData>(ProfileData); // make a backup
                // translate profile data from expanded profile data
                ProfileData.Clear();
                foreach (ExpandedProfileData pd in ExpandedProfileData)
                {
                    ProfileData.Add(new ProfileData(pd.Frequency, pd.Acceleration, pd.Velocity, pd.Displacement));
                }
            }
            else
            {
                // Turning off rebuilds the grid as new objects from the backup, so edits made to
                // the expanded rows are discarded.
                ProfileData.Clear();
                foreach (ProfileData pd in ProfileDataCopy)
                {
                    ProfileData.Add(new ProfileData(pd.Frequency, pd.Acceleration, pd.Velocity, pd.Displacement));
                }
            }
        }

        /**
         *  Process Close command.
         */
        private void DoCloseView()
        {
            // The flag must be cleared before the toggle so DoToggleShowAll takes its restore
            // branch. The calculation then runs on the user's rows.
            if (ShowAllValues)
            {
                ShowAllValues = false;
                DoToggleShowAll();
            }
            DoCalculate();
            // An invalid profile keeps the view open; DoCalculate has already shown the error.
            if (!ProfileValid)
            {
                return;
            }
            SetFrequencyBand();
            OnCloseView();
        }

        /**
         * Calculate extrapolate values
         */
        private void DoCalculate()
        {
            // Cleared first, so any early return leaves the profile marked invalid.
            ProfileValid = false;

            if(!VerifyProfile())
            {
                return;
            }

            // Starts at row 1 because a missing frequency is derived from the row before, and
            // VerifyProfile has ensured row 0 has one. The values used are the entered ones, not
            // expanded ones. When several cases match, the last one wins. A derived frequency is
            // written into the row and is kept as entered on later runs.
            for (int i = 1; i < ProfileData.Count; ++i)
            {
                ProfileData rowPrev = ProfileData[i - 1];
                ProfileData rowCurr = ProfileData[i]; // this is the row you are trying to extrapolate

                // no frequency given, extrapolate it
                if (rowCurr.Frequency <= 0)
                {
                    // previous row information is used to extrapolate this row
                    if (rowPrev.Displacement > 0 && rowCurr.Velocity > 0)
                    {
                        // Inverts v = π·f·d/1000 from ExpandProfileData. With Speed and Distance
                        // factors of 1, a previous displacement of 10 and a velocity of 0.5 give
                        // 0.5/(π·10)·1000 ≈ 15.92.
                        rowCurr.Frequency = rowCurr.Velocity * Units.Speed / (Math.PI * rowPrev.Displacement * Units.Distance) * 1000;
                    }

                    if (rowPrev.Velocity > 0 && rowCurr.Displacement > 0)
                    {
                        rowCurr.Frequency = rowPrev.Velocity * Units.Speed / (Math.PI * rowCurr.Displacement * Units.Distance) * 1000;
                    }

                    if (rowPrev.Displacement > 0 && rowCurr.Acceleration > 0)
                    {
                        rowCurr.Frequency = Math.Sqrt((Units.Gravity * rowCurr.Acceleration) * 1000 / (2 * Math.Pow(Math.PI, 2) * rowPrev.Displacement * Units.Distance));
                    }

                    if (rowPrev.Acceleration > 0 && rowCurr.Displacement > 0)
                    {
                        rowCurr.Frequency = Math.Sqrt((Units.Gravity * rowPrev.Acceleration) * 1000 / (2 * Math.Pow(Math.PI, 2) * rowCurr.Displacement * Units.Distance));
                    }

                    // If no case matches, for example when both rows give only acceleration, the
                    // frequency stays 0 and VerifyFrequencies rejects the row.
                    if (rowPrev.Velocity > 0 && rowCurr.Acceleration > 0)
                    {
                        rowCurr.Frequency = (Units.Gravity * rowCurr.Acceleration) / (2 * Math.PI * rowPrev.Velocity * Units.Speed);
                    }

                    if (rowPrev.Acceleration > 0 && rowCurr.Velocity > 0)
                    {
                        rowCurr.Frequency = (Units.Gravity * rowPrev.Acceleration) / (2 * Math.PI * rowCurr.Velocity * Units.Speed);
                    }
                }
            }

            if (!VerifyFrequencies())
            {
                return;
            }

            ExpandProfileData();
            ProfileValid = true;
        }

        /// <summary>
        /// Requires at least one row, a positive first frequency, and at least one positive value
        /// in each row. The error message appends the 1-based row number.
        /// </summary>
        protected override bool VerifyProfile()
        {
            // trivial size checks first
            if (ProfileData.Count < 1)
            {
                OnShowErrorMessage(Properties.Resources.ERRMSG_PROFILE_EMPTY);
                return false;
            }
            if (ProfileData[0].Frequency <= 0)
            {
                OnShowErrorMessage(Properties.Resources.ERRMSG_SIN_PROFILE_FLOW);
                return false;
            }

            // at least one (non-zero) value for each frequency
            for (int i = 0; i < ProfileData.Count; ++i)
            {
                ProfileData pd = ProfileData[i];
                if (pd.Acceleration <= 0 && pd.Displacement <= 0 && pd.Velocity <= 0)
                {
                    OnShowErrorMessage(Properties.Resources.ERRMSG_PROFILE_MISMATCH + $"{i + 1}");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// For each row, the given value is scaled by the unit factors and the other two quantities
        /// are derived from it. If several columns are positive, later blocks overwrite earlier
        /// ones, so acceleration beats velocity, which beats displacement. With factors of 1, f = 5
        /// and d = 10 give v = π·5·10/1000 ≈ 0.157.
        /// </summary>
        private void ExpandProfileData()
        {
            IList<ExpandedProfileData> list = new List<ExpandedProfileData>();

            foreach (ProfileData pd in ProfileData)
            {
                double freq = pd.Frequency;
                double vel = pd.Velocity;
                double accel = pd.Acceleration;
                double disp = pd.Displacement;

                if (pd.Displacement > 0)
                {
                    disp = pd.Displacement * Units.Distance;
                    vel = Math.PI * pd.Frequency * pd.Displacement * Units.Distance / 1000;
                    accel = 2 * Math.Pow(Math.PI, 2) * Math.Pow(pd.Frequency, 2) * pd.Displacement * Units.Distance / Units.GnToMs / 1000;
                }
                if (pd.Velocity > 0)
                {
                    vel = pd.Velocity * Units.Speed;
                    accel = 2 * Math.PI * pd.Frequency * pd.Velocity * Units.Speed / Units.GnToMs;
                    disp = pd.Velocity * Units.Speed * 1000 / (Math.PI * pd.Frequency);
                }
                if (pd.Acceleration > 0)
                {
                    accel = pd.Acceleration / Units.MpsOrGn;
                    vel = Units.Gravity * pd.Acceleration / (2 * Math.PI * pd.Frequency);
                    disp = Units.Gravity * pd.Acceleration * 1000 / (2 * Math.Pow(Math.PI, 2) * Math.Pow(pd.Frequency, 2));
                }

                // Values are converted back to the display units and rounded to 8 decimals.
                // Acceleration was divided by MpsOrGn above and is multiplied back here.
                freq = Math.Round(freq, 8);
                accel = Math.Round(accel * Units.MpsOrGn, 8);
                disp = Math.Round(disp / Units.Distance, 8);
                vel = Math.Round(vel / Units.Speed, 8);

                list.Add(new ExpandedProfileData(freq, accel, vel, disp));
            }

            // The list is never empty here, because VerifyProfile requires a row, so Max does not
            // throw.
            Velocity = list.Max(x => x.Velocity);
            Acceleration = list.Max(x => x.Acceleration);
            Displacement = list.Max(x => x.Displacement);

            ExpandedProfileData = new ReadOnlyCollection<ExpandedProfileData>(list);
        }

        /**
         *  Verify frequencies strictly increase
         */
        private bool VerifyFrequencies()
        {
            double lastFreq = 0.0;
            for (int i = 0; i < ProfileData.Count; i++)
            {
                ProfileData pd = ProfileData[i];
                if (pd.Frequency <= lastFreq)
                {
                    OnShowErrorMessage(Properties.Resources.ERRMSG_ROW + (i + 1));
                    return false;
                }
                lastFreq = pd.Frequency;
            }
            return true;
        }

        private void SetFrequencyBand()
        {
            // An empty grid makes Min throw InvalidOperationException. Frequencies 5 and 2000 give
            // "[5-2000]"; equal minimum and maximum give "[5]".
            double min = ProfileData.Min(x => x.Frequency);
            double max = ProfileData.Max(x => x.Frequency);
            FrequencyBand = (min < max) ? $"[{min}-{max}]" : $"[{min}]";
            // Set description
            if (String.IsNullOrEmpty(Description))
            {
                Description = Properties.Resources.SINE_FILE_TYPE_IMPORT;
            }
        }

        // The rows a unit switch converts: while all values show, also those backed up for turning
        // it off.
        private IEnumerable<ProfileData> RowsToConvert => ShowAllValues ? ProfileData.Concat(ProfileDataCopy) : ProfileData;

        private void ConvertToGeneral()
        {
            // In show-all mode the grid rows and the backup are distinct objects, so no row is
            // converted twice.
            foreach (ProfileData pd in RowsToConvert)
            {
                // Each column is rescaled only if its flag shows it is not yet in this form.
                // Coming from metric only acceleration changes; coming from imperial only
                // displacement and velocity do.
                if (!m_gn)
                {
                    pd.Acceleration = pd.Acceleration / Units.GnToMs;
                }
                if (!m_mm)
                {
                    pd.Displacement = pd.Displacement * Units.MmToIn;
                }
                if (!m_mps)
                {
                    pd.Velocity = pd.Velocity * Units.MpsToIps;
                }
            }
            m_gn = m_mm = m_mps = true;
        }

        private void ConvertToImperial()
        {
            foreach (ProfileData pd in RowsToConvert)
            {
                // Acceleration is brought to the same form as for the general units. Displacement
                // and velocity are divided only while their flags show the metric form.
                if (!m_gn)
                {
                    pd.Acceleration = pd.Acceleration / Units.GnToMs;
                }
                if (m_mm)
                {
                    pd.Displacement = pd.Displacement / Units.MmToIn;
                }
                if (m_mps)
                {
                    pd.Velocity = pd.Velocity / Units.MpsToIps;
                }
            }
            m_gn = true;
            m_mm = m_mps = false;
        }

        private void ConvertToMetric()
        {
            foreach (ProfileData pd in RowsToConvert)
            {
                // Reverses the other conversions: acceleration is multiplied by GnToMs, and
                // displacement and velocity are multiplied only while held in the imperial form.
                if (m_gn)
                {
                    pd.Acceleration = pd.Acceleration * Units.GnToMs;
                }
                if (!m_mm)
                {
                    pd.Displacement = pd.Displacement * Units.MmToIn;
                }
                if (!m_mps)
                {
                    pd.Velocity = pd.Velocity * Units.MpsToIps;
                }
            }
            m_gn = false;
            m_mm = m_mps = true;
        }

        private void SineUnits_UnitsChanged(object sender, EventArgs e)
        {
            if (Units.IsUnitGeneral)
            {
                ConvertToGeneral();
            }
            else if (Units.IsUnitImperial)
            {
                ConvertToImperial();
            }
            else if (Units.IsUnitMetric)
            {
                ConvertToMetric();
            }

            // Recalculates only after a prior success, refreshing expanded rows and peaks without
            // raising errors for a profile that is still being edited.
            if (ProfileValid)
            {
                DoCalculate();
            }
        }

        private void OnRequestValue(object s, EventArgs e)
        {
            DoCalculate();
        }
        #endregion
    }
}
