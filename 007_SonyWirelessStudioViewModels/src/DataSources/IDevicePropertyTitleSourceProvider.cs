namespace Sony.WirelessStudio.ViewModels.DataSources
{
    using System.Collections.Concurrent;
    using Sony.WirelessStudio.Localization;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Toolkit;
    using Sony.WirelessStudio.ViewModels.Messaging;

    /// <summary>
    /// Defines the data source of device property provided by a provider.
    /// </summary>
    public interface IDevicePropertyTitleSourceProvider
    {
        /// <summary>
        /// Gets an instance.
        /// </summary>
        /// <param name="propertyId">The property identifier</param>
        /// <returns>The instance.</returns>
        IStringSource GetInstance(string propertyId);
    }
}
