/*
 * Backs UnbalOutAttProperty's value with the channel's RxStatus: reads convert the stored
 * UnbalOutAtt to decibels, and writes convert decibels back through UnbalOutAttUtility. Local
 * writes and device sends are separate calls, so each caller chooses whether the status, the
 * device or both change.
 */
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class UnbalOutAttPropertyValueSource : IDevicePropertyValueSource<int>
    {
        internal UnbalOutAttPropertyValueSource(IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
        {
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException(nameof(receiverChannelStatus));
            }

            if (receiverCommand == null)
            {
                throw new ArgumentNullException(nameof(receiverCommand));
            }

            ReceiverChannelStatus = receiverChannelStatus;
            ReceiverCommand = receiverCommand;
        }

        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        private IReceiverCommand ReceiverCommand { get; }

        public int GetValue()
        {
            var unbalOutAtt = ReceiverChannelStatus.RxStatus.UnbalOutAtt;
            return UnbalOutAttUtility.ToDecibel(unbalOutAtt);
        }

        /// <summary>
        /// The NoFunction enum value expressed in decibels marks a value that is not valid.
        /// </summary>
        public int GetInvalidValue()
        {
            return UnbalOutAttUtility.ToDecibel(UnbalOutAtt.NoFunction);
        }

        /// <summary>
        /// Only updates the local RxStatus, exactly as SetLocalValue does, and sends no command.
        /// </summary>
        public CommonResult SetValue(int value)
        {
            return SetLocalValue(value);
        }

        public CommonResult SetLocalValue(int value)
        {
            var attValue = UnbalOutAttUtility.ToUnbalOutAtt(value);
            ReceiverChannelStatus.RxStatus.UnbalOutAtt = attValue;

            return CommonResult.Succeeded;
        }

        /// <summary>
        /// Sends the converted setting to this channel. A false from UNBAL_OUT_ATT becomes a failed
        /// CommonResult, and RxStatus is left untouched either way.
        /// </summary>
        public CommonResult SendValueToRemove(int value)
        {
            var unbalOutAtt = UnbalOutAttUtility.ToUnbalOutAtt(value);
            return CommonResult.FromBool(ReceiverCommand.UNBAL_OUT_ATT(ReceiverChannelStatus.ChannelIndex, unbalOutAtt));
        }
    }
}
