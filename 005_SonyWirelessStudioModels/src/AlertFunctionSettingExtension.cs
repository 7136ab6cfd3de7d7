/*
 * Extension that treats an AlertFunctionSetting as valid whenever it is anything other than
 * AllUnknown.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class AlertFunctionSettingExtension
    {
        public static bool IsValid(this AlertFunctionSetting @this)
        {
            return @this != AlertFunctionSetting.AllUnknown;
        }

    }
}
