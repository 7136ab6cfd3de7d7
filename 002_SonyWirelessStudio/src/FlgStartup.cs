/*
 * Startup flag for mode selection 0 or automatic startup 1, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum FlgStartup : byte
{
    ModeSelectStartup = 0,
    AutoStartup = 1,
    Unknown = 255,
}
