/*
 * Wraps the unit-wide common status inside the general device status.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IPortableBaseUnitStatus : IDeviceStatus
    {
        IPortableBaseUnitCommonStatus CommonStatus { get; }
    }
}
