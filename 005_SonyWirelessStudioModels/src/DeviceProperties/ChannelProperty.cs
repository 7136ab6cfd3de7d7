/*
 * Exposes a receiver channel as a selectable property. Its choices come from a channel plan data
 * context, and its value follows the receiver's current channel number. Initialization loads the
 * channel list from the provider, which rebuilds the available values and picks the value, then
 * subscribes to receiver status and data-context changes. A CH change repeats the value lookup and
 * a data-context change reloads the list, both through UpdateAndRaiseAllProperties. The same
 * channels can also be read as ChannelInfo objects, which are built on demand.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using log4net;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.DeviceProperties.Ex;
    using Sony.WirelessStudio.Models.Utilities;
    using Sony.WirelessStudio.Toolkit;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    internal class ChannelProperty : DevicePropertyBase, ISelectableDeviceProperty<IChannelPlanChannel>, IDeviceProperty<IChannelPlanChannel>, IDeviceProperty, ISelectableDeviceProperty<ChannelInfo>, IDeviceProperty<ChannelInfo>
    {
        /// <summary>
        /// The new modifier hides the inherited Log with a logger named for this type.
        /// </summary>
        private static readonly new ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// This empty channel is used whenever no channels are available, and the field holds it
        /// until the first list is loaded.
        /// </summary>
        protected static readonly IChannelPlanChannel InvalidValue = ChannelPlanChannel.Empty;
        private IChannelPlanChannel _value = InvalidValue;

        internal ChannelProperty(
            IReceiverChannelStatus receiverChannelStatus,
            IChannelPlanDataContextProvider<IChannelPlanChannelDataContext> channelDataContextProvider)
            : base(String.Empty)
        {
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            if (channelDataContextProvider == null)
            {
                throw new ArgumentNullException("channelDataContextProvider");
            }

            this.ReceiverChannelStatus = receiverChannelStatus;

            this.ChannelDataContextProvider = channelDataContextProvider;

            this.ChannelPlanChannelInfos = new List<ChannelPlanChannelInfo>();

            this.InternalAvailableValues = new List<IChannelPlanChannel>();
        }

        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        private IChannelPlanDataContextProvider<IChannelPlanChannelDataContext> ChannelDataContextProvider { get; }

        protected override void InternalInitialize()
        {
            this.UpdateChannelPlanChannelInfos();
            // The initial load marks Value and AvailableValues dirty through MakePropertyDirty.
            // Those flags are cleared here, before the status and data-context handlers are
            // attached.
            this.ClearPropertiesDirty();
            PropertyChangedEventHelper.Observe(this.ReceiverChannelStatus.RxStatus, this.ReceiverChannelRxStatus_PropertyChanged);
            this.ChannelDataContextProvider.DataContextChanged += this.ChannelDataContextProvider_DataContextChanged;
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.ReceiverChannelStatus.RxStatus, this.ReceiverChannelRxStatus_PropertyChanged);
            this.ChannelDataContextProvider.DataContextChanged -= this.ChannelDataContextProvider_DataContextChanged;
        }

        public IChannelPlanChannel Value
        {
            get
            {
                lock (this)
                {
                    return this._value;
                }
            }

            // ValuesEqual compares references, so assigning the same channel object again marks
            // nothing dirty.
            protected set
            {
                if (!ValuesEqual(this._value, value))
                {
                    this._value = value;
                    this.MakePropertyDirty("Value");
                    this.OnValueChanged();
                }
            }
        }

        ChannelInfo IDeviceProperty<ChannelInfo>.Value
        {
            get
            {
                return ValueToChannelInfo(this.Value);
            }
        }

        public IEnumerable<IChannelPlanChannel> AvailableValues
        {
            get
            {
                lock (this)
                {
                    // A copy is returned, so callers can enumerate it while the internal list is
                    // being replaced.
                    return this.InternalAvailableValues.ToArray();
                }
            }
        }

        IEnumerable<ChannelInfo> ISelectableDeviceProperty<ChannelInfo>.AvailableValues
        {
            get
            {
                lock (this)
                {
                    // The ChannelInfo view is built lazily and cached. UpdateAvailableValues
                    // resets the cache to null whenever the list changes, so the next read
                    // rebuilds it.
                    if (this.ReadOnlyAvailableChannelInfos == null)
                    {
                        List<ChannelInfo> channelInfos = new List<ChannelInfo>();
                        foreach (IChannelPlanChannel channel in this.InternalAvailableValues)
                        {
                            channelInfos.Add(ValueToChannelInfo(channel));
                        }

                        this.ReadOnlyAvailableChannelInfos = new ReadOnlyCollection<ChannelInfo>(channelInfos);
                    }

                    return this.ReadOnlyAvailableChannelInfos;
                }
            }
        }

        protected IReadOnlyCollection<ChannelInfo> ReadOnlyAvailableChannelInfos { get; set; }

        /// <summary>
        /// Picks the channel whose Index matches the source channel number. If no channel matches
        /// it falls back to the first channel, and if the list is empty it uses InvalidValue. For
        /// example, with channel indexes 1, 2 and 3 and a source value of 2, Value becomes the
        /// second channel. With a source value of 7, it becomes the first.
        /// </summary>
        protected virtual void UpdateValue()
        {
            if (this.InternalAvailableValues.Count == 0)
            {
                this.Value = InvalidValue;
            }
            else
            {
                int index = this.InternalAvailableValues.FindIndex(x => x.Index == this.GetSourceValue());
                this.Value = index == -1 ? this.InternalAvailableValues[0] : this.InternalAvailableValues[index];
            }
        }

        /// <summary>
        /// Subclasses can override this to select by a channel number other than the receiver's
        /// live CH.
        /// </summary>
        protected virtual ushort GetSourceValue()
        {
            return this.ReceiverChannelStatus.RxStatus.CH;
        }

        private void OnValueChanged()
        {
        }

        /// <summary>
        /// This compares references, not index, name or frequency, so equal-looking channels from
        /// different data contexts count as different.
        /// </summary>
        protected static bool ValuesEqual(IChannelPlanChannel value1, IChannelPlanChannel value2)
        {
            return value1 == value2;
        }

        private static ChannelInfo ValueToChannelInfo(IChannelPlanChannel value)
        {
            return new ChannelInfo(value.Index, value.Name, value.Frequency);
        }

        protected List<IChannelPlanChannel> InternalAvailableValues { get; }

        /// <summary>
        /// Copies the loaded channel plan infos into a new list so they can be compared element by
        /// element with the current available values.
        /// </summary>
        private List<IChannelPlanChannel> CreateAvailableValues()
        {
            List<IChannelPlanChannel> infos = new List<IChannelPlanChannel>();

            foreach (ChannelPlanChannelInfo channelInfo in this.ChannelPlanChannelInfos)
            {
                infos.Add(channelInfo);
            }

            return infos;
        }

        private void UpdateAvailableValues()
        {
            List<IChannelPlanChannel> availableValues = this.CreateAvailableValues();

            // The list is replaced only when its length or an element reference differs, so
            // reloading the same channel objects raises nothing and leaves Value untouched.
            if (!ValueCollectionsEqual(availableValues, this.InternalAvailableValues))
            {
                this.InternalAvailableValues.Clear();
                this.InternalAvailableValues.AddRange(availableValues);

                this.ReadOnlyAvailableChannelInfos = null;

                this.MakePropertyDirty("AvailableValues");
                this.OnAvailableValuesChanged();
            }
        }

        /// <summary>
        /// Subclasses override this to choose the value differently after the list changes.
        /// </summary>
        protected virtual void OnAvailableValuesChanged()
        {
            this.UpdateValue();
        }

        private Boolean ValueCollectionsEqual(IList<IChannelPlanChannel> c1, IList<IChannelPlanChannel> c2)
        {
            if (c1.Count != c2.Count)
            {
                return false;
            }

            for (int counter = 0; counter < c1.Count; counter++)
            {
                if (!ValuesEqual(c1[counter], c2[counter]))
                {
                    return false;
                }
            }

            return true;
        }

        private List<ChannelPlanChannelInfo> ChannelPlanChannelInfos { get; }

        /// <summary>
        /// Clears the list and copies AvailableChannelInfos from the provider's current data
        /// context. It then updates the available values and, if they changed, the value.
        /// </summary>
        private void UpdateChannelPlanChannelInfos()
        {
            this.ChannelPlanChannelInfos.Clear();
            IChannelPlanChannelDataContext channelPlanChannelDataContext = this.ChannelDataContextProvider.RequestDataContext();
            this.ChannelPlanChannelInfos.AddRange(channelPlanChannelDataContext.AvailableChannelInfos);
            this.OnChannelPlanChannelInfosChanged();
        }

        private void OnChannelPlanChannelInfosChanged()
        {
            this.UpdateAvailableValues();
        }

        private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only CH affects the value, so other RxStatus changes return before anything is
            // recomputed.
            if (e.PropertyName != "CH")
            {
                return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                if (e.PropertyName == "CH")
                {
                    this.UpdateValue();
                }
            });
        }

        private void ChannelDataContextProvider_DataContextChanged(object sender, EventArgs e)
        {
            // A new data context can bring a different channel plan, so the whole channel list is
            // reloaded.
            this.UpdateAndRaiseAllProperties(() => { this.UpdateChannelPlanChannelInfos(); });
        }
    }
}
