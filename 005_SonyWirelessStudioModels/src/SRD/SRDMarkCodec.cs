using System;

using Sony.WirelessStudio.Toolkit.Extensions.UInt16;

namespace Sony.WirelessStudio.Models.SRD
{
    /// <summary>
    /// SRD マークのエンコードおよびデコードを行います。
    /// </summary>
    internal class SRDMarkCodec
    {
        #region Public constants

        /// <summary>
        /// The latest codec version.
        /// </summary>
        public static readonly int LatestCodecVersion = 2;

        /// <summary>
        /// The fixed size part of <see cref="SRDMark"/>.
        /// </summary>
        public static readonly int FixedPartSize = 12;

        /// <summary>
        /// The maximum content size of <see cref="SRDMark.Content"/>.
        /// </summary>
        public static readonly int MarkContentSizeMax = 64;

        /// <summary>
        /// The content size of <see cref="SRDMark.Content"/> for the codec version 1.
        /// </summary>
        public static readonly int MarkContentSizeV1 = 16;

        /// <summary>
        /// The maximum encoded data size of <see cref="SRDMark"/>.
        /// </summary>
        public static readonly int MarkSizeMax = (FixedPartSize + MarkContentSizeMax);
        #endregion Public constants

        #region Public static methods
        /// <summary>
        /// Format versions whose upper byte is 2 or more use codec version 2; every lower upper
        /// byte, including 0, falls back to version 1.
        /// </summary>
        public static int GetCodecVersion(SRDFormatVersion srdFormatVersion)
        {
            return srdFormatVersion.Value.GetUpperByte() >= 2 ? 2 : 1;
        }

        /// <summary>
        /// Gets the encoded size of the specified <paramref name="mark"/>.
        /// </summary>
        public static int GetEncodedSize(SRDMark mark, int codecVersion)
        {
            // The 12 fixed bytes plus the content bytes. The largest result is 12 + 64 = 76, which
            // equals MarkSizeMax.
            return
                FixedPartSize +
                GetEncodedSize(mark.Content, codecVersion);
        }

        /// <summary>
        /// Gets the encoded size of the specified <paramref name="markContent"/>.
        /// </summary>
        public static int GetEncodedSize(SRDMarkContent markContent, int codecVersion)
        {
            // Version 2 writes the real content length, capped at 64. Version 1 always reserves 16
            // bytes whatever the content length. For example, 100 content bytes give 64 in v2 and
            // 16 in v1, and 5 bytes give 5 in v2 and 16 in v1.
            return (
                (codecVersion >= 2) ?
                Math.Min(markContent.Value.Length, MarkContentSizeMax) :
                MarkContentSizeV1);
        }

        /// <summary>
        /// Encodes the specified <paramref name="mark"/> into the <paramref name="outputBuffer"/>.
        /// </summary>
        public static int Encode(SRDMark mark, int codecVersion, byte[] outputBuffer, int offset)
        {
            // Any version of 2 or more is handled as version 2 by GetEncodedSize.
            if (codecVersion <= 0)
            {
                throw new ArgumentException("Invalid codec version.", nameof(codecVersion));
            }

            if (offset < 0 || outputBuffer.Length - 1 < offset)
            {
                throw new ArgumentOutOfRangeException(nameof(offset));
            }

            var size = GetEncodedSize(mark, codecVersion);
            // The full mark size is checked before anything is written, so a rejected call leaves
            // outputBuffer untouched.
            if (outputBuffer.Length < offset + size)
            {
                throw new ArgumentException("Insufficient buffer.", nameof(outputBuffer));
            }
            
            int index = offset;
            // Layout: byte 0 is the number, byte 1 is the enabled flag, bytes 2-8 are the time,
            // byte 9 is the content size, bytes 10-11 are the milliseconds, and the content
            // follows.
            outputBuffer[index] = mark.Number;
            ++index;

            outputBuffer[index] = (byte)(mark.IsEnabled ? 1 : 0);
            ++index;

            // The decoder expects the time to take bytes 2-8, so that the size byte lands at index
            // 9.
            index += SRDCommonCodec.Encode(mark.Time, outputBuffer, index);

            var contentSize = GetEncodedSize(mark.Content, codecVersion);

            // Mark size
            outputBuffer[index] = (byte)contentSize;
            ++index;

            // Generated milliseconds.
            index += SRDCommonCodec.Encode((ushort)mark.Time.Millisecond, outputBuffer, index, littleEndian: true);

            // Mark content.
            var copySize = Math.Min(contentSize, mark.Content.Value.Length);
            Array.Copy(mark.Content.Value, 0, outputBuffer, index, copySize);
            Array.Clear(outputBuffer, index + copySize, contentSize - copySize);
            index += contentSize;

            // This equals FixedPartSize plus the content size, i.e. how far the write advanced
            // past offset.
            return size;
        }

        /// <summary>
        /// Decodes the fixed part of the SRD mark from the specified <paramref name="bytes"/>.
        /// </summary>
        ///
        /// <remarks>
        /// This method exists for the failsafe processing to refer <see cref="SRDMark.Number"/>
        /// even if the variable part of the SRD mark is invalid (e.g. too large size).
        /// </remarks>
        /// 
        /// <param name="bytes"> The SRD mark bytes. </param>
        public static void DecodeFixedPart(byte[] bytes, out byte number, out bool enabled, out DateTime time, out byte markSize)
        {
            // Only the 12 fixed bytes are needed, so a mark whose content size byte is bogus can
            // still yield its number.
            if (bytes.Length < FixedPartSize)
            {
                throw new ArgumentException("Insufficient buffer.", nameof(bytes));
            }

            number = bytes[0];
            // Only exactly 0x01 counts as enabled; any other value, including 0x02, reads as
            // disabled.
            enabled = (bytes[1] == 0x01);
            time = DecodeMarkTime(bytes);
            markSize = DecodeMarkSize(bytes);
        }

        /// <summary>
        /// Decodes the SRD mark time from the specified <paramref name="bytes"/>.
        /// </summary>
        /// <param name="bytes"> The SRD mark bytes. </param>
        /// <param name="offset"> The offset. </param>
        public static DateTime DecodeMarkTime(byte[] bytes, int offset = 0)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
            // 12 bytes are needed from offset: 9 header and time bytes, 1 size byte and 2
            // millisecond bytes.
            if (bytes.Length - offset < 9 + 1 + 2)
            {
                throw new ArgumentException("Insufficient buffer.", nameof(bytes));
            }

            int i = offset;
            // This skips the number and enabled-flag bytes.
            i += 2;
            var yyyy = BufferHelper.ReadUInt16(bytes, ref i, false);
            var MM = BufferHelper.ReadByte(bytes, ref i);
            var dd = BufferHelper.ReadByte(bytes, ref i);
            var HH = BufferHelper.ReadByte(bytes, ref i);
            var mm = BufferHelper.ReadByte(bytes, ref i);
            var ss = BufferHelper.ReadByte(bytes, ref i);
            // This skips the content size byte at index 9.
            i++;
            var fff = BufferHelper.ReadUInt16(bytes, ref i, false);

            // DateTime throws ArgumentOutOfRangeException for impossible fields, such as month 0,
            // day 31 in April or milliseconds of 1000 or more. Corrupt bytes therefore surface as
            // an exception here.
            return new DateTime(yyyy, MM, dd, HH, mm, ss, fff);
        }

        /// <summary>
        /// Decodes the <seealso cref="SRDMark.Content"/> size from the specified <paramref name="bytes"/>.
        /// </summary>
        /// <param name="bytes"> The SRD mark bytes. </param>
        /// <param name="offset"> The offset. </param>
        public static byte DecodeMarkSize(byte[] bytes, int offset = 0)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
            if (bytes.Length - offset < 9 + 1 + 1)
            {
                throw new ArgumentException("Insufficient buffer.", nameof(bytes));
            }

            // The content size sits right after the seven time bytes.
            return bytes[offset + 9];
        }

        /// <summary>
        /// Decodes the SRD mark content from the specified bytes.
        /// </summary>
        /// <param name="bytes"> The SRD mark bytes. </param>
        /// <param name="size"> The SRD mark content size. </param>
        /// <param name="offset"> The offset. </param>
        public static SRDMarkContent DecodeMarkContent(byte[] bytes, int offset, int size)
        {
            // The arguments go to SRDMarkContent unchanged, with no bounds applied here.
            return new SRDMarkContent(bytes, offset, size);
        }

        /// <summary>
        /// Gets the size of the <paramref name="mark"/> content.
        /// </summary>
        public static int GetMarkContentSize(SRDMark mark)
        {
            // This is the raw length, not capped. A 100-byte content returns 100 here but encodes
            // as 64 in v2.
            return mark.Content.Value.Length;
        }
        #endregion Public static methods
    }
}
