using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class DeviceTypeUtility
    {
        /// <summary>
        /// Returns null for device types not listed.
        /// </summary>
        public static string ToDisplayString(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.Receiver:
                    return "Receiver";
                case DeviceType.DWL:
                    return "RMU";
                case DeviceType.DWX:
                    return "PB";
                case DeviceType.DWX_BC:
                    return "BC-DWX";
            }

            return null;
        }
    }
}
