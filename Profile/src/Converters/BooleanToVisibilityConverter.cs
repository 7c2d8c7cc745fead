/*
 * Turns a boolean binding value into a Visibility. True gives Visible and false gives Collapsed,
 * reversed when the converter parameter is "Invert". Only one-way conversion is supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace Profile.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            bool val;
            if (value is bool)
                val = (bool)value;

            else if (value is bool?)
            {
                bool? nullable = (bool?)value;
                // Null and any value that is not a bool count as false, giving Collapsed, or
                // Visible when inverted.
                val = nullable.HasValue ? nullable.Value : false;
            }
            else
                val = false;

            // An ordinal, case-sensitive match: "invert" or any other parameter keeps the normal
            // mapping.
            bool collapse = ((parameter as string) == "Invert");

            if (collapse)
            {
                return val ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                return val ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Any binding that writes back through this converter throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
