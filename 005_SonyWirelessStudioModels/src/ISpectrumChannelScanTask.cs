/*
 * An abortable scan task whose spectrum result is read back through GetScanResult.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    interface ISpectrumChannelScanTask : IAbortableTask<ITaskResult>
    {
        ISpectrumChannelScanResult GetScanResult();
    }
}
