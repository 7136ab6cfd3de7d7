/*
 * Receiver line color Normal, Data1Color or Data2Color as int values 0 to 2.
 */
namespace Sony.WirelessStudio;

public enum ReceiverLineColor
{
    Normal,
    Data1Color,
    Data2Color,
}
