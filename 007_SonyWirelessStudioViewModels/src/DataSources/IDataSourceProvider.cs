/*
 * Contract for getting a string source that holds the transmitter name tied to a receiver channel.
 */
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources {
    public interface IDataSourceProvider {
        IStringSource RequestTransmitterNameSource(IReceiverChannel receiverChannel);
    }
}
