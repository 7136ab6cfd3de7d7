namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Utilities;

    /// <summary>
    /// A task that changes one device property; the property starts it without waiting and may
    /// abort it when a newer value arrives.
    /// </summary>
    internal interface IChangeDevicePropertyTask : IAbortableTask<ITaskResult>, IAsyncExecutableTask<ITaskResult>
    {
    }
}
