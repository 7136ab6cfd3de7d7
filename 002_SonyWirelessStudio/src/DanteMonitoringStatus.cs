/*
 * Int-backed Dante monitoring state that takes declaration order: Disabled 0, Off 1, On 2.
 */
namespace Sony.WirelessStudio;

public enum DanteMonitoringStatus
{
    Disabled,
    Off,
    On,
}
