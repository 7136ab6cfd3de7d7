using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// A BandSourceItem.
    /// </summary>
    public class BandSourceItem
    : ItemsSourceItemBase<BandInfo>
    {
        /// <summary>
        /// Creates a new instance of BandSourceItem class.
        /// </summary>
        /// <param name="value"></param>
        public BandSourceItem(BandInfo value)
            : base(value)
        { }


        /// <summary>
        /// Gets display string.
        /// </summary>
        public override string StringValue
        {
            // The display text is the band name, which for the no-function item is
            // CommonConstants.NoFunction.
            get { return this.Value.Name; }
        }
    }

    /// <summary>
    /// A BandSource.
    /// </summary>
    public class BandSource : DevicePropertyItemsSourceBase<BandInfo, BandSourceItem>
    {
        /// <summary>
        /// Creates a new instance of the BandSource class.
        /// </summary>
        /// <param name="receiver">A receiver.</param>
        public BandSource(IReceiver receiver)
            : this(receiver.GetProperty(RXPropertyIDs.UtilityBand)
                as ISelectableDeviceProperty<BandInfo>)
        { }


        /// <summary>
        /// Creates a new instance of the BandSource class.
        /// </summary>
        /// <param name="receiverChannel">A channel.</param>
        public BandSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(RXPropertyIDs.ReceiverBand)
                as ISelectableDeviceProperty<BandInfo>)
        { }


        /// <summary>
        /// Creates a new instance of the BandSource class.
        /// </summary>
        /// <param name="deviceProperty">The device property.</param>
        public BandSource(ISelectableDeviceProperty<BandInfo> deviceProperty)
            : base(deviceProperty, true)
        { }


        /// <summary>
        /// The function to create new instance of a BandSourceItem class.
        /// </summary>
        /// <param name="value">The value of the band.</param>
        /// <returns>A new instance of the BandSourceItem class.</returns>
        protected override BandSourceItem CreateItemFor(BandInfo value)
        {
            return new BandSourceItem(value);
        }


        /// <summary>
        /// Function to get the band value from an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The band value.</returns>
        protected override BandInfo ValueFor(BandSourceItem item)
        {
            return item.Value;
        }


        /// <summary>
        /// Function to check whether the band value is the band.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <param name="value">The band value to check.</param>
        /// <returns>True if the band value is the one; otherwise false.</returns>
        protected override bool ItemIsForValue(BandSourceItem item, BandInfo value)
        {
            // Items are matched by Code, not by reference, so a BandInfo arriving from the device
            // matches the item built from an earlier instance with the same code.
            return item.Value.Code == value.Code;
        }

        /// <summary>
        /// Function to create new instance of a BandSourceItem class.
        /// </summary>
        /// <returns>A new instance of the BandSourceItem class.</returns>
        protected override BandSourceItem CreateItemForNoFunction()
        {
            // The no-function entry is built with BandCode.NoFunction so that the Code comparison
            // above can match it.
            return new BandSourceItem(new BandInfo(BandCode.NoFunction, CommonConstants.NoFunction));
        }
    }
}
