using System.Collections.Generic;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties.Utilities
{
    /// <summary>
    ///     A base class of the standard device property.
    /// </summary>
    /// <typeparam name="TValue">The type of the property value.</typeparam>
    /// <typeparam name="TDeviceStatus">The type of the device status.</typeparam>
    internal abstract class StandardDevicePropertyBase<TValue, TDeviceStatus>
        : DevicePropertyBase<TDeviceStatus>, IDeviceProperty<TValue>
    {
        /// <summary>
        ///     Gets the value of target device property.
        /// </summary>
        /// <returns>The value of target device property.</returns>
        protected abstract TValue GetValue();

        /// <summary>
        ///     Initialize a new instance of the <see cref="StandardDevicePropertyBase{TValue,TDeviceStatus}" /> class.
        /// </summary>
        /// <param name="configuration">IConfiguration instance.</param>
        /// <param name="deviceStatus">Target device status. It cannot be null.</param>
        public StandardDevicePropertyBase(
            IConfiguration configuration,
            TDeviceStatus deviceStatus)
            : base(configuration, deviceStatus)
        {
            // Starts Dirty so the first read or initialization fetches the value from GetValue.
            this.ValueState = ValueState.Dirty;
        }

        /// <inheritdoc />
        /// <summary>
        ///     Performs initialization. This method is called after the device connection has been established,
        ///     and before <see cref="DevicePropertyBase.IsEnabled" /> and
        ///     <see cref="DevicePropertyBase.IsEnabled" /> are
        ///     checked.
        /// </summary>
        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            // The value is read after the base properties are initialized.
            this.InitializeValue();
        }

        /// <summary>
        ///     Gets the value of target device property.
        /// </summary>
        TValue IDeviceProperty<TValue>.Value
        {
            get
            {
                lock (this)
                {
                    // The interface getter returns the cached value under the lock without
                    // refreshing it; only the protected getter refreshes.
                    return this.value;
                }
            }
        }

        /// <summary>
        ///     Gets the value of target device property.
        ///     <para>
        ///         This property is used by the derived class of this abstract class.
        ///     </para>
        /// </summary>
        protected TValue Value
        {
            get
            {
                // Refreshes a dirty value before returning it; this getter takes no lock.
                this.UpdateValue();
                return this.value;
            }
        }

        private TValue value;

        private ValueState ValueState { get; set; }

        private void InitializeValue()
        {
            this.UpdateValue();
            // Forced to Default so the initial read is not reported as an update.
            this.ValueState = ValueState.Default;
        }

        private void UpdateValue()
        {
            // Only a Dirty value is refetched; Default and Updated values are kept.
            if (this.ValueState != ValueState.Dirty)
            {
                return;
            }
            var newValue = this.GetValue();
            // An equal value returns to Default so no notification is raised for it.
            if (this.ValuesEqual(this.value, newValue))
            {
                this.ValueState = ValueState.Default;
            }
            else
            {
                this.value = newValue;
                // Updated stays until MakeUpdatedPropertiesDefault so that
                // CollectUpdatedPropertyNames can report Value.
                this.ValueState = ValueState.Updated;
            }
        }

        /// <summary>
        ///     Determines whether two specified values are equal.
        /// </summary>
        /// <param name="value1">Target value to be compared with <paramref name="value2" />.</param>
        /// <param name="value2">Target value to be compared with <paramref name="value1" />.</param>
        /// <returns>
        ///     True if <paramref name="value1" /> and <paramref name="value2" /> are equal; otherwise, false.
        /// </returns>
        protected virtual bool ValuesEqual(TValue value1, TValue value2)
        {
            return object.Equals(value1, value2);
        }

        /// <summary>
        ///     Marks that the value of target device property is changed.
        /// </summary>
        protected void MakeValueDirty()
        {
            lock (this)
            {
                this.MakeValueDirtyWithoutLock();
            }
        }

        /// <summary>
        ///     Marks that the value of target device property is changed.
        ///     <para>
        ///         This method is called from <see cref="MakeValueDirty" />.
        ///     </para>
        /// </summary>
        protected virtual void MakeValueDirtyWithoutLock()
        {
            this.ValueState = ValueState.Dirty;
        }

        protected override void MakeIsNoFunctionDirtyWithoutLock()
        {
            base.MakeIsNoFunctionDirtyWithoutLock();
            // A change in no-function can change the value too, so it is refetched as well.
            this.MakeValueDirtyWithoutLock();
        }

        protected override void UpdateDirtyProperties()
        {
            base.UpdateDirtyProperties();
            if (this.ValueState == ValueState.Dirty)
            {
                this.UpdateValue();
            }
        }

        protected override void CollectUpdatedPropertyNames(ISet<string> updatedPropertyNames)
        {
            base.CollectUpdatedPropertyNames(updatedPropertyNames);
            // Only Updated values are reported; Dirty ones are expected to be resolved by
            // UpdateDirtyProperties first.
            if (this.ValueState == ValueState.Updated)
            {
                updatedPropertyNames.Add(nameof(this.Value));
            }
        }

        protected override void MakeUpdatedPropertiesDefault()
        {
            base.MakeUpdatedPropertiesDefault();
            // Resets only Updated, so a value marked Dirty in the meantime is still refetched.
            if (this.ValueState == ValueState.Updated)
            {
                this.ValueState = ValueState.Default;
            }
        }
    }
}
