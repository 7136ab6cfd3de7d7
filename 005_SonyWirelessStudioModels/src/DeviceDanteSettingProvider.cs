/*
 * Hands out one DeviceDanteSetting per receiver, cached in the receiver's user data under a fixed
 * key, so later requests return the same instance. The receiver must support user data and expose
 * a device-name property, or ArgumentException is thrown. A new setting is built from the
 * receiver's status, its Dante ID property and that name property.
 */
using System;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    internal class DeviceDanteSettingProvider : IDeviceDanteSettingProvider
    {
        private const string AttachKey = "DeviceDanteSetting";

        public IDeviceDanteSetting Request(IReceiver receiver)
        {
            var attachable = receiver as IUserDataAttachable;
            if (attachable == null)
            {
                throw new ArgumentException("Getting IUserDataAttachable interface failed", "receiver");
            }

            object data = attachable.FindUserData(AttachKey);
            // Any IDeviceDanteSetting already stored under the key is returned as it is, without
            // being rebuilt.
            if (data is IDeviceDanteSetting)
            {
                return (data as IDeviceDanteSetting);
            }

            var nameProperty = receiver.GetProperty(DevicePropertyIDs.DeviceName) as IDeviceNameProperty;
            if (nameProperty == null)
            {
                throw new ArgumentException("Getting DeviceNameProperty failed", "receiver");
            }

            var setting = new DeviceDanteSetting(receiver.Status, receiver.DanteIDProperty, nameProperty);
            attachable.AddUserData(AttachKey, setting);
            return setting;
        }
    }
}
