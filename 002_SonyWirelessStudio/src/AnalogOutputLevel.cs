namespace Sony.WirelessStudio;

/// <summary>
/// NoFunction is 255, kept apart from the two selectable levels.
/// </summary>
public enum AnalogOutputLevel : byte
{
    Mic = 0,
    Line = 1,
    NoFunction = 255,
}
