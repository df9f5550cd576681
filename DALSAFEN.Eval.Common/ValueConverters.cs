/*
 * Four WPF binding converters: a progress brush chosen by thresholds, a padded row number, a
 * logical AND of bools, and a window title. Each ConvertBack returns null, so these converters
 * work only from source to target. The multi-value converters rely on the order in which the
 * binding supplies its values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DALSAFEN.Eval.Common
{
    /// <summary>
	/// Returns a brush with a colour depending on the value and parameters
	/// </summary>
	[ValueConversion(typeof(double), typeof(Brush))]
    public class ProgressForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxes to double?. A null value becomes 0, but a boxed non-double such as an int
            // throws.
            var percentage = (double?)value ?? 0;

            // A string parameter such as "95" is parsed with the current thread culture, not the
            // culture argument.
            var warningLimit = parameter == null ? 90 : System.Convert.ToDouble(parameter);

            // Red is tested first. With the default limit of 90, a value of 85 gives yellow and 95
            // gives red. If the limit is set below 80, say 70, a value of 75 is already red.
            if (percentage > warningLimit)
                return Brushes.Red;
            if (percentage > 80)
                return Brushes.Yellow;

            return Brushes.LimeGreen;
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
			return null;
		}
	}


	/// <summary>
	/// Display row count from a grid's view in its header
	/// </summary>
	[ValueConversion(typeof(int), typeof(string))]
	public class RowNumberConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			var grid = value[1] as DataGrid;
			// value[0] is the row item and value[1] is its DataGrid. If the item is not found,
			// IndexOf gives -1, so ndx becomes 0 and the header stays empty.
			var ndx = (grid == null ? 0 : grid.Items.IndexOf(value[0]) + 1);
			// "D3" pads to three digits: 7 shows as "007", while 1234 stays "1234".
			return ((ndx > 0) ? ndx.ToString("D3") : string.Empty);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}


	/// <summary>
	/// Boolean && converter that allows any number of bindings.
	/// </summary>
	[ValueConversion(typeof(bool), typeof(bool))]
	public class BooleanAndConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Values that are not bool, such as an unset binding, count as false. An empty array
			// gives true.
			return values.All(value => value is bool && (bool)value);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}

	/// <summary>
	/// Get the profile name and test load name to use in the title
	/// </summary>
	[ValueConversion(typeof(object[]), typeof(string))]
	public class ProjectTitleConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			// Expects the values in this order: title, profile name, test-load path.
			if (value.Length == 3)
			{
				if (string.IsNullOrEmpty(value[2].ToString()))
				{
					return string.Format("{0} - Profile: {1}", value[0], value[1]);
				}
				else
				{
					// Only the file name of the test load path is shown, so "loads\\mass.xml"
					// appears as "mass.xml".
					return string.Format("{0} - Profile: {1}  Test Load: {2}", value[0], value[1], Path.GetFileName(value[2].ToString()));
				}
			}
			else
			{
				return "Error getting profile/test load names";
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}

}
