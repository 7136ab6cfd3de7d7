/*
 * InternalSG Off 0 or _1kHz 1, with 255 meaning None.
 */
namespace Sony.WirelessStudio;

public enum InternalSG : byte
{
    Off,
    _1kHz,
    None = 255,
}
