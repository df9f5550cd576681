/*
 * Turns a boolean change flag into a window title for WPF binding: true gives the fixed title with
 * "(Changed)" appended, any other non-null value gives the plain title, and null yields
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALSAFEN.Eval.SoR.Data
{
    #region SoRTitleConverter

    [ValueConversion(typeof(bool), typeof(string))]
    public class SoRTitleConverter : IValueConverter
    {
        #region Fields

        private const string Title = "SoR Profile - ";

        #endregion Fields

        #region Implementation of IValueConverter

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if ( value == null )  return DependencyProperty.UnsetValue;

            return value is bool b && b ? Title + "(Changed)" : Title;
        }

        /// <summary>
        /// Conversion is one-way; any value pushed back from the binding target becomes null.
        /// </summary>
        public object ConvertBack( object value, Type targetTypes, object parameter, CultureInfo culture ) => null;

        #endregion Implementation of IValueConverter
    }

    #endregion SoRTitleConverter
}
