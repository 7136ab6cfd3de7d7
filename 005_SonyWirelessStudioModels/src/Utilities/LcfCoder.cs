/*
 * Converts signal strength to and from a one-byte code in steps of 5; for example, 37 encodes to
 * 7, which decodes back to 35.
 */
using System.IO.IsolatedStorage;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class LcfCoder
    {
        // 電波強度を文字コードに置き換える
        public static byte Encode(ushort value)
        {
            return (byte)(value / 5);
        }
        // 文字コードを電波強度に置き換える
        public static ushort Decode(byte data)
        {
            return (ushort)(5 * data);
        }
    }
}
