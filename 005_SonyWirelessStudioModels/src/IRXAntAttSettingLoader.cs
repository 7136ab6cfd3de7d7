/*
 * Returns a task that loads four attenuation bytes, a to d, together with a diversity setting.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;
    using Sony.WirelessStudio.Models.Internal;

    public interface IRXAntAttSettingLoader
    {
        ITask<ITaskResult> Load(byte a, byte b, byte c, byte d, DiversitySetting diversitySettingProperty);
    }
}
