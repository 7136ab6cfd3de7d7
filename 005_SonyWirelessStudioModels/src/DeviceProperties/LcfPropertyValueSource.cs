/*
 * Exposes a channel's Lcf value as an unsigned 16-bit number, read from and written to
 * Metadata.Lcf. SetValue and SetLocalValue only change the local metadata and always report
 * success. SendValueToRemove passes the value to TX_LCF unchanged, wrapping the boolean result in
 * a CommonResult. GetInvalidValue reports 0xFFFF, the largest ushort.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class LcfPropertyValueSource : IDevicePropertyValueSource<ushort>
    {
        /// <summary>
        /// Both dependencies are required; a null argument throws ArgumentNullException.
        /// </summary>
        internal LcfPropertyValueSource(IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
        {
            if(receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }
            if(receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            ReceiverChannelStatus = receiverChannelStatus;
            ReceiverCommand = receiverCommand;
        }
        
        private IReceiverChannelStatus ReceiverChannelStatus { get; }
        private IReceiverCommand ReceiverCommand { get; }

        public ushort GetValue()
        {
            return ReceiverChannelStatus.Metadata.Lcf;
        }

        public ushort GetInvalidValue()
        {
            return 0xFFFF;
        }
        
        public CommonResult SetValue(ushort value)
        {
            return SetLocalValue(value);
        }

        public CommonResult SetLocalValue(ushort value)
        {
            ReceiverChannelStatus.Metadata.Lcf = value;
            return CommonResult.Succeeded;
        }
        
        public CommonResult SendValueToRemove(ushort value)
        {
            return CommonResult.FromBool(ReceiverCommand.TX_LCF(ReceiverChannelStatus.ChannelIndex, value));
        }
    }
}
