/*
 * A device context for a receiver. It holds the command interface next to the status kept by the
 * base class, plus a replaceable trait that raises a change notification when it is swapped.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    internal class ReceiverContext : DeviceContext<IReceiverStatus>, IReceiverContext
    {
        public ReceiverContext(IReceiverCommand receiverCommand, IReceiverStatus receiverStatus) : base(receiverStatus)
        {
            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            Command = receiverCommand;
        }

        public IReceiverCommand Command { get; }

        private IReceiverTrait trait;

        public IReceiverTrait Trait
        {
            get
            {
                lock (this)
                {
                    return trait;
                }
            }

            set
            {
                var doRaise = false;

                // The swap happens under the lock, but the notification is raised after the lock
                // is released, so handlers can read Trait without blocking. The comparison is by
                // reference, so assigning the same instance again raises nothing.
                lock (this)
                {
                    if (ReferenceEquals(trait, value) == false)
                    {
                        trait = value;

                        doRaise = true;
                    }
                }

                if (doRaise)
                {
                    RaisePropertyChanged("Trait");
                }
            }
        }
    }
}
