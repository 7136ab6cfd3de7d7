using System;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties.Utilities
{
    /// <summary>
    ///     The base class of the device property that has a value in <see cref="IPortableBaseUnitStatus" />.
    /// </summary>
    /// <typeparam name="TValue">The type of the property value.</typeparam>
    internal abstract class StandardPortableBaseUnitPropertyBase<TValue> : StandardDevicePropertyBase<TValue, IPortableBaseUnitStatus>
    {
        /// <summary>
        ///     Initialize a new instance of the <see cref="StandardPortableBaseUnitPropertyBase{TValue}" /> class.
        /// </summary>
        /// <param name="configuration">IConfiguration instance.</param>
        /// <param name="pbCommand">Target PortableBaseUnit command. It cannot be null.</param>
        /// <param name="pbStatus">Target PortableBaseUnit status. It cannot be null.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="pbCommand" /> is null, or
        ///     <paramref name="pbStatus" /> is null.
        /// </exception>
        public StandardPortableBaseUnitPropertyBase(
            IConfiguration configuration,
            IPortableBaseUnitCommand pbCommand,
            IPortableBaseUnitStatus pbStatus)
            : base(configuration, pbStatus)
        {
            // The status argument is checked by the base constructor; only the command is checked
            // here.
            if (pbCommand == null)
            {
                throw new ArgumentNullException(nameof(pbCommand));
            }

            this.PortableBaseUnitCommand = pbCommand;
        }

        /// <summary>
        ///     Gets an instance of <see cref="IPortableBaseUnitCommand" />.
        /// </summary>
        protected IPortableBaseUnitCommand PortableBaseUnitCommand { get; }

        /// <summary>
        ///     Gets an instance of <see cref="IPortableBaseUnitStatus" />.
        /// </summary>
        protected IPortableBaseUnitStatus PortableBaseUnitStatus
        {
            get
            {
                // DeviceStatus is already typed as IPortableBaseUnitStatus by the generic
                // argument, so no cast is needed.
                return this.DeviceStatus;
            }
        }

        /// <inheritdoc />
        /// <summary>
        ///     This method starts to observe events.
        /// </summary>
        protected override void StartObservingEvents()
        {
            // The base observers are attached first and, in StopObservingEvents, detached last, so
            // subscriptions unwind in reverse order.
            base.StartObservingEvents();

            ObservePropertyChanged(
                this.PortableBaseUnitStatus.CommonStatus,
                this.PortableBaseUnitCommonStatus_PropertyChanged);
        }

        /// <inheritdoc />
        /// <summary>
        ///     This method stops to observe events.
        /// </summary>
        protected override void StopObservingEvents()
        {
            // Detaches before the base stops, in reverse of StartObservingEvents.
            UnobservePropertyChanged(
                this.PortableBaseUnitStatus.CommonStatus,
                this.PortableBaseUnitCommonStatus_PropertyChanged);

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
        protected virtual bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            return true;
        }

        /// <summary>
        ///     <para>Called when a common-status property of <see cref="IPortableBaseUnitStatus" /> is changed.</para>
        ///     <para>Default implementation of this method does nothing.</para>
        /// </summary>
        /// <param name="propertyName">Target property name.</param>
        protected virtual void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
        }

        /// <summary>
        ///     Called when a common-status property of <see cref="IPortableBaseUnitStatus" /> is changed.
        /// </summary>
        /// <param name="sender"><see cref="IPortableBaseUnitCommonStatus" /> instance.</param>
        /// <param name="e">Event argument.</param>
        private void PortableBaseUnitCommonStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Filtered names return before any lock is taken or batch started.
            if (!this.ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(e.PropertyName))
            {
                return;
            }

            // The hook runs under the lock; names it marks are raised after the lock is released.
            this.UpdateAndRaiseAllProperties(
                () =>
                {
                    this.OnPortableBaseUnitCommonStatusPropertyChanged(e.PropertyName);
                });
        }
    }
}
