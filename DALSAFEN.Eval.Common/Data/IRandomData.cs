namespace DALSAFEN.Eval.Common.Data
{
    /// <summary>
    /// One breakpoint of a random profile: frequency, PSD and the slope to the next breakpoint.
    /// </summary>
    public interface IRandomData
    {
        double Frequency { get; set; }
        double PSD { get; set; }
        double Slope { get; set; }
    }
}
