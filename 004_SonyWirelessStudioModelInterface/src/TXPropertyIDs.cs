/*
 * String IDs for transmitter properties. Every value has a TX. prefix; unlike the receiver and
 * base unit ID classes, none of them aliases DevicePropertyIDs, so TransmitterType and
 * TransmitterName are their own keys.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 送信機のプロパティ ID を定義します。
    /// </summary>
    public static class TXPropertyIDs
    {
        public static readonly string TransmitterType = "TX.TransmitterType";
        public static readonly string TransmitterName = "TX.TransmitterName";
        public static readonly string PowerSave = "TX.PowerSave";
        public static readonly string RFPower = "TX.RFPower";
        public static readonly string InputLevel = "TX.InputLevel";
        public static readonly string AttStatus = "TX.AttStatus";
        public static readonly string Lcf = "TX.Lcf";
        public static readonly string PhantomStatus = "TX.PhantomStatus";
        public static readonly string Time = "TX.Time";
        public static readonly string InternalSG = "TX.InternalSG";
        public static readonly string Lock = "TX.Lock";
        /// <summary>
        /// PowerSWState and PowerSave are separate keys.
        /// </summary>
        public static readonly string PowerSWState = "TX.PowerSWState";
        public static readonly string BatteryDisplay = "TX.BatteryDisplay";
    }
}
