/*
 * Offers the four regions as a selectable list whose items render as display names. The selection
 * is held only as an index into that list. SelectedValue maps between the index and a Location
 * through IndexOf and ValueOf, so both views always describe the same selection.
 */
using Sony.WirelessStudio.Fundamental;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Pick list of the four regions in fixed order: Japan, America, Europe, China.
    /// Selection is tracked by index, with -1 meaning nothing is selected.
    /// </summary>
    public class LocationItemsSource : ViewModelBase
    {
        public LocationItemsSource()
        {
            items.Add(new Item(Location.Japan));
            items.Add(new Item(Location.America));
            items.Add(new Item(Location.Europe));
            items.Add(new Item(Location.China));
        }

        public IEnumerable<Item> Items { get { return items; } }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                // No range check is done, so any integer is stored; for example 7 leaves
                // SelectedValue reading Location.Unknown.
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public Location SelectedValue
        {
            get { return ValueOf(selectedIndex); }
            set
            {
                // FindIndex gives -1 for a value not in the list, so setting Unknown clears the
                // selection; Europe gives 2.
                var index = IndexOf(value);
                if (selectedIndex != index)
                {
                    selectedIndex = index;
                    // Only the index changes are announced, since SelectedValue is computed from
                    // it.
                    this.RaisePropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        public int IndexOf(Location value)
        {
            return items.FindIndex(item => item.Value == value);
        }

        public Location ValueOf(int index)
        {
            // Indexes outside 0..3, including -1, map to Location.Unknown.
            if (0 <= index && index < items.Count)
                return items[index].Value;
            return Location.Unknown;
        }

        public class Item
        {
            public Item(Location value)
            {
                Value = value;
            }

            public Location Value { get; }

            public override string ToString()
            {
                return Value.ToDisplayName();
            }
        }

        List<Item> items = new List<Item>();
        int selectedIndex = -1;
    }
}
