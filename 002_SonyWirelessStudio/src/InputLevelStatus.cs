/*
 * Input level codes 1 to 4 for MIC, the two LINE levels and AES3, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum InputLevelStatus : byte
{
    MIC = 1,
    LINE_Plus4dBu = 2,
    LINE_Minus20dBu = 3,
    AES3 = 4,
    Unknown = 255,
}
