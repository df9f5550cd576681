namespace DALSAFEN.Eval.Shock.Data
{
    /// <summary>
    /// The shape of the main shock pulse; the name is saved in project files.
    /// </summary>
    public enum MainPulse
    {
        HalfSine,
        TerminalPeakSawtooth
    }
}
