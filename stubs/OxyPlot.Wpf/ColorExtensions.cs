// Stand-in for OxyPlot.Wpf (see PngExporter.cs): the colour conversion that LogGraphViewModel uses.
namespace OxyPlot.Wpf
{
    /// <summary>Conversions from WPF types to OxyPlot types.</summary>
    public static class ColorExtensions
    {
        /// <summary>The OxyPlot colour of the same alpha, red, green and blue.</summary>
        public static OxyColor ToOxyColor(this System.Windows.Media.Color color)
        {
            return OxyColor.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
