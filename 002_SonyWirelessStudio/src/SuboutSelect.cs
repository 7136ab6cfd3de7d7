/*
 * Subout source AesEbu 0 or Analog 1, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum SuboutSelect : byte
{
    AesEbu = 0,
    Analog = 1,
    NoFunction = 255,
}
