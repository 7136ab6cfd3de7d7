using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// A BandBlockSourceItem.
    /// </summary>
    public class BandBlockSourceItem
    : ItemsSourceItemBase<BandBlockInfo>
    {
        /// <summary>
        /// Creates a new instance of BandBlockSourceItem class.
        /// </summary>
        /// <param name="value"></param>
        public BandBlockSourceItem(BandBlockInfo value)
            : base(value)
        { }


        /// <summary>
        /// Gets display string.
        /// </summary>
        public override string StringValue
        {
            // The display text comes from the block name, which for the no-function entry is the
            // shared NoFunction text.
            get { return this.Value.Name; }
        }
    }

    /// <summary>
    /// A BandBlockSource.
    /// </summary>
    public class BandBlockSource : DevicePropertyItemsSourceBase<BandBlockInfo, BandBlockSourceItem>
    {
        /// <summary>
        /// Creates a new instance of the BandBlockSource class.
        /// </summary>
        /// <param name="receiver">A receiver.</param>
        public BandBlockSource(IReceiver receiver)
            : this(receiver.GetProperty(RXPropertyIDs.BandBlock)
                as ISelectableDeviceProperty<BandBlockInfo>)
        { }


        /// <summary>
        /// Creates a new instance of the BandBlockSource class.
        /// </summary>
        /// <param name="deviceProperty">The device property.</param>
        public BandBlockSource(ISelectableDeviceProperty<BandBlockInfo> deviceProperty)
            : base(deviceProperty, true)
        { }


        /// <summary>
        /// The function to create new instance of a BandBlockSourceItem class.
        /// </summary>
        /// <param name="value">The value of the BandBlock.</param>
        /// <returns>A new instance of the BandBlockSourceItem class.</returns>
        protected override BandBlockSourceItem CreateItemFor(BandBlockInfo value)
        {
            return new BandBlockSourceItem(value);
        }


        /// <summary>
        /// Function to get the BandBlock value from an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The BandBlock value.</returns>
        protected override BandBlockInfo ValueFor(BandBlockSourceItem item)
        {
            return item.Value;
        }


        /// <summary>
        /// Function to check whether the BandBlock value is the BandBlock.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <param name="value">The BandBlock value to check.</param>
        /// <returns>True if the BandBlock value is the one; otherwise false.</returns>
        protected override bool ItemIsForValue(BandBlockSourceItem item, BandBlockInfo value)
        {
            // Matched by Code, so separate BandBlockInfo instances with the same code select the
            // same item.
            return item.Value.Code == value.Code;
        }


        /// <summary>
        /// Function to create new instance of a BandBlockSourceItem class.
        /// </summary>
        /// <returns>A new instance of the BandBlockSourceItem class.</returns>
        protected override BandBlockSourceItem CreateItemForNoFunction()
        {
            // Uses BandBlockCode.NoFunction so the device's no-function value matches this item by
            // Code.
            return new BandBlockSourceItem(new BandBlockInfo(BandBlockCode.NoFunction, CommonConstants.NoFunction));
        }
    }
}
