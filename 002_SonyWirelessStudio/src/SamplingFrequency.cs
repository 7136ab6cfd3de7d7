/*
 * Codes 1 to 4 follow 48, 96, 32 and 44.1 kHz, not ascending rate, and 0 is Unknown.
 */
namespace Sony.WirelessStudio;

public enum SamplingFrequency : byte
{
    Unknown = 0,
    SF48kHz = 1,
    SF96kHz = 2,
    SF32kHz = 3,
    SF44_1kHz = 4,
}
