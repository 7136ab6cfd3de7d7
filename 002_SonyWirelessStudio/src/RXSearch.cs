/*
 * RX search NotSearch 0 or Search 1, with 255 meaning None.
 */
namespace Sony.WirelessStudio;

public enum RXSearch : byte
{
    NotSearch = 0,
    Search = 1,
    None = 255,
}
