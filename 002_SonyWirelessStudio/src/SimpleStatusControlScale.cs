namespace Sony.WirelessStudio;

/// <summary>
/// Size of a simple status control, smallest first, stored as a byte in projects and settings.
/// Invalid is 255, the byte the scale slider's -1 casts to.
/// </summary>
public enum SimpleStatusControlScale : byte
{
    Scale0 = 0,
    Scale1 = 1,
    Scale2 = 2,
    Scale3 = 3,
    Invalid = 255,
}
