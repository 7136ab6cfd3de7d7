/*
 * NoFunction is 0 here, Off 1 and On 2, while 255 is Unknown.
 */
namespace Sony.WirelessStudio;

public enum PhantomStatus : byte
{
    NoFunction,
    Off,
    On,
    Unknown = 255
}
