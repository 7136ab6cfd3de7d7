/*
 * RM Off 0, On 1 or Pairing 2, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum RMSetting : byte
{
    Off,
    On,
    Pairing,
    Unknown = 255,
}
