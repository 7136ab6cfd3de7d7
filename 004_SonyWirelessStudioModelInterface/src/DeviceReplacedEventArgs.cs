namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイス置き換えイベントのイベント引数。
    /// </summary>
    public class DeviceReplacedEventArgs : System.EventArgs
    {
        /// <summary>
        /// <see cref="DeviceReplacedEventArgs"/>を初期化する。
        /// </summary>
        /// <param name="newDevice">新しいデバイス。</param>
        public DeviceReplacedEventArgs(IDevice newDevice)
        {
            // NewDevice has a public setter, so a handler can replace it and later handlers will
            // see the changed value.
            NewDevice = newDevice;
        }

        /// <summary>
        /// 新しい<see cref="IDevice"/>を取得またはを設定する。
        /// </summary>
        public IDevice NewDevice { get; set; }
    }
}
