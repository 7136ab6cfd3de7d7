/*
 * Three targets for loading settings: RX, TX and PB.
 */
namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;

    enum LoadSettingsTargetType
    {
        RX,
        TX,
        PB,
    }
}
