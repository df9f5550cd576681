/*
 * Holds the program's user-facing messages, format templates, licence entry names and escape
 * sequences as compile-time string constants, so text lives in one place instead of being typed at
 * each use. Constants (with its nested Fmt class), LicenceEntry and Escape hold only const fields
 * and no logic or state. Because C# copies const values into each assembly that uses them when it
 * compiles, changing a value here only reaches another assembly after that assembly is rebuilt.
 * Fmt strings take arguments through string.Format, while the other messages are shown as they are
 * or with text appended.
 */
using System.IO;

namespace DALSAFEN.Eval.Common
{
    /// <summary>
    /// Common strings
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Ends with CRLF, so any detail appended after it starts on its own line under the
        /// heading.
        /// </summary>
        public const string WarningInVertical						= "WARNING: (in vertical operation)\r\n";
        public const string Warning									= "WARNING:\r\n"; 
        public const string IsolatedBody							= "Isolated Body";
        public const string RigidTrunnion							= "Rigid Trunnion";
		public const string TransformerCoupled						= "Transformer Coupled";
		public const string DirectCoupled							= "Direct Coupled";
		/// <summary>
		/// Names ending in "At" end with ": " and are prefixes that expect the breakpoint to be
		/// appended. The matching name without "At" is a complete sentence that needs nothing
		/// added.
		/// </summary>
		public const string DVAValueErrorAt							= "DVA value error at breakpoint: ";
		public const string DVAValueError							= "Correct the DVA value error.";
		public const string FrequencyNotIncreasingAt				= "Frequency not increasing at breakpoint: ";
		public const string EnterAStartingFrequency					= "Enter a starting frequency value.";
		public const string FrequencyOrPSDError						= "Correct the Frequency or PSD value error.";
		public const string FrequencyOrPSDErrorAt					= "Frequency or PSD value error at breakpoint: ";
		public const string FrequencyOrAccelerationError			= "Correct the Frequency or Acceleration value.";
		public const string FrequencyOrAccelerationErrorAt			= "Frequency or Acceleration value error at breakpoint: ";
		public const string SingleToneFrequencyErrorAt				= "Single tone sweep frequency error at breakpoint: ";
		/// <summary>
		/// The limits are literal text. No numeric constant backs them, so if the allowed range
		/// changes, this message must be edited by hand to match.
		/// </summary>
		public const string CrestFactorError						= "Crest factor is out of limits (1.0 ~ 12.0)";
		/// <summary>
		/// Like the crest factor message, the range here is plain text and is not tied to any
		/// value.
		/// </summary>
		public const string LfRollOffError							= "Lf roll-off is out of limits (8.0 ~ 100.0)";
		/// <summary>
		/// The minimum count is part of the text, not a separate number.
		/// </summary>
		public const string MinBreakpointsError						= "A minimum of 2 breakpoints is required.";
        /// <summary>
        /// Ends with CRLF so the cause of the failure can be appended on the next line.
        /// </summary>
        public const string ExportMsWordError						= "Export to MS-Word failed!\r\n";
		public const string FileFormatError							= "File format error: ";
		public const string FileSavingError							= "An error occurred saving: ";
		public const string NumericValueError						= "Enter a valid numeric value!";
		public const string SelectValidBreakpoint					= "Select a valid breakpoint frequency.";
		public const string SineTonesWithinRandom					= "Sine tones must be within the random profile bandwidth.";
		public const string FrequencyOrAccelerationHelp				= "Ensure frequencies increase and do not overlap, and that acceleration values are greater than zero.";
		public const string SingleToneFrequencyHelp					= "For a Single Tone Sweep, ensure all frequencies are sequential from one breakpoint to the next.";
		/// <summary>
		/// Quotes the 'Examples' button caption and says two examples exist. The text must be
		/// changed if that caption or the number of examples changes.
		/// </summary>
		public const string TryTheExamples							= "Try the example projects to understand the editor by clicking the 'Examples' button. Two different examples are available, one for a 'Single Tone' and one for a 'Multiple Tones' profile.";
		public const string FieldAdjustDisclaimer					= "Note: Field adjustment is an approximation and the results should be used as a guide only.";
		public const string CannotOptimiseField						= "It is not possible to optimise the field with this system.";
		/// <summary>
		/// The 80% figure is fixed inside the message.
		/// </summary>
		public const string SystemLimitsExceeded					= "Note: Profile exceeds system limits of 80%, consider a larger system!";
		/// <summary>
		/// The embedded CRLF splits this note over two lines wherever it is shown.
		/// </summary>
		public const string WhenTransformerCoupledNote				= "Note: When the system is transformer coupled, these figures\r\nrepresent the amplifier's performance as seen by the vibrator!";
		/// <summary>
		/// The numbered steps are separated by CRLF. They are not a collection, so adding a step
		/// means editing the numbering by hand.
		/// </summary>
		public const string BasicSteps								= "1. Read the guidance notes.\r\n2. Select a system setup.\r\n3. Enter a test profile.\r\n4. Define a test load.\r\n5. View the reports.";
		/// <summary>
		/// One long block of paragraphs. Double CRLF separates sections and single CRLF separates
		/// numbered items. The colour names match the Red, Yellow and LimeGreen brushes returned by
		/// ProgressForegroundConverter.
		/// </summary>
		public const string GuidanceNotes							= "Please note that the results given by this tool are meant for guidance purposes only. If in doubt about your results, consult Contoso Instruments, through any of the available channels.\r\n\r\nThese evaluation programs make the following assumptions:\r\n1. The item under test (test load) is a true mass.\r\n2. The centre of gravity of the test item passes through the axis of the armature.\r\n3. The frequency of the test does not coincide with the isolation system resonant frequency.\r\n\r\nTherefore, the following considerations MUST be taken into account:\r\n1. Test item resonances (and anti-resonances) can affect the performance figures.\r\n2. Offset test loads can seriously damage the armature guidance and suspension system.\r\n3. Excessive body motion will occur if the isolation system is excited at its resonant frequency.\r\n\r\nTest requirement indicators:\r\n1. Green - Indicates the test level is within normal operating limits.\r\n2. Yellow - Indicates the test level is above recommended limits and continuous use may reduce the system lifetime.\r\n3. Red - Indicates the test level is significantly high and the system may not perform the test reliably.\r\n";
		/// <summary>
		/// Ends with CRLF like the other multi-line help blocks, so appended text begins on a fresh
		/// line.
		/// </summary>
		public const string GraphInteraction						= "1. Use right click and drag to pan the graph.\r\n2. Use left click and drag to display statistics.\r\n3. Use the mouse wheel to fast zoom.\r\n4. Use the mouse wheel and hold 'Ctrl' to slow zoom.\r\n5. Press the 'A' key to reset the view to default.\r\n6. Press 'Ctrl' and right click to draw a zoom box.\r\n";
		public const string CancelDialogue							= "Are you sure you want to cancel this dialogue?\r\nData may be lost or the profile could become invalid.";
		public const string SoRMainDisclaimer						= "Contoso Instruments waives any responsibility for inaccurate results, namely, but without limitation, because of input of wrong data or reference to systems and configurations not previously verified by Contoso Instruments.";
		public const string SoRProfileDisclaimer					= "The SoR Profile Evaluation is a theoretical calculation and the results have not been verified on all systems or configurations.";
		public const string SoRResultsDisclaimer					= "Note: The SoR profile results have not been verified on this system or configuration.";
		/// <summary>
		/// Contains en-dash characters next to plain hyphens, so the text is not pure ASCII. It
		/// needs a Unicode-capable output such as the UTF-8 used by DialogService.
		/// </summary>
		public const string V9940ShockTapMessage					= "Calculation performed with Tap 3 – 1.38\r\nIf voltage required is too high for test,\r\nuse Tap 2 - 1.45 or Tap 1 - 1.65";
		/// <summary>
		/// Also uses en dashes, and the CRLF breaks give three display lines.
		/// </summary>
		public const string V9940SineTapMessage						= "Calculation performed with Tap 2 – 1.45\r\nFor up to 2m/s velocity at lower force,\r\nuse Tap 1 – 1.65";
		public const string V9940									= "V9940";

		/// <summary>
		/// Common format strings
		/// </summary>
		public class Fmt
		{
			/// <summary>
			/// The {0} and {1} placeholders have no format specifier, so numbers print with their
			/// default ToString in the current culture.
			/// </summary>
			public const string DataIsOnlyValidForMinMaxHz				= "Data is only valid for frequency range {0}-{1} Hz";
			/// <summary>
			/// "0.##" keeps at most two decimals and drops trailing zeros: 12.345 becomes "12.35"
			/// and 5.0 becomes "5". The rounding follows the current culture's decimal separator.
			/// </summary>
			public const string AdditionalLoadSupportKg					= "Additional load support is required for a payload with mass more than {0:0.##} kg";
			/// <summary>
			/// {1} is the unit text supplied by the caller. The four "ExceedsLimit" formats below
			/// share this shape, so the same units can be passed to each.
			/// </summary>
			public const string AccelerationExceedsLimit				= "Acceleration exceeds limit of {0:0.##} {1}";
			public const string DisplacementExceedsLimit				= "Displacement exceeds limit of {0:0.##} {1}";
			public const string ForceExceedsLimit						= "Force exceeds limit of {0:0.##} {1}";
			public const string VelocityExceedsLimit					= "Velocity exceeds limit of {0:0.##} {1}";
			/// <summary>
			/// The unit is fixed as volts in the text, so only the number is passed in.
			/// </summary>
			public const string AmpVoltageExceeded						= "Amplifier voltage exceeds limit of {0:0.##} V";
			public const string AmpCurrentExceeded						= "Amplifier current exceeds limit of {0:0.##} A";
			public const string VibCurrentExceeded						= "Vibrator current exceeds limit of {0:0.##} A";
			/// <summary>
			/// The percent sign follows the placeholder directly: an argument of 75 gives "...is
			/// 75%".
			/// </summary>
			public const string OptimalFieldSetting						= "The optimal field setting for this profile is {0}%";
		}
    }

	/// <summary>
	/// Licence file entries
	/// </summary>
	public static class LicenceEntry
	{
		/// <summary>
		/// Each value is the literal entry name, so renaming a value changes the entry name itself,
		/// not just the C# identifier.
		/// </summary>
		public const string UserName								= "UserName";
		public const string Company									= "Company";
		public const string Email									= "Email";
		public const string OrderID									= "OrderID";
		public const string HostID									= "HostID";
		public const string DriveID									= "DriveID";
		public const string Machine									= "Machine";
		public const string Duration								= "Duration";
		public const string ExpiresOn								= "ExpiresOn";
		public const string CreatedOn								= "CreatedOn";
		public const string CreatedBy								= "CreatedBy";
		public const string User									= "User";
		public const string ID										= "ID";
		public const string UserID									= "UserID";
		public const string Seal									= "Seal";
		public const string Systems									= "Systems";
		public const string Licence									= "Licence";
		public const string Action									= "Action";
		public const string Development								= "Development";
	}

	/// <summary>
	/// Escape characters
	/// </summary>
	public static class Escape
	{
		/// <summary>
		/// Tab and Tab1 hold the same single tab character.
		/// </summary>
		public const string Tab										= "\t";
		public const string CRet									= "\r";
		public const string NLine									= "\n";
		public const string Tab1									= "\t";
		/// <summary>
		/// Tab2 to Tab4 repeat the tab character two to four times for deeper indentation.
		/// </summary>
		public const string Tab2									= "\t\t";
		public const string Tab3									= "\t\t\t";
		public const string Tab4									= "\t\t\t\t";
		/// <summary>
		/// Uses the Windows CR+LF pair, matching the line breaks built into the messages in
		/// Constants.
		/// </summary>
		public const string CrNl1									= "\r\n";
		public const string CrNl2									= "\r\n\r\n";
		public const string CrNl3									= "\r\n\r\n\r\n";
	}

} // namespace DALSAFEN.Eval.Common
