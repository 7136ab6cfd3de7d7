/*
 * Region codes 1 to 4, with 0 as Unknown, and no separate no-function value.
 */
namespace Sony.WirelessStudio;

public enum Location : byte
{
    Unknown = 0,
    Japan = 1,
    America = 2,
    Europe = 3,
    China = 4,
}
