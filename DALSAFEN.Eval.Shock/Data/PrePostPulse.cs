namespace DALSAFEN.Eval.Shock.Data
{
    /// <summary>
    /// The shape of the pre and post pulses; the name is saved in project files.
    /// </summary>
    public enum PrePostPulse
    {
        Square,
        HalfSine
    }
}
