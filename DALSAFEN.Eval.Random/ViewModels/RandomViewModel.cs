/*
 * Specializes the main view model for random vibration profiles. The constructor sets the profile
 * type, file filter and units, and creates a profile view model that shares those units. Defining
 * a profile or opening a project copies roll-off and crest factor out of the profile view model.
 * CheckProfileLimits collects range, field-level and payload errors into one message.
 * CalculateRequirements pairs the system frequency data with profile PSD values to sum drive
 * current and voltage, while AdjustForField scales volts and amps by field level across four
 * frequency bands.
 */
using System;
using System.Linq;
using System.Windows;

using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Random.Data;
using DALSAFEN.Eval.Random.Views;

namespace DALSAFEN.Eval.Random.ViewModels
{
    public class RandomViewModel : MainViewModel
    {
        #region Constructors

        public RandomViewModel() : base()
        {
            ProfileType = ProfileType.Random;
            ProjectFileFilter = "GenEval Random Profile Files (*." + Constants.RANDOM_PROFILE_FILE_EXT + ")|*." + Constants.RANDOM_PROFILE_FILE_EXT;
            Units = new RandomUnits();
            // The profile view model gets this same Units object, so both sides convert values
            // with the same units.
            ProfileViewModel = new RandomProfileViewModel(Units);
        }

        #endregion

        #region Properties

        //	RollOff
        private double m_lfRollOff;
        public double LfRollOff
        {
            get => m_lfRollOff;
            // The setter is private, so this value only changes when a profile is defined or a
            // project is opened.
            private set => SetValue(ref m_lfRollOff, value, nameof(LfRollOff));
        }

        // Crest Factor
        private double m_crestFactor;
        public double CrestFactor
        {
            get => m_crestFactor;
            private set => SetValue(ref m_crestFactor, value, nameof(CrestFactor));
        }

        #endregion

        #region Command Delegate Methods

        protected override void DoAboutBox()
        {
            AboutViewModel aboutViewModel = new AboutViewModel(ProfileType);
            OnShowView(new AboutView(aboutViewModel), true);
        }

        protected override void DoShowReports()
        {
            RandomReportsViewModel viewModel = new RandomReportsViewModel(this, SystemData);
            OnShowView(new RandomReportsView(viewModel), true);
        }

        protected override void DoDefineProfile()
        {
            // The result is read as soon as this returns; on cancel, roll-off, crest factor and
            // validity keep their earlier values and nothing is recalculated.
            OnShowView(new RandomProfileView(ProfileViewModel), true);
            // Now handle the Complete or Cancel result from the dialog
            if (ProfileViewModel.Cancelled)
                return;
            var viewModel = (RandomProfileViewModel)ProfileViewModel;
            LfRollOff = viewModel.LfRollOff;
            CrestFactor = viewModel.CrestFactor;
            ProfileValid = viewModel.ProfileValid;
            // The recalculation runs only after the new values are copied, so the totals use the
            // accepted profile.
            DoReCalculate();
        }

        protected override void DoOpenProject(string path)
        {
            // The base open runs first, so the values read below are whatever it left in the
            // profile view model.
            base.DoOpenProject(path);
            // handle properties set only from project file
            RandomProfileViewModel viewModel = (RandomProfileViewModel)ProfileViewModel;
            CrestFactor = viewModel.CrestFactor;
            LfRollOff = viewModel.LfRollOff;

        }

        #endregion

        #region Base Class Overrides

        protected override void CheckProfileLimits()
        {
            if (!SystemValid)
                return;
            // The message is cleared here and built up by appending, with a newline only between
            // messages; for example, a range error plus an overload gives two lines.
            ErrorMessage = null;
            // Are the profile data out of bounds for the system
            RandomProfileViewModel profileViewModel = (RandomProfileViewModel)ProfileViewModel;
            // LINQ Min and Max on double sequences throw if the sequence is empty, so both
            // expanded collections need at least one point.
            double profileFmin = profileViewModel.ExpandedProfileData.Min(x => x.Frequency);
            double profileFmax = profileViewModel.ExpandedProfileData.Max(x => x.Frequency);
            double systemFmin = ExpandedFrequencyData.Min(x => x.Frequency);
            double systemFmax = ExpandedFrequencyData.Max(x => x.Frequency);
            if ((profileFmin < systemFmin) || (profileFmax > systemFmax))
                ErrorMessage = string.Format("Profile Error: Profile frequencies are outside of the range of the system ({0} - {1} Hz)", systemFmin, systemFmax);
            if ((AllowFieldAdjust) && (FieldLevel < 100))
            {
                if (ErrorMessage != null)
                    ErrorMessage += Environment.NewLine;
                ErrorMessage += "Profile Error: FieldLevel must be set to 100";
            }
            if (UserLoad > SystemData.Vibrator.MaxPayLoad)
            {
                if (ErrorMessage != null)
                    ErrorMessage += Environment.NewLine;
                ErrorMessage += string.Format("Profile Error: User Load has exceeded the maximum for the vibrator ({0} {1})", SystemData.Vibrator.MaxPayLoad, Units.Mass);
            }

        }

        protected override void CalculateRequirements()
        {
            if (!SystemValid)
                return;
            double totalCurrent = 0.0;
            double totalVoltage = 0.0;

            double BodyMass = SystemData.Vibrator.BodyMass;
            double TableMass = SystemData.Vibrator.ArmatureMass + UserLoad;

            var viewModel = (RandomProfileViewModel)ProfileViewModel;
            // Frequencies are matched after rounding to the nearest quarter hertz, e.g. 10.1 and
            // 10.13 give keys of 10.0 and 10.25. Points with no match on the other side are
            // dropped, and a key that repeats gives one pair per combination.
            var joinCollection = ExpandedFrequencyData
                .Join(viewModel.ExpandedProfileData,
                 fd => Math.Round(fd.Frequency * 4) / 4,
                 pd => Math.Round(pd.Frequency * 4) / 4,
                 (fd, pd) => new { fd.Frequency, fd.Impedance, fd.ForceFactor, pd.PSD });

            foreach (var item in joinCollection)
            {
                // For example, PSD 0.04, table mass 10 and force factor 2√2 give 0.2 × 10 / 2 = 1.
                double curj = Math.Sqrt(item.PSD)  * TableMass / (item.ForceFactor / Math.Sqrt(2.0));
                double voltj = item.Impedance * curj;
                totalCurrent += Math.Pow(curj, 2.0);
                totalVoltage += Math.Pow(voltj, 2.0);
            }
            // Because the 0.25 is inside the root, each total is half the root-sum-square; two
            // lines of 1 each give 0.707 before the unit division.
            TotalCurrent = Math.Sqrt(totalCurrent * 0.25) / Units.MpsOrGn;
            TotalVoltage = Math.Sqrt(totalVoltage * 0.25) / Units.MpsOrGn;

            // For example, a table mass of 20 and a body mass of 200 scale the displacement by
            // 1.1.
            if (IsIsolatedTrunnion)
                TotalDisplacement = ProfileViewModel.Displacement * (1 + TableMass / BodyMass);
            else
                TotalDisplacement = ProfileViewModel.Displacement;

            TotalVelocity = ProfileViewModel.Velocity;
            TotalAcceleration = ProfileViewModel.Acceleration;
            TotalForce = (TotalAcceleration / Units.MpsOrGn) * TableMass / Units.Strength;
        }

        /// <summary>
        /// FieldLevel is a percentage. At 100, every factor below is 1 and the data comes back
        /// unchanged.
        /// </summary>
        protected FrequencyData AdjustForField(FrequencyData data)
        {
            double amps;
            double volts;

            if (data.Frequency <= 7.0)
            {
                volts = data.Volts * Math.Sqrt(FieldLevel / 100.0);
                // At FieldLevel 25, volts scale by 0.5 and amps by the cube root of 4, about
                // 1.587.
                amps = data.Amps * Math.Pow(1 / (FieldLevel / 100.0), 0.333333);
                return new FrequencyData(data.Frequency, volts, amps);
            }

            if (data.Frequency <= 35.0)
            {
                volts = data.Volts * Math.Sqrt(FieldLevel / 100.0);
                amps = data.Amps * Math.Sqrt(1 / (FieldLevel / 100.0));
                return new FrequencyData(data.Frequency, volts, amps);
            }

            if (data.Frequency <= 120.0)
            {
                // The voltage factor ramps linearly from sqrt(ratio) at 35 Hz to 1/sqrt(ratio) at
                // 120 Hz. At FieldLevel 25, that is 0.5 to 2.0, which gives 1.25 at 77.5 Hz.
                double rateOfChange = (Math.Sqrt(1 / (FieldLevel / 100.0)) - Math.Sqrt(FieldLevel / 100.0))
                    / (120.0 - 35.0);
                volts = data.Volts * (Math.Sqrt(FieldLevel / 100.0) + (data.Frequency - 35.0) * rateOfChange);
                amps = data.Amps * Math.Sqrt(1 / (FieldLevel / 100.0));
                return new FrequencyData(data.Frequency, volts, amps);

            }
            // in the flatband
            volts = data.Volts * Math.Sqrt(1 / (FieldLevel / 100.0));
            // Above 120 Hz, volts and amps both use the inverse square root; at FieldLevel 25,
            // each doubles.
            amps = data.Amps * Math.Sqrt(1 / (FieldLevel / 100.0));
            return new FrequencyData(data.Frequency, volts, amps);

        }
        #endregion

    }
}
