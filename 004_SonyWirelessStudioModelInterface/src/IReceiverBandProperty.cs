using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverBandProperty : IDeviceProperty
    {
        /// <summary>
        /// Changes the band as a task, and the option parameter defaults to null when it is
        /// omitted.
        /// </summary>
        ITask<ITaskResult> ChangeData(BandCode band, ChangeDevicePropertyOption option = null);

        bool CheckValue(BandCode band);
    }
}
