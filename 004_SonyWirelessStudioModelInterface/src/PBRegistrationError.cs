namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// パラレル受信機の登録に関するエラー。
    /// </summary>
    public static class PBRegistrationError
    {
        /// <summary>
        /// パラレル受信機の登録エラーのドメイン。
        /// </summary>
        public static readonly string Domain = "PBRegistrationError";

        /// <summary>
        /// パラレル受信機の登録エラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// パラレル下位構成に変更がある。<see cref="PBConfigurationChangedInfo"/>参照。
            /// </summary>
            ConfigurationChanged,
        }
    }

    /// <summary>
    /// <see cref="PBRegistrationError.Code.ConfigurationChanged"/>のケースで使用する付加情報。
    /// </summary>
    public class PBConfigurationChangedInfo
    {
        /// <summary>
        /// 構成が変更となったパラレル受信機のIPアドレスを取得する。
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// 構成が変更となったパラレル受信機の設定されている名称を取得する。
        /// </summary>
        public string PBName { get; set; }

        /// <summary>
        /// <see cref="RMImpl.Manage.IRackManager"/>が偏在しているので循環参照を避けるため、<see cref="IReceiver"/>を使用する。
        /// </summary>
        /// <value>
        /// 新たに構成に加わった受信機。
        /// </value>
        public System.Collections.Generic.List<IReceiver> NewChildReceivers { get; set; }
    }
}
