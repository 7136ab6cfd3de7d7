/*
 * Base for receiver device properties: it keeps the receiver command interface and exposes the
 * base class's DeviceStatus as IReceiverStatus. It passes change notifications from the status's
 * CommonStatus object on to subclasses. StartObservingEvents subscribes after the base class, and
 * StopObservingEvents unsubscribes before it. Each notification first passes the ShouldHandle
 * filter, and then OnReceiverCommonStatusPropertyChanged runs inside UpdateAndRaiseAllProperties.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class ReceiverPropertyBase : DevicePropertyBase<IReceiverStatus>
    {
        public ReceiverPropertyBase(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverStatus)
        {
            // Only the command is checked here; the configuration and status are handed to the
            // base constructor.
            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }
            this.ReceiverCommand = receiverCommand;
        }

        protected IReceiverCommand ReceiverCommand { get; }

        protected IReceiverStatus ReceiverStatus
        {
            get { return this.DeviceStatus; }
        }

        protected override void StartObservingEvents()
        {
            base.StartObservingEvents();
            ObservePropertyChanged(this.ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
        }

        protected override void StopObservingEvents()
        {
            UnobservePropertyChanged(this.ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            base.StopObservingEvents();
        }

        /// <summary>
        /// The default accepts every name; an override can skip names its hook ignores.
        /// </summary>
        protected virtual bool ShouldHandleReceiverCommonStatusPropertyChanged(String propertyName)
        {
            return true;
        }
        protected virtual void OnReceiverCommonStatusPropertyChanged(String propertyName)
        { 
        }

        /// <summary>
        /// A rejected name returns before any batch is started.
        /// </summary>
        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.ShouldHandleReceiverCommonStatusPropertyChanged(e.PropertyName) == false)
            {
                return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                this.OnReceiverCommonStatusPropertyChanged(e.PropertyName);
            });
        }
    }
}
