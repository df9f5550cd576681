/*
 * Maps a bool to button text for a WPF binding: true gives "Delete", false or any non-bool gives
 * "Add/Edit", and ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DALSAFEN.Eval.SoR;

namespace DALSAFEN.Eval.SoR.Data
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToAdvancedProfileTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue, rather than text, lets the binding fall back to its fallback or default
            // value.
            if (value == null) return System.Windows.DependencyProperty.UnsetValue;

            if (!(value is bool) || (bool)value == false)
            {
                return "Add/Edit";
            }
            else
            {
                return "Delete";
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
