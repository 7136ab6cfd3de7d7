/*
 * Presents a boolean device property as a two-entry choice, Off at index 0 and On at index 1.
 * Value, SelectedIndex and SelectedItem are three views of one cached bool. The cache is reloaded
 * from the device property after the property changes, after a synchronous change and when an
 * asynchronous change task finishes. A write from the UI updates the cache, raises changes for all
 * three views, then calls the base ChangeValue.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using System.Collections.ObjectModel;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class BoolDevicePropertySource : StandardDevicePropertySourceBase<IDeviceProperty<bool>>
    {
        private bool value;

        public BoolDevicePropertySource(IDeviceProperty<bool> deviceProperty) : base(deviceProperty)
        {
            // The order matches SelectedIndex: false maps to index 0 (Off) and true to index 1
            // (On).
            Items = new ObservableCollection<string>();
            Items.Add(CommonConstants.Off);
            Items.Add(CommonConstants.On);

            UpdateValue();
        }

        public BoolDevicePropertySource(IDevicePropertyBag devicePropertyBag, string propertyID)
            : this(devicePropertyBag.GetProperty(propertyID) as IDeviceProperty<bool>)
        {
        }

        public bool Value
        {
            get { return this.value; }
            set
            {
                // ChangeValue runs only when the cached value actually changed, so writing the
                // same value never reaches the device.
                if (SetValue(value))
                {
                    this.ChangeValue(value);
                }
            }
        }

        private bool SetValue(bool value)
        {
            if (this.value != value)
            {
                this.value = value;
                this.RaisePropertyChanged(nameof(Value));
                this.RaisePropertyChanged(nameof(SelectedIndex));
                this.RaisePropertyChanged(nameof(SelectedItem));
                return true;
            }
            return false;
        }

        private void UpdateValue()
        {
            this.SetValue(DeviceProperty.Value);
        }

        public string SelectedItem { get { return this.Items[this.SelectedIndex]; } }

        public int SelectedIndex
        {
            get
            {
                return this.Value ? 1 : 0;
            }
            set
            {
                // Any index other than 1, including -1 from a cleared selection, becomes false.
                this.Value = (value == 1 ? true : false);
            }
        }

        public ObservableCollection<string> Items { get; }

        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();

            UpdateValue();
        }

        protected override void OnChangeValueSync()
        {
            UpdateValue();
        }

        /// <summary>
        /// The cache is reloaded whatever the task's result, so Value ends up following the device
        /// property rather than what was written.
        /// </summary>
        protected override void ValueChangerTask_Finished(ITask<ITaskResult> task)
        {
            UpdateValue();
        }
    }
}
