namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Battery Charger のステータスを表すインターフェースです。
    /// </summary>
    public interface IBatteryChargerStatus : IDeviceStatus
    {
        /// <summary>
        /// Battery Charger のデバイス全体にかかわるステータスを表すインスタンスを取得します。
        /// </summary>
        IBatteryChargerCommonStatus CommonStatus
        {
            get;
        }
        int NumberOfSlots
        {
            get;
        }
        /// <summary>
        /// slotIndex is expected to be below NumberOfSlots. Out-of-range behaviour is left to the
        /// implementation.
        /// </summary>
        IBatteryChargerSlotStatus SlotStatusAt(int slotIndex);
    }
}
