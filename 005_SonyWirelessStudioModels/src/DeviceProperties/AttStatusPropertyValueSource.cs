/*
 * Reads and writes a channel's attenuation through its metadata AttStatus, and sends it to the
 * transmitter with TX_ATT. SetValue and SetLocalValue only write the local metadata and always
 * report success. SendValueToRemove is the only member that sends a command; it narrows the value
 * to sbyte. GetInvalidValue returns -1, the marker AttStatusProperty also uses.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class AttStatusPropertyValueSource : IDevicePropertyValueSource<int>
    {
        /// <summary>
        /// Both dependencies are required; a null argument throws ArgumentNullException.
        /// </summary>
        internal AttStatusPropertyValueSource(IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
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

        public int GetValue()
        {
            return ReceiverChannelStatus.Metadata.AttStatus;
        }

        public int GetInvalidValue()
        {
            return -1;
        }
        
        public CommonResult SetValue(int value)
        {
            return SetLocalValue(value);
        }

        public CommonResult SetLocalValue(int value)
        {
            ReceiverChannelStatus.Metadata.AttStatus = value;
            return CommonResult.Succeeded;
        }
        
        public CommonResult SendValueToRemove(int value)
        {
            return CommonResult.FromBool(ReceiverCommand.TX_ATT(ReceiverChannelStatus.ChannelIndex, (sbyte)value));
        }
    }
}
