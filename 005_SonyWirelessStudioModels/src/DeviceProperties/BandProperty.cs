/*
 * Presents one band property built from two sources, a utility band property and a receiver band
 * property. IsEnabled, IsNoFunction, IsNoData, Value and data-context requests are forwarded to
 * whichever source is current. The current source is chosen at construction and again whenever
 * either source reports an IsNoFunction change. Initialize attaches handlers to both sources and
 * Cleanup detaches the same ones. Change notifications from the sources are raised again under the
 * same names, and data-context changes from either source are raised again as this object's own.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Utilities;
    using Sony.WirelessStudio.Toolkit;
    using System;
    using System.ComponentModel;

    internal class BandProperty : ObservableObject, IDeviceProperty<BandInfo>, IDeviceProperty, IDeviceProperty<BandCode>, IInitialize, GalaSoft.MvvmLight.ICleanup, IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>
    {
        private IDeviceProperty<BandInfo> currentBandProperty;

        internal BandProperty(IDeviceProperty<BandInfo> utilityBandProperty, IDeviceProperty<BandInfo> receiverBandProperty)
        {
            if (utilityBandProperty == null)
            {
                throw new ArgumentNullException("utilityBandProperty");
            }

            if (receiverBandProperty == null)
            {
                throw new ArgumentNullException("receiverBandProperty");
            }

            // Both sources must also provide a channel plan group data context, because
            // RequestDataContext and the event subscriptions cast them to that interface.
            if (!(utilityBandProperty is IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>))
            {
                throw new ArgumentNullException("utilityBandProperty does not implement a required interface", "utilityBandProperty");
            }

            if (!(receiverBandProperty is IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>))
            {
                throw new ArgumentNullException("receiverBandProperty does not implement a required interface", "receiverBandProperty");
            }

            this.UtilityBandProperty = utilityBandProperty;
            this.ReceiverBandProperty = receiverBandProperty;
            // The utility source is checked first, so at construction it wins unless its
            // IsNoFunction is true. In that case the receiver source is used, even if it has no
            // function either.
            this.UpdateCurrentBandProperty(this.UtilityBandProperty, this.ReceiverBandProperty);
        }

        private IDeviceProperty<BandInfo> UtilityBandProperty { get; }

        private IDeviceProperty<BandInfo> ReceiverBandProperty { get; }

        private IDeviceProperty<BandInfo> CurrentBandProperty
        {
            get
            {
                return this.currentBandProperty;
            }

            // Switching sources changes what every forwarded member returns, so IsEnabled,
            // IsNoData and Value are raised here. IsNoFunction is raised by the change handler
            // that caused the switch.
            set
            {
                if (this.currentBandProperty != value)
                {
                    this.currentBandProperty = value;

                    this.RaisePropertyChanged("IsEnabled");
                    this.RaisePropertyChanged("IsNoData");
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        public void Initialize()
        {
            PropertyChangedEventHelper.Observe(this.UtilityBandProperty, this.UtilityBandProperty_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.ReceiverBandProperty, this.ReceiverBandProperty_PropertyChanged);

            (this.UtilityBandProperty as IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>).DataContextChanged += this.GroupDataContextProvider_DataContextChanged;
            (this.ReceiverBandProperty as IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>).DataContextChanged += this.GroupDataContextProvider_DataContextChanged;
        }

        public void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.UtilityBandProperty, this.UtilityBandProperty_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.ReceiverBandProperty, this.ReceiverBandProperty_PropertyChanged);

            (this.UtilityBandProperty as IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>).DataContextChanged -= this.GroupDataContextProvider_DataContextChanged;
            (this.ReceiverBandProperty as IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>).DataContextChanged -= this.GroupDataContextProvider_DataContextChanged;
        }

        public bool IsEnabled
        {
            get
            {
                return this.CurrentBandProperty.IsEnabled;
            }
        }

        public bool IsNoFunction
        {
            get
            {
                return this.CurrentBandProperty.IsNoFunction;
            }
        }

        public bool IsNoData
        {
            get
            {
                return this.CurrentBandProperty.IsNoData;
            }
        }

        public BandInfo Value
        {
            get
            {
                return this.CurrentBandProperty.Value;
            }
        }

        /// <summary>
        /// This explicit interface view returns only the band code of the current BandInfo.
        /// </summary>
        BandCode IDeviceProperty<BandCode>.Value
        {
            get
            {
                return this.Value.Code;
            }
        }

        /// <summary>
        /// The lock serializes requests through this object. The data context comes from whichever
        /// source is current when the call is made.
        /// </summary>
        public IChannelPlanGroupDataContext RequestDataContext()
        {
            lock (this)
            {
                return (this.CurrentBandProperty as IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>).RequestDataContext();
            }
        }

        public event EventHandler DataContextChanged;

        /// <summary>
        /// bandPropertyToCheck is the preferred source, and otherBandProperty is used only when the
        /// preferred one reports IsNoFunction.
        /// </summary>
        private void UpdateCurrentBandProperty(IDeviceProperty<BandInfo> bandPropertyToCheck, IDeviceProperty<BandInfo> otherBandProperty)
        {
            this.CurrentBandProperty = bandPropertyToCheck.IsNoFunction ? otherBandProperty : bandPropertyToCheck;
        }

        private void UtilityBandProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnSubBandPropertyPropertyChanged(sender, e.PropertyName);
        }

        private void ReceiverBandProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnSubBandPropertyPropertyChanged(sender, e.PropertyName);
        }

        private void OnSubBandPropertyPropertyChanged(object sender, string propertyName)
        {
            switch (propertyName)
            {
                // The source that raised the change becomes the preferred one. For example, if the
                // receiver source's IsNoFunction turns false while the utility source is current,
                // the receiver source takes over. If it turns true, the utility source is used.
                case "IsNoFunction":
                    if (sender == this.UtilityBandProperty)
                    {
                        this.UpdateCurrentBandProperty(this.UtilityBandProperty, this.ReceiverBandProperty);
                    }
                    else
                    {
                        this.UpdateCurrentBandProperty(this.ReceiverBandProperty, this.UtilityBandProperty);
                    }

                    this.RaisePropertyChanged("IsNoFunction");
                    break;

                // These names are forwarded even when they come from the source that is not
                // current, so listeners may re-read a value that did not change.
                case "IsEnabled":
                    this.RaisePropertyChanged("IsEnabled");
                    break;

                case "IsNoData":
                    this.RaisePropertyChanged("IsNoData");
                    break;

                case "Value":
                    this.RaisePropertyChanged("Value");
                    break;
            }
        }

        /// <summary>
        /// The sender is replaced with this object, so listeners see the combined property as the
        /// source of the change.
        /// </summary>
        private void GroupDataContextProvider_DataContextChanged(object sender, EventArgs e)
        {
            this.DataContextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
