namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using System;

    /// <summary>
    /// Marks a class as a device property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class DevicePropertyAttribute : Attribute
    {
    }
}
