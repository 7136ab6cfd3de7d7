/*
 * Splits a ushort into bytes, e.g. 0x1234 gives lower 0x34 and upper 0x12.
 */
using System;

namespace Sony.WirelessStudio.Toolkit.Extensions.UInt16
{
    public static class UInt16Extension
    {
        public static byte GetLowerByte(this ushort value)
        {
            return (byte)value;
        }
        public static byte GetUpperByte(this ushort value)
        {
            return (byte)(value >> 8);
        }
    }
}
