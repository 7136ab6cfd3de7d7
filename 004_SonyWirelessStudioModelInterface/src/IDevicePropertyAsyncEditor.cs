/*
 * Asynchronous property editing: the typed ChangeValue returns a task, and the untyped base
 * exposes a task as ValueChanger.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDevicePropertyAsyncEditor
    {
        ITask<ITaskResult> ValueChanger { get; }
    }

    public interface IDevicePropertyAsyncEditor<T> : IDevicePropertyAsyncEditor
    {
        ITask<ITaskResult> ChangeValue(T value, object additionalInfo);
    }
}
