namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// <see cref="IRackManager.Connect"/>を実行するときに、接続に関するオプションを渡すために使用する。
    /// </summary>
    public struct ConnectDeviceOption
    {
        /// <summary>
        /// 接続要求のタイムアウトの時間を取得または設定する。
        /// </summary>
        public int ConnectionRequestTimeout { get; set; }

        /// <summary>
        /// 接続要求のリトライ回数を取得または設定する。
        /// </summary>
        public int ConnectionRequestRetryCount { get; set; }
    }
}
