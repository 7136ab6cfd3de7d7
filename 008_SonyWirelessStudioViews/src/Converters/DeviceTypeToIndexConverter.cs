/*
 * A WPF value converter between DeviceType values and integer indices, such as a selector's
 * SelectedIndex: ADVANCED_WIRELESS_MIC is 0, WIRELESS_MIC 1 and IFB 2.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sony.WirelessStudio.Views.Converters
{
    internal class DeviceTypeToIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other DeviceType value or a non-int target type yields -1, which as a
            // SelectedIndex means no selection.
            if (value is DeviceType && targetType == typeof(int))
            {
                var deviceType = (DeviceType)value;
                if (deviceType == DeviceType.ADVANCED_WIRELESS_MIC)
                {
                    return 0;
                }
                else if (deviceType == DeviceType.WIRELESS_MIC)
                {
                    return 1;
                }
                else if (deviceType == DeviceType.IFB)
                {
                    return 2;
                }
            }
            return -1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike Convert there is no fallback: a non-int value, another target type or an
            // index outside 0 to 2, including the -1 of a cleared selection, throws
            // ArgumentException.
            if (value is int && targetType == typeof(DeviceType))
            {
                var deviceType = (int)value;
                if (deviceType == 0)
                {
                    return DeviceType.ADVANCED_WIRELESS_MIC;
                }
                else if (deviceType == 1)
                {
                    return DeviceType.WIRELESS_MIC;
                }
                else if (deviceType == 2)
                {
                    return DeviceType.IFB;
                }
            }

            throw new ArgumentException("Invalid argument/return type. Expected argument: int and return type: DeviceType");
        }
    }
}
