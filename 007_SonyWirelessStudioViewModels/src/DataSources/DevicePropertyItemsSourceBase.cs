/*
 * Base for view-model sources that present a selectable device property as an observable item list
 * with a selected index. UpdateItems chooses the list: a single placeholder for no function or no
 * data, otherwise one item per available value, followed by selecting the item for the device's
 * current value. There are two ways to change the selection. The public SelectedIndex is the
 * user's path and writes the chosen value to the device through OnUISelectionChanged.
 * InternalSelectedIndex is used for device-driven updates and only raises notifications. Changes
 * to the device's availability flags or available values rebuild the list, and value changes or
 * finished change tasks re-select.
 */
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public abstract class DevicePropertyItemsSourceBase<TValue, TItem> : StandardDevicePropertySourceBase<ISelectableDeviceProperty<TValue>> where TItem : ItemsSourceItemBase
    {
        /// <summary>
        /// Backing index shared by both selection paths; -1 means no selection.
        /// </summary>
        protected int selectedIndex = -1;

        /// <summary>
        /// With no device property, the list starts in the no-function state. If the subclass gives
        /// no placeholder, that is an empty list with index -1.
        /// </summary>
        public DevicePropertyItemsSourceBase()
        {
            this.Items = new ObservableCollection<TItem>();
            this.UpdateItemsForNoFunction();
        }

        // ModelとViewModelの値がズレないように、UpdateItems()が呼ばれるとき、
        // Lockedプロパティが参照されるため、UpdateItems()はコンストラクタではなく外から呼ばれるようにする。
        public DevicePropertyItemsSourceBase(ISelectableDeviceProperty<TValue> deviceProperty, bool shouldUpdateItems = true)
            : base(deviceProperty)
        {
            this.Items = new ObservableCollection<TItem>();

            // Subclasses that need their own fields when building items pass false and call
            // UpdateItems themselves after setting those fields.
            if (shouldUpdateItems)
            {
                this.UpdateItems();
            }
        }

        public ObservableCollection<TItem> Items { get; }

        /// <summary>
        /// Setting an index different from the current one notifies and then writes the selected
        /// item's value to the device. Setting the same index does nothing.
        /// </summary>
        public virtual int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                if (this.selectedIndex != value)
                {
                    this.selectedIndex = value;
                    this.RaisePropertyChanged("SelectedIndex");

                    this.OnUISelectionChanged();
                }
            }
        }

        /// <summary>
        /// Same as SelectedIndex but calls OnInternalSelectionChanged, so moves made while
        /// rebuilding or syncing from the device are not written back.
        /// </summary>
        private int InternalSelectedIndex
        {
            set
            {
                if (this.selectedIndex != value)
                {
                    this.selectedIndex = value;
                    this.RaisePropertyChanged("SelectedIndex");

                    this.OnInternalSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Returns null (default) when the index is -1 or beyond the list, for example during a
        /// rebuild.
        /// </summary>
        public TItem SelectedItem
        {
            get
            {
                if (0 <= this.SelectedIndex && this.SelectedIndex < this.Items.Count)
                {
                    return this.Items[this.SelectedIndex];
                }
                else
                {
                    return default(TItem);
                }
            }
        }

        protected abstract TItem CreateItemFor(TValue value);

        protected abstract TValue ValueFor(TItem item);

        protected abstract bool ItemIsForValue(TItem item, TValue value);

        protected virtual void UpdateItems()
        {
            // NoFunctionの場合は、NoFunction用のアイテム
            if (this.DeviceProperty.IsNoFunction)
            {
                this.UpdateItemsForNoFunction();
            }
            // NoDataの場合は、NoData用のアイテム
            else if (this.DeviceProperty.IsNoData)
            {
                this.UpdateItemsForNoData();
            }
            // それ以外の場合は、プロパティ値に対応したアイテム
            else
            {
                this.UpdateItemsForAvailableValues();
            }
        }

        private void UpdateItemsForAvailableValues()
        {
            // Clearing the selection internally first means no value is sent to the device while
            // the list is empty or partly filled.
            this.InternalSelectedIndex = -1;
            this.Items.Clear();
            foreach (var item in this.DeviceProperty.AvailableValues)
            {
                this.Items.Add(this.CreateItemFor(item));
            }

            this.UpdateSelectedIndex();
        }

        private void UpdateItemsForNoFunction()
        {
            this.UpdateItemsWithSingleItem(this.CreateItemForNoFunction());
        }

        private void UpdateItemsForNoData()
        {
            this.UpdateItemsWithSingleItem(this.CreateItemForNoData());
        }

        /// <summary>
        /// A null placeholder leaves an empty list with index -1. Otherwise the single item is
        /// selected at index 0.
        /// </summary>
        protected void UpdateItemsWithSingleItem(TItem item)
        {
            this.InternalSelectedIndex = -1;
            this.Items.Clear();
            if (item != null)
            {
                this.Items.Add(item);
                this.InternalSelectedIndex = 0;
            }
        }

        protected void UpdateSelectedIndex()
        {
            // In an unavailable state, index 0 points at the placeholder item. When there is none,
            // SelectedItem still returns null.
            if (this.IsAvailable)
            {
                this.UpdateSelectedIndexForAvailableValues(this.DeviceProperty.Value);
            }
            else
            {
                this.InternalSelectedIndex = 0;
            }
        }

        private void UpdateSelectedIndexForAvailableValues(TValue value)
        {
            // Linear search for the device value. If it is missing from the list, the index
            // becomes -1 rather than keeping a stale selection.
            int index;
            for (index = 0; index < this.Items.Count; index++)
            {
                if (this.ItemIsForValue(this.Items[index], value))
                {
                    break;
                }
            }

            this.InternalSelectedIndex = (index < this.Items.Count) ? index : -1;
        }

        protected virtual bool IsAvailable
        {
            get { return !this.DeviceProperty.IsNoFunction && !this.DeviceProperty.IsNoData; }
        }

        /// <summary>
        /// By default there are no placeholders, so a subclass that does not override these shows
        /// an empty list for the no-function and no-data states.
        /// </summary>
        protected virtual TItem CreateItemForNoFunction()
        {
            return default(TItem);
        }

        protected virtual TItem CreateItemForNoData()
        {
            return default(TItem);
        }
        protected override void ChangeValue<T>(T value)
        {
            base.ChangeValue(value);
        }
        protected virtual void ChangeValue(TValue value)
        {
            ChangeValue<TValue>(value);
        }

        // DeviceProperty.Value をUIスレッドで読みに行かないように修正。
        // こうしないと、データが揃ったタイミングで重い処理がUIスレッドに走ることがあり、パフォーマンス低下の原因になる。
        // 実際、データが揃ったタイミングで重い処理がUIスレッドに走る場面があり、
        // 起動まで遅くなる問題があったので、今回の修正を入れることにした。
        protected override void OnChangeValueSync()
        {
            DispatcherHelper.RunAsync(() =>
            {
                this.UpdateSelectedIndex();
            });
        }

        protected virtual void OnUISelectionChanged()
        {
            // With no item selected, nothing is written to the device.
            var item = this.SelectedItem;
            if (item == null)
            {
                return;
            }
            this.ChangeValue(this.ValueFor(item));
        }

        protected virtual void OnInternalSelectionChanged()
        {
        }

        protected override void OnDevicePropertyPropertyChanged(string propertyName)
        {
            base.OnDevicePropertyPropertyChanged(propertyName);
            // A changed list of available values rebuilds the items and re-selects.
            if (propertyName == "AvailableValues")
            {
                this.OnDevicePropertyAvailableValuesChanged();
            }
        }

        protected override void OnDevicePropertyIsNoFunctionChanged()
        {
            base.OnDevicePropertyIsNoFunctionChanged();
            this.UpdateItems();
        }

        protected override void OnDevicePropertyIsNoDataChanged()
        {
            base.OnDevicePropertyIsNoDataChanged();
            this.UpdateItems();
        }

        /// <summary>
        /// The list stays as it is, and only the selection follows the new device value.
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();
            this.UpdateSelectedIndex();
        }

        protected virtual void OnDevicePropertyAvailableValuesChanged()
        {
            this.UpdateItems();
        }

        /// <summary>
        /// After a value-change task finishes, the selection is re-read from the device value so it
        /// matches what the device holds.
        /// </summary>
        protected override void ValueChangerTask_Finished(ITask<ITaskResult> task)
        {
            this.UpdateSelectedIndex();
        }
    }
}
