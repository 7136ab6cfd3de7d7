using System;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Gives each receiver channel a single DanteMonitoringSetting, cached on the channel under
    /// AttachKey.
    /// </summary>
    internal class DanteMonitoringSettingProvider : IDanteMonitoringSettingProvider
    {
        private const string AttachKey = "DanteMonitoringSetting";

        /// <summary>
        /// Returns the cached setting when present, otherwise creates and attaches one. Throws
        /// ArgumentException if the channel is not IUserDataAttachable.
        /// </summary>
        public IDanteMonitoringSetting Request(IReceiverChannel receiverChannel)
        {
            var attachable = receiverChannel as IUserDataAttachable;
            if (attachable == null)
            {
                throw new ArgumentException("Getting IUserDataAttachable interface failed", "receiverChannel");
            }

            var data = attachable.FindUserData(AttachKey) as IDanteMonitoringSetting;
            if (data != null)
            {
                return data;
            }

            var receiver = receiverChannel.Receiver;
            var deviceDanteSetting = ServiceLocator.GetInstance<IDeviceDanteSettingProvider>().Request(receiver);
            var setting = new DanteMonitoringSetting(receiverChannel.ChannelIndex, receiver.DiversitySettingProperty, deviceDanteSetting);
            attachable.AddUserData(AttachKey, setting);
            return setting;
        }
    }
}
