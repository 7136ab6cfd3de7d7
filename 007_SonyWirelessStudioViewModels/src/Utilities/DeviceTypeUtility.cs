/*
 * Turns a device type into the label shown to the user; DWR devices read as "Receiver".
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class DeviceTypeUtility
    {
        public static string ToDisplayString(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.DWR:
                    return "Receiver";
                case DeviceType.RMU:
                    return "RMU";
                case DeviceType.PB:
                    return "PB";
                case DeviceType.BC:
                    return "BC-DWX";
            }

            // Any type without a label gives null, so callers must handle that.
            return null;
        }
    }
}
