namespace DALSAFEN.Eval.Common
{
    /// <summary>
    /// The kind of licence a licence file grants; None when no valid file is found.
    /// </summary>
    public enum LicenceType
    {
        None,
        Standard,
        Customer,
        Development
    }
}
