namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスの登録に関するエラー。
    /// </summary>
    public static class DeviceRegistrationError
    {
        /// <summary>
        /// デバイスの登録エラーのドメイン。
        /// </summary>
        public static readonly string Domain = "DeviceRegistrationError";

        /// <summary>
        /// デバイスの登録エラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// 対応していないバージョン。
            /// </summary>
            UnsupportedVersion,

            /// <summary>
            /// IPアドレスの競合。
            /// </summary>
            IPAddressConflicted,

            /// <summary>
            /// 自機のIPアドレス間での競合。
            /// </summary>
            IPAddressesInDeviceConflicted,

            /// <summary>
            /// IPアドレスのサブネット指定がされていない。
            /// </summary>
            IPAddressOmitted,

            /// <summary>
            /// 登録できるデバイスの上限を超えた。
            /// </summary>
            OverMaximumCount,
        }
    }
}
