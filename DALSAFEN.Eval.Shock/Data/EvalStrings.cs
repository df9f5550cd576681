namespace DALSAFEN.Eval.Shock.Data
{
    /// <summary>
    /// Shock strings
    /// </summary>
    public static class EvalStrings
    {
        /// <summary>
        /// Shock project files; the main program opens .vcs files in the Shock tab.
        /// </summary>
        public const string DefaultShockFilter = "Shock Project files (*.vcs)|*.vcs";
    }
}
