/*
 * Declares read-only access to debug settings: an enable flag, a general section, and lookups by
 * category and name returning string, int or bool, whose omitted default arguments are null, 0 or
 * false.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDebugConfiguration
    {
        bool DebugFeaturesEnabled { get; }
        IDebugConfigurationGeneral General { get; }
        string GetString(string category, string name, string defaultValue = null);
        int GetInt(string category, string name, int defaultValue = 0);
        bool GetBool(string category, string name, bool defaultValue = false);
    }
}
