/*
 * Bundles four things for one receiver channel: the command interface, the receiver-wide status,
 * the channel's own status and the owning receiver context. Channel-level code can then reach both
 * levels from a single object. All four are required and fixed at construction.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    internal class ReceiverChannelContext : IReceiverChannelContext
    {
        public ReceiverChannelContext(IReceiverCommand receiverCommand, IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus, IReceiverContext receiverContext)
        {
            // Each argument is checked on its own, so the exception names the exact parameter that
            // was null.
            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }

            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            if (receiverContext == null)
            {
                throw new ArgumentNullException("receiverContext");
            }

            Command = receiverCommand;
            RootStatus = receiverStatus;
            Status = receiverChannelStatus;
            ReceiverContext = receiverContext;
        }

        /// <summary>
        /// The value is not stored here; it is read through the channel status on each access, so
        /// it always matches what that status reports.
        /// </summary>
        public int ChannelIndex
        {
            get { return Status.ChannelIndex; }
        }

        public IReceiverCommand Command { get; }

        public IReceiverStatus RootStatus { get; }

        public IReceiverChannelStatus Status { get; }

        public IReceiverContext ReceiverContext { get; }
    }
}
