using System;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// Provide common procedures to encode SRD elements
    /// </summary>
    internal class SRDCommonCodec
    {
        #region Public Methods

        /// <summary>
        /// Encode UInt16 value 
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="outputBuffer">Buffer to write an encoded value</param>
        /// <param name="offset">Offset in output buffer</param>
        /// <param name="littleEndian">Whether to write bytes as LittleEndian</param>
        /// <returns>Number of bytes written to the buffer</returns>
        public static int Encode(ushort value, byte[] outputBuffer, int offset=0, bool littleEndian = true) {
            // The offset must lie inside the buffer.
            if(offset < 0 || outputBuffer.Length - 1 < offset) {
                throw new ArgumentOutOfRangeException("offset");
            }

            // At least two bytes must fit from the offset.
            if(offset == outputBuffer.Length - 1) {
                throw new ArgumentException("Insufficient buffer.", "outputBuffer");
            }

            // Get bytes
            byte[] valueBytes = null;
            if(littleEndian) {
                valueBytes = LittleEndianBitConverter.GetBytes(value);
            } else {
                valueBytes = BigEndianBitConverter.GetBytes(value);
            }
            // Copy to outputBuffer
            Array.Copy(valueBytes, 0, outputBuffer, offset, valueBytes.Length);

            // Always 2, because the value is a ushort.
            return valueBytes.Length; // Two bytes must be written anyway.
        }

        /// <summary>
        /// Encode time
        /// </summary>
        /// <param name="time"></param>
        /// <param name="outputBuffer"></param>
        /// <param name="offset"></param>
        /// <returns>Number of written bytes</returns>
        public static int Encode(DateTime time, byte[] outputBuffer, int offset = 0) {
            if(offset < 0 || outputBuffer.Length - 1 < offset) {
                throw new ArgumentOutOfRangeException("offset");
            }

            // Time takes 7 bytes: year (2, little-endian), month, day, hour, minute, second.
            if(outputBuffer.Length < offset + 7) {
                throw new ArgumentException("Insufficient buffer.", "outputBuffer");
            }

            int index = offset;
            // Year
            byte[] yearBytes = LittleEndianBitConverter.GetBytes((ushort)time.Year);
            Array.Copy(yearBytes, 0, outputBuffer, index, yearBytes.Length);
            index += yearBytes.Length;
            
            // Month
            outputBuffer[index] = (byte)time.Month;
            index++;

            // Day
            outputBuffer[index] = (byte)time.Day;
            index++;

            // hour
            outputBuffer[index] = (byte)time.Hour;
            index++;

            // minute
            outputBuffer[index] = (byte)time.Minute;
            index++;

            // second
            outputBuffer[index] = (byte)time.Second;
            index++;
            
            // Always 7.
            return index - offset;
        }

        /// <summary>
        /// Fill buffer with specific value
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="outputBuffer">Buffer to write an encoded value</param>
        /// <param name="offset">Offset in output buffer</param>
        /// <param name="count">Number of bytes</param>
        /// <returns>Number of bytes written to the buffer</returns>
        public static int Fill(byte value, byte[] outputBuffer, int offset, int count) {
            outputBuffer.Fill(value, offset, count);
            return count;
        }

        /// <summary>
        /// Throws an exception when the buffer or offset is invalid to write an encoded value
        /// </summary>
        /// <param name="outputBuffer">Buffer to write an encoded value</param>
        /// <param name="offsetInBuffer">Offset in outputBuffer</param>
        /// <param name="sizeToEncode">
        /// Size to encode.
        /// Not actual written size.
        /// </param>
        public static void ThrowIfBufferOrOffsetNotValid(byte[] outputBuffer, int offsetInBuffer, int sizeToEncode) {
            if(offsetInBuffer < 0 || outputBuffer.Length - 1 < offsetInBuffer) {
                throw new ArgumentOutOfRangeException("offsetInBuffer");
            }

            // For example, a length of 10, offset 4 and size 7 needs 11 bytes, so it throws.
            if(outputBuffer.Length < offsetInBuffer + sizeToEncode) {
                throw new ArgumentException("Insufficient buffer.", "outputBuffer");
            }
        }
       #endregion
    }
}
