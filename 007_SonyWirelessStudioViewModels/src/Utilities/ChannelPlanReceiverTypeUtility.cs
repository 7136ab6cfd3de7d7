/*
 * Maps a device model to a receiver type for channel planning. Receiver and Receiver32ch both give
 * SRX1X, Receiver2x4 gives SRX2X4, and Transmitter gives Other.
 */
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal class ChannelPlanReceiverTypeUtility
    {
        public static ModelInterfaces.ChannelPlanReceiverType FromDeviceModel(DeviceModel deviceModel)
        {
            switch (deviceModel)
            {
                case DeviceModel.Receiver:
                case DeviceModel.Receiver32ch:
                    return ModelInterfaces.ChannelPlanReceiverType.SRX1X;

                case DeviceModel.Receiver2x4:
                    return ModelInterfaces.ChannelPlanReceiverType.SRX2X4;

                case DeviceModel.Transmitter:
                    return ModelInterfaces.ChannelPlanReceiverType.Other;

                // Every other value lands here and gives Unknown, including numeric values that
                // have no named DeviceModel member.
                default:
                    return ModelInterfaces.ChannelPlanReceiverType.Unknown;
            }
        }
    }
}
