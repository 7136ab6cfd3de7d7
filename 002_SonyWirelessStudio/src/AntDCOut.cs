/*
 * Off, Plus9V and Plus12V take the implicit bytes 0 to 2, with Unknown at 255.
 */
namespace Sony.WirelessStudio;

public enum AntDCOut : byte
{
    Off,
    Plus9V,
    Plus12V,
    Unknown = 255,
}
