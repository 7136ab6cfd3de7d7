namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// An asynchronous editor whose running change is aborted by a newer one instead of refusing it.
    /// </summary>
    internal interface IDevicePropertyInterruptibleAsyncEditor<TValue> : IDevicePropertyAsyncEditor<TValue>
    {
    }
}
