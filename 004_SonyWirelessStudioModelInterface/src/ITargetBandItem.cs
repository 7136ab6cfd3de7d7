/*
 * One target band entry: byte codes for location, SimukeCode, band and band index, a name and
 * range string, and integer start and end frequencies with their guard values.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ITargetBandItem
    {
        byte LocationCode { get; }
        byte SimukeCode { get; }
        byte BandCode { get; }
        byte BandIndex { get; }
        string BandNameRange { get; }
        int StartFreq { get; }
        int StartGuard { get; }
        int EndFreq { get; }
        int EndGuard { get; }
    }
}
