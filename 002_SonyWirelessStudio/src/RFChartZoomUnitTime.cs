/*
 * Chart zoom spans run from _1Hour at 1 down to _1Sec at 10; no member is 0.
 */
namespace Sony.WirelessStudio;

public enum RFChartZoomUnitTime : byte
{
    _1Hour = 1,
    _20Min = 2,
    _10Min = 3,
    _5Min = 4,
    _1Min = 5,
    _20Sec = 6,
    _10Sec = 7,
    _5Sec = 8,
    _2Sec = 9,
    _1Sec = 10
}
