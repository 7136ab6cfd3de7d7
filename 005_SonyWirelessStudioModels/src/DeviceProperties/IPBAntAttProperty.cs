namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// The antenna attenuation of a portable base unit, set for both branches at once.
    /// </summary>
    internal interface IPBAntAttProperty : IAntAttProperty
    {
        ITask<ITaskResult> EditAsync(byte a, byte b);
    }
}
