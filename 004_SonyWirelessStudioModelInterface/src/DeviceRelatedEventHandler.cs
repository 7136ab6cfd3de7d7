namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスに関連するイベントを処理するメソッドを表します。
    /// </summary>
    public delegate void DeviceRelatedEventHandler(object sender, DeviceRelatedEventArgs e);
}
