/*
 * Builds the device model descriptions for a receiver from its configurations, keeping either the
 * mountable or the non-mountable ones.
 */
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class ReceiverConfigurationProviderExtension
    {
        public static IDeviceModelInfo[] CreateAvailableDeviceModelInfos(
            this IReceiverConfigurationProvider @this,
            bool isMountable)
        {
            var result = new List<IDeviceModelInfo>();

            foreach (var receiverConfig in @this.RequestAllConfigurations())
            {
                // Keeps configurations whose SubFlag equals isMountable: true selects only flagged
                // ones, false only unflagged ones.
                if ((isMountable && receiverConfig.SubFlag) ||
                    (!isMountable && !receiverConfig.SubFlag))
                {
                    result.Add(CreateDeviceModelInfo(receiverConfig));
                }
            }

            return result.ToArray();
        }

        private static IDeviceModelInfo CreateDeviceModelInfo(IReceiverConfiguration receiverConfig)
        {
            // Each entry carries just the configuration's device model and type name.
            return new DeviceModelInfo(receiverConfig.DeviceModel, receiverConfig.TypeName);
        }
    }
}
