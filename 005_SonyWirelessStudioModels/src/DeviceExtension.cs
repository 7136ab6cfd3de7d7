/*
 * Makes a device visible again by moving it between two repositories fetched from the service
 * locator, one keyed as normal and one as invisible.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    static class DeviceExtension
    {
        public static bool ChangeDeviceVisibility(this IDevice device, bool visible)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var normalRepository = ServiceLocator.GetInstance<IDeviceRepository>(Constants.DeviceRepositoryKeys.Normal);
            var invisibleRepository = ServiceLocator.GetInstance<IDeviceRepository>(Constants.DeviceRepositoryKeys.Invisible);

            if (visible)
            {
                // Only a device held as a root in the invisible repository is moved. It is added
                // to the normal repository only after its removal succeeds; in every other case
                // the result is false. Hiding a device (visible false) is not supported and
                // throws.
                if (invisibleRepository.FindRootDevices(x => x == device).Count() > 0)
                {
                    if (invisibleRepository.RemoveDevice(device, false))
                    {
                        normalRepository.AddRootDevice(device);
                        return true;
                    }
                }
            }
            else
            {
                throw new NotSupportedException();
            }

            return false;
        }
    }
}
