using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    internal static class ReceiverCommonStatusExtension
    {
        /// <summary>
        /// The process type is not checked, so even a Get request writes processInfo.Value into
        /// CommonAlert.
        /// </summary>
        public static void Process(this IReceiverCommonStatus @this, DeviceStatusPath path, int pathNodeIndex, DeviceStatusProcessInfo processInfo)
        {
            var key = path.NodeAt(pathNodeIndex);
            switch (key)
            {
                case "COMMON_ALERT":
                    @this.CommonAlert = Convert.ToByte(processInfo.Value);
                    break;
                default:
                    break;
            }
        }
    }
}
