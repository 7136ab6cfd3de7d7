/*
 * Adapts the channel's RxStatus.Output1Level to the int display values used by the property and
 * converts in both directions with Output1LevelUtility. Reads and local writes touch only the
 * status object. SendValueToRemove is the one member that issues OUTPUT1_LEVEL to the receiver for
 * the channel's index.
 */
using System;

using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class Output1LevelPropertyValueSource : IDevicePropertyValueSource<int>
    {
        /// <summary>
        /// Both arguments are required, and a null status or command throws ArgumentNullException.
        /// </summary>
        internal Output1LevelPropertyValueSource(IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
        {
            if (receiverChannelStatus == null)
                throw new ArgumentNullException("receiverChannelStatus");
            if (receiverCommand == null)
                throw new System.ArgumentNullException("receiverCommand");

            ReceiverChannelStatus = receiverChannelStatus;
            ReceiverCommand = receiverCommand;
        }

        private IReceiverChannelStatus ReceiverChannelStatus
        {
            get;
        }

        private IReceiverCommand ReceiverCommand
        {
            get;
        }

        public int GetValue()
        {
            return Output1LevelUtility.Output1LevelToDisplayValue(ReceiverChannelStatus.RxStatus.Output1Level);
        }

        public int GetInvalidValue()
        {
            // NoFunction is the raw level used to stand for an invalid or unknown value.
            return Output1LevelUtility.Output1LevelToDisplayValue(Output1Level.NoFunction);
        }

        /// <summary>
        /// Setting a value only updates local status and sends nothing to the device.
        /// </summary>
        public CommonResult SetValue(int value)
        {
            return SetLocalValue(value);
        }

        /// <summary>
        /// Always reports success, because it only assigns the converted enum to the status.
        /// </summary>
        public CommonResult SetLocalValue(int value)
        {
            ReceiverChannelStatus.RxStatus.Output1Level = Output1LevelUtility.DisplayValueToOutput1Level(value);
            return CommonResult.Succeeded;
        }

        /// <summary>
        /// The command's bool result is mapped to a CommonResult, so a false return from
        /// OUTPUT1_LEVEL becomes a failed result.
        /// </summary>
        public CommonResult SendValueToRemove(int value)
        {
            return CommonResult.FromBool(ReceiverCommand.OUTPUT1_LEVEL(ReceiverChannelStatus.ChannelIndex, Output1LevelUtility.DisplayValueToOutput1Level(value)));
        }
    }
}
