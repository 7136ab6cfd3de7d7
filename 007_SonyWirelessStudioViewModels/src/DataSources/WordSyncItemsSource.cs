/*
 * Entries for a WordSync picker, where each entry shows its value's display name. There is also a
 * special entry for Unknown that shows the shared no-function caption. WordSyncItemsSource gets
 * the WordSync property from a receiver or a portable base unit through its property bag and
 * passes it to the base class. Its overrides build entries and map entries to values and back.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class WordSyncSourceItem : ItemsSourceItemBase<WordSync>
    {
        public WordSyncSourceItem(WordSync value)
            : base(value)
        {
        }

        public override string StringValue
        {
            get
            {
                return Value.ToDisplayName();
            }
        }
    }

    /// <summary>
    /// Entry for WordSync.Unknown. It shows the shared no-function caption instead of the enum's
    /// display name.
    /// </summary>
    public class WordSyncSourceNoFunctionItem : WordSyncSourceItem
    {
        public WordSyncSourceNoFunctionItem()
            : base(WordSync.Unknown)
        {
        }

        public override string StringValue
        {
            get
            {
                return ViewModels.Constants.CommonConstants.NoFunction;
            }
        }
    }

    public class WordSyncItemsSource : DevicePropertyItemsSourceBase<WordSync, WordSyncSourceItem>
    {
        /// <summary>
        /// A receiver that is not an IDevicePropertyBag throws InvalidCastException. A property
        /// that is not ISelectableDeviceProperty&lt;WordSync&gt; becomes null through the as cast,
        /// and that null goes on to the base.
        /// </summary>
        public WordSyncItemsSource(IReceiver receiver)
            : this(((IDevicePropertyBag)receiver).GetProperty(ModelInterfaces.RXPropertyIDs.WordSync) as ISelectableDeviceProperty<WordSync>)
        {
        }

        /// <summary>
        /// Same lookup as the receiver overload, but keyed by the portable base unit's WordSync
        /// property ID.
        /// </summary>
        public WordSyncItemsSource(IPortableBaseUnit pbUnit)
            : this(((IDevicePropertyBag)pbUnit).GetProperty(ModelInterfaces.PBPropertyIDs.WordSync) as ISelectableDeviceProperty<WordSync>)
        {
        }

        public WordSyncItemsSource(ISelectableDeviceProperty<WordSync> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        public WordSyncItemsSource()
        {
        }

        // @see DevicePropertyItemsSourceBase<WordSync>

        protected override WordSyncSourceItem CreateItemFor(WordSync value)
        {
            return new WordSyncSourceItem(value);
        }

        protected override WordSyncSourceItem CreateItemForNoFunction()
        {
            return new WordSyncSourceNoFunctionItem();
        }

        protected override WordSync ValueFor(WordSyncSourceItem item)
        {
            return item.Value;
        }

        protected override bool ItemIsForValue(WordSyncSourceItem item, WordSync value)
        {
            // Matching is by value alone, so the no-function entry, which holds WordSync.Unknown,
            // is the match for Unknown.
            return item.Value == value;
        }
    }
}
