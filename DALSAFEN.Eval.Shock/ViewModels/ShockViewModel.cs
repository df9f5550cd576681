/*
 * Holds the inputs for a shock test pulse: peak acceleration, duration in milliseconds, pre/post
 * pulse level as a percent of peak, and the pulse shapes. From these and the selected vibrator and
 * amplifier it works out momentum, displacement, velocity, force, current and voltage.
 * CheckSystemLimits recomputes those requirements and sets LimitExceeded against scaled limits.
 * The searches for maximum acceleration, maximum user load and optimal field level call it or the
 * base recalculation repeatedly. PulseToProfile copies the pulse into the ShockProfileViewModel
 * before a project is saved or opened, because the project file is written from and read into that
 * object.
 */
using System;

using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Shock.Views;
using DALSAFEN.Eval.Shock.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Shock.ViewModels
{
    public class ShockViewModel : MainViewModel
    {
        string m_description;
        public ISyncCommand SetMaxAcceleration { get; }
        public ISyncCommand OptimalField { get; }
        double m_prePostPercent;
        double m_pulseDuration;
        MainPulse m_mainPulse;
        PrePostPulse m_prePostPulse;
        double m_prePulseDuration;

        public ShockViewModel()
        {
            ProfileType = ProfileType.Shock;
            ProjectFileFilter = EvalStrings.DefaultShockFilter;
            Units = new ShockUnits();
            ProfileViewModel = new ShockProfileViewModel();
            // New projects start with a half-sine main pulse and square pre/post pulses.
            MainPulse = MainPulse.HalfSine;
            PrePostPulse = PrePostPulse.Square;
            SetMaxAcceleration = new DelegateCommand(DoSetMaxAcceleration);
            OptimalField = new DelegateCommand(DoOptimalField);
        }

        public string Description
        {
            get { return m_description; }
            set { SetValue(ref m_description, value, "Description"); }
        }

        public double PulseDuration
        {
            get { return m_pulseDuration; }
            set { SetValue(ref m_pulseDuration, value, "PulseDuration"); }
        }

        public double PrePostPercent
        {
            get { return m_prePostPercent; }
            set { SetValue(ref m_prePostPercent, value, "PrePostPercent"); }
        }

        public MainPulse MainPulse
        {
            get { return m_mainPulse; }
            set { SetValue(ref m_mainPulse, value, "MainPulse"); }
        }

        public PrePostPulse PrePostPulse
        {
            get { return m_prePostPulse; }
            set { SetValue(ref m_prePostPulse, value, "PrePostPulse"); }
        }

        /// <summary>
        /// Set only by CalculateRequirements, in milliseconds: the computed length of each pre/post
        /// pulse.
        /// </summary>
        public double PrePulseDuration
        {
            get { return m_prePulseDuration; }
            private set { SetValue(ref m_prePulseDuration, value, "PrePulseDuration"); }
        }

        protected override void DoAboutBox()
        {
            var aboutVM = new AboutViewModel(ProfileType);
            var aboutView = new AboutView(aboutVM);
            OnShowView(aboutView, true);
        }

        protected override void DoShowReports()
        {
            var reportsVM = new ShockReportsViewModel(this, SystemData);
            var reportsView = new ShockReportsView(reportsVM);
            OnShowView(reportsView, true);
        }

        protected override void DoSaveProject()
        {
            // Copy the pulse first so the saved file holds the values currently shown, not stale
            // profile values.
            PulseToProfile();
            base.DoSaveProject();
        }

        protected override void DoSaveProjectAs()
        {
            PulseToProfile();
            base.DoSaveProjectAs();
        }

        protected override void DoOpenProject(string path)
        {
            // The same profile object is written before the load and read back after it, so the
            // loaded values come through it into this view model's properties.
            var shockProfile = PulseToProfile();
            base.DoOpenProject(path);
            // The five property writes happen between Calculating true and false, followed by one
            // explicit recalculation.
            Calculating = true;
            TotalAcceleration = shockProfile.TotalAcceleration;
            PulseDuration = shockProfile.PulseDuration;
            PrePostPercent = shockProfile.PrePostPercent;
            MainPulse = shockProfile.MainPulse;
            PrePostPulse = shockProfile.PrePostPulse;
            // A profile is valid only when acceleration, pulse duration and pre/post percent are
            // each at least 1. For example, a pre/post percent of 0.5 makes it invalid.
            ProfileValid = (TotalAcceleration >= 1) && (PulseDuration >= 1) && (PrePostPercent >= 1);
            Calculating = false;
            base.DoReCalculate();
        }

        // Puts the tab's pulse into the profile view model, which the project file is written from
        // and read into.
        private ShockProfileViewModel PulseToProfile()
        {
            var shockProfile = (ShockProfileViewModel)ProfileViewModel;
            shockProfile.TotalAcceleration = TotalAcceleration;
            shockProfile.PulseDuration = PulseDuration;
            shockProfile.PrePostPercent = PrePostPercent;
            shockProfile.MainPulse = MainPulse;
            shockProfile.PrePostPulse = PrePostPulse;
            return shockProfile;
        }

        protected override void DoDefineProfile()
        {
            ProfileValid = (TotalAcceleration >= 1) && (PulseDuration >= 1) && (PrePostPercent >= 1);
            if (SystemValid && ProfileValid)
            {
                base.DoReCalculate();
            }
            else
            {
                // An invalid system or profile clears the percentages instead of recalculating.
                ResetAllPercents();
            }
        }

        protected override void DoSetUnits(string unit)
        {
            // The unit flag is read before the base call changes it, so a switch can be detected.
            var wasInGn = Units.IsUnitGn;
            base.DoSetUnits(unit);

            Calculating = true;
            // Only a change between gn and another unit rescales acceleration: leaving gn
            // multiplies by GnToMs, entering gn divides by it. Any other change leaves the number
            // untouched.
            if (wasInGn && !Units.IsUnitGn)
            {
                TotalAcceleration = TotalAcceleration * Units.GnToMs;
            }
            if (!wasInGn && Units.IsUnitGn)
            {
                TotalAcceleration = TotalAcceleration / Units.GnToMs;
            }
            Calculating = false;
            base.DoReCalculate();
        }

        protected void DoSetMaxAcceleration()
        {
            if (SystemValid && ProfileValid)
            {
                // The prompt's default is 80, so the search keeps every limit at 80% unless the
                // user enters another value. Cancelling leaves the acceleration as it was.
                var inputVM = new InputViewModel("Hammer Power Percentage", 80.0);
                var inputView = new InputView(inputVM);
                OnShowView(inputView, true);
                if (inputVM.Cancelled)
                    return;
                CalculateMaxAcceleration(inputVM.Value);
            }
        }

        /// <summary>
        /// The percentage is in percent and becomes a fraction, so 80 scales every limit in
        /// CheckSystemLimits by 0.8. The first probe is 819.2. A probe that exceeds a limit becomes
        /// the new top, and one that passes becomes the new bottom.
        /// </summary>
        internal void CalculateMaxAcceleration(double percentage)
        {
            Calculating = true;
            double topAcceleration = 1638.4;
            double bottomAcceleration = 0;
            for (var cnt = 0; cnt <= 16; cnt++)
            {
                // Bisection over acceleration: each pass halves the interval between the last
                // passing and the last failing value. 17 passes from 1638.4 narrow it to about
                // 0.0125, just over the 2-digit rounding step.
                TotalAcceleration = Math.Round((topAcceleration - bottomAcceleration) / 2 + bottomAcceleration, 2);
                CheckSystemLimits(percentage / 100.0);
                if (LimitExceeded)
                {
                    topAcceleration = TotalAcceleration;
                }
                else
                {
                    bottomAcceleration = TotalAcceleration;
                }
            }
            // The result is the highest value that passed; if no probe passes, acceleration ends
            // at 0.
            TotalAcceleration = bottomAcceleration;
            Calculating = false;
            base.DoReCalculate();
        }

        protected void DoOptimalField()
        {
            if (SystemValid && ProfileValid)
            {
                // Without shock force coefficients, CalculateRequirements does not derive the
                // force factor from FieldLevel, so changing the field would have no effect.
                if (!SystemData.Vibrator.ShockForceCoefficients)
                {
                    OnShowInfoMessage("No shock coils, cannot optimize!");
                    return;
                }
                FieldLevel = 100;
                base.DoReCalculate();
                var bestVoltage = VoltagePercent;
                // Steps the field down one percent at a time from 100, recalculating the
                // percentages at each level, stopping at the first level where voltage rises again
                // or current passes 100%, then steps back one. The floor is 30%.
                while (FieldLevel > 30)
                {
                    FieldLevel--;
                    base.DoReCalculate();
                    if (VoltagePercent < bestVoltage)
                    {
                        bestVoltage = VoltagePercent;
                    }
                    if (VoltagePercent > bestVoltage || CurrentPercent > 100)
                    {
                        FieldLevel++;
                        base.DoReCalculate();
                        break;
                    }
                }
                // A result still above 110% voltage or current, or a field that stayed above 95%,
                // is replaced by full field.
                if (VoltagePercent > 110 || CurrentPercent > 110 || FieldLevel > 95)
                {
                    FieldLevel = 100;
                    base.DoReCalculate();
                }
                OnShowInfoMessage($"Optimal Field Level is {FieldLevel}%");
            }
        }

        /// <summary>
        /// Bisects UserLoad the same way as acceleration, but with 18 passes starting from 6553.6.
        /// That narrows the interval to 6553.6 / 2^18 = 0.025 kg before rounding.
        /// </summary>
        internal void CalculateMaxUserLoad(double percentage)
        {
            if (SystemValid && ProfileValid)
            {
                double topLoad = 6553.6;
                double bottomLoad = 0;
                for (var cnt = 0; cnt <= 17; cnt++)
                {
                    // Rounding gets finer as the top bound falls: 1 digit at 500 or more, 2 below
                    // 500, and 3 below 100. The first probe is 3276.8, rounded to 1 digit.
                    var digits = (topLoad < 100) ? 3 : ((topLoad < 500) ? 2 : 1);
                    UserLoad = Math.Round((topLoad - bottomLoad) / 2 + bottomLoad, digits);
                    CheckSystemLimits(percentage / 100.0);
                    if (LimitExceeded)
                    {
                        topLoad = UserLoad;
                    }
                    else
                    {
                        bottomLoad = UserLoad;
                    }
                }
                // Ends on the highest load that passed, or 0 if none did.
                UserLoad = bottomLoad;
            }
        }

        internal void CalculateMaxVelocity(double percentage)
        {
            if (SystemValid && ProfileValid)
            {
                CheckSystemLimits(percentage / 100.0);
                // When the computed velocity is over the scaled maximum, TotalVelocity is reported
                // as 0 instead.
                if (TotalVelocity > MaxVelocity * (percentage / 100))
                {
                    TotalVelocity = 0;
                }
            }
        }

        internal void CalculateMaxDisplacement(double percentage, double load = 0)
        {
            if (SystemValid && ProfileValid)
            {
                // The given load, 0 by default, replaces the current UserLoad before the check,
                // and it stays set afterwards.
                UserLoad = load;
                CheckSystemLimits(percentage / 100.0);
                if (TotalDisplacement > MaxDisplacement * (percentage / 100))
                {
                    TotalDisplacement = 0;
                }
            }
        }

        protected override void CheckProfileLimits()
        {
            if (!SystemValid)
            {
                return;
            }
            // Every failing check below overwrites ErrorMessage, so only the last one reported
            // survives: payload beats vibrator current, which beats amplifier current, and so on.
            // The starting message is either the fixed text for one vibrator description or null.
            ErrorMessage = (SystemData.Vibrator.Description == ForceSpec.Bam1200Sn300) ? "Use BAM 1201 or 1202" : null;
            if (TotalForce > MaxForce)
            {
                ErrorMessage = $"Maximum force {MaxForce:f0} {Units.Force}";
            }
            if (TotalVelocity > MaxVelocity)
            {
                ErrorMessage = $"Maximum velocity {MaxVelocity:f1} {Units.Velocity}";
            }
            if (TotalAcceleration > MaxAcceleration)
            {
                ErrorMessage = $"Maximum acceleration {MaxAcceleration} {Units.Acceleration}";
            }
            if (TotalDisplacement > MaxDisplacement)
            {
                ErrorMessage = $"Maximum displacement {MaxDisplacement} {Units.Displacement}";
            }
            if (TotalVoltage > SystemData.Amplifier.MaxOutputVolts)
            {
                ErrorMessage = $"Amplifier voltage exceeded {SystemData.Amplifier.MaxOutputVolts}V";
            }
            if (TotalCurrent > SystemData.Amplifier.MaxShockAmps)
            {
                ErrorMessage = $"Amplifier current exceeded {SystemData.Amplifier.MaxShockAmps}A";
            }
            if (TotalCurrent > SystemData.Vibrator.ShockArmatureAmps)
            {
                ErrorMessage = $"Vibrator current exceeded {SystemData.Vibrator.ShockArmatureAmps}A";
            }
            if (UserLoad > SystemData.Vibrator.MaxPayLoad)
            {
                ErrorMessage = $"Maximum payload {SystemData.Vibrator.MaxPayLoad} kg";
            }
        }

        protected override void CalculateRequirements()
        {
            if (!SystemValid)
            {
                return;
            }
            var mt = SystemData.Vibrator.BodyMass;
            // The moving mass is the armature plus the user's payload; the body mass is used only
            // for the isolated-trunnion displacement.
            var mm = SystemData.Vibrator.ArmatureMass + UserLoad;
            var kf = SystemData.Vibrator.ShockForceFactor;
            var minZ = SystemData.Vibrator.ShockMidBandMinZ;
            double displacement;
            double prePostDisplacement;
            double totalMomentum;
            double impedance;
            double prePostDuration;
            if (SystemData.Vibrator.ShockForceCoefficients)
            {
                var gradient = SystemData.Vibrator.ShockForceGradient;
                var intercept = SystemData.Vibrator.ShockForceIntercept;
                // With coefficients, the force factor follows the natural log of FieldLevel, so
                // FieldLevel must stay above 0. DoOptimalField keeps it at 30 or more.
                kf = gradient * Math.Log(FieldLevel) - intercept;
            }

            if (MainPulse == MainPulse.HalfSine)
            {
                // The duration is in milliseconds, so it is divided by 1000 to get seconds.
                // Displacement is multiplied by 1000 to get millimetres before it is divided by
                // Units.Distance.
                totalMomentum = Units.Gravity * TotalAcceleration * PulseDuration / 1000 / Math.PI;
                displacement = Math.Pow(totalMomentum, 2) / (Units.Gravity * TotalAcceleration) * 1000;
                impedance = Math.Sqrt(Math.Pow(1 / Math.PI * (kf * kf / 2) * (PulseDuration / 1000) / mm, 2) + (minZ * minZ));
            }
            else
            {
                // Non-half-sine shapes use a divisor of 4 for momentum and impedance, and a fixed
                // factor for displacement.
                totalMomentum = Units.Gravity * TotalAcceleration * PulseDuration / 1000 / 4;
                displacement = Units.Gravity * TotalAcceleration * Math.Pow(PulseDuration / 1000, 2) / 4 * 1000 * 0.4691358024691358;
                impedance = Math.Sqrt(Math.Pow(0.25 * (kf * kf / 2) * (PulseDuration / 1000) / mm, 2) + (minZ * minZ));
            }

            //effect of pre/post pulses
            if (PrePostPulse == PrePostPulse.Square)
            {
                // The pre/post pulse runs at PrePostPercent of peak and carries the same momentum
                // as the main pulse. For example, at 10% a square pre/post pulse lasts momentum /
                // (0.1 × g × A).
                prePostDuration = totalMomentum / (Units.Gravity * TotalAcceleration * PrePostPercent / 100);
                prePostDisplacement = prePostDuration * totalMomentum * 1000 / 2;
            }
            else
            {
                // A half-sine pre/post pulse at the same level needs π/2 times the square pulse's
                // duration to carry that momentum.
                prePostDuration = Math.PI * totalMomentum / (2 * (Units.Gravity * TotalAcceleration * PrePostPercent / 100));
                prePostDisplacement = Math.PI * Math.Pow(totalMomentum, 2) * 1000 / (4 * (Units.Gravity * TotalAcceleration * PrePostPercent / 100));
            }
            TotalVelocity = totalMomentum / Units.Speed;
            PrePulseDuration = prePostDuration * 1000;

            if (IsIsolatedTrunnion)
            {
                // An isolated trunnion adds body motion: displacement scales by 1 + moving mass /
                // body mass. For example, equal masses double it.
                TotalDisplacement = (displacement + prePostDisplacement) * (1 + ((mm / mt))) / Units.Distance;
            }
            else
            {
                TotalDisplacement = (displacement + prePostDisplacement) / Units.Distance;
            }
            // Force is acceleration converted by MpsOrGn times moving mass. Current is force
            // divided by the force factor rescaled by GnToMs.
            TotalForce = TotalAcceleration / Units.MpsOrGn * mm / Units.Strength;
            TotalCurrent = TotalForce * Units.Strength / (kf / Units.GnToMs);
            // Voltage is the armature impedance estimate times current; the estimate combines the
            // back-EMF term with the minimum mid-band impedance in quadrature.
            TotalVoltage = impedance * TotalCurrent;
            // Runs after every calculation, including each bisection probe, so Description always
            // reflects the last computed values, unformatted.
            SetProfileDescription();
        }

        protected override void CheckSystemLimits(double percentage)
        {
            if (!SystemValid)
            {
                return;
            }
            // The flag is cleared and the requirements are recomputed from the current inputs, so
            // each call judges only the present values.
            LimitExceeded = false;
            CalculateRequirements();
            // Any one of the six quantities exceeding its maximum times the fraction sets the
            // flag; the flag is never cleared mid-check.
            if (TotalCurrent > MaxCurrent * percentage)
            {
                LimitExceeded = true;
            }
            if (TotalVoltage > MaxVoltage * percentage)
            {
                LimitExceeded = true;
            }
            if (TotalDisplacement > MaxDisplacement * percentage)
            {
                LimitExceeded = true;
            }
            if (TotalAcceleration > MaxAcceleration * percentage)
            {
                LimitExceeded = true;
            }
            if (TotalForce > MaxForce * percentage)
            {
                LimitExceeded = true;
            }
            if (TotalVelocity > MaxVelocity * percentage)
            {
                LimitExceeded = true;
            }
        }

        void SetProfileDescription()
        {
            Description = $"Displacement: {TotalDisplacement} {Units.Displacement}" +
                $", Velocity: {TotalVelocity} {Units.Velocity}";
        }
    }
}
