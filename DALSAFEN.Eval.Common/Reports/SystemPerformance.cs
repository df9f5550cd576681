using System.ComponentModel;
using System.Linq;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Data;


namespace DALSAFEN.Eval.Common.Reports
{
    /// <summary>
    /// Data structure holding performance features of the system
    /// </summary>
    public class SystemPerformance 
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public SystemPerformance() { }

        /// <summary>
        /// Constructor with main view model and system data
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="systemData"></param>
        public SystemPerformance(MainViewModel viewModel, SystemData systemData)
        {
            // Units must be assigned first because the conversions below read it; a null Units
            // from the view model would throw here.
            Units = viewModel.Units;
            Description = systemData.Description;
            TotalKVA = systemData.TotalKVA;
            SineTapVolts = systemData.SineTapVolts;
            RandomTapVolts = systemData.RandomTapVolts;
            ShockTapVolts = systemData.ShockTapVolts;
            // Force, velocity and displacement are divided by their unit factors, while
            // acceleration is multiplied by MpsOrGn, so each factor must follow the direction its
            // line expects.
            SineForce = systemData.SineForce / Units.Strength;
            // Acceleration is the only figure converted by multiplication rather than division.
            SineAcceleration = systemData.SineAcceleration * Units.MpsOrGn;
            SineVelocity = systemData.SineVelocity / Units.Speed;
            RandomForce = systemData.RandomForce / Units.Strength;
            RandomAcceleration = systemData.RandomAcceleration * Units.MpsOrGn;
            RandomVelocity = systemData.RandomVelocity / Units.Speed;
            // Power, masses, diameter and tap voltages are copied without any unit conversion.
            PowerRequirements = systemData.PowerRequirements;
            // Vibrator limits come from the nested Vibrator record, which must be non-null.
            SineDisplacement = systemData.Vibrator.SineDisplacement / Units.Distance;
            ShockDisplacement = systemData.Vibrator.ShockDisplacement / Units.Distance;
            ArmatureMass = systemData.Vibrator.ArmatureMass;
            ArmatureDiameter = systemData.Vibrator.ArmatureDiameter;
            BodyMass = systemData.Vibrator.BodyMass;
            MaxPayLoad = systemData.Vibrator.MaxPayLoad;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Units of measurement
        /// </summary>
        public Units Units { get; }

        /// <summary>
        /// Facility description
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Total power available from amplifier
        /// </summary>
        public double TotalKVA { get; }

        /// <summary>
        /// Nominal sine drive voltage
        /// </summary>
        public double SineTapVolts { get; }

        /// <summary>
        /// Nominal random drive voltage
        /// </summary>
        public double RandomTapVolts { get; }

        /// <summary>
        /// Nominal shock drive voltage
        /// </summary>
        public double ShockTapVolts { get; }

        /// <summary>
        /// Maximum sine force,  in current units
        /// </summary>
        public double SineForce { get; }

        /// <summary>
        /// Maximum sine acceleration, in current units
        /// </summary>
        public double SineAcceleration { get; }

        /// <summary>
        /// Maximum sine velocity, in current units
        /// </summary>
        public double SineVelocity { get; }

        /// <summary>
        /// Maximum random force, in current force units
        /// </summary>
        public double RandomForce { get; }

        /// <summary>
        /// Maximum random acceleration, in current units
        /// </summary>
        public double RandomAcceleration { get; }

        /// <summary>
        /// Maximum random velocity, in current units
        /// </summary>
        public double RandomVelocity { get; }

        /// <summary>
        /// Power requirements
        /// </summary>
        public double PowerRequirements { get; }

        /// <summary>
        /// Vibrator maximum sine displacement in current units
        /// </summary>
        public double SineDisplacement { get; }

        /// <summary>
        /// Vibrator maximum shock displacement in current units
        /// </summary>
        public double ShockDisplacement { get; }

        /// <summary>
        /// Vibrator armature mass
        /// </summary>
        public double ArmatureMass { get; }

        /// <summary>
        /// Vibrator armature diameter
        /// </summary>
        public double ArmatureDiameter { get; }

        /// <summary>
        /// Vibrator body mass
        /// </summary>
        public double BodyMass { get; }

        /// <summary>
        /// Vibrator maximum test load capability
        /// </summary>
        public double MaxPayLoad { get; }
        #endregion
    }
}
