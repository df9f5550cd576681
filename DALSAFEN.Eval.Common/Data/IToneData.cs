namespace DALSAFEN.Eval.Common.Data
{
    /// <summary>
    /// One sine tone of a sine-on-random profile.
    /// </summary>
    public interface IToneData
    {
    }
}
