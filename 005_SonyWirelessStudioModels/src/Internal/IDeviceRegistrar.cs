namespace Sony.WirelessStudio.Models.Internal
{
    using Sony.WirelessStudio.Fundamental;
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// デバイスレジストラ
    /// </summary>
    internal interface IDeviceRegistrar : ModelInterfaces.IDeviceRegistrar
    {
        /// <param name="visible">公開リストに表示するかどうか</param>
        /// <param name="error">エラー</param>
        ModelInterfaces.IDevice Register(IDeviceBlueprint blueprint, bool visible, ref ModelInterfaces.IError error);
    }
}
