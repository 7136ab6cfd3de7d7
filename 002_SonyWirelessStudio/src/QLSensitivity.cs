/*
 * Int-backed QL sensitivity High 0, Mid 1 and Low 2, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum QLSensitivity
{
    High = 0,
    Mid = 1,
    Low = 2,
    NoFunction = 255,
}
