/*
 * PowerSW Off 0 or On 1, with None at 255 even though the enum is int-backed.
 */
namespace Sony.WirelessStudio;

public enum PowerSWState
{
    Off,
    On,
    None = 255,
}
