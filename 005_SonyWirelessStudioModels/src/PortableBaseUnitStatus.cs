/*
 * Combines the alert status handled by DeviceStatus with a portable base unit's common status, and
 * rejects a null common status.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class PortableBaseUnitStatus : DeviceStatus, IPortableBaseUnitStatus
    {
        public PortableBaseUnitStatus(IPortableBaseUnitCommonStatus commonStatus, IDeviceAlertStatus alertStatus) : base(alertStatus)
        {
            if (commonStatus == null)
            {
                throw new ArgumentNullException("commonStatus");
            }

            // The base constructor has already run with alertStatus before this null check.
            this.CommonStatus = commonStatus;
        }

        /// <summary>
        /// Fixed at construction, though the status object it points to can still change.
        /// </summary>
        public IPortableBaseUnitCommonStatus CommonStatus { get; }
    }
}
