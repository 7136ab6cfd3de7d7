/*
 * Monitoring modes _1DividedBy2 0, _1Plus2 1, DanteSolo 2 and DanteMix 3, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum MonitoringMode : byte
{
    _1DividedBy2 = 0,
    _1Plus2 = 1,
    DanteSolo = 2,
    DanteMix = 3,
    NoFunction = 255,
}
