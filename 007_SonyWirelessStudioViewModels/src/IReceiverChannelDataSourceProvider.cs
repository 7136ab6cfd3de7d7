namespace Sony.WirelessStudio.ViewModels
{
    using System;
    using Sony.WirelessStudio.Localization;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.ViewModels.DataSources;
    using Sony.WirelessStudio.ViewModels.Utilities;

    /// <summary>
    /// Defines the data source provider requested from <see cref="IReceiverChannel" />.
    /// </summary>
    public interface IReceiverChannelDataSourceProvider
    {
        /// <summary>
        /// Requests data source product of provider type.
        /// </summary>
        /// <param name="receiverChannel">The target <see cref="IReceiverChannel" />.</param>
        /// <returns>A data source product.</returns>
        ReceiverChannelStatusSource Request(IReceiverChannel receiverChannel);

        /// <summary>
        /// Occurs when data sources are obsoleted.
        /// </summary>
        event EventHandler<ReceiverChannelDataSourceObsoletedEventArgs> DataSourceObsoleted;
    }
}
