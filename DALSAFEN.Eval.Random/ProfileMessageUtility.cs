using CommonConstants = DALSAFEN.Eval.Common.Constants;

namespace DALSAFEN.Eval.Random
{
    /// <summary>
    /// Messages and profile descriptions of the random profile editor. The messages are the common
    /// texts of DALSAFEN.Eval.Common.Constants.
    /// </summary>
    internal static class ProfileMessageUtility
    {
        public const string CREST_FACTOR_MUST_BE_BETWEEN_1_12 = CommonConstants.CrestFactorError;
        public const string LF_ROLLOFF_MUST_BE_BETWEEN_8_100 = CommonConstants.LfRollOffError;
        public const string CANNOT_CALCULATE_PROFILE = CommonConstants.MinBreakpointsError;
        public const string SLOPE_MUST_BE_DEFINED_BEFORE_ALLOWED = CommonConstants.SelectValidBreakpoint;

        public const string DOCUMENT_HEADER_RANDOM = "Random Profile";
        public const string DOCUMENT_HEADER_ISO = "ISO Profile";
        public const string DOCUMENT_HEADER_FLAT = "Flat Profile";
    }
}
