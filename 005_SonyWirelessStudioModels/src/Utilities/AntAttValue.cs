/*
 * Byte enumeration whose only named member, Invalid, is 0xFF.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    internal enum AntAttValue : byte
    {
        Invalid = 0xFF,
    }
}
