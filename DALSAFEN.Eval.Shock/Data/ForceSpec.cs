namespace DALSAFEN.Eval.Shock.Data
{
    /// <summary>
    /// Vibrator descriptions that need their own handling
    /// </summary>
    public static class ForceSpec
    {
        /// <summary>
        /// A vibrator for which the BAM 1201 or 1202 is advised instead.
        /// </summary>
        public const string Bam1200Sn300 = "BAM 1200 SN300";
    }
}
