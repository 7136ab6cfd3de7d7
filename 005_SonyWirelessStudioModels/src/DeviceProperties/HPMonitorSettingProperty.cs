/*
 * Exposes the portable base unit's HPMonitorSetting byte as a read-only device property whose
 * value is read from the shared status on every access, with all three state flags fixed at false.
 */
using System;

using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    [DeviceProperty]
    internal class HPMonitorSettingProperty : IDeviceProperty<byte>
    {
        public HPMonitorSettingProperty(IPortableBaseUnitStatus pbStatus)
        {
            // Fails fast so that Value never dereferences a null status.
            if (pbStatus == null) {
                throw new ArgumentNullException("pbStatus");
            }
            PortableBaseUnitStatus = pbStatus;
        }

        private IPortableBaseUnitStatus PortableBaseUnitStatus
        {
            get;
        }

        public bool IsEnabled
        {
            get
            {
                return false;
            }
        }

        public bool IsNoData
        {
            get
            {
                return false;
            }
        }

        public bool IsNoFunction
        {
            get
            {
                return false;
            }
        }

        public byte Value
        {
            get
            {
                // No copy or cache is kept, so callers always see the status's current byte.
                return PortableBaseUnitStatus.CommonStatus.HPMonitorSetting;
            }
        }
    }
}
