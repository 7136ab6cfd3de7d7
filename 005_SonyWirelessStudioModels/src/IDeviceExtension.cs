/*
 * Reads a device's model info from its DeviceModel property. Returns DeviceModelInfo.Void instead
 * of null when the property is missing or holds a different value type.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    static class IDeviceExtension
    {
        public static IDeviceModelInfo GetDeviceModelInfo(this IDevice @this)
        {
            var deviceModelProperty = @this.GetProperty(DevicePropertyIDs.DeviceModel) as IDeviceProperty<IDeviceModelInfo>;
            if (deviceModelProperty == null)
            {
                return ModelInterfaces.DeviceModelInfo.Void;
            }

            return deviceModelProperty.Value;
        }
    }
}
