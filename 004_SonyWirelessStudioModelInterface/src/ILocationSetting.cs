/*
 * Holds a current and a previous Location, with methods to load and restore it.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ILocationSetting
    {
        Location Location { get; set; }
        Location OldLocation { get; set; }
        void LoadLocation();
        void RestoreLocation();
    }
}
