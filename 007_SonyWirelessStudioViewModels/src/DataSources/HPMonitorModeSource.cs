using Sony.WirelessStudio.ModelInterfaces;
using System.Linq;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// A HPMonitorModeSourceItem.
    /// </summary>
    public class HPMonitorModeSourceItem
    : ItemsSourceItemBase<HPMonitorMode>
    {
        /// <summary>
        /// Creates a new instance of HPMonitorModeSourceItem class.
        /// </summary>
        /// <param name="value"></param>
        public HPMonitorModeSourceItem(HPMonitorMode value)
            : base(value)
        { }

        /// <summary>
        /// Gets display string.
        /// </summary>
        public override string StringValue
        {
            // The display text is the mode's display name; the no-function item overrides it
            // below.
            get { return this.Value.ToDisplayName(); }
        }
    }

    /// <summary>
    /// A HPMonitorModeSourceItem.
    /// </summary>
    public class HPMonitorModeSourceNoFunctionItem
    : HPMonitorModeSourceItem
    {
        /// <summary>
        /// Creates a new instance of HPMonitorModeSourceItem class.
        /// </summary>
        public HPMonitorModeSourceNoFunctionItem()
            : base(HPMonitorMode.Unknown)
        { }

        /// <summary>
        /// Gets display string.
        /// </summary>
        public override string StringValue
        {
            // Fixed text, so the display does not depend on how ToDisplayName handles NoFunction.
            get { return Constants.CommonConstants.NoFunction; }
        }
    }

    /// <summary>
    /// Source to define UI list source which will show headphone PB mode designations.
    /// </summary>
    public class HPMonitorModeSource : DevicePropertyItemsSourceBase<HPMonitorMode, HPMonitorModeSourceItem>
    {
        /// <summary>
        /// Creates a new instance of the HPMonitorModeSource class.
        /// </summary>
        /// <param name="pbUnit">A portable base unit.</param>
        public HPMonitorModeSource(IPortableBaseUnit pbUnit)
            : this(pbUnit.GetProperty(PBPropertyIDs.HPMonitorMode) as ISelectableDeviceProperty<HPMonitorMode>)
        { }


        /// <summary>
        /// Creates a new instance of the HPMonitorModeSource class.
        /// </summary>
        /// <param name="deviceProperty">The device property.</param>
        public HPMonitorModeSource(ISelectableDeviceProperty<HPMonitorMode> deviceProperty)
            : base(deviceProperty, true)
        { }

        /// <summary>
        /// Leaves IsEmptyDeviceProperty true and DeviceProperty unset, which makes the source
        /// always disabled.
        /// </summary>
        public HPMonitorModeSource() 
        { }

        /// <summary>
        /// The function to create new instance of a HPMonitorModeSourceItem class.
        /// </summary>
        /// <param name="value">The value of the Headphone PB Mode.</param>
        /// <returns>A new instance of the HPMonitorModeSourceItem class.</returns>
        protected override HPMonitorModeSourceItem CreateItemFor(HPMonitorMode value)
        {
            return new HPMonitorModeSourceItem(value);
        }

        /// <summary>
        /// The function to create new instance of a HPMonitorModeSourceItem class.
        /// </summary>
        /// <returns>A new instance of the HPMonitorModeSourceItem class.</returns>
        protected override HPMonitorModeSourceItem CreateItemForNoFunction()
        {
            return new HPMonitorModeSourceNoFunctionItem();
        }

        /// <summary>
        /// Function to check whether the HPMonitorMode value is the HPMonitorMode.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <param name="value">The HPMonitorMode value to check.</param>
        /// <returns>True if the HPMonitorMode value is the one; otherwise false.</returns>
        protected override bool ItemIsForValue(HPMonitorModeSourceItem item, HPMonitorMode value)
        {
            return item.Value == value;
        }

        /// <summary>
        /// Function to get the HPMonitorMode value from an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The HPMonitorMode value.</returns>
        protected override HPMonitorMode ValueFor(HPMonitorModeSourceItem item)
        {
            return item.Value;
        }
    }
}
