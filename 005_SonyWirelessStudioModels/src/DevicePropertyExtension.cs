/*
 * Adds an error to a device property's error bag. Returns false when the property offers no bag;
 * otherwise returns the result of AddError.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    static class DevicePropertyExtension
    {
        public static bool AddErrorToBag(this IDeviceProperty deviceProperty, IError error)
        {
            var errorBag = (deviceProperty as IGetErrorBag)?.GetErrorBag();
            if (errorBag == null)
            {
                return false;
            }

            return errorBag.AddError(error);
        }
    }
}
