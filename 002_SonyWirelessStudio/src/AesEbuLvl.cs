/*
 * Byte codes 0 to 2 for the AES/EBU level choices, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum AesEbuLvl : byte
{
    _36dBFS_LINEAR = 0,
    _20dBFS_LINEAR = 1,
    _20dBFS_STEREO_LIMITER = 2,
    Unknown = 255,
}
