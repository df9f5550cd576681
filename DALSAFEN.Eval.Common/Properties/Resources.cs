namespace DALSAFEN.Eval.Common.Properties
{
    /// <summary>
    /// Texts the shock matrix reads through Resources.Current.
    /// </summary>
    public class Resources
    {
        public static Resources Current { get; } = new Resources();

        /// <summary>
        /// {0} is the matrix type.
        /// </summary>
        public string DisplayMatrix { get { return "Maximum {0} (kg) by acceleration and pulse duration"; } }

        /// <summary>
        /// {0} is the matrix type and {1} its unit; a pulse beyond the system limit shows 0.
        /// </summary>
        public string DisplayMatrixSystemLimit { get { return "{0} ({1}) by acceleration and pulse duration, 0 beyond the system limit"; } }

        public string ExceptionWord { get { return Constants.ExportMsWordError; } }
    }

    /// <summary>
    /// Texts shared by the modules, read through CommonResources.Current.
    /// </summary>
    public class CommonResources
    {
        public static CommonResources Current { get; } = new CommonResources();

        /// <summary>
        /// Joins a title and a field level percentage.
        /// </summary>
        public string Level { get { return " - Field Level "; } }
    }
}
