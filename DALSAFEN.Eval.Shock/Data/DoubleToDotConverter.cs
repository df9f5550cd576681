using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALSAFEN.Eval.Shock.Data
{
    /// <summary>
    /// Formats a fraction in the style ".nnn" for display. Values at or below 0.025 show as "0".
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class DoubleToDotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;

            // The cast throws if the bound value is not a boxed double. The ".000" format drops the
            // leading zero and uses the current thread culture, not the culture parameter, so the
            // separator depends on the machine.
            return (double) value > 0.025 ? ((double) value).ToString(".000") : "0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields -1. Text that does not parse as a double throws a
            // FormatException.
            return value != null ? (object) double.Parse(value.ToString()) : -1;
        }
    }
}
