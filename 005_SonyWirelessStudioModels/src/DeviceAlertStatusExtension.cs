/*
 * Turns an on/off flag into a change to an alert status: true adds the alert type and false
 * removes it.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class DeviceAlertStatusExtension
    {
        public static void Update(this IDeviceAlertStatus @this, DeviceAlertType alertType, bool on)
        {
            if (on)
            {
                @this.Add(alertType);
                return;
            }
            @this.Remove(alertType);
        }
    }
}
