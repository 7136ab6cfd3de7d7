namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Battery Charger のスロットを表すインターフェースです。
    /// </summary>
    public interface IBatteryChargerSlot
    {
        /// <summary>
        /// スロット番号を取得します。
        /// </summary>
        int SlotIndex
        {
            get;
        }

        /// <summary>
        /// スロットのステータスを表します。
        /// </summary>
        IBatteryChargerSlotStatus Status
        {
            get;
        }

        /// <summary>
        /// Battery Charger にアクセスするためのインスタンスを取得します。
        /// </summary>
        IBatteryCharger BatteryCharger
        {
            // A back-reference to the owning charger, so a slot can reach the charger's Command.
            get;
        }

        /// <summary>
        /// パネル操作のためのインスタンスを取得します。
        /// </summary>
        IStandardDeviceOperation IdentificationOperation
        {
            // Acts on this slot. The charger's IDENTIFICATION command takes the slot index in its
            // channelIndex parameter.
            get;
        }
    }
}
