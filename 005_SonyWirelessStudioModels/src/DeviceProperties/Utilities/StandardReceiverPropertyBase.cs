using System;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties.Utilities
{
    /// <summary>
    ///     The base class of the device property that has a value in <see cref="IReceiverStatus" />.
    /// </summary>
    /// <typeparam name="TValue">The type of the property value.</typeparam>
    internal abstract class StandardReceiverPropertyBase<TValue> : StandardDevicePropertyBase<TValue, IReceiverStatus>
    {
        /// <summary>
        ///     Initialize a new instance of the <see cref="StandardReceiverPropertyBase{TValue}" /> class.
        /// </summary>
        /// <param name="configuration">IConfiguration instance.</param>
        /// <param name="receiverCommand">Target receiver command. It cannot be null.</param>
        /// <param name="receiverStatus">Target receiver status. It cannot be null.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="receiverCommand" /> is null, or
        ///     <paramref name="receiverStatus" /> is null.
        /// </exception>
        public StandardReceiverPropertyBase(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus)
            : base(configuration, receiverStatus)
        {
            // The status argument is checked by the base constructor; only the command is checked
            // here.
            if (receiverCommand == null)
            {
                throw new ArgumentNullException(nameof(receiverCommand));
            }

            this.ReceiverCommand = receiverCommand;
        }

        /// <summary>
        ///     Gets an instance of <see cref="IReceiverCommand" />.
        /// </summary>
        protected IReceiverCommand ReceiverCommand { get; }

        /// <summary>
        ///     Gets an instance of <see cref="IReceiverStatus" />.
        /// </summary>
        protected IReceiverStatus ReceiverStatus
        {
            get
            {
                return this.DeviceStatus;
            }
        }

        /// <inheritdoc />
        /// <summary>
        ///     This method starts to observe events.
        /// </summary>
        protected override void StartObservingEvents()
        {
            base.StartObservingEvents();

            // The base observers are attached first and detached last, keeping start and stop
            // symmetric.
            ObservePropertyChanged(
                this.ReceiverStatus.CommonStatus,
                this.ReceiverCommonStatus_PropertyChanged);
        }

        /// <inheritdoc />
        /// <summary>
        ///     This method stops to observe events.
        /// </summary>
        protected override void StopObservingEvents()
        {
            UnobservePropertyChanged(
                this.ReceiverStatus.CommonStatus,
                this.ReceiverCommonStatus_PropertyChanged);

            base.StopObservingEvents();
        }

        /// <summary>
        ///     <para>Determines whether the event handler of a specified property should be called on this instance.</para>
        ///     <para>Default implementation of this method returns true, which means always called.</para>
        /// </summary>
        /// <param name="propertyName">Target property name.</param>
        /// <returns>
        ///     True if the event handler of a specified property should be called on this instance, ohterwise, false.
        /// </returns>
        protected virtual bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            return true;
        }

        /// <summary>
        ///     <para>Called when a common-status property of <see cref="IReceiverStatus" /> is changed.</para>
        ///     <para>Default implementation of this method does nothing.</para>
        /// </summary>
        /// <param name="propertyName">Target property name.</param>
        protected virtual void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
        }

        /// <summary>
        ///     Called when a common-status property of <see cref="IReceiverStatus" /> is changed.
        /// </summary>
        /// <param name="sender">
        ///     <see cref="IReceiverCommonStatus" />
        ///     instance.
        /// </param>
        /// <param name="e">Event argument.</param>
        private void ReceiverCommonStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Filtered names return before any lock is taken or batch started.
            if (!this.ShouldHandleReceiverCommonStatusPropertyChanged(e.PropertyName))
            {
                return;
            }

            // The hook runs under the lock; notifications follow after it is released.
            this.UpdateAndRaiseAllProperties(
                () =>
                {
                    this.OnReceiverCommonStatusPropertyChanged(e.PropertyName);
                });
        }
    }
}
