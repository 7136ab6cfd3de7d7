namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Battery Charger のデバイス全体にかかわるステータスを表すインターフェースです。
    /// </summary>
    public interface IBatteryChargerCommonStatus
    {
        /// <summary>
        /// デバイス名を取得または設定します。
        /// </summary>
        string BCName
        {
            get;
            set;
        }

        /// <summary>
        /// 内部ファームウェアのバージョンを取得または設定します。
        /// </summary>
        string Version
        {
            // The firmware version is a string. Ordinal comparison puts "10" before "9", so parse
            // it before ordering versions.
            get;
            set;
        }

        /// <summary>
        /// 充電モードを取得または設定します。
        /// </summary>
        BCChargeMode ChargeMode
        {
            get;
            set;
        }

        /// <summary>
        /// 共通エラーを取得または設定します。
        /// </summary>
        byte CommonError
        {
            // Kept as a raw byte rather than an enum.
            get;
            set;
        }

        /// <summary>
        /// IP アドレスを取得または設定します。
        /// </summary>
        string IPAddress
        {
            // Address and subnet mask are strings, not the IPAddress type used on IDevice, so
            // parse them before comparing.
            get;
            set;
        }

        /// <summary>
        /// サブネットマスクを取得または設定します。
        /// </summary>
        string SubnetMask
        {
            get;
            set;
        }
    }
}
