/*
 * Reads and writes 16-bit unsigned integers in little- or big-endian byte order, either from a
 * stream or from a byte array with a caller-held read position that advances past each value.
 */
using System;
using System.IO;

namespace Sony.WirelessStudio.Models.SRD
{
    internal static class StreamExtension
    {
        public static byte[] ReadBytes(this Stream stream, int count)
        {
            var bytes = new byte[count];
            // A single Read call must return exactly count bytes; any shorter read, including end
            // of stream, throws IOException.
            if (stream.Read(bytes, 0, bytes.Length) != count)
            {
                throw new IOException("Invalid stream length.");
            }

            return bytes;
        }

        public static UInt16 ReadUInt16(this Stream stream)
        {
            // Little-endian: bytes 0x34 then 0x12 give 0x1234.
            return LittleEndianBitConverter.ToUInt16(stream.ReadBytes(2), 0);
        }
    }
    internal static class LittleEndianBitConverter
    {
        public static byte[] GetBytes(UInt16 value)
        {
            // Low byte first: 0x1234 becomes { 0x34, 0x12 }.
            return new byte[2] {
                (byte)(value & 0xFF),
                (byte)(value >> 8)
            };
        }

        /// <summary>
        /// Converts 2-byte array to UInt16.
        /// </summary>
        public static UInt16 ToUInt16(byte[] value, int startIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            // startIndex must leave room for two bytes: an index past the end throws
            // ArgumentOutOfRangeException, and the last index throws ArgumentException.
            if (startIndex < 0 || value.Length - 1 < startIndex)
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            }
            if (startIndex == value.Length - 1)
            {
                throw new ArgumentException("Invalid argument.", nameof(startIndex));
            }

            return (UInt16)((UInt16)(value[startIndex] & 0xFF) |
                            (UInt16)(value[startIndex + 1] << 8));
        }
    }

    internal static class BigEndianBitConverter
    {
        public static byte[] GetBytes(UInt16 value)
        {
            // High byte first: 0x1234 becomes { 0x12, 0x34 }, the reverse of the little-endian
            // form.
            return new byte[2] {
                (byte)(value >> 8),
                (byte)(value & 0xFF)
            };
        }

        /// <summary>
        /// Converts 2-byte array to UInt16.
        /// </summary>
        public static UInt16 ToUInt16(byte[] value, int startIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (startIndex < 0 || value.Length - 1 < startIndex)
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            }
            if (startIndex == value.Length - 1)
            {
                throw new ArgumentException("Invalid argument.", nameof(startIndex));
            }

            return (UInt16)((UInt16)(value[startIndex + 1] & 0xFF) |
                            (UInt16)(value[startIndex] << 8));
        }
    }

    internal static class BufferHelper
    {
        public static byte ReadByte(byte[] buffer, ref int position)
        {
            // There is no bounds check beyond array indexing; position advances by one only when
            // the read succeeds.
            var value = buffer[position];
            position += 1;

            return value;
        }

        public static UInt16 ReadUInt16(byte[] buffer, ref int position, bool bigEndian = false)
        {
            UInt16 value;
            if (bigEndian)
            {
                value = BigEndianBitConverter.ToUInt16(buffer, position);
            }
            else
            {
                value = LittleEndianBitConverter.ToUInt16(buffer, position);
            }
            // Advances two bytes only after the conversion succeeds, so a failed read leaves
            // position unchanged; little-endian is the default.
            position += 2;

            return value;
        }
    }
}
