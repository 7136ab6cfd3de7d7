using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Hands out the registrar for a device type; every supported type currently shares one
    /// standard registrar.
    /// </summary>
    class DeviceRegistrarProvider : IDeviceRegistrarProvider
    {
        public DeviceRegistrarProvider()
        {
            StandardDeviceRegistrar = new DeviceRegistrar();
        }

        private IDeviceRegistrar StandardDeviceRegistrar { get; }

        /// <summary>
        /// Never assigned, so it always reads null.
        /// </summary>
        private IDeviceRegistrar PortableBaseUnitRegistrar { get; }

        public IDeviceRegistrar Request(DeviceType deviceType)
        {
            switch (deviceType)
            {
                // Any type not listed below is rejected with an ArgumentException.
                default:
                    throw new ArgumentException(string.Format("Invalid DeviceType {0}", deviceType));

                case DeviceType.DT100:
                    return StandardDeviceRegistrar;

                case DeviceType.DTM_S03:
                    return StandardDeviceRegistrar;

                case DeviceType.RM_S70:
                    return StandardDeviceRegistrar;

                case DeviceType.BC_S61:
                    return StandardDeviceRegistrar;
            }
        }
    }
}
