/*
 * Returns a task that loads a two-value antenna attenuation setting from bytes a and b.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    public interface IPBAntAttSettingLoader
    {
        ITask<ITaskResult> Load(byte a, byte b);
    }
}
