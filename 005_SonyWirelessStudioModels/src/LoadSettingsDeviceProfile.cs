/*
 * An immutable pair of a required IP address and a device model, describing a device for load
 * settings.
 */
using System;
using System.Net;

namespace Sony.WirelessStudio.Models
{
    internal class LoadSettingsDeviceProfile
    {
        #region Constructors

        public LoadSettingsDeviceProfile(IPAddress ipAddress, DeviceModel deviceModel)
        {
            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress");
            }

            IPAddress = ipAddress;
            DeviceModel = deviceModel;
        }

        #endregion

        #region Public Properties

        public IPAddress IPAddress
        {
            get;
        }

        public DeviceModel DeviceModel
        {
            get;
        }

        #endregion
    }
}
