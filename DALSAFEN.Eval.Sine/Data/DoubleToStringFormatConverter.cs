/*
 * WPF converter between a double and its text, in which a value of zero or below shows as blank.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DALSAFEN.Eval.Sine.Data
{
	[ValueConversion(typeof(double), typeof(string))]
	public class DoubleToStringFormatConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string format = parameter as string ?? Resources.Lookup.tE1kD1vbB(-1146206401 ^ -1146202493);
			double number = System.Convert.ToDouble(value);
			// NaN also fails this test, so -3, 0 and NaN all give an empty string.
			if (!(number > 0.0))
			{
				return string.Empty;
			}
			return number.ToString(format);
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
		{
			double result;
			// Parsing uses the current culture. Text that does not parse and is neither of the two
			// special cases below is returned unchanged.
			if (double.TryParse(value.ToString(), out result))
			{
				return result;
			}
			if (object.Equals(value, Resources.Lookup.tE1kD1vbB(-277698275 >> 6 ^ -4334746)))
			{
				return double.NaN;
			}
			if (object.Equals(value, string.Empty))
			{
				return 0.0;
			}
			return value;
		}
	}
}
