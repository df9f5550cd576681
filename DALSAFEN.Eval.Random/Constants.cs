namespace DALSAFEN.Eval.Random
{
    /// <summary>
    /// File extension of the Random tab (without the dot): the project files the main window opens in
    /// this tab are .vpo files.
    /// </summary>
    internal static class Constants
    {
        public const string RANDOM_PROFILE_FILE_EXT = "vpo";
    }
}
