/*
 * Declares the general debug section reached through IDebugConfiguration.General: one boolean flag
 * and one string, both read-only.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDebugConfigurationGeneral
    {
        bool AllowsMultiProcesses { get; }
        string LogDirectory { get; }
    }
}
