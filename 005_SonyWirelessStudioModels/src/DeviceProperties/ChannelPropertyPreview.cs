/*
 * Lets a caller preview a channel choice without following the receiver. Selection uses a locally
 * stored channel number instead of the receiver's live CH. That number starts from the receiver's
 * CH at construction and changes only through SetValue, or when a changed list forces the first
 * channel after initialization.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using Sony.WirelessStudio.ModelInterfaces;
    using System;

    internal class ChannelPropertyPreview : ChannelProperty, IDevicePropertyEditor<IChannelPlanChannel>, IDevicePropertyEditor<ChannelInfo>
    {
        public ChannelPropertyPreview(
            IReceiverChannelStatus receiverChannelStatus,
            IChannelPlanDataContextProvider<IChannelPlanChannelDataContext> channelDataContextProvider)
            : base(receiverChannelStatus, channelDataContextProvider)
        {
            this.InternalValue = receiverChannelStatus.RxStatus.CH;
        }

        private ushort InternalValue
        {
            get;
            set;
        }

        protected override ushort GetSourceValue()
        {
            return this.InternalValue;
        }

        protected override void InternalInitialize()
        {
            base.InternalInitialize();
            // The base load ran OnAvailableValuesChanged while IsInitialized was false, so the
            // constructor's channel number was kept. UpdateValue now applies it.
            this.IsInitialized = true;
            this.UpdateValue();
        }

        public void SetValue(IChannelPlanChannel value)
        {
            this.SetValue(value.Index);
        }

        public void SetValue(ChannelInfo value)
        {
            this.SetValue(value.Index);
        }

        /// <summary>
        /// Only the index is stored and UpdateValue looks it up. An index missing from the list
        /// selects the first channel while InternalValue keeps the requested number.
        /// </summary>
        private void SetValue(UInt16 channelIndex)
        {
            bool modified = false;
            lock (this)
            {
                if (this.InternalValue != channelIndex)
                {
                    this.InternalValue = channelIndex;
                    modified = true;
                }
            }

            if (modified)
            {
                this.UpdateAndRaiseAllProperties(() => { this.UpdateValue(); });
            }
        }

        /// <summary>
        /// After initialization, any list change resets the selection to the first channel and
        /// stores its index. Before initialization, a non-empty list leaves Value as it was.
        /// </summary>
        protected override void OnAvailableValuesChanged()
        {
            if (this.InternalAvailableValues.Count == 0)
            {
                this.Value = ChannelProperty.InvalidValue;
            }
            else
            {
                if (this.IsInitialized)
                {
                    IChannelPlanChannel firstAvailableValue = this.InternalAvailableValues[0];
                    this.Value = firstAvailableValue;
                    this.InternalValue = this.Value.Index;
                }
            }
        }
    }
}
