using System;
using System.Globalization;
using System.Windows.Data;

namespace Sony.WirelessStudio.Views.Converters
{
    /// <summary>
    /// true for false and false for true, both ways: the second radio button of a pair bound to one
    /// flag.
    /// </summary>
    internal class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
