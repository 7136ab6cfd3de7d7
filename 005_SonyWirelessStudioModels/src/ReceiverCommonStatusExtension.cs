/*
 * Applies a Get or Set request to a receiver's common status when the path node is COMMON_ALERT.
 * Any other key, or any request type other than Get or Set, leaves everything unchanged.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    internal static class ReceiverCommonStatusExtension
    {
        public static void Process(this IReceiverCommonStatus @this, DeviceStatusPath path, int pathNodeIndex, DeviceStatusProcessInfo processInfo)
        {
            var key = path.NodeAt(pathNodeIndex);
            switch (key)
            {
                case "COMMON_ALERT":
                    switch (processInfo.Type)
                    {
                        case DeviceStatusProcessType.Get:
                            processInfo.Value = @this.CommonAlert;
                            break;
                        case DeviceStatusProcessType.Set:
                            // Convert.ToByte throws OverflowException for numbers outside 0 to
                            // 255.
                            @this.CommonAlert = Convert.ToByte(processInfo.Value);
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
