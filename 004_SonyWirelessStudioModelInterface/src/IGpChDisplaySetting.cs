/*
 * Holds a single read-write GpChDisplayType value, DisplayType.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IGpChDisplaySetting
    {
        GpChDisplayType DisplayType { get; set; }
    }
}
