/*
 * Ground 0 or Lift 1, stored as a byte, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum GroundLift : byte
{
    Ground,
    Lift,
    NoFunction = 255,
}
