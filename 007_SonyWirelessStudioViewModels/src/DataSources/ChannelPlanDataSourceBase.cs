/*
 * Base for selectable channel-plan values, each with a Name and an IsRecommended flag, that can
 * hide or mark values that are not recommended. When EnableDisplayOnlyRecommendedData is on and
 * the display setting is OnlyRecommendedGpCh, the available list keeps only recommended values,
 * and any other value shown gets its name in parentheses. AllValues lists every value from the
 * device without this filter, and is empty when the property has no function or no data. A change
 * to the display type or to the recommended set, or toggling the flag, clears the value, rebuilds
 * both lists and reloads the value from the device. Initialize subscribes weakly to both sources
 * and Cleanup unsubscribes.
 */
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public abstract class ChannelPlanDataSourceBase<TValue> : SelectableDevicePropertySource<TValue>
        where TValue : IChannelPlanData
    {
        public ChannelPlanDataSourceBase(ISelectableDeviceProperty<TValue> deviceProperty)
            : base(deviceProperty, (value) => value.Name, null)
        {
            // Both services are fetched from Context.Instance.ModelLocator at construction.
            this.GpChDisplaySetting = Context.Instance.ModelLocator.GetInstance<IGpChDisplaySetting>();
            this.RecommendedGpCh = Context.Instance.ModelLocator.GetInstance<IRecommendedGpCh>();
            this.AllValues = new ObservableCollection<DevicePropertyValueSource<TValue>>();
        }

        public override void Initialize()
        {
            base.Initialize();

            PropertyChangedEventHelper.ObserveWeakly(this.GpChDisplaySetting, this.GpChDisplaySetting_PropertyChanged);
            // Added through WeakEventManager so this handler does not keep the source alive;
            // Cleanup removes it with the same arguments.
            WeakEventManager<IRecommendedGpCh, EventArgs>.AddHandler(RecommendedGpCh, "Updated", RecommendedGpCh_Updated);
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(this.GpChDisplaySetting, this.GpChDisplaySetting_PropertyChanged);
            WeakEventManager<IRecommendedGpCh, EventArgs>.RemoveHandler(RecommendedGpCh, "Updated", RecommendedGpCh_Updated);

            base.Cleanup();
        }

        protected IGpChDisplaySetting GpChDisplaySetting { get; }

        protected IRecommendedGpCh RecommendedGpCh { get; }

        protected override void InitializeValueSource(DevicePropertyValueSource<TValue> valueSource)
        {
            base.InitializeValueSource(valueSource);

            // Each value source gets its own converter, built from the state of
            // EnableDisplayOnlyRecommendedData at that moment.
            valueSource.ValueToString = this.CreateValueToStringConverter();
        }

        protected virtual Func<TValue, string> CreateValueToStringConverter()
        {
            if (EnableDisplayOnlyRecommendedData)
            {
                var gpChDisplaySetting = this.GpChDisplaySetting;
                // DisplayType is read each time a value is converted. Example: with
                // OnlyRecommendedGpCh set, a value named A that is not recommended shows as "(A)",
                // while recommended values show their bare name.
                return (value) => gpChDisplaySetting.DisplayType == GpChDisplayType.OnlyRecommendedGpCh && !value.IsRecommended ?
                    "(" + value.Name + ")" : value.Name;
            }
            return (value) => value.Name;
        }

        protected override IEnumerable<TValue> CreateAvailableValues()
        {
            if (EnableDisplayOnlyRecommendedData)
            {
                // Where is lazy, so DisplayType is read when the sequence is enumerated, not when
                // it is returned.
                return this.DeviceProperty.AvailableValues.Where((value) => GpChDisplaySetting.DisplayType == GpChDisplayType.OnlyRecommendedGpCh ? (value.IsRecommended == true) : true);
            }
            return this.DeviceProperty.AvailableValues;
        }

        protected override void UpdateAvailableValues()
        {
            base.UpdateAvailableValues();

            // AllValues is rebuilt every time the filtered list is.
            UpdateAllValues();
        }

        public ObservableCollection<DevicePropertyValueSource<TValue>> AllValues { get; }

        protected virtual void UpdateAllValues()
        {
            this.AllValues.Clear();
            if (false == this.DeviceProperty.IsNoFunction && false == this.DeviceProperty.IsNoData)
            {
                foreach (var each in this.DeviceProperty.AvailableValues)
                {
                    // Created through the same path as the filtered values, so these entries also
                    // get the parenthesising converter.
                    this.AllValues.Add(CreateAndInitializeValueSource(each));
                }
            }
            
        }

        private bool enableDisplayOnlyRecommendedData = true;

        public bool EnableDisplayOnlyRecommendedData
        {
            get { return this.enableDisplayOnlyRecommendedData; }
            set
            {
                if (this.enableDisplayOnlyRecommendedData != value)
                {
                    this.enableDisplayOnlyRecommendedData = value;
                    UpdateAvailableValuesAndValue();
                }
            }
        }

        protected void UpdateAvailableValuesAndValue()
        {
            // The value is cleared first, then the lists are rebuilt, then the value is reloaded
            // from the device property into the rebuilt lists.
            MakeValueEmpty();
            UpdateAvailableValues();
            UpdateValueWithDeviceProperty();
        }

        private void RecommendedGpCh_Updated(object sender, EventArgs e)
        {
            // The rebuild runs on the UI thread through DispatcherHelper, the same as for a
            // display-type change.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                UpdateAvailableValuesAndValue();
            });
        }

        private void GpChDisplaySetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DisplayType affects the filter and the converters.
            if (e.PropertyName == "DisplayType")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    GpChDisplaySetting_DisplayTypeChanged();
                });
            }
        }

        private void GpChDisplaySetting_DisplayTypeChanged()
        {
            UpdateAvailableValuesAndValue();
        }
    }
}
