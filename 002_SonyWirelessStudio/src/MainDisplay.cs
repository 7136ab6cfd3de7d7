/*
 * Main display Detail 0 or Simple 1, stored as a byte.
 */
namespace Sony.WirelessStudio;

public enum MainDisplay : byte
{
    Detail,
    Simple,
}
