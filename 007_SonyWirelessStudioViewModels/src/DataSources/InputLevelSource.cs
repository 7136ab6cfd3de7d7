/*
 * Presents a transmitter input-level setting as selectable items labelled "MIC" or "LINE". Items
 * are built in the base constructor (true is passed), which works because building them needs no
 * field of this class. In the no-function and no-data states, a single placeholder item shows the
 * matching common text.
 */
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Pairs an input-level value with display text fixed when the item is built.
    /// </summary>
    public class InputLevelSourceItem : ItemsSourceItemBase<InputLevelStatus>
    {
        private string stringValue;

        public InputLevelSourceItem(InputLevelStatus value, string stringValue)
            : base(value)
        {
            this.stringValue = stringValue;
        }

        public override string StringValue
        {
            get { return this.stringValue; }
        }
    }

    /// <summary>
    /// Source for Binding value to the Input Level control
    /// </summary>
    public class InputLevelSource : DevicePropertyItemsSourceBase<InputLevelStatus, InputLevelSourceItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InputLevelSource"/> class.
        /// </summary>
        /// <param name="deviceProperty">valid IDeviceProperty interface</param>
        public InputLevelSource(ISelectableDeviceProperty<InputLevelStatus> deviceProperty)
            : base(deviceProperty, true)
        {
        }
        /// <summary>
        /// Looks up the input-level property on the channel and chains to the property constructor.
        /// </summary>
        public InputLevelSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(TXPropertyIDs.InputLevel) as ISelectableDeviceProperty<InputLevelStatus>)
        {
        }

        protected override InputLevelSourceItem CreateItemFor(InputLevelStatus value)
        {
            return new InputLevelSourceItem(value, ToString(value));
        }

        protected override InputLevelSourceItem CreateItemForNoFunction()
        {
            // The no-function and no-data placeholders both carry 0xFF cast to the enum and differ
            // only in their text.
            return new InputLevelSourceItem((InputLevelStatus)0xFF, CommonConstants.NoFunction);
        }

        protected override InputLevelSourceItem CreateItemForNoData()
        {
            return new InputLevelSourceItem((InputLevelStatus)0xFF, CommonConstants.NoData);
        }

        protected override InputLevelStatus ValueFor(InputLevelSourceItem item)
        {
            return item.Value;
        }

        protected override bool ItemIsForValue(InputLevelSourceItem item, InputLevelStatus value)
        {
            return item.Value == value;
        }

        private static string ToString(InputLevelStatus inputLevelStatus)
        {
            // Only MIC and LINE_Plus4dBu have labels. Any other member, including a placeholder
            // value, gives an empty label.
            switch (inputLevelStatus)
            {
                case InputLevelStatus.MIC:
                    return "MIC";
                case InputLevelStatus.LINE_Plus4dBu:
                    return "LINE";
                default:
                    return string.Empty;
            }
        }
    }
}
