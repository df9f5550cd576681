/*
 * Four icon kinds without explicit values, so they number 0 to 3 in order, starting from Error.
 */
namespace DALSAFEN.MVVM
{
    public enum ShowMessageIcon
    {
        Error,
        Warning,
        Information,
        Question
    }
}
