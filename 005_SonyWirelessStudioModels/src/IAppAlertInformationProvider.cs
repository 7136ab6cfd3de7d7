namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides the alerts of the application itself (not of a device).
    /// </summary>
    internal interface IAppAlertInformationProvider : IDeviceAlertInformationProvider
    {
    }
}
