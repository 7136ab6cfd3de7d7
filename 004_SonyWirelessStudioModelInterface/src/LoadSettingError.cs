namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// ロードセッティングに関するエラー。
    /// </summary>
    public static class LoadSettingError
    {
        /// <summary>
        /// プロジェクトのロードエラーのドメイン。
        /// </summary>
        public static readonly string Domain = "LoadSettingError";

        /// <summary>
        /// プロジェクトのロードエラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// 使用先の設定ファイル（PA）の受信機台数と、
            /// RackManager上で追加した受信機台数が異なる。
            /// </summary>
            ReceiverDestinationUnmatch,

            /// <summary>
            /// 送信機の設定と異なるタイプの送信機を設定ファイル（EA）を用いてオープンした。
            /// </summary>
            TransmitterTypeUnmatch,

            /// <summary>
            /// 一部の設定について、ロードが正常に行われなかった。
            /// </summary>
            LoadingSomeSettingsFailed,

            /// <summary>
            /// 一部の設定について、ロードが正常に行われなかった(デバイスからの応答待ち時の失敗)。
            /// </summary>
            SomeDevicesNotResponse,

            /// <summary>
            /// 設定ファイル(.eaファイルのTXAttribute)に保存されたデバイスと、
            /// ロード先のデバイスの機種が異なる。
            /// </summary>
            DeviceModelUnmatch,
        }
    }
}
