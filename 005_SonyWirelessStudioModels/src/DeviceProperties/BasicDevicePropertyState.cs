namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// デバイスプロパティの基本状態
    /// </summary>
    internal enum BasicDevicePropertyState
    {
        /// <summary>
        /// NoFunction means the model lacks the feature. Disabled means the feature exists but
        /// cannot be used right now.
        /// </summary>
        NoFunction,   // 機能なし
        Disabled,     // 無効
        Enabled,      // 有効
    }
}
