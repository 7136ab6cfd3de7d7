using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// A DestinationInfoSourceItem.
    /// </summary>
    public class DestinationInfoSourceItem
    : ItemsSourceItemBase<DestinationInfo>
    {
        /// <summary>
        /// Creates a new instance of DestinationInfoSourceItem class.
        /// </summary>
        /// <param name="value"></param>
        public DestinationInfoSourceItem(DestinationInfo value)
            : base(value)
        { }


        /// <summary>
        /// Gets display string.
        /// </summary>
        public override string StringValue
        {
            // The display text is the destination name.
            get { return this.Value.Name; }
        }
    }

    /// <summary>
    /// A DestinationInfoSource.
    /// </summary>
    public class DestinationInfoSource : DevicePropertyItemsSourceBase<DestinationInfo, DestinationInfoSourceItem>
    {
        /// <summary>
        /// Creates a new instance of the DestinationInfoSource class.
        /// </summary>
        /// <param name="receiver">A receiver.</param>
        public DestinationInfoSource(IReceiver receiver)
            : this(receiver.GetProperty(RXPropertyIDs.Destination)
                as ISelectableDeviceProperty<DestinationInfo>)
        { }

        /// <summary>
        /// Creates a new instance of the DestinationInfoSource class.
        /// </summary>
        /// <param name="deviceProperty">The device property.</param>
        public DestinationInfoSource(ISelectableDeviceProperty<DestinationInfo> deviceProperty)
            : base(deviceProperty, true)
        { }


        /// <summary>
        /// The function to create new instance of a DestinationInfoSourceItem class.
        /// </summary>
        /// <param name="value">The value of the DestinationInfo.</param>
        /// <returns>A new instance of the DestinationInfoSourceItem class.</returns>
        protected override DestinationInfoSourceItem CreateItemFor(DestinationInfo value)
        {
            return new DestinationInfoSourceItem(value);
        }


        /// <summary>
        /// Function to get the DestinationInfo value from an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The DestinationInfo value.</returns>
        protected override DestinationInfo ValueFor(DestinationInfoSourceItem item)
        {
            return item.Value;
        }


        /// <summary>
        /// Function to check whether the DestinationInfo value is the DestinationInfo.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <param name="value">The DestinationInfo value to check.</param>
        /// <returns>True if the DestinationInfo value is the one; otherwise false.</returns>
        protected override bool ItemIsForValue(DestinationInfoSourceItem item, DestinationInfo value)
        {
            // Unlike band and band block, matching here uses the == operator on DestinationInfo.
            // That is reference equality unless the type overloads it, so the device must hand
            // back the same instances it listed.
            return item.Value == value;
        }
    }
}
