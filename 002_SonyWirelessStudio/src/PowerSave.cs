/*
 * Power save codes: NoData 0, Active 1, Sleep 3; 2 has no name and 255 is Unknown.
 */
namespace Sony.WirelessStudio;

public enum PowerSave : byte
{
    NoData = 0,
    Active = 1,
    Sleep = 3,
    Unknown = 255,
}
