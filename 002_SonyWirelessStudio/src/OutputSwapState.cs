/*
 * Output swap NoSwap 0 or Swap 1, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum OutputSwapState : byte
{
    NoSwap = 0,
    Swap = 1,
    NoFunction = 255,
}
