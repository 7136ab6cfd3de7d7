/*
 * A device property combining a channel-plan group and channel: Group and Channel read the current
 * values, CreatePreview gives selectable counterparts for editing, and the ChangeData overloads
 * apply a new pair as an awaitable task.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IGroupAndChannelProperty : IDeviceProperty
    {
        IDeviceProperty<IChannelPlanGroup> Group { get; }
        IDeviceProperty<IChannelPlanChannel> Channel { get; }
        IGroupAndChannelPreview CreatePreview(Boolean isRelectedByBandChanged);

        /// <summary>
        /// Group is a Byte and channel a UInt16; the overloads differ in whether a BandCode is also
        /// given and whether sending to the transmitter is a fixed Boolean or a Func named for the
        /// paired case.
        /// </summary>
        ITask<ITaskResult> ChangeData(Byte group, UInt16 channel, Boolean shouldSendDataToTX, ChangeDevicePropertyOption option = null);

        ITask<ITaskResult> ChangeData(Byte group, UInt16 channel, Func<Boolean> shouldSendDataToTXWhenPaired, ChangeDevicePropertyOption option = null);

        ITask<ITaskResult> ChangeData(BandCode band, Byte group, UInt16 channel, Boolean shouldSendDataToTX, ChangeDevicePropertyOption option = null);

        ITask<ITaskResult> ChangeData(BandCode band, Byte group, UInt16 channel, Func<Boolean> shouldSendDataToTXWhenPaired, ChangeDevicePropertyOption option = null);

        ITask<ITaskResult> SendDataToTransmitter();

        Boolean TransmitterNotSetTXWarning(Func<bool> TransmitterNotSetTXWarningMessage, Func<bool> FrequencyNotSetMessage);
    }
}
