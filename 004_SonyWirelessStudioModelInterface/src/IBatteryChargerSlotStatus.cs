namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Battery Charger のスロットのステータスを表すインターフェースです。
    /// </summary>
    public interface IBatteryChargerSlotStatus
    {
        /// <summary>
        /// 点滅ステータスを取得または設定します。
        /// </summary>
        bool BlinkStatus
        {
            get;
            set;
        }

        /// <summary>
        /// スロットのエラーを取得または設定します。
        /// </summary>
        byte SlotError
        {
            // A raw byte, separate from the alert types such as ChargingError that are reported
            // through AlertStatus.
            get;
            set;
        }

        /// <summary>
        /// 充電に関わるステータスを表すインスタンスを取得します。
        /// </summary>
        IBatteryChargerChargeStatus ChargeStatus
        {
            // The charge and alert sub-objects are get-only, so update their members rather than
            // replacing them.
            get;
        }

        /// <summary>
        /// デバイスアラートをを表すインスタンスを取得します。
        /// </summary>
        IDeviceAlertStatus AlertStatus
        {
            get;
        }
    }
}
