/*
 * Hands out the device registrar for a given device type. Every supported type maps to the single
 * registrar created in the constructor.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    class DeviceRegistrarProvider : IDeviceRegistrarProvider
    {
        public DeviceRegistrarProvider()
        {
            // This same instance is returned by every Request call, whatever the device type.
            StandardDeviceRegistrar = new DeviceRegistrar();
        }

        private IDeviceRegistrar StandardDeviceRegistrar { get; }

        private IDeviceRegistrar PortableBaseUnitRegistrar { get; }

        public IDeviceRegistrar Request(DeviceType deviceType)
        {
            switch (deviceType)
            {
                default:
                    // Any device type other than DWR, RMU, PB and BC is rejected with an
                    // ArgumentException that names the value.
                    throw new ArgumentException(string.Format("Invalid DeviceType {0}", deviceType));

                case DeviceType.DWR:
                    return StandardDeviceRegistrar;

                case DeviceType.RMU:
                    return StandardDeviceRegistrar;

                case DeviceType.PB:
                    return StandardDeviceRegistrar;

                case DeviceType.BC:
                    return StandardDeviceRegistrar;
            }
        }
    }
}
