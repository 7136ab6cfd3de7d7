using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Internal
{
    using Sony.WirelessStudio.Toolkit;
    using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// Specifies the device can be shown as a spectrum scan receiver.
    /// </summary>
    internal interface IReceiver : ModelInterfaces.IReceiver, IDevice
    {
        /// <summary>
        /// Receiver device context.
        /// </summary>
        IReceiverContext Context { get; }
    }
}
