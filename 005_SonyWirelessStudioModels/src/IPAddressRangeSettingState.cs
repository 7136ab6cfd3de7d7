using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Represents the state of <see cref="IPAddressRangeSettings"/>.
    /// </summary>
    internal class IPAddressRangeSettingState : IIPAddressRangeSettingState, ICloneable
    {
        /// <summary>
        /// Represents a list of <see cref="IPAddressRangeItem"/>.
        /// </summary>
        private List<IPAddressRangeItem> _items;

        /// <summary>
        /// Represents a dicitonary that associates <see cref="DeviceType"/> and the maximum number of items.
        /// </summary>
        private static Dictionary<DeviceType, int> _maxItemCounts;

        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressRangeSettingState"/> class.
        /// </summary>
        public IPAddressRangeSettingState()
        {
            _items = new List<IPAddressRangeItem>();

            // The limits are static and loaded by the first instance, so changes to the settings
            // afterwards are not seen. The check is not locked.
            if (_maxItemCounts == null)
            {
                ModelInterfaces.IDwlNcGeneral dwlnc = ServiceLocator.GetInstance<IDwlNc>().General;
                _maxItemCounts = new Dictionary<DeviceType, int>();
                _maxItemCounts.Add(DeviceType.DWR, dwlnc.IPRangeMaxForReceiver);
                _maxItemCounts.Add(DeviceType.RMU, dwlnc.IPRangeMaxForRMU);
                _maxItemCounts.Add(DeviceType.BC, dwlnc.IPRangeMaxForBC);
                _maxItemCounts.Add(DeviceType.PB, dwlnc.IPRangeMaxForPB);
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public IIPAddressRangeItem[] Items
        {
            get
            {
                IIPAddressRangeItem[] current;

                // Locks on the list itself; every member that touches _items uses the same lock.
                lock (_items)
                {
                    current = _items.ToArray();
                }

                return current;
            }
        }

        /// <summary>
        /// Gets the available device types to which an item can be changed.
        /// </summary>
        /// <returns>
        /// Returns an array of <see cref="DeviceType"/>.
        /// </returns>
        public DeviceType[] GetAvailableDeviceTypes()
        {
            return GetAvailableDeviceTypes_internal();
        }

        /// <summary>
        /// Returns a value indicating whether items are addable to this instance.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if items are addable to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAddItem()
        {
            lock (_items)
            {
                // True when any available device type is still below its limit.
                return (GetPreferredDeviceType() != null);
            }
        }

        /// <summary>
        /// Returns a value indicating whether items are addable of specified device type to this instance.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns>
        ///   <c>true</c> if items are addable to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAddItem(DeviceType deviceType)
        {
            lock (_items)
            {
                return CanAddItem_internal(deviceType);
            }
        }

        /// <summary>
        /// Returns a value indicating whether an item can be changed to a specified device type.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns>
        ///   <c>true</c> if item is changeable to specified device type; otherwise, <c>false</c>.
        /// </returns>
        public bool CanChangeDeviceType(IIPAddressRangeItem item, DeviceType deviceType)
        {
            // Changing an item to its own type is reported as not possible.
            if (item.DeviceType == deviceType)
            {
                return false;
            }

            lock (_items)
            {
                // Only checks room in the target type; the item leaves its old type, so no room is
                // needed there.
                return CanAddItem_internal(deviceType);
            }
        }

        /// <summary>
        /// Returns value indicating whether an item of the specified device type is addable.
        /// </summary>
        private bool CanAddItem_internal(DeviceType deviceType)
        {
            return (GetItemCount(deviceType) < GetMaximumItemCount(deviceType));
        }

        /// <summary>
        /// Adds an item.
        /// </summary>
        /// <returns>
        /// Returns an added item.
        /// </returns>
        public IIPAddressRangeItem AddItem()
        {
            lock (_items)
            {
                // Picks the first type with room, in the order Receiver, RMU, BC, then Battery in
                // creator mode.
                DeviceType? deviceType = GetPreferredDeviceType();
                if (deviceType != null)
                {
                    IPAddressRangeItem item = new IPAddressRangeItem(deviceType.Value);
                    _items.Add(item);
                    return item;
                }
                else
                {
                    // Throws when every type is full; call CanAddItem first.
                    throw new Exception("Could not add item");
                }
            }
        }

        /// <summary>
        /// Adds an item of a specified <see cref="DeviceType"/>
        /// </summary>
        /// <param name="deviceType">Specified <see cref="DeviceType"/></param>
        /// <returns>
        /// Returns an added item.
        /// </returns>
        public IIPAddressRangeItem AddItem(DeviceType deviceType)
        {
            lock (_items)
            {
                if (CanAddItem_internal(deviceType))
                {
                    IPAddressRangeItem item = new IPAddressRangeItem(deviceType);
                    _items.Add(item);
                    return item;
                }
                else
                {
                    throw new Exception("Could not add item");
                }
            }
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns>
        /// Returns <c>true</c> if the specified item was existed; otherwise, <c>false</c>.
        /// </returns>
        public bool RemoveItem(IIPAddressRangeItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            IPAddressRangeItem concreteItem = item as IPAddressRangeItem;

            if (concreteItem == null)
            {
                throw new ArgumentException("Invalid item type", "item");
            }

            lock (_items)
            {
                // Matches by reference, because items do not override Equals.
                int index = _items.IndexOf(concreteItem);
                if (index == -1)
                {
                    return false;
                }
                _items.RemoveAt(index);
                return true;
            }
        }

        /// <summary>
        /// Removes the all item matching to the specified predicate.
        /// </summary>
        /// <param name="match">The match to search for.</param>
        /// <returns>Number of removed items.</returns>
        public int RemoveAllItem(Predicate<IIPAddressRangeItem> match)
        {
            lock (_items)
            {
                return this._items.RemoveAll(match);
            }
        }

        /// <summary>
        /// Returns false when the type is unchanged, throws when the target type is full, and
        /// otherwise moves the item.
        /// </summary>
        public bool ChangeDeviceType(IIPAddressRangeItem item, DeviceType deviceType)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item.DeviceType == deviceType)
            {
                // already has
                return false;
            }

            IPAddressRangeItem concreteItem = item as IPAddressRangeItem;

            if (concreteItem == null)
            {
                throw new ArgumentException("Invalid item type", "item");
            }

            if (!CanChangeDeviceType(concreteItem, deviceType))
            {
                throw new Exception("Could not change device type");
            }

            // This write happens outside the lock, after the capacity check, so a concurrent add
            // could fill the target type in between.
            concreteItem.DeviceType = deviceType;

            return true;
        }

        /// <summary>
        /// Clears the address set.
        /// </summary>
        public void Clear()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }

        /// <summary>
        /// Returns a copy of this class.
        /// </summary>
        public object Clone()
        {
            // A new instance reuses the already loaded static limits and then receives copies of
            // each item.
            IPAddressRangeSettingState state = new IPAddressRangeSettingState();

            lock (_items)
            {
                foreach (var item in _items)
                {
                    state._items.Add((IPAddressRangeItem)(item.Clone()));
                }
            }

            return state;
        }

        /// <summary>
        /// Gets the preferred device type.
        /// </summary>
        private DeviceType? GetPreferredDeviceType()
        {
            // Not locked itself; callers hold the lock on _items.
            foreach (DeviceType deviceType in GetAvailableDeviceTypes())
            {
                if (GetItemCount(deviceType) < GetMaximumItemCount(deviceType))
                {
                    return deviceType;
                }
            }

            return null;
        }

        private static DeviceType[] GetAvailableDeviceTypes_internal()
        {
            if (ServiceLocator.GetInstance<IConfiguration>().Location == Location.Japan)
            {
                return new[] { DeviceType.DWR, DeviceType.RMU, DeviceType.BC, DeviceType.PB };
            }
            else
            {
                return new[] { DeviceType.DWR, DeviceType.RMU, DeviceType.BC };
            }
        }

        private int GetItemCount(DeviceType deviceType)
        {
            return _items.Count(x => x.DeviceType == deviceType);
        }

        private static int GetMaximumItemCount(DeviceType deviceType)
        {
            // Throws KeyNotFoundException for a device type missing from the four loaded limits.
            return _maxItemCounts[deviceType];
        }
    }
}
