/*
 * Exposes one EventHandler event, so subscribers get no detail about which status fields changed.
 */
namespace Sony.WirelessStudio.Models
{
    using System;

    /// <summary>
    /// デバイスのステータスのほぼ全体が変化したことを通知するインターフェイスです。
    /// </summary>
    internal interface INotifyDeviceStatusChanged
    {
        event EventHandler DeviceStatusAlmostAllChanged;
    }
}
