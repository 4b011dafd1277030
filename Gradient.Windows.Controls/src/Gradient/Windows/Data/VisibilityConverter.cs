/*
 * Maps a bound value to Visibility. In the default mode, true, an int above zero or any other
 * non-null value gives Visible, while false, zero, a negative int or null gives Collapsed. A
 * converter parameter of "reverse", in any letter case, swaps the two outcomes. The conversion
 * runs one way only.
 */
using System;
using System.Windows.Data;

namespace Gradient.Windows.Data
{
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // The parameter is upper-cased before the comparison, so "Reverse" and "REVERSE" both
            // select this branch.
            if (parameter != null && parameter.ToString().ToUpper() == "REVERSE")
            {
                // Reversed examples: true gives Collapsed, 0 gives Visible, 5 gives Collapsed, and
                // null gives Visible.
                if (value is bool)
                    return (bool)value ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                else if (value is bool?)
                    return ((bool?)value).HasValue ? ((bool?)value).Value ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible : System.Windows.Visibility.Visible;
                else if (value is int)
                    return ((int)value) > 0 ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                else if (value is int?)
                    return !((int?)value).HasValue || ((int?)value).Value <= 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                else
                    return value == null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Examples: 3 gives Visible, -1 gives Collapsed, and a non-null string gives
                // Visible whatever its content.
                if (value is bool)
                    return (bool)value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                else if (value is bool?)
                    return ((bool?)value).HasValue ? ((bool?)value).Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed : System.Windows.Visibility.Collapsed;
                else if (value is int)
                    return ((int)value) > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                else if (value is int?)
                    return !((int?)value).HasValue || ((int?)value).Value <= 0 ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                else
                    return value == null ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any binding that writes back through this converter throws here.
            throw new NotImplementedException();
        }
    }
}
