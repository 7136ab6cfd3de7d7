using System;
using System.IO;
using System.Text;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// SRD header codec class
    /// </summary>
    internal class SRDHeaderCodec
    {
        #region Public Constants

        /// <summary>
        /// Size of SRD header
        /// </summary>
        public static readonly int EncodedSize = 128;
        #endregion
        #region Public Methods

        /// <summary>
        /// Encode SRD header
        /// </summary>
        /// <param name="metadata">Target metadata</param>
        /// <param name="outputBuffer">Buffer to write an encoded value</param>
        /// <param name="offset">Offset in output buffer</param>
        /// <returns>Number of bytes written to the buffer</returns>
        public static int Encode(SRDMetadata metadata, byte[] outputBuffer, int offset=0) {
            if(metadata == null) {
                throw new ArgumentNullException("metadata");
            }

            int index = offset;
            index += EncodeTitle(metadata.Title, outputBuffer, index);
            // The format version is the only header field written big-endian.
            index += Encode(metadata.FormatVersion, outputBuffer, index);
            index += SRDCommonCodec.Fill(SRDMetadata.TitleFiller, outputBuffer, index, 14);
            index += SRDCommonCodec.Encode(metadata.StartTime, outputBuffer, index);
            // Layout: title, version (2), 14 filler bytes, time (7), 1 reserved byte, two
            // intervals (2 each), 84 filler bytes.
            outputBuffer[index] = 0; // reserved
            index++;
            index += SRDCommonCodec.Encode(metadata.DataInterval1, outputBuffer, index);
            index += SRDCommonCodec.Encode(metadata.DataInterval2, outputBuffer, index);
            index += SRDCommonCodec.Fill(SRDMetadata.TitleFiller, outputBuffer, index, 84);
            return index - offset;
        }

        /// <summary>
        /// Encode the title
        /// </summary>
        /// <param name="title">A title to encode</param>
        /// <param name="outputBuffer">Buffer to write an encoded value</param>
        /// <param name="offset">Offset in output buffer</param>
        /// <returns></returns>
        public static int EncodeTitle(string title, byte[] outputBuffer, int offset=0) {
            if(title == null) {
                throw new ArgumentNullException("title");
            }

            // Validate title length
            int titleLength = SRDMetadata.TitleLengthMax;
            // Longer titles are rejected instead of being truncated.
            if(title.Length > titleLength) {
                throw new ArgumentException("Too long title.", "title");
            }

            // Validate parameters
            SRDCommonCodec.ThrowIfBufferOrOffsetNotValid(outputBuffer, offset, titleLength);

            // Convert to char[] because the index access of string is slower
            char [] titleChars = title.ToCharArray();
            int charsCount = titleChars.Length;

            // title
            for(int i = 0; i < titleLength; i++) {
                if(i < charsCount) {
                    // Casting a char to byte keeps only its low 8 bits.
                    outputBuffer[offset + i] = (byte)titleChars[i];
                } else {
                    // Padding
                    outputBuffer[offset + i] = SRDMetadata.TitleFiller;
                }
            }

            // Returns the full field length, even for a shorter title that was padded.
            return titleLength;
        }

        /// <summary>
        /// Encode format version
        /// </summary>
        /// <param name="formatVersion">Target format version</param>
        /// <param name="outputBuffer">Buffer to write an encoded value</param>
        /// <param name="offset">Offset in output buffer</param>
        /// <returns>Number of bytes written to the buffer</returns>
        public static int Encode(SRDFormatVersion formatVersion, byte[] outputBuffer, int offset=0) {
            return SRDCommonCodec.Encode(formatVersion.Value, outputBuffer, offset, false);
        }

        /// <summary>
        /// Decode from inputStream
        /// </summary>
        /// <param name="stream">Input stream</param>
        /// <returns></returns>
        /// <remarks>
        /// system.IO.IOException: if it was not able to read enough size.
        /// </remarks>
        public static SRDMetadata Decode(Stream stream) {
            // Validate parameters
            if(stream == null) {
                throw new ArgumentNullException("stream");
            }
            if(!stream.CanRead) {
                throw new ArgumentException("Unreadable stream.", "stream");
            }

            // Load buffer
            return Decode(stream.ReadBytes(EncodedSize));
        }

        /// <summary>
        /// Decode from bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static SRDMetadata Decode(byte[] bytes) {
            // Validate parameters
            if(bytes == null) {
                throw new ArgumentNullException("bytes");
            }
            // The full 128-byte header is required.
            if(bytes.Length < EncodedSize) {
                throw new ArgumentException("Insufficient buffer.", "bytes");
            }

            int index = 0;

            // Decode each item
            var sb = new StringBuilder();
            // only ASCII
            while(index < 16) {
                sb.Append((char)bytes[index]);
                index++;
            }
            // The filler that pads a short title is not part of it.
            string title = sb.ToString().TrimEnd((char)SRDMetadata.TitleFiller);
            // The index is now at offset 16, where the version starts.

            // Big-endian, matching Encode(SRDFormatVersion).
            SRDFormatVersion version = new SRDFormatVersion(BigEndianBitConverter.ToUInt16(bytes, index));
            index += 2;
            // Skips 14 filler bytes; the start time begins at offset 32.
            index += 14;

            ushort year = LittleEndianBitConverter.ToUInt16(bytes, index);
            index += 2;
            byte month = bytes[index++];
            byte day = bytes[index++];
            byte hour = bytes[index++];
            byte minute = bytes[index++];
            byte second = bytes[index++];
            DateTime startTime = new DateTime(year, month, day, hour, minute, second);
            // Skips the reserved byte at offset 39.
            index++;

            // Intervals are at offsets 40 and 42. The rest of the 128 bytes is filler.
            ushort dataInterval1 = LittleEndianBitConverter.ToUInt16(bytes, index);
            index += 2;
            ushort dataInterval2 = LittleEndianBitConverter.ToUInt16(bytes, index);
            index += 2;

            return new SRDMetadata(version, startTime, title, dataInterval1, dataInterval2);
        }
        #endregion
    }
}
