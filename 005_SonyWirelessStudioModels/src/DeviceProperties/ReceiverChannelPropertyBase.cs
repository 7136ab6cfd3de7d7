/*
 * Base for receiver properties tied to one channel: it adds a channel status to
 * ReceiverPropertyBase and watches that channel's RxStatus, RmStatus and Metadata objects. Each of
 * the three sources has its own ShouldHandle filter and On hook, and the hook runs inside
 * UpdateAndRaiseAllProperties. StartObservingEvents subscribes after the base class.
 * StopObservingEvents unsubscribes in reverse order before calling the base class, so the
 * receiver-level subscriptions outlive the channel-level ones. IsPowerSwOn gives subclasses this
 * channel's power-switch state from the receiver's common status.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class ReceiverChannelPropertyBase : ReceiverPropertyBase
    {
        public ReceiverChannelPropertyBase(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
            // Configuration, command and status are left to ReceiverPropertyBase; only the channel
            // status is checked here.
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            this.ReceiverChannelStatus = receiverChannelStatus;
        }

        protected IReceiverChannelStatus ReceiverChannelStatus { get; }
        /// <summary>
        /// Read from the channel status on every access, not stored.
        /// </summary>
        protected Int32 ReceiverChannelIndex { get { return this.ReceiverChannelStatus.ChannelIndex; } }

        protected override void StartObservingEvents()
        {
            base.StartObservingEvents();
            ObservePropertyChanged(this.ReceiverChannelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged);
            ObservePropertyChanged(this.ReceiverChannelStatus.RmStatus, ReceiverChannelRmStatus_PropertyChanged);
            ObservePropertyChanged(this.ReceiverChannelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged);
        }

        protected override void StopObservingEvents()
        {
            UnobservePropertyChanged(this.ReceiverChannelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged);
            UnobservePropertyChanged(this.ReceiverChannelStatus.RmStatus, ReceiverChannelRmStatus_PropertyChanged);
            UnobservePropertyChanged(this.ReceiverChannelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged);
            base.StopObservingEvents();
        }

        /// <summary>
        /// Each ShouldHandle default accepts every name. Subclasses override it to skip a batch for
        /// names their On hook ignores.
        /// </summary>
        protected virtual Boolean ShouldHandleReceiverChannelRxStatusPropertyChanged(String propertyName)
        {
            return true;
        }
        protected virtual void OnReceiverChannelRxStatusPropertyChanged(String propertyName)
        { 
        }

        protected virtual Boolean ShouldHandleReceiverChannelRmStatusPropertyChanged(String propertyName)
        {
            return true;
        }
        protected virtual void OnReceiverChannelRmStatusPropertyChanged(String propertyName)
        { 
        }

        protected virtual Boolean ShouldHandleReceiverChannelMetadataPropertyChanged(String propertyName)
        {
            return true;
        }
        protected virtual void OnReceiverChannelMetadataPropertyChanged(String propertyName)
        { 
        }

        /// <summary>
        /// A rejected name returns before UpdateAndRaiseAllProperties, so no batch is started for
        /// it.
        /// </summary>
        private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.ShouldHandleReceiverChannelRxStatusPropertyChanged(e.PropertyName) == false)
            {
                return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                this.OnReceiverChannelRxStatusPropertyChanged(e.PropertyName);
            });
        }

        private void ReceiverChannelRmStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.ShouldHandleReceiverChannelRmStatusPropertyChanged(e.PropertyName) == false)
            {
                return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                this.OnReceiverChannelRmStatusPropertyChanged(e.PropertyName);
            });
        }

        private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.ShouldHandleReceiverChannelMetadataPropertyChanged(e.PropertyName) == false)
            {
                return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                this.OnReceiverChannelMetadataPropertyChanged(e.PropertyName);
            });
        }

        /// <summary>
        /// Asks the receiver-wide common status about this channel's index.
        /// </summary>
        protected Boolean IsPowerSwOn
        {
            get { return this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelStatus.ChannelIndex); }
        }
    }
}
