using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Sine.ViewModels;
using DALSAFEN.Eval.Data;

namespace DALSAFEN.Eval.Sine.Reports
{
	/// <summary>
	///     ResultDetails is a simple container class for the details of DALSAFEN.Eval.Sine results.
	/// </summary>
	public class ResultDetails
	{
		private readonly Units _units;
		private readonly string _vibratorDescription;
		private readonly string _amplifierDescription;
		private readonly string _trunnionType;
		private readonly double _userTestLoad;
		private readonly int _fieldLevel;

		// Required and available parameters.
		private readonly double _requiredVelocity;
		private readonly double _availableVelocity;
		private readonly double _requiredForce;
		private readonly double _availableForce;
		private readonly double _requiredAcceleration;
		private readonly double _availableAcceleration;
		private readonly double _requiredDisplacement;
		private readonly double _availableDisplacement;
		// Calculated percentages.
		private readonly double _forcePercent;
		private readonly double _velocityPercent;
		private readonly double _accelerationPercent;
		private readonly double _displacementPercent;
		private readonly string _frequencyBand;
		private readonly string _errorMessage;

		// Transformer ratio.
		private readonly string _coupling;
		private readonly string _txRatio;

		/// <summary>
		/// Takes a snapshot of the view model and system data at construction; later changes to
		/// either are not reflected in this object.
		/// </summary>
		public ResultDetails(SineViewModel sineViewModel, SystemData systemData)
		{
			_units = sineViewModel.Units;
			_vibratorDescription = systemData.Vibrator.Description;
			_amplifierDescription = $"{systemData.Amplifier.Description} ({systemData.Amplifier.TotalKVA} KVA max)";
			_trunnionType = sineViewModel.IsIsolatedTrunnion ? "Isolated" : "Non-Isolated";
			_userTestLoad = sineViewModel.UserLoad;
			_fieldLevel = sineViewModel.FieldLevel;

			// Exact equality with 1 marks direct coupling; any other ratio, even one very close to
			// 1, is reported as transformer coupled.
			var direct = systemData.Amplifier.Ratio.Equals(1);
			_coupling = direct ? "Direct Coupled" : "Transformer Coupled";
			if(!direct)
			{
				// Left null when direct coupled, so ToString then prints an empty line in its
				// place.
				_txRatio = $"Amplifier : Load Ratio = {systemData.Amplifier.Ratio}:1 ({sineViewModel.TapVolts} Volt Tap)";
			}
			_requiredForce = sineViewModel.TotalForce;
			_availableForce = sineViewModel.MaxForce;
			_requiredVelocity = sineViewModel.TotalVelocity;
			_availableVelocity = sineViewModel.MaxVelocity;
			_requiredAcceleration = sineViewModel.TotalAcceleration;
			_availableAcceleration = sineViewModel.MaxAcceleration;
			_requiredDisplacement = sineViewModel.TotalDisplacement;
			_availableDisplacement = sineViewModel.MaxDisplacement;
			_forcePercent = sineViewModel.ForcePercent;
			_velocityPercent = sineViewModel.VelocityPercent;
			_accelerationPercent = sineViewModel.AccelerationPercent;
			_displacementPercent = sineViewModel.DisplacementPercent;
			_frequencyBand = sineViewModel.ProfileViewModel.FrequencyBand;
			// Starts from null, so the payload message becomes the whole text; appending to a null
			// string yields just the appended text.
			if(sineViewModel.UserLoad > systemData.Vibrator.MaxPayLoad)
				_errorMessage += $"Maximum Payload for {systemData.Vibrator.Description} is {systemData.Vibrator.MaxPayLoad}";
			// Any single figure above 80 percent of its available value adds the distortion
			// warning; exactly 80 does not.
			if(VelocityPercent > 80 || ForcePercent > 80 || AccelerationPercent > 80 || DisplacementPercent > 80)
			{
				// The newline is added only when a payload message precedes the warning, so the
				// warning never starts with a blank line.
				if(ErrorMessage != null)
					_errorMessage += "\n";
				_errorMessage += "Is Velocity or Force or Acceleration or Displacement % > 80%, you may experience distortion.";
			}
		}

		/// <summary>
		///     Units contains the required units when formatting the report.
		/// </summary>
		public Units Units => _units;

		/// <summary>
		///     Vibrator description.
		/// </summary>
		public string VibratorDescription => _vibratorDescription;

		/// <summary>
		///     Description of the amplifier.
		/// </summary>
		public string AmplifierDescription => _amplifierDescription;

		/// <summary>
		///     Report string for Isolated / Non-Isolated Trunnion.
		/// </summary>
		public string TrunnionType => _trunnionType;

		/// <summary>
		///     Payload as provided by the user.
		/// </summary>
		public double UserTestLoad => _userTestLoad;

		/// <summary>
		///     Amplifier / System gain required.
		/// </summary>
		public int FieldLevel => _fieldLevel;

		/// <summary>
		///     Report string for Direct / Transformer Coupled.
		/// </summary>
		public string Coupling => _coupling;

		/// <summary>
		/// Amplifier to load ratio with the tap voltage, or null for direct coupling.
		/// </summary>
		public string TxRatio => _txRatio;

		/// <summary>
		///     Required Velocity.
		/// </summary>
		public double RequiredVelocity => _requiredVelocity;

		/// <summary>
		///     Available Velocity.
		/// </summary>
		public double AvailableVelocity => _availableVelocity;

		/// <summary>
		///     Required Force.
		/// </summary>
		public double RequiredForce => _requiredForce;

		/// <summary>
		///     Available Force.
		/// </summary>
		public double AvailableForce => _availableForce;

		/// <summary>
		///     Required Acceleration.
		/// </summary>
		public double RequiredAcceleration => _requiredAcceleration;

		/// <summary>
		///     Available Acceleration.
		/// </summary>
		public double AvailableAcceleration => _availableAcceleration;

		/// <summary>
		///     Required Displacement.
		/// </summary>
		public double RequiredDisplacement => _requiredDisplacement;

		/// <summary>
		///     Available Displacement.
		/// </summary>
		public double AvailableDisplacement => _availableDisplacement;

		/// <summary>
		///      Required Force as a percentage of available.
		/// </summary>
		public double ForcePercent => _forcePercent;

		/// <summary>
		///     Required Velocity as a percentage of available.
		/// </summary>
		public double VelocityPercent => _velocityPercent;

		/// <summary>
		///     Required Acceleration as a percentage of available.
		/// </summary>
		public double AccelerationPercent => _accelerationPercent;

		/// <summary>
		///     Required Displacement as a percentage of available.
		/// </summary>
		public double DisplacementPercent => _displacementPercent;

		/// <summary>
		///     Frequency band description.
		/// </summary>
		public string FrequencyBand => _frequencyBand;

		/// <summary>
		///     Any error messages.
		/// </summary>
		public string ErrorMessage => _errorMessage;

		/// <summary>
		/// Builds the multi-line report text with tab-aligned labels and units, required against
		/// available values, then percentages and messages. Numbers use default double formatting,
		/// and a null ratio or message prints as an empty line.
		/// </summary>
		public override string ToString()
		{
			return
				$"VIBRATOR:   \t{VibratorDescription}"
				+ $"\nAMPLIFIER:   \t{AmplifierDescription}"
				+ $"\nTrunnion Type:\t{TrunnionType}, {UserTestLoad} {Units.Mass} PAYLOAD"
				+ $"\n{Coupling}"
				+ $"\n{TxRatio}"
				+ $"\nField Level:\t{FieldLevel} {Units.Percent}"
				+ $"\nFrequency Band:\t{FrequencyBand}"
				+ $"\nDisplacement:\t{Units.Displacement}, Req'd = {RequiredDisplacement}, Avail = {AvailableDisplacement}"
				+ $"\nVelocity:    \t{Units.Velocity}, Req'd = {RequiredVelocity}, Avail = {AvailableVelocity}"
				+ $"\nAcceleration:\t{Units.Acceleration}, Req'd = {RequiredAcceleration}, Avail = {AvailableAcceleration}"
				+ $"\nForce:       \t{Units.Force}, Req'd = {RequiredForce}, Avail = {AvailableForce}"
				+ $"\n\n% of available: "
				+ $"\nDisplacement:\t{Units.Displacement}, {DisplacementPercent}%"
				+ $"\nVelocity:    \t{Units.Velocity}, {VelocityPercent}%"
				+ $"\nAcceleration:\t{Units.Acceleration}, {AccelerationPercent}%"
				+ $"\nForce       :\t{Units.Force}, {ForcePercent}%"
				+ $"\n{ErrorMessage}";
		}
	}
}
