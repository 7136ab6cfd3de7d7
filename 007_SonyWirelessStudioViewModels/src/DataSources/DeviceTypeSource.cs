using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.ObjectModel;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Device type source
    /// </summary>
    public class DeviceTypeSource : ViewModelBase
    {
        /// <summary>
        /// Gets/sets a value indicating whether this instance is enabled.
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// The selected index
        /// </summary>
        private int selectedIndex = -1;

        /// <summary>
        /// Constructs a new instance of <see cref="DeviceTypeSource"/>.
        /// </summary>
        public DeviceTypeSource()
            : this( Context.Instance.ModelLocator.GetInstance<IConfiguration>().Location )
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="DeviceTypeSource"/> for the specified <paramref name="location"/>.
        /// </summary>
        /// <param name="location">The location.</param>
        public DeviceTypeSource( Location location )
        {
            // The list is built once, so a later change of location does not update it.
            Items = new ObservableCollection<DeviceTypeSourceItem>();
            MakeItems( location );
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public ObservableCollection<DeviceTypeSourceItem> Items { get; }

        /// <summary>
        /// Gets/sets the index of selected item.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }

            set
            {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    RaisePropertyChanged( "SelectedIndex" );
                }
            }
        }

        /// <summary>
        /// Gets/sets a value indicating whether this instance is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    RaisePropertyChanged( "IsEnabled" );
                }
            }
        }

        /// <summary>
        /// Gets/sets the device type.
        /// </summary>
        public DeviceType? Value
        {
            get
            {
                // An index of -1 or any index out of range reads as null.
                if (SelectedIndex < 0 || SelectedIndex >= Items.Count)
                {
                    return null;
                }

                return Items[SelectedIndex].Value;
            }

            set
            {
                // A type missing from the list, such as PB outside Japan, gives -1, so
                // nothing is selected.
                SelectedIndex = value.HasValue ? IndexOf( value.Value ) : -1;
            }
        }

        /// <summary>
        /// Performs the tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
        }

        /// <summary>
        /// Makes the items for the specified <paramref name="location"/>.
        /// </summary>
        /// <param name="location">The location.</param>
        private void MakeItems( Location location )
        {
            Items.Add( new DeviceTypeSourceItem( DeviceType.DWR ) );
            Items.Add( new DeviceTypeSourceItem( DeviceType.RMU ) );
            Items.Add( new DeviceTypeSourceItem( DeviceType.BC ) );
            // PB is offered only for the Japan location, so the other lists have three items.
            if (location == Location.Japan)
            {
                Items.Add( new DeviceTypeSourceItem( DeviceType.PB ) );
            }
        }

        /// <summary>
        /// Returns the index of the item of specified <paramref name="deviceType"/>.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns></returns>
        private int IndexOf( DeviceType deviceType )
        {
            int index = 0;
            foreach (var item in Items)
            {
                if (item.Value == deviceType)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
