/*
 * A remote control unit device that is also a two-way tree node of devices and a property bag,
 * with its own status.
 */
using Sony.WirelessStudio.Toolkit;
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IRemoteControlUnit : IDevice, ITwoWayTreeNode<IDevice>, IDevicePropertyBag
    {
        IRemoteControlUnitStatus Status { get; }
    }
}
