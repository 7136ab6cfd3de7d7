/*
 * Channel plan modes: None, four preset kinds, or UserDefine.
 */
namespace Sony.WirelessStudio.Models
{
    internal enum CPAChannelPlanMode
    {
        None,
        SonyPresetDigitalStandard,
        SonyPresetDigitalHighDensity,
        SonyPresetAnalog,
        SonyPresetAny,
        UserDefine,	
    }
}
