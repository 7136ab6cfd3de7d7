namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// One antenna attenuation branch, selectable from its available values.
    /// </summary>
    internal interface ISelectableAntAttBranchProperty : ISelectableDeviceProperty<byte>, IAntAttBranchProperty
    {
    }
}
