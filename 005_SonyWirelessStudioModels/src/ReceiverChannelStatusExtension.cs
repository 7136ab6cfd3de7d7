/*
 * Helpers over a receiver channel's status: pairing checks, dispatch of a status path update, and
 * an identifying string.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class ReceiverChannelStatusExtension
    {
        public static bool IsPairedWithTransmitter(this IReceiverChannelStatus @this)
        {
            var rmStatus = @this.RmStatus;
            // Paired means the setting is On and the link is up; On without a link counts as not
            // paired.
            return rmStatus.Setting == RMSetting.On && rmStatus.IsLink;
        }

        public static bool IsBeingPairedWithTransmitter(this IReceiverChannelStatus @this)
        {
            return @this.RmStatus.Setting == RMSetting.Pairing;
        }

        /// <summary>
        /// Only an RxStatus node is handled, by passing the next path index to RxStatus; any other
        /// node name is ignored.
        /// </summary>
        public static void Process(this IReceiverChannelStatus @this, DeviceStatusPath path, int pathNodeIndex, DeviceStatusProcessInfo processInfo)
        {
            switch (path.NodeAt(pathNodeIndex))
            {
                case "RxStatus":
                    @this.RxStatus.Process(path, pathNodeIndex + 1, processInfo);
                    break;
            }
        }

        public static string ToIdentifiedString(this IReceiverChannelStatus @this)
        {
            // The concrete ReceiverChannelStatus is identified by its DeviceChannelID; other
            // implementations fall back to ToString.
            if (@this is ReceiverChannelStatus)
                return (@this as ReceiverChannelStatus).DeviceChannelID.ToString();
            else
                return @this.ToString();
        }


    }
}
