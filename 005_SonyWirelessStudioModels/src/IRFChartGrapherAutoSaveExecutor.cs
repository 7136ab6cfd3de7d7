/*
 * Names a parameterless void callback shape for running auto-save.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;
    internal delegate void RFChartGrapherAutoSaveExecutor();
}
