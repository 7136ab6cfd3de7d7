/*
 * Edits per-device-type IP address ranges through a staged state: CreateCurrentState yields an
 * editable state, items are added, removed or retyped there after the matching Can checks, and
 * Commit hands that state back to the settings.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IIPAddressRangeItem
    {
        DeviceType DeviceType { get; }
        IPAddressRange Range { get; set; }
        /// <summary>
        /// Takes a range in text form; the Boolean reports whether Range was updated from it.
        /// </summary>
        Boolean TryUpdateRageWithString(String str);
    }

    public interface IIPAddressRangeSettingState
    {
        IIPAddressRangeItem[] Items { get; }
        DeviceType[] GetAvailableDeviceTypes();

        Boolean CanAddItem();
        Boolean CanAddItem(DeviceType deviceType);
        Boolean CanChangeDeviceType(IIPAddressRangeItem item, DeviceType deviceType);
        IIPAddressRangeItem AddItem();
        IIPAddressRangeItem AddItem(DeviceType deviceType);
        Boolean RemoveItem(IIPAddressRangeItem item);
        Boolean ChangeDeviceType(IIPAddressRangeItem item, DeviceType deviceType);
        void Clear();
    }

    public interface IIPAddressRangeSettings
    {
        IIPAddressRangeItem[] Items { get; }
        IIPAddressRangeItem[] AvailableItems { get; }

        IIPAddressRangeSettingState CreateCurrentState();
        
        void Commit(IIPAddressRangeSettingState state);
        void Clear();
    }
}
