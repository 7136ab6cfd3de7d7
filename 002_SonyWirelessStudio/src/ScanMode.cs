/*
 * ClearScan, ActiveScan, SpectrumScan and Stop as 1 to 4, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum ScanMode : byte
{
    ClearScan = 1,
    ActiveScan = 2,
    SpectrumScan = 3,
    Stop = 4,
    NoFunction = 255,
}
