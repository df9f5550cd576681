/*
 * Holds the state and commands behind the main evaluation window: the chosen vibrator and
 * amplifier data, the user load, the field level and the units, against which the required totals
 * of a test profile are measured. Selecting a system, vibrator or amplifier rebuilds SystemData,
 * expands the vibrator's frequency test data and then runs DoReCalculate, which calls the derived
 * class's CalculateRequirements and CheckProfileLimits and turns each total into a percentage of
 * its limit. The limits are worked out on every read from SystemData, ProfileType, FieldLevel,
 * Development and Units. The Calculating flag makes DoReCalculate, DoSelectSystem and
 * DoFieldChanged return early while a batch of properties is being set or the maximum user load is
 * being searched. Projects are saved and opened as XML holding the view settings with the profile
 * and mass XML.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.ViewModels
{
    /// <summary>
    /// Derived classes supply the profile-specific parts: the about box, reports, profile
    /// definition, the requirement calculation that fills the Total properties, and the profile
    /// limit check.
    /// </summary>
    public abstract class MainViewModel : ViewModelBase
    {

        #region Fields

        /// <summary>
        /// Backing fields for the bindable properties below; each is written only through SetValue
        /// so that views are told of the change.
        /// </summary>
        bool m_profileValid;
        bool m_systemValid;
        double m_userLoad;
        bool m_development;
        bool m_isIsolatedTrunnion;
        double m_tapVolts;
        double m_systemKVA;
        double m_totalCurrent;
        double m_totalVoltage;
        double m_totalDisplacement;
        double m_totalVelocity;
        double m_totalAcceleration;
        double m_totalForce;
        string m_systemDescription;
        string m_projectFileName;
        string m_errorMessage;
        double m_forcePercent;
        double m_currentPercent;
        double m_voltagePercent;
        double m_displacementPercent;
        double m_velocityPercent;
        double m_accelerationPercent;
        bool m_modularAmplifier;
        bool m_allowFieldAdjust;
        /// <summary>
        /// Field strength as a whole percentage; the limits and AdjustForField use it as FieldLevel
        /// / 100.0, so 100 leaves the ratings unscaled.
        /// </summary>
        int m_fieldLevel;

        /// <summary>
        /// Each command wraps one Do method and is exposed read-only through the matching property.
        /// </summary>
        private readonly ISyncCommand m_aboutBox;
        private readonly ISyncCommand m_showNotes;
        private readonly ISyncCommand<string> m_openProject;
        private readonly ISyncCommand m_saveProject;
        private readonly ISyncCommand m_saveProjectAs;
        private readonly ISyncCommand m_defineProfile;
        private readonly ISyncCommand m_defineUserLoad;
        private readonly ISyncCommand m_setMaxUserLoad;
        private readonly ISyncCommand m_guidanceNotes;
        private readonly ISyncCommand m_showReports;
        private readonly ISyncCommand m_reCalculate;
        private readonly ISyncCommand<string> m_selectSystem;
        private readonly ISyncCommand<string> m_selectAmplifier;
        private readonly ISyncCommand<string> m_selectVibrator;
        private readonly ISyncCommand<string> m_setUnits;
        private readonly ISyncCommand m_fieldChanged;
        private readonly ISyncCommand m_toggleDevelopment;

        #endregion

        #region Construction

        protected MainViewModel()
        {
            // A default SystemData is in place before any system is chosen, so the limit
            // properties and toggles have an object to read.
            SystemData = new SystemData();

            this.m_aboutBox = new DelegateCommand(this.DoAboutBox);
            this.m_showNotes = new DelegateCommand(this.DoShowNotes);
            this.m_openProject = new DelegateCommand<string>(this.DoOpenProject);
            this.m_saveProject = new DelegateCommand(this.DoSaveProject);
            this.m_saveProjectAs = new DelegateCommand(this.DoSaveProjectAs);
            this.m_defineProfile = new DelegateCommand(this.DoDefineProfile);
            this.m_defineUserLoad = new DelegateCommand(this.DoDefineUserLoad);
            this.m_setMaxUserLoad = new DelegateCommand(this.DoSetMaxUserLoad);
            this.m_guidanceNotes = new DelegateCommand(this.DoGuidanceNotes);
            this.m_showReports = new DelegateCommand(this.DoShowReports);
            this.m_reCalculate = new DelegateCommand(this.DoReCalculate);
            this.m_selectSystem = new DelegateCommand<string>(this.DoSelectSystem);
            this.m_selectAmplifier = new DelegateCommand<string>(this.DoSelectAmplifier);
            this.m_selectVibrator = new DelegateCommand<string>(this.DoSelectVibrator);
            this.m_setUnits = new DelegateCommand<string>(this.DoSetUnits);
            this.m_fieldChanged = new DelegateCommand(this.DoFieldChanged);
            this.m_toggleDevelopment = new DelegateCommand(this.DoToggleDevelopment);

            // The same MassViewModel is reused for every user load dialog and for saving and
            // opening projects, so entered masses survive between dialogs.
            MassViewModel = new MassViewModel();

            // default profile values
            ProfileType = default(ProfileType);

            // default view settings
            Development = false;
            // With an isolated trunnion MaxDisplacement adds the armature-to-body mass ratio to
            // its allowance.
            IsIsolatedTrunnion = true;

            // default which menu items are enabled, based on license type
            LicenceType licence = Helper.GetUserLicenceType();
            AllowDevelopment = licence == LicenceType.Development;
            IsCustomerVersion = licence == LicenceType.Customer;

            AssignSystemList(licence);
        }

        #endregion

        #region Properties

        public ISyncCommand AboutBox { get { return this.m_aboutBox; } }
        public ISyncCommand ShowNotes { get { return this.m_showNotes; } }
        public ISyncCommand<string> OpenProject { get { return this.m_openProject; } }
        public ISyncCommand SaveProject { get { return this.m_saveProject; } }
        public ISyncCommand SaveProjectAs { get { return this.m_saveProjectAs; } }
        public ISyncCommand DefineProfile { get { return this.m_defineProfile; } }
        public ISyncCommand DefineUserLoad { get { return this.m_defineUserLoad; } }
        public ISyncCommand SetMaxUserLoad { get { return this.m_setMaxUserLoad; } }
        public ISyncCommand GuidanceNotes { get { return this.m_guidanceNotes; } }
        public ISyncCommand ShowReports { get { return this.m_showReports; } }
        public ISyncCommand ReCalculate { get { return this.m_reCalculate; } }
        public ISyncCommand<string> SelectSystem { get { return this.m_selectSystem; } }
        public ISyncCommand<string> SelectAmplifier { get { return this.m_selectAmplifier; } }
        public ISyncCommand<string> SelectVibrator { get { return this.m_selectVibrator; } }
        public ISyncCommand<string> SetUnits { get { return this.m_setUnits; } }
        public ISyncCommand FieldChanged { get { return this.m_fieldChanged; } }
        public ISyncCommand ToggleDevelopment { get { return this.m_toggleDevelopment; } }

        /// <summary>
        /// Both licence flags are read once in the constructor and cannot change afterwards.
        /// </summary>
        public bool IsCustomerVersion { get; }
        public bool AllowDevelopment { get; }

        public Units Units { get; protected set; }

        public ProfileType ProfileType { get; protected set; }
        public ProfileViewModel ProfileViewModel { get; protected set; }
        /// <summary>
        /// Rebuilt by ExpandTestData from the vibrator's test points, with quarter-hertz entries
        /// filled in between them.
        /// </summary>
        public ReadOnlyCollection<ExpandedFrequencyData> ExpandedFrequencyData { get; protected set; }

        public ReadOnlyCollection<string> SystemList { get; private set; }
        /// <summary>
        /// AmplifierList and VibratorList are filled only for a development licence; for every
        /// other licence they stay null.
        /// </summary>
        public ReadOnlyCollection<string> AmplifierList { get; private set; }
        public ReadOnlyCollection<string> VibratorList { get; private set; }

        /// <summary>
        /// When null there is no current file, so DoSaveProject asks for a path with a save dialog
        /// just as Save As does.
        /// </summary>
        public string ProjectFileName
        {
            get { return m_projectFileName; }
            set { SetValue(ref m_projectFileName, value, nameof(ProjectFileName)); }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set { SetValue(ref m_errorMessage, value, nameof(ErrorMessage)); }
        }

        public string SystemDescription
        {
            get { return m_systemDescription; }
            set { SetValue(ref m_systemDescription, value, nameof(SystemDescription)); }
        }

        public bool ProfileValid
        {
            get { return m_profileValid; }
            set { SetValue(ref m_profileValid, value, nameof(ProfileValid)); }
        }

        public bool SystemValid
        {
            get { return m_systemValid; }
            set { SetValue(ref m_systemValid, value, nameof(SystemValid)); }
        }

        public bool Development
        {
            get { return m_development; }
            set { SetValue(ref m_development, value, nameof(Development)); }
        }

        public double UserLoad
        {
            get { return m_userLoad; }
            set { SetValue(ref m_userLoad, value, nameof(UserLoad)); }
        }

        /// <summary>
        /// TapVolts and SystemKVA are pushed into the amplifier by DoReCalculate only in
        /// Development mode.
        /// </summary>
        public double TapVolts
        {
            get { return m_tapVolts; }
            set { SetValue(ref m_tapVolts, value, nameof(TapVolts)); }
        }

        public double SystemKVA
        {
            get { return m_systemKVA; }
            set { SetValue(ref m_systemKVA, value, nameof(SystemKVA)); }
        }

        public int FieldLevel
        {
            get { return m_fieldLevel; }
            set { SetValue(ref m_fieldLevel, value, nameof(FieldLevel)); }
        }

        public bool IsIsolatedTrunnion
        {
            get { return m_isIsolatedTrunnion; }
            set { SetValue(ref m_isIsolatedTrunnion, value, nameof(IsIsolatedTrunnion)); }
        }

        public double VoltagePercent
        {
            get { return m_voltagePercent; }
            set { SetValue(ref m_voltagePercent, value, nameof(VoltagePercent)); }
        }

        public double CurrentPercent
        {
            get { return m_currentPercent; }
            set { SetValue(ref m_currentPercent, value, nameof(CurrentPercent)); }
        }

        public double DisplacementPercent
        {
            get { return m_displacementPercent; }
            set { SetValue(ref m_displacementPercent, value, nameof(DisplacementPercent)); }
        }

        public double VelocityPercent
        {
            get { return m_velocityPercent; }
            set { SetValue(ref m_velocityPercent, value, nameof(VelocityPercent)); }
        }

        public double AccelerationPercent
        {
            get { return m_accelerationPercent; }
            set { SetValue(ref m_accelerationPercent, value, nameof(AccelerationPercent)); }
        }

        public double ForcePercent
        {
            get { return m_forcePercent; }
            set { SetValue(ref m_forcePercent, value, nameof(ForcePercent)); }
        }

        public double TotalVoltage
        {
            get { return m_totalVoltage; }
            set { SetValue(ref m_totalVoltage, value, nameof(TotalVoltage)); }
        }

        public double TotalCurrent
        {
            get { return m_totalCurrent; }
            set { SetValue(ref m_totalCurrent, value, nameof(TotalCurrent)); }
        }

        public double TotalDisplacement
        {
            get { return m_totalDisplacement; }
            set { SetValue(ref m_totalDisplacement, value, nameof(TotalDisplacement)); }
        }

        public double TotalVelocity
        {
            get { return m_totalVelocity; }
            set { SetValue(ref m_totalVelocity, value, nameof(TotalVelocity)); }
        }

        public double TotalAcceleration
        {
            get { return m_totalAcceleration; }
            set { SetValue(ref m_totalAcceleration, value, nameof(TotalAcceleration)); }
        }

        public double TotalForce
        {
            get { return m_totalForce; }
            set { SetValue(ref m_totalForce, value, nameof(TotalForce)); }
        }

        public bool ModularAmplifier
        {
            get { return m_modularAmplifier; }
            set { SetValue(ref m_modularAmplifier, value, nameof(ModularAmplifier)); }
        }

        /// <summary>
        /// When true, ExpandTestData scales each test point with AdjustForField before
        /// interpolating.
        /// </summary>
        public bool AllowFieldAdjust
        {
            get { return m_allowFieldAdjust; }
            set { SetValue(ref m_allowFieldAdjust, value, nameof(AllowFieldAdjust)); }
        }

        /// <summary>
        /// The velocity limit is the low-field velocity in display units. For Sine, Random and
        /// SoR, the field-adjusted value is capped at this limit, so a reduced field can
        /// never raise the limit above it. Shock is not capped.
        /// </summary>
        public double MaxVelocity
        {
            get
            {
                // The cap every field-adjusted value for Sine, Random and SoR is compared against;
                // dividing by Units.Speed converts to display units.
                double limit = SystemData.Vibrator.LowFieldVelocity / Units.Speed;
                // In Development mode the vibrator's own ratings are used rather than the system
                // values from SystemData.
                if (Development)
                {
                    switch (ProfileType)
                    {
                        case ProfileType.Sine:
                            // Example: FullFieldVelocity 2.0, Units.Speed 1 and FieldLevel 50 give
                            // 2.0 / sqrt(0.5), about 2.83; with LowFieldVelocity 2.5 the result is
                            // capped to 2.5. A FieldLevel of 0 divides by zero, the double result
                            // is infinity and the cap is returned.
                            double fullValue = SystemData.Vibrator.FullFieldVelocity / Units.Speed / Math.Sqrt(FieldLevel / 100.0);
                            return (fullValue < limit) ? fullValue : limit;
                        case ProfileType.Random:
                        case ProfileType.SoR:
                            double lowValue = SystemData.Vibrator.LowFieldVelocity / Units.Speed / Math.Sqrt(FieldLevel / 100.0);
                            return (lowValue < limit) ? lowValue : limit;
                        case ProfileType.Shock:
                            // Shock takes 2.5 times the converted velocity with no field scaling
                            // and no cap.
                            return SystemData.Vibrator.FullFieldVelocity / Units.Speed * 2.5;
                        default:
                            return 0.0;
                    }
                }
                // Outside Development mode the limits come from the system-level values that
                // SystemData holds for the chosen profile type.
                switch (ProfileType)
                {
                    case ProfileType.Sine:
                        double sineValue = SystemData.SineVelocity / Units.Speed / Math.Sqrt(FieldLevel / 100.0);
                        return (sineValue < limit) ? sineValue : limit;
                    case ProfileType.Random:
                    case ProfileType.SoR:
                        double randValue = SystemData.RandomVelocity / Units.Speed / Math.Sqrt(FieldLevel / 100.0);
                        return (randValue < limit) ? randValue : limit;
                    case ProfileType.Shock:
                        return (SystemData.RandomVelocity) / Units.Speed * 2.5;
                    default:
                        return 0.0;
                }
            }
        }

        public double MaxDisplacement
        {
            get
            {
                // Example: armature 20 and body 200 with an isolated trunnion give a ratio of 1.1,
                // a 10 percent larger displacement allowance than a fixed trunnion.
                double ratio = 1.0;
                if (IsIsolatedTrunnion)
                {
                    ratio += (SystemData.Vibrator.ArmatureMass / SystemData.Vibrator.BodyMass);
                }
                if (ProfileType == ProfileType.Shock)
                {
                    return SystemData.Vibrator.ShockDisplacement * ratio / Units.Distance;
                }
                else
                {  // for Sine, Random, SoR
                    // Sine, Random and SoR share the sine displacement rating; only Shock uses the
                    // shock rating.
                    return SystemData.Vibrator.SineDisplacement * ratio / Units.Distance;
                }
            }
        }

        public double MaxForce
        {
            get
            {
                if (Development)
                {
                    // Example: ShockForce 30000, Units.Strength 1 and FieldLevel 64 give 30000 / 3
                    // * sqrt(0.64) = 8000 for Sine, Random or SoR, and 24000 for Shock.
                    double divisor = ProfileType == ProfileType.Shock ? 1.0 : 3.0;
                    // Force is scaled by the square root of the field fraction, the inverse of the
                    // velocity scaling in MaxVelocity, so a lower field lowers the force limit.
                    return SystemData.Vibrator.ShockForce / divisor / Units.Strength * Math.Sqrt(FieldLevel / 100.0);
                }
                switch (ProfileType)
                {
                    case ProfileType.Sine:
                        return SystemData.SineForce / Units.Strength * Math.Sqrt(FieldLevel / 100.0);
                    case ProfileType.Random:
                    case ProfileType.SoR:
                        return SystemData.RandomForce / Units.Strength * Math.Sqrt(FieldLevel / 100.0);
                    case ProfileType.Shock:
                        return SystemData.ShockForce / Units.Strength * Math.Sqrt(FieldLevel / 100.0);
                    default:
                        return 0.0;
                }
            }
        }

        public double MaxAcceleration
        {
            get
            {
                if (Development)
                {
                    double divisor = ProfileType == ProfileType.Shock ? 1.0 : 3.0;
                    // Acceleration is multiplied by Units.MpsOrGn rather than divided, and unlike
                    // force and velocity it is not scaled by FieldLevel.
                    return SystemData.Vibrator.ShockAcceleration / divisor * Units.MpsOrGn;
                }
                switch (ProfileType)
                {
                    case ProfileType.Sine:
                        return SystemData.SineAcceleration * Units.MpsOrGn;
                    case ProfileType.Random:
                    case ProfileType.SoR:
                        return SystemData.RandomAcceleration * Units.MpsOrGn;
                    case ProfileType.Shock:
                        return SystemData.Vibrator.ShockAcceleration * Units.MpsOrGn;
                    default:
                        return 0.0;
                }
            }
        }

        public double MaxVoltage
        {
            get
            {
                // Voltage is taken straight from the amplifier with no unit conversion; a profile
                // type outside the four cases gives a limit of zero.
                switch (ProfileType)
                {
                    case ProfileType.Sine:
                        return SystemData.Amplifier.NomSineVolts;
                    case ProfileType.SoR:
                    case ProfileType.Random:
                        return SystemData.Amplifier.NomRandomVolts2_3;
                    case ProfileType.Shock:
                        return SystemData.Amplifier.MaxOutputVolts;
                    default:
                        return 0.0;
                }
            }
        }

        public double MaxCurrent
        {
            get
            {
                switch (ProfileType)
                {
                    case ProfileType.Sine:
                        return SystemData.Amplifier.MaxSineAmps;
                    case ProfileType.Random:
                    case ProfileType.SoR:
                        // For Random and SoR, the current limit is the smaller of the
                        // amplifier's random rating and the armature's random current rating.
                        double ratedValue = SystemData.Amplifier.MaxRandomAmps;
                        double limitValue = SystemData.Vibrator.RandomArmatureAmps;
                        return (limitValue < ratedValue) ? limitValue : ratedValue;
                    case ProfileType.Shock:
                        return SystemData.Amplifier.MaxShockAmps;
                    default:
                        return 0.0;
                }
            }
        }

        /// <summary>
        /// Shared with MassView through DoDefineUserLoad and serialised as the Mass element of a
        /// project.
        /// </summary>
        protected MassViewModel MassViewModel { get; set; }
        /// <summary>
        /// Filter passed to the open and save dialogs; derived classes are expected to set it.
        /// </summary>
        protected string ProjectFileFilter { get; set; }

        /// <summary>
        /// Written by CheckSystemLimits and read by SearchMaxUserLoad to steer its search.
        /// </summary>
        protected bool LimitExceeded { get; set; }
        /// <summary>
        /// While true, DoReCalculate, DoSelectSystem and DoFieldChanged return at once; set around
        /// batches of property writes so only one recalculation runs at the end.
        /// </summary>
        protected bool Calculating { get; set; }

        /// <summary>
        /// Replaced whole by DoSelectSystem; DoSelectVibrator and DoSelectAmplifier swap only one
        /// of its parts.
        /// </summary>
        protected SystemData SystemData { get; private set; }

        #endregion

        #region Methods

        protected abstract void DoAboutBox();

        protected abstract void DoShowReports();

        protected abstract void DoDefineProfile();

        /// <summary>
        /// Called by DoReCalculate after CalculateRequirements, so it can rely on the Total values
        /// being current.
        /// </summary>
        protected abstract void CheckProfileLimits();

        /// <summary>
        /// Must fill TotalVoltage, TotalCurrent, TotalDisplacement, TotalVelocity,
        /// TotalAcceleration and TotalForce, which both UpdatePercents and CheckSystemLimits
        /// compare against the limits.
        /// </summary>
        protected abstract void CalculateRequirements();

        protected virtual void DoGuidanceNotes()
        {
            OnShowInfoMessage(Constants.GuidanceNotes);
        }

        protected virtual void DoShowNotes()
        {
            OnShowInfoMessage(Constants.BasicSteps);
        }

        protected virtual void DoSetUnits(string unit)
        {
            // The keys are matched with case-sensitive Equals; an unknown key leaves Units
            // unchanged but still recalculates.
            if (unit.Equals("general"))
            {
                Units.SetToGeneral();
            } else if (unit.Equals("imperial"))
            {
                Units.SetToImperial();
            } else if (unit.Equals("metric"))
            {
                Units.SetToMetric();
            } else if (unit.Equals("kg"))
            {
                Units.SetForceToKg();
            } else if (unit.Equals("kN"))
            {
                Units.SetForceTokN();
            }
            // Converted limits change the percentages, so they are recomputed after any unit
            // change.
            DoReCalculate();
        }

        protected virtual void DoSaveProject()
        {
            SaveProjectFile(ProjectFileName, ToXmlString());
        }

        protected virtual void DoSaveProjectAs()
        {
            // A null path makes SaveProjectFile show the save dialog.
            SaveProjectFile(null, ToXmlString());
        }

        protected virtual void DoOpenProject(string path)
        {
            // Null when the dialog is cancelled or reading failed, in which case nothing is loaded
            // or recalculated.
            string contents = OpenProjectFile(path);
            if (contents != null)
            {
                try
                {
                    XElement root = XDocument.Parse(contents).Root;
                    XElement view = root?.Element("View");
                    XElement mass = root?.Element("Mass");
                    XElement profile = root?.Element("Profile");

                    // The Units string is a system part followed by a force part, as ToXmlString
                    // writes it, such as "ImperialKg" or "SIkN", so each part is matched with
                    // Contains.
                    string sunits = view.GetAttributeValue("Units");
                    if (sunits.Contains("Alaska"))
                    {
                        Units.SetToGeneral();
                    }
                    else if (sunits.Contains("Imperial"))
                    {
                        Units.SetToImperial();
                    }
                    else if (sunits.Contains("SI"))
                    {
                        Units.SetToMetric();
                    }
                    if (sunits.Contains("Kg"))
                    {
                        Units.SetForceToKg();
                    }
                    else if (sunits.Contains("kN"))
                    {
                        Units.SetForceTokN();
                    }
                    // Marked invalid first so nothing recalculates against the old system before
                    // the saved one is selected.
                    SystemValid = false;

                    // The system is selected by its saved description, which rebuilds SystemData
                    // and resets FieldLevel to 100, so the saved field level must be applied after
                    // this call.
                    DoSelectSystem(view.GetAttributeValue("System"));
                    UserLoad = view.GetAttributeValue<double>("UserLoad");
                    // Missing in a project file, the field level defaults to 100.
                    FieldLevel = view.GetAttributeValue<int>("FieldLevel", 100);
                    // Called again so the expanded data matches the saved field level rather than
                    // the 100 set during selection.
                    ExpandTestData();
                    IsIsolatedTrunnion = view.GetAttributeValue<bool>("IsIsolatedTrunnion");

                    MassViewModel.FromXml(mass);
                    ProfileViewModel.FromXml(profile);
                }
                catch (SystemException)
                {
                    // Any SystemException, including an XML parse error or a missing element,
                    // lands here; the name shown is the one OpenProjectFile just stored.
                    OnShowErrorMessage("Error processing .pellarel-dalsafenEval file: " + ProjectFileName);
                    ProjectFileName = null;
                }

                // These steps run whether or not the file parsed, leaving Development off and
                // recalculating with whatever was loaded.
                Development = false;
                ProfileValid = ProfileViewModel.ProfileValid;
                DoReCalculate();
            }
        }

        protected void DoDefineUserLoad()
        {
            // The view is shown modally, so the Cancelled check reads the dialog's final state.
            OnShowView(new MassView(MassViewModel), true);
            if (MassViewModel.Cancelled)
            {
                return;
            }
            // The mass dialog's total replaces the user load only when the dialog was not
            // cancelled.
            UserLoad = MassViewModel.TotalMass;
            DoReCalculate();
        }

        protected void DoSetMaxUserLoad()
        {
            // Without a valid system and profile there are no limits to search against, so the
            // command does nothing.
            if (SystemValid && ProfileValid)
            {
                // The percentage entered, 80 by default, becomes a fraction, so 80 searches for
                // the largest load that keeps every total at or below 80 percent of its limit.
                InputViewModel viewModel = new InputViewModel("Percentage limit for maximum user load: ", 80.0);
                OnShowView(new InputView(viewModel), true);
                if (viewModel.Cancelled)
                {
                    return;
                }
                SearchMaxUserLoad(viewModel.Value / 100.0);
            }
        }

        // The search behind the Maximum User Load dialog, at a fraction of every limit.
        protected void SearchMaxUserLoad(double fraction)
        {
            // Set so that property changes made during the search cannot start a recalculation of
            // their own.
            Calculating = true;
            // Upper bound of the bisection; probes are always midpoints below it, so the result
            // can never exceed 6553.6.
            double testMass = 6553.6;
            double lastMass = 0.0;
            // The loop runs from 0 to maxIterations inclusive, so there are 18 probes, each
            // halving the interval.
            int maxIterations = 17;
            for (int i = 0; i <= maxIterations; i++)
            {
                // The rounding depends on the upper bound: 3 decimals below 100, 2 below 500,
                // otherwise 1, so smaller loads are searched more finely.
                int roundTo = testMass < 100 ? 3 : testMass < 500 ? 2 : 1;
                // Example: the first probe is 3276.8; if it fails the next is 1638.4, and if it
                // passes the next is 4915.2.
                UserLoad = Math.Round(((testMass - lastMass) / 2) + lastMass, roundTo);
                CheckSystemLimits(fraction);
                // A failing mass becomes the new upper bound and a passing one the new lower
                // bound. After the loop, UserLoad is the last passing mass.
                if (LimitExceeded)
                {
                    testMass = UserLoad;
                }
                else
                {
                    lastMass = UserLoad;
                }
            }
            // If every probe failed, lastMass is still 0 and the user load becomes zero.
            UserLoad = lastMass;
            Calculating = false;
            // Calculating has just been cleared, so this recalculation runs and refreshes the
            // percentages for the found load.
            DoReCalculate();
        }

        protected void DoReCalculate()
        {
            if (Calculating)
            {
                return;
            }
            if (SystemValid && ProfileValid)
            {
                // Only in Development mode are the edited KVA and tap volts written back into the
                // amplifier before calculating.
                if (Development)
                {
                    SystemData.Amplifier.Update(SystemKVA, TapVolts);
                }
                // The order matters: requirements fill the totals, profile limits are checked
                // against them, and only then are the percentages taken.
                CalculateRequirements();
                CheckProfileLimits();
                UpdatePercents();
            }
        }

        protected void DoSelectSystem(string system)
        {
            if (Calculating)
            {
                return; // avoid circular dependency
            }
            CommonQueries db = new CommonQueries();
            int systemId = db.GetSystemId(system);
            // The profile type is passed in because SystemData holds profile-dependent values such
            // as the random acceleration checked below.
            SystemData = new SystemData(systemId, ProfileType);
            SystemValid = SystemData.DataValid;

            // for random profiles add requirement that system be capable of producing non-zero Grms
            if (ProfileType == ProfileType.Random || ProfileType == ProfileType.SoR)
            {
                if (SystemData.RandomAcceleration <= 0.0) SystemValid = false;
            }

            if (SystemValid)
            {
                // FieldLevel, AllowFieldAdjust and the others below are set with Calculating on,
                // so any recalculation they trigger returns early and one DoReCalculate runs at
                // the end.
                Calculating = true;   // avoids DoReCalculate
                FieldLevel = 100;
                // AllowFieldAdjust is set before ExpandTestData because that method reads it to
                // decide whether to scale the test points.
                AllowFieldAdjust = SystemData.Vibrator.ShockForceCoefficients;  // must be rail-style vibrator to allow
                ExpandTestData();
                TapVolts = SystemData.GetProfileTapVolts();
                SystemKVA = SystemData.Amplifier.TotalKVA;
                SystemDescription = SystemData.Description;
                Calculating = false;
                DoReCalculate();
            }
            else
            {
                // With no valid system the percentages are zeroed instead of computed against bad
                // limits.
                ResetAllPercents();
            }
        }

        protected void DoSelectVibrator(string vibrator)
        {
            CommonQueries db = new CommonQueries();
            int vibratorId = db.GetVibratorId(vibrator);
            // Only the vibrator part of SystemData is replaced; the current amplifier is kept.
            SystemData.Vibrator = new Vibrator(vibratorId);
            // The system counts as valid only when both the new vibrator and the kept amplifier
            // have valid data.
            SystemValid = SystemData.Vibrator.DataValid && SystemData.Amplifier.DataValid;

            if (SystemData.Vibrator.DataValid)
            {
                Calculating = true;   // avoids DoReCalculate
                FieldLevel = 100;
                // For a separately chosen vibrator, field adjustment follows the Development flag.
                AllowFieldAdjust = Development;
                ExpandTestData();
                SystemDescription = SystemData.Vibrator.Description + ", " + SystemData.Amplifier.Description;
                Calculating = false;
                DoReCalculate();
            }
            else
            {
                ResetAllPercents();
            }
        }

        protected void DoSelectAmplifier(string amplifier)
        {
            CommonQueries db = new CommonQueries();
            int amplifierId = db.GetAmplifierId(amplifier);
            SystemData.Amplifier = new Amplifier(amplifierId);
            SystemValid = SystemData.Amplifier.DataValid && SystemData.Vibrator.DataValid;

            if (SystemData.Amplifier.DataValid)
            {
                Calculating = true;   // avoids DoReCalculate
                FieldLevel = 100;
                ExpandTestData();
                // A newly chosen amplifier starts with zero tap volts, and its KVA replaces the
                // edited value.
                TapVolts = 0;
                SystemKVA = SystemData.Amplifier.TotalKVA;
                ModularAmplifier = SystemData.Amplifier.Modular;
                SystemDescription = SystemData.Vibrator.Description + ", " + SystemData.Amplifier.Description;
                Calculating = false;
                DoReCalculate();
            }
            else
            {
                ResetAllPercents();
            }
        }

        protected void DoFieldChanged()
        {
            if (Calculating)
            {
                return;
            }
            ExpandTestData();
            DoReCalculate();
        }

        protected void DoToggleDevelopment()
        {
            if (Development)
            {
                // The amplifier is reselected before the vibrator, and both use their current
                // descriptions, so the same parts are reloaded under the current Development flag.
                DoSelectAmplifier(SystemData.Amplifier.Description);
                DoSelectVibrator(SystemData.Vibrator.Description);
            }
            else
            {
                // Outside Development mode the whole system is reloaded by its description.
                DoSelectSystem(SystemData.Description);
            }
        }

        protected virtual void ExpandTestData()
        {
            // The vibrator's test data is read only for a valid system, so ExpandedFrequencyData
            // keeps its old value otherwise.
            if (!SystemValid)
            {
                return;
            }

            TestData td = SystemData.Vibrator.TestData;
            double mass = SystemData.Vibrator.ArmatureMass;

            IList<ExpandedFrequencyData> expanded = new List<ExpandedFrequencyData>();

            var frequencyData = SystemData.Vibrator.TestData.FrequencyData;
            // Each pass takes one test point with the next; with fewer than two points the loop
            // never runs and the result is empty.
            for (int i = 0; i < frequencyData.Count - 1; i++)
            {
                FrequencyData fd = frequencyData[i];
                FrequencyData next = frequencyData[i + 1];
                if (AllowFieldAdjust)
                {
                    // Both points of the pair are adjusted, so the interpolation between them uses
                    // the field-scaled volts and amps.
                    fd = AdjustForField(fd);
                    next = AdjustForField(next);
                }
                expanded.Add(new ExpandedFrequencyData(fd, td, mass));
                // A next point with exactly zero amps or volts ends the data; that point and
                // everything after it are left out.
                if (Object.Equals(next.Amps, 0.0) || Object.Equals(next.Volts, 0.0))
                {
                    break;
                }
                // add a (quarter hertz) interpolated frequency entry to this data when needed
                for (double freq = fd.Frequency + 0.25; freq < next.Frequency; freq += 0.25)
                {
                    // Linear interpolation between the pair. Example: 2 A at 10 Hz and 4 A at 11
                    // Hz give 2.5, 3.0 and 3.5 A at 10.25, 10.5 and 10.75 Hz; the point at 11 Hz
                    // is added by the next pass.
                    double amps = ((next.Amps - fd.Amps) / (next.Frequency - fd.Frequency)) * (freq - fd.Frequency) + fd.Amps;
                    double volts = ((next.Volts - fd.Volts) / (next.Frequency - fd.Frequency)) * (freq - fd.Frequency) + fd.Volts;
                    expanded.Add(new ExpandedFrequencyData(freq, volts, amps, td, mass));
                }
                // On the last pair the final test point is added here, since no later pass will
                // add it.
                if (i == frequencyData.Count - 2)
                {
                    expanded.Add(new ExpandedFrequencyData(next, td, mass));
                }
            }
            ExpandedFrequencyData = new ReadOnlyCollection<ExpandedFrequencyData>(expanded);
        }

        protected virtual void CheckSystemLimits(double percentage)
        {
            if (!SystemValid)
            {
                return;
            }
            // Cleared first so a value left over from an earlier check cannot mark this mass as
            // failing.
            LimitExceeded = false;
            CalculateRequirements();

            // Each total is compared with its limit scaled by the fraction; example: with 0.8, a
            // TotalCurrent of 90 against a MaxCurrent of 100 exceeds 80 and fails.
            if (TotalCurrent > MaxCurrent * percentage) LimitExceeded = true;
            if (TotalVoltage > MaxVoltage * percentage) LimitExceeded = true;
            if (TotalDisplacement > MaxDisplacement * percentage) LimitExceeded = true;
            if (TotalAcceleration > MaxAcceleration * percentage) LimitExceeded = true;
            if (TotalForce > MaxForce * percentage) LimitExceeded = true;
            if (TotalVelocity > MaxVelocity * percentage) LimitExceeded = true;
        }

        protected void UpdatePercents()
        {
            if (!SystemValid)
            {
                return;
            }
            // The limits are worked out when read, so the views are told to read them again.
            foreach (string limit in new[] { nameof(MaxAcceleration), nameof(MaxDisplacement), nameof(MaxVelocity), nameof(MaxVoltage), nameof(MaxCurrent), nameof(MaxForce) })
            {
                OnPropertyChanged(limit);
            }
            // Each percentage is rounded to one decimal; example: a TotalForce of 4500 against a
            // MaxForce of 6000 gives 75.0. A limit of zero gives an infinite or NaN percentage by
            // double division.
            AccelerationPercent = Math.Round((TotalAcceleration / MaxAcceleration) * 100, 1);
            DisplacementPercent = Math.Round((TotalDisplacement / MaxDisplacement) * 100, 1);
            VelocityPercent = Math.Round((TotalVelocity / MaxVelocity) * 100, 1);
            VoltagePercent = Math.Round((TotalVoltage / MaxVoltage) * 100, 1);
            CurrentPercent = Math.Round((TotalCurrent / MaxCurrent) * 100, 1);
            ForcePercent = Math.Round((TotalForce / MaxForce) * 100, 1);
        }

        protected void ResetAllPercents()
        {
            // Used when the selected system is not valid, so the display shows no loading.
            AccelerationPercent = 0;
            DisplacementPercent = 0;
            VelocityPercent = 0;
            VoltagePercent = 0;
            CurrentPercent = 0;
            ForcePercent = 0;
        }

        private string OpenProjectFile(string path)
        {
            string contents = null;
            if (path == null)
            {
                // With no path the dialog chooses the file and supplies its contents, and the name
                // is stored only when the dialog reports success.
                DialogService dialog = new DialogService(ProjectFileFilter);
                if (dialog.ShowOpenFileDialog(out contents))
                {
                    ProjectFileName = dialog.FileName;
                }
            }
            else
            {
                try
                {
                    contents = File.ReadAllText(path);
                    // The name is stored only after the file is read, so a failed read clears it
                    // instead.
                    ProjectFileName = path;
                }
                catch (SystemException)
                {
                    ProjectFileName = null;
                    OnShowErrorMessage("Cannot open " + path);
                }
            }
            return contents;
        }

        private void SaveProjectFile(String path, String contents)
        {
            if (path == null)
            {
                // A null path covers both Save As and a plain Save with no current file.
                DialogService dialog = new DialogService(ProjectFileFilter);
                if (dialog.ShowSaveFileDialog(contents))
                {
                    ProjectFileName = dialog.FileName;
                }
            }
            else
            {
                try
                {
                    File.WriteAllText(path, contents);
                    // Saving under a path makes it the current project file for later Save
                    // commands.
                    ProjectFileName = path;
                }
                catch (SystemException)
                {
                    ProjectFileName = null;
                    OnShowErrorMessage("Cannot save " + path);
                }
            }
        }

        private string ToXmlString()
        {
            // The root element is named after the profile type; opening a file does not check this
            // name and reads only its child elements.
            XDocument doc = new XDocument(new XElement(this.ProfileType.ToString()));
            XElement view = new XElement("View");
            view.SetAttributeValue("System", SystemDescription);
            view.SetAttributeValue("UserLoad", UserLoad);
            view.SetAttributeValue("FieldLevel", FieldLevel);
            view.SetAttributeValue("IsIsolatedTrunnion", IsIsolatedTrunnion);

            string sunits = String.Empty;
            // The system part of the Units string, matched with Contains by DoOpenProject; the
            // force part is appended next.
            if (Units.IsUnitGeneral) sunits = "Alaska";
            else if (Units.IsUnitImperial) sunits = "Imperial";
            else if (Units.IsUnitMetric) sunits = "SI";

            sunits += Units.IsForceKg ? "Kg" : "kN";

            view.SetAttributeValue("Units", sunits);
            // Children are added as View, then the profile XML, then the mass XML.
            doc.Root?.Add(view);
            doc.Root?.Add(ProfileViewModel.ToXml());
            doc.Root?.Add(MassViewModel.ToXml());
            return doc.ToString();
        }

        private FrequencyData AdjustForField(FrequencyData data)
        {
            double volts, amps;

            // The field fraction scales each test point by frequency band; at FieldLevel 100 every
            // multiplier is 1 and the point is unchanged.
            if (data.Frequency <= 7.0)
            {
                volts = data.Volts * Math.Sqrt(FieldLevel / 100.0);
                // At or below 7 Hz, volts fall with the square root of the field and amps rise
                // with its inverse cube root; example: FieldLevel 25 gives volts times 0.5 and
                // amps times about 1.587.
                amps = data.Amps * Math.Pow(1.0 / (FieldLevel / 100.0), 0.333333);
            }
            else if (data.Frequency <= 35.0)
            {
                volts = data.Volts * Math.Sqrt(FieldLevel / 100.0);
                amps = data.Amps * Math.Sqrt(1.0 / (FieldLevel / 100.0));
            }
            else if (data.Frequency <= 120.0)
            {
                // Between 35 and 120 Hz the volts multiplier ramps linearly from sqrt(f) to
                // sqrt(1/f); example: FieldLevel 25 gives 0.5 at 35 Hz, 2.0 at 120 Hz and 1.25 at
                // 77.5 Hz.
                double slope = (Math.Sqrt(1.0 / (FieldLevel / 100.0)) - Math.Sqrt(FieldLevel / 100.0)) / (120.0 - 35.0);
                volts = data.Volts * (Math.Sqrt(FieldLevel / 100.0) + (data.Frequency - 35.0) * slope);
                amps = data.Amps * Math.Sqrt(1.0 / (FieldLevel / 100.0));
            }
            else
            {
                // Above 120 Hz both volts and amps rise with the inverse square root of the field.
                volts = data.Volts * Math.Sqrt(1.0 / (FieldLevel / 100.0));
                amps = data.Amps * Math.Sqrt(1.0 / (FieldLevel / 100.0));
            }

            return new FrequencyData(data.Frequency, volts, amps);
        }

        private void AssignSystemList(LicenceType licenceType)
        {
            CommonQueries db = new CommonQueries();
            switch (licenceType)
            {
                case LicenceType.None:
                    SystemList = new List<String>().AsReadOnly();
                    break;
                case LicenceType.Customer:
                    // A customer licence lists its systems as one string separated by ", "; empty
                    // entries are dropped and a missing string gives an empty list.
                    String licenceString = Helper.GetUserSystems() ?? string.Empty;
                    String[] list = licenceString.Split(new String[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                    SystemList = new List<String>(list).AsReadOnly();
                    break;
                case LicenceType.Development:
                    // Only a development licence fills the amplifier and vibrator lists used for
                    // choosing parts separately.
                    SystemList = db.GetSystemList();
                    AmplifierList = db.GetAmplifierList();
                    VibratorList = db.GetVibratorList();
                    break;
                case LicenceType.Standard:
                    SystemList = db.GetSystemList();
                    break;
                default:
                    SystemList = new List<String>().AsReadOnly();
                    break;
            }
        }

        #endregion
    }
}
