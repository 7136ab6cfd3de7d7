/*
 * Models a base unit device that holds one receiver per channel index, alongside status and
 * command objects for the unit itself.
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IPortableBaseUnit : IDevice
    {
        int NumberOfChannels { get; }
        IPortableBaseUnitStatus Status { get; }
        IReceiver ReceiverAt(int channelIndex);
        void ReplaceReceiver(int channelIndex, IReceiver receiver);
        IPortableBaseUnitCommand Command { get; }
    }
}
