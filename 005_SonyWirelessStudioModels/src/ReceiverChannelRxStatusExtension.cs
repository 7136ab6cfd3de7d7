/*
 * Applies a Get or Set request to a receiver channel's RX status when the path node is RXAlert.
 * Other keys and other request types do nothing, and any nodes after RXAlert are not checked.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Runtime.CompilerServices;

namespace Sony.WirelessStudio.Models
{
    internal static class ReceiverChannelRxStatusExtension
    {
        public static void Process(this IReceiverChannelRxStatus @this, DeviceStatusPath path, int pathNodeIndex, DeviceStatusProcessInfo processInfo)
        {
            var key = path.NodeAt(pathNodeIndex);
            switch (key)
            {
                case "RXAlert":
                    switch (processInfo.Type)
                    {
                        case DeviceStatusProcessType.Get:
                            processInfo.Value = @this.RXAlert;
                            break;
                        case DeviceStatusProcessType.Set:
                            // Convert.ToByte throws OverflowException for values outside 0 to 255,
                            // such as 300, and FormatException for non-numeric strings.
                            @this.RXAlert = Convert.ToByte(processInfo.Value);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
