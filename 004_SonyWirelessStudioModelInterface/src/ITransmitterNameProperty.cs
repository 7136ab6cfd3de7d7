/*
 * A string device property that adds a read-only DisplayValue beside its value.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ITransmitterNameProperty : IDeviceProperty<string>
    {
        string DisplayValue { get; }
    }
}
