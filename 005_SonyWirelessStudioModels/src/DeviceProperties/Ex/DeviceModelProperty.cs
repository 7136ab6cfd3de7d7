/*
 * Holds a device model selection that follows a device status. The subclass supplies the list of
 * selectable model infos, and the current value is the entry whose Type matches the status's
 * DeviceModel. If no entry matches, the value is the first entry, and if the list is empty it is
 * DeviceModelInfo.Void. InternalInitialize builds the list, computes the enabled state and then
 * subscribes to status changes, which Cleanup undoes. After that, a RunningMode change recomputes
 * the enabled state and a DeviceModel change recomputes the value, each inside
 * UpdateAndRaiseAllProperties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;
using PropertyChangedEventHelper = Sony.WirelessStudio.Toolkit.PropertyChangedEventHelper;

namespace Sony.WirelessStudio.Models.DeviceProperties.Ex
{
    internal abstract class DeviceModelProperty<TDeviceContext> :
        DevicePropertyBase,
        ISelectableDeviceProperty<IDeviceModelInfo>,
        IDeviceProperty<DeviceModel>
        where TDeviceContext : IDeviceContext
    {
        public DeviceModelProperty(TDeviceContext deviceContext, string propertyID) :
            base(propertyID)
        {
            if (deviceContext == null)
            {
                throw new ArgumentNullException(nameof(deviceContext));
            }

            DeviceContext = deviceContext;

            //InternalAvailableValues は、ロックなしでAvailableValuesに渡してはならない。
            InternalAvailableValues = new List<IDeviceModelInfo>();
            // The engine is resolved once, here, from the service locator, and kept for subclasses
            // to use.
            Engine = ServiceLocator.GetInstance<IEngine>();
        }

        protected abstract List<IDeviceModelInfo> CreateAvailableValues();

        protected TDeviceContext DeviceContext { get; }
        protected IEngine Engine { get; }

        protected override void InternalInitialize()
        {
            // The list is filled before the value is chosen. Because the list starts empty and the
            // value starts as Void, a subclass that returns an empty list leaves the value as Void
            // and marks nothing dirty.
            UpdateAvailableValues();
            UpdateEnabled();
            // This runs after both updates, so the dirty marks they set are the ones it clears.
            // The subscription comes last.
            ClearPropertiesDirty();

            PropertyChangedEventHelper.Observe(DeviceContext.Status, DeviceStatus_PropertyChanged);
        }

        /// <summary>
        /// Cleanupは、プロパティ監視を止める処理だけ書く
        /// </summary>
        public override void Cleanup()
        {
            //無線モデルのObserverを止める
            PropertyChangedEventHelper.Unobserve(DeviceContext.Status, DeviceStatus_PropertyChanged);
        }

        private IDeviceModelInfo _value = DeviceModelInfo.Void;
        /// <summary>
        /// The explicit interface exposes only the model enum of the current info.
        /// </summary>
        DeviceModel IDeviceProperty<DeviceModel>.Value => Value.Type;
        public IDeviceModelInfo Value
        {
            get
            {
                lock (this)
                {
                    return _value;
                }
            }
            private set
            {
                // The comparison is by reference, so an equal but distinct info object still
                // counts as a change, marks Value dirty and calls OnValueChanged.
                if (!ReferenceEquals(_value, value))
                {
                    _value = value;
                    MakePropertyDirty(nameof(Value));
                    OnValueChanged();
                }
            }
        }

        public IEnumerable<IDeviceModelInfo> AvailableValues
        {
            get
            {
                lock (this)
                {
                    // ToArray hands out a snapshot, so callers can enumerate it without holding
                    // the lock while the internal list is replaced.
                    return InternalAvailableValues.ToArray();
                }
            }
        }

        //Lockしてからしか呼び出してはならない
        private void UpdateValue()
        {
            if (InternalAvailableValues.Count == 0)
            {
                Value = DeviceModelInfo.Void;
                return;
            }

            // Example: with the list [A (type X), B (type Y)] and status model Y, index is 1 and
            // the value is B. With status model Z, index is -1 and the value falls back to A.
            var index = InternalAvailableValues.FindIndex(x => x.Type == DeviceContext.Status.DeviceModel);
            Value = index == -1 ? InternalAvailableValues[0] : InternalAvailableValues[index];
        }

        protected virtual void OnValueChanged()
        {
        }

        /// <summary>
        /// ロックなしでの書き込みを禁止
        /// </summary>
        private List<IDeviceModelInfo> InternalAvailableValues { get; }

        private void UpdateAvailableValues()
        {
            var newValues = CreateAvailableValues();
            // Lists are compared by position and reference, so the same objects in a new order
            // count as different. They still replace the list and recompute the value.
            if (!ValueCollectionsEqual(newValues, InternalAvailableValues))
            {
                InternalAvailableValues.Clear();
                InternalAvailableValues.AddRange(newValues);
                MakePropertyDirty(nameof(AvailableValues));
                OnAvailableValuesChanged();
            }
        }

        private void OnAvailableValuesChanged()
        {
            UpdateValue();
        }

        private bool ValueCollectionsEqual(IList<IDeviceModelInfo> c1, IList<IDeviceModelInfo> c2)
        {
            if (c1.Count != c2.Count)
            {
                return false;
            }

            for (var i = 0; i < c1.Count; i++)
            {
                if (!ReferenceEquals(c1[i], c2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        protected override bool CheckEnabled()
        {
            // Selecting a model is enabled only while the device is offline, and any other running
            // mode disables it.
            if (DeviceContext.Status.RunningMode != RunningMode.Offline)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 無線モデルが利用できるかどうか。
        /// </summary>
        protected bool DeviceModelIsAvailable(DeviceModel deviceModel)
        {
            // This goes through AvailableValues, so it takes the lock and scans a copy. It returns
            // false when the list is empty.
            foreach (var value in AvailableValues)
            {
                if (value.Type == deviceModel)
                {
                    return true;
                }
            }
            return false;
        }

        private void DeviceStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Status properties other than these two return here, so they trigger no update pass.
            switch (e.PropertyName)
            {
                case nameof(DeviceContext.Status.RunningMode):
                case nameof(DeviceContext.Status.DeviceModel):
                    break;
                default:
                    return;
            }

            UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    case nameof(DeviceContext.Status.RunningMode):
                        UpdateEnabled();
                        break;
                    case nameof(DeviceContext.Status.DeviceModel):
                        UpdateValue();
                        break;
                }
            });
        }
    }
}
