using System;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common
{
    /// <summary>
    /// The units of measurement shown to the user, and the factors between them and the units the
    /// catalogue holds: acceleration in gn, velocity in m/s, displacement in mm and force in kgf.
    /// General units show gn, m/s and mm; imperial units gn, in/s and in; metric units m/s², m/s
    /// and mm. Force is shown in kgf or kN in each of them. Every change raises UnitsChanged.
    /// </summary>
    public class Units : NotifyPropertyChangedBase
    {
        public const double StandardGravity = 9.80665;

        private bool m_isUnitGeneral;
        private bool m_isUnitImperial;
        private bool m_isUnitMetric;
        private bool m_isForceKg = true;
        private string m_yAxisTitle = String.Empty;
        private string m_trackerFormat = String.Empty;

        public Units()
        {
            m_isUnitGeneral = true;
        }

        public event EventHandler UnitsChanged;

        public static string FreqUnit { get { return "Hz"; } }

        public bool IsUnitGeneral { get { return m_isUnitGeneral; } }

        public bool IsUnitImperial { get { return m_isUnitImperial; } }

        public bool IsUnitMetric { get { return m_isUnitMetric; } }

        public bool IsForceKg { get { return m_isForceKg; } }

        /// <summary>
        /// Acceleration is shown in gn in general and imperial units, in m/s² in metric units.
        /// </summary>
        public bool IsUnitGn { get { return !m_isUnitMetric; } }

        public string Acceleration { get { return IsUnitGn ? "gn" : "m/s²"; } }

        public string Velocity { get { return m_isUnitImperial ? "in/s" : "m/s"; } }

        public string Displacement { get { return m_isUnitImperial ? "in pk-pk" : "mm pk-pk"; } }

        public string PtpDistance { get { return m_isUnitImperial ? "in" : "mm"; } }

        public string Force { get { return m_isForceKg ? "kgf" : "kN"; } }

        public string Mass { get { return "kg"; } }

        public string Percent { get { return "%"; } }

        public string YAxisTitle
        {
            get { return m_yAxisTitle; }
            set { SetValue(ref m_yAxisTitle, value); }
        }

        public string TrackerFormat
        {
            get { return m_trackerFormat; }
            set { SetValue(ref m_trackerFormat, value); }
        }

        /// <summary>Shown acceleration = acceleration in gn * MpsOrGn.</summary>
        public double MpsOrGn { get { return IsUnitGn ? 1.0 : StandardGravity; } }

        /// <summary>Acceleration in m/s² = shown acceleration * Gravity.</summary>
        public double Gravity { get { return StandardGravity / MpsOrGn; } }

        /// <summary>m/s² in one gn.</summary>
        public double GnToMs { get { return StandardGravity; } }

        /// <summary>Shown velocity = velocity in m/s / Speed.</summary>
        public double Speed { get { return m_isUnitImperial ? MpsToIps : 1.0; } }

        /// <summary>Shown displacement = displacement in mm / Distance.</summary>
        public double Distance { get { return m_isUnitImperial ? MmToIn : 1.0; } }

        /// <summary>Shown force = force in kgf / Strength.</summary>
        public double Strength { get { return m_isForceKg ? 1.0 : 1000.0 / StandardGravity; } }

        /// <summary>mm in one inch: inches = mm / MmToIn.</summary>
        public double MmToIn { get { return 25.4; } }

        /// <summary>m/s in one in/s: in/s = m/s / MpsToIps.</summary>
        public double MpsToIps { get { return 0.0254; } }

        public virtual void SetToGeneral()
        {
            SetSystem(true, false, false);
        }

        public virtual void SetToImperial()
        {
            SetSystem(false, true, false);
        }

        public virtual void SetToMetric()
        {
            SetSystem(false, false, true);
        }

        public void SetForceToKg()
        {
            m_isForceKg = true;
            OnUnitsChanged();
        }

        public void SetForceTokN()
        {
            m_isForceKg = false;
            OnUnitsChanged();
        }

        private void SetSystem(bool general, bool imperial, bool metric)
        {
            m_isUnitGeneral = general;
            m_isUnitImperial = imperial;
            m_isUnitMetric = metric;
            OnUnitsChanged();
        }

        private void OnUnitsChanged()
        {
            // Every label and factor may have changed: an empty name tells bindings to read them all.
            OnPropertyChanged(String.Empty);
            UnitsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
