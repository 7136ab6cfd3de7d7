using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// A GroundLift Source.
    /// </summary>
    public class GroundLiftSource : DevicePropertyItemsSourceBase<GroundLift, GroundLiftSourceItem>
    {        
        #region Constructors

        /// <summary>
        /// Create instance.
        /// </summary>
        /// <param name="receiverChannel">The receiver channel.</param>
        public GroundLiftSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(RXPropertyIDs.GroundLift)
                as ISelectableDeviceProperty<GroundLift>)
        { }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="deviceProperty">The device propert to provide source.</param>
        public GroundLiftSource(ISelectableDeviceProperty<GroundLift> deviceProperty)
            : base(deviceProperty, true)
        { }
        #endregion

        /// <summary>
        /// Provides item for the value.
        /// </summary>
        protected override GroundLiftSourceItem CreateItemFor(GroundLift value)
        {
            return new GroundLiftSourceItem(value);
        }

        /// <summary>
        /// Provide an item for the no function value.
        /// </summary>
        protected override GroundLiftSourceItem CreateItemForNoFunction()
        {
            // StringValue shows this item with the shared NoFunction text.
            return new GroundLiftSourceItem(GroundLift.NoFunction);
        }

        /// <summary>
        /// Judge whether the item is for the value.
        /// </summary>
        protected override bool ItemIsForValue(GroundLiftSourceItem item, GroundLift value)
        {
            return (item.Value == value);
        }

        /// <summary>
        /// Acquire the value from the item.
        /// </summary>
        protected override GroundLift ValueFor(GroundLiftSourceItem item)
        {
            return item.Value;
        }
    }

    /// <summary>
    /// A GroundLift Source Item.
    /// </summary>
    public class GroundLiftSourceItem : ItemsSourceItemBase<GroundLift>
    {        
        /// <summary>
        /// Create instance.
        /// </summary>
        /// <param name="value"></param>
        public GroundLiftSourceItem(GroundLift value)
            : base(value)
        { }

        /// <summary>
        /// The sting to display.
        /// </summary>
        public override string StringValue
        {
            get
            {
                // NoFunction is checked first so it never depends on ToDisplayName for its text.
                if (this.Value == GroundLift.NoFunction)
                {
                    return CommonConstants.NoFunction;
                }
                return this.Value.ToDisplayName();
            }
        }
    }
}
