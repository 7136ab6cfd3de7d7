/*
 * Adds a cached, lazily refreshed typed Value to receiver channel properties, tracked by a
 * three-state ValueState. MakeValueDirty sets the state to Dirty. UpdateValue then calls GetValue
 * and either returns to Default when ValuesEqual finds no change, or stores the new value and sets
 * Updated. The overrides of the base update steps refresh a dirty value, add "Value" to the
 * changed names while Updated, and reset Updated to Default.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal abstract class GenericReceiverChannelPropertyBase<TValue> : ReceiverChannelPropertyBase, IDeviceProperty<TValue>, IDeviceProperty
    {
        private TValue value;

        protected abstract TValue GetValue();
        protected abstract bool ValuesEqual(TValue value1, TValue value2);

        public GenericReceiverChannelPropertyBase(IConfiguration configuration, IReceiverCommand receiverCommand,
                                                 IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            // Starting as Dirty makes the first UpdateValue in InitializeProperties fetch the real
            // value.
            ValueState = ValueState.Dirty;
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            UpdateValue();
            // Forcing Default after initialization keeps the initial fetch from being reported as
            // a "Value" change, even when it differed from default(TValue).
            ValueState = ValueState.Default;
        }

        #region IDeviceProperty<TValue> implementation

        /// <summary>
        /// The interface getter returns the cached field under the lock without refreshing it, so
        /// it can hold a stale value until the update cycle runs.
        /// </summary>
        TValue IDeviceProperty<TValue>.Value
        {
            get
            {
                lock (this)
                {
                    return value;
                }
            }
        }

        /// <summary>
        /// This getter refreshes a dirty value first and takes no lock itself, so callers are
        /// expected to hold it.
        /// </summary>
        private TValue Value
        {
            get
            {
                UpdateValue();
                return value;
            }
        }

        private ValueState ValueState { get; set; }

        #endregion

        #region making properties dirty

        protected void MakeValueDirty()
        {
            lock (this)
            {
                MakeValueDirtyWithoutLock();
            }
        }

        protected virtual void MakeValueDirtyWithoutLock()
        {
            ValueState = ValueState.Dirty;
        }

        #endregion

        #region updating properties

        private void UpdateValue()
        {
            if (ValueState != ValueState.Dirty)
            {
                return;
            }

            var newValue = GetValue();
            // On the first update the stored field is still default(TValue), so a fetched value
            // equal to it stays in Default rather than Updated.
            if (ValuesEqual(value, newValue))
            {
                ValueState = ValueState.Default;
            }
            else
            {
                value = newValue;
                ValueState = ValueState.Updated;
            }
        }

        protected override void UpdateDirtyProperties()
        {
            base.UpdateDirtyProperties();

            if (ValueState != ValueState.Dirty)
            {
                return;
            }

            UpdateValue();
        }

        protected override void CollectUpdatedPropertyNames(ISet<string> updatedPropertyNames)
        {
            base.CollectUpdatedPropertyNames(updatedPropertyNames);

            if (ValueState != ValueState.Updated)
            {
                return;
            }

            updatedPropertyNames.Add(nameof (IDeviceProperty<TValue>.Value));
        }

        protected override void MakeUpdatedPropertiesDefault()
        {
            base.MakeUpdatedPropertiesDefault();

            if (ValueState != ValueState.Updated)
            {
                return;
            }

            ValueState = ValueState.Default;
        }

        #endregion
    }
}
