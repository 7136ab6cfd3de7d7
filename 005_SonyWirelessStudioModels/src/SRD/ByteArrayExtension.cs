/*
 * Fill sets a range of a byte array to one value.
 */
using System;

namespace Sony.WirelessStudio.Models.SRD
{
    internal static class ByteArrayExtension
    {
        public static void Fill(this byte[] byteArray, byte value, int index = 0, int count = 0)
        {

            int length = byteArray.Length;
            // An empty array always throws here.
            if (index < 0 || length <= index)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            int endIndex = length;
            // A count of zero or less fills from index to the end; for example, with length 8,
            // index 2 and count 3, indexes 2 to 4 are set.
            if (count > 0)
            {
                endIndex = index + count;
                if (length < endIndex)
                {
                    throw new ArgumentException("Invalid count.", nameof(count));
                }
            }

            for (int i = index; i < endIndex; i++)
            {
                byteArray[i] = value;
            }
        }
    }
}
