using System;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// An InternalSG Source Item.
    /// </summary>
    public class InternalSGSourceItem : ItemsSourceItemBase<InternalSG>
    {
        private string stringValue;

        public InternalSGSourceItem(InternalSG value, string stringValue)
            : base(value)
        {
            this.stringValue = stringValue;
        }

        /// <summary>
        /// String value.
        /// </summary>
        public override string StringValue
        {
            get { return this.stringValue; }
        }
    }

    /// <summary>
    /// A InternalSGSourceProvider.
    /// </summary>
    public class InternalSGSource : DevicePropertyItemsSourceBase<InternalSG, InternalSGSourceItem>
    {
        #region Constructors

        /// <summary>
        /// Create instance.
        /// </summary>
        /// <param name="receiverChannel">The receiver channel.</param>
        public InternalSGSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(TXPropertyIDs.InternalSG)
                as ISelectableDeviceProperty<InternalSG>)
        { }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="deviceProperty">The device propert to provide source.</param>
        public InternalSGSource(ISelectableDeviceProperty<InternalSG> deviceProperty)
            : base(deviceProperty, true)
        { }

        #endregion


        /// <summary>
        /// Create the instance of InternalSGSourceItem class.
        /// </summary>
        /// <param name="value">The instance of InternalSG.</param>
        /// <returns></returns>
        protected override InternalSGSourceItem CreateItemFor(InternalSG value)
        {
            // The display text is computed once when the item is created and does not change
            // afterwards.
            return new InternalSGSourceItem(value, value.ToDisplayName());
        }

        /// <summary>
        /// Evaluate if the value is contained by the source item.
        /// </summary>
        /// <param name="item">The instance to be evaluated.</param>
        /// <param name="value">The instance which is required to contain or not.</param>
        /// <returns></returns>
        protected override bool ItemIsForValue(InternalSGSourceItem item, InternalSG value)
        {
            return (item.Value == value);
        }

        /// <summary>
        /// Get the instance of InternalSG from the source item.
        /// </summary>
        /// <param name="item">The item to get InternalSG.</param>
        /// <returns>The instance of InternalSG.</returns>
        protected override InternalSG ValueFor(InternalSGSourceItem item)
        {
            return item.Value;
        }

        /// <summary>
        /// Create the item for NoData InternalSG.
        /// </summary>
        /// <returns>The item for NoData.</returns>
        protected override InternalSGSourceItem CreateItemForNoData()
        {
            // Uses the NoData text in place of a display name, so that state shows the shared
            // placeholder.
            return new InternalSGSourceItem(InternalSG.None,
                CommonConstants.NoData);
        }
    }
}
