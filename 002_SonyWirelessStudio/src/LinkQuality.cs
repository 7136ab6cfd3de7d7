/*
 * Link quality None 0, Level0 to Level3 as 1 to 4, and Lost 5.
 */
namespace Sony.WirelessStudio;

public enum LinkQuality : byte
{
    None,
    Level0,
    Level1,
    Level2,
    Level3,
    Lost,
}
