/*
 * Eight int-backed color types take 0 to 7, and None follows at 8.
 */
namespace Sony.WirelessStudio;

public enum OutputSwapColorType
{
    Type1,
    Type2,
    Type3,
    Type4,
    Type5,
    Type6,
    Type7,
    Type8,
    None,
}
