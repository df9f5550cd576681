namespace DALSAFEN.Eval.Common.Data
{
    /// <summary>
    /// One segment of a sine profile.
    /// </summary>
    public interface ISineData
    {
    }
}
