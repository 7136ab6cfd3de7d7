namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスの機能を補助するプロパティのIDの集合。
    /// </summary>
    public class DevicePropertyIDs
    {
        /// <summary>
        /// デバイスのモデル名。
        /// </summary>
        public static readonly string DeviceModel = "Device.DeviceModel";

        /// <summary>
        /// デバイスのシステム名。
        /// </summary>
        public static readonly string DeviceName = "Device.DeviceName";

        /// <summary>
        /// デバイスのIPアドレス。
        /// </summary>
        public static readonly string IPAddress = "Device.IPAddress";

        /// <summary>
        /// ネットワークモード。
        /// </summary>
        public static readonly string NetworkMode = "Device.NetworkMode";

        /// <summary>
        /// 本体RX IP Mode。
        /// </summary>
        public static readonly string RXIPMode = "Device.RXIPMode";

        /// <summary>
        /// 本体RX IP Address。
        /// </summary>
        public static readonly string RXIPAddress = "Device.RXIPAddress";

        /// <summary>
        /// 本体RX Subnet Mask。
        /// </summary>
        public static readonly string RXSubnetMask = "Device.RXSubnetMask";

        /// <summary>
        /// Dante IP Mode。
        /// </summary>
        public static readonly string DanteIPMode = "Device.DanteIPMode";

        /// <summary>
        /// Dante IP Address。
        /// </summary>
        public static readonly string DanteIPAddress = "Device.DanteIPAddress";

        /// <summary>
        /// Dante Subnet Mask。
        /// </summary>
        public static readonly string DanteSubnetMask = "Device.DanteSubnetMask";

        /// <summary>
        /// Redundant IP Mode。
        /// </summary>
        public static readonly string RedundantIPMode = "Device.RedundantIPMode";

        /// <summary>
        /// Redundant IP Address。
        /// </summary>
        public static readonly string RedundantIPAddress = "Device.RedundantIPAddress";

        /// <summary>
        /// Redundant Subnet Mask。
        /// </summary>
        public static readonly string RedundantSubnetMask = "Device.RedundantSubnetMask";
    }
}
