using System;
using Sony.WirelessStudio.Toolkit.Extensions.UInt16;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>Data codec class </summary>
    internal class SRDDataCodec {
        #region Public Constants

        /// <summary>Latest version of codec</summary>
        public static readonly int LatestCodecVersion = 3;

        /// <summary>Constants used in Version 1 </summary>
        public static readonly int EncodedSizeV1 = 12;
        /// <summary>Constants used in Version 2 </summary>
        public static readonly int EncodedSizeV2 = 18;
        /// <summary>Constants used in Version 3 </summary>
        public static readonly int EncodedSizeV3 = 21;
       #endregion
       #region Private Constants

        /// <summary>Unavailable value of AF level</summary>
        private const byte InvalidAFLevel = 0xFF;
        /// <summary>Unavailable value of battery status</summary>
        private const byte InvalidBatteryStatus = 0xFF;
        /// <summary>Unavailable value of RF remote</summary>
        private const byte InvalidRFRemote = 0xFF;
       #endregion
       #region Public Methods

        /// <summary>Get codec version from foramt version</summary>
        /// <param name="srdFormatVersion">Format version</param>
        /// <returns>Codec version (1,2,3...)</returns>
        public static int GetCodecVersion(SRDFormatVersion srdFormatVersion) {
            int upperByte = srdFormatVersion.Value.GetUpperByte();

            // Mapping: upper byte 4 or more gives codec 3, 3 gives codec 2, anything lower gives
            // codec 1.
            if(upperByte >= 4) { // 4.0 or above, will be used the latest codec version
                return LatestCodecVersion; // Version 3
            }

            if(upperByte >= 3) { // less than 4.0 and greater than or equal to 3.0
                return 2; // Version 2
            }

            // otherwise 1.0 or unknown
            return 1; // Version 1
        }

        /// <summary>Get size of encoded SRDData by codec version</summary>
        /// <param name="codecVersion">Codec version</param>
        /// <returns></returns>
        public static int GetEncodedSize(int codecVersion) {
            // Sizes: v1 is flag 1 + 3 RF triplets 9 + QL 2 = 12; v2 adds the C and D triplets, 18;
            // v3 adds 3 single bytes, 21.
            if(codecVersion == LatestCodecVersion) {
                return EncodedSizeV3;
            } else if(codecVersion == 2) {
                return EncodedSizeV2;
            } else if(codecVersion == 1) {
                return EncodedSizeV1;
            } else {
                // Actually, never reaches here. (unknown version)
                throw new ArgumentOutOfRangeException("codecVersion");
            }
        }

        /// <summary>Encode SRDData to buffer</summary>
        /// <param name="data">Target data</param>
        /// <param name="codecVersion">Codec version</param>
        /// <param name="buffer">Buffer to write an encoded value</param>
        /// <param name="offset">Offset in buffer</param>
        /// <returns></returns>
        public static int Encode(SRDData data, int codecVersion, byte[] buffer, int offset=0) {
            if(codecVersion <= 0) {
                throw new ArgumentException("Invalid codec version.", "codecVersion");
            }
            if(offset < 0) {
                throw new ArgumentOutOfRangeException("offset");
            }

            int requiredBufferSize = GetEncodedSize(codecVersion);
            // The whole fixed size must fit, even though the fields are written one by one.
            if((buffer.Length - offset) < requiredBufferSize) {
                throw new ArgumentOutOfRangeException("Insufficient buffer.", "buffer");
            }

            int index = offset;
            // Field order must match Decode exactly, because nothing marks field boundaries.
            buffer[index] = (byte)(data.Flag);
            index += 1;

            index += SRDRFDataCodec.Encode(data.RF_a_branch, buffer, index);
            index += SRDRFDataCodec.Encode(data.RF_b_branch, buffer, index);
            index += SRDRFDataCodec.Encode(data.RF_diversity, buffer, index);

            byte[] ql_bytes = LittleEndianBitConverter.GetBytes(data.QL);
            Array.Copy(ql_bytes, 0, buffer, index, ql_bytes.Length);
            index += ql_bytes.Length;

            if(codecVersion >= 2) {
                // format version >= 3.0.0
                index += SRDRFDataCodec.Encode(data.RF_c_branch, buffer, index);
                index += SRDRFDataCodec.Encode(data.RF_d_branch, buffer, index);
            }

            if(codecVersion >= 3) {
                // format version >= 4.0.0
                buffer[index] = data.AFLevel;
                index++;

                buffer[index] = data.BatteryStatus;
                index++;

                buffer[index] = data.RFRemote;
                index++;
            }

            // Returns the fixed encoded size for the codec version.
            return requiredBufferSize;
        }

        /// <summary>Decode from bytes to SRDData</summary>
        /// <param name="codecVersion">Codec version</param>
        /// <param name="bytes">Bytes</param>
        /// <param name="offset">Offset in bytes</param>
        /// <returns></returns>
        public static SRDData Decode(int codecVersion, byte[] bytes, int offset=0) {
            // Validate parameters
            if(codecVersion <= 0) {
                throw new ArgumentException("Invalid codec version.", "codecVersion");
            }
            if(offset < 0) {
                throw new ArgumentOutOfRangeException("offset");
            }

            int requiredBufferSize = GetEncodedSize(codecVersion);
            if((bytes.Length - offset) < requiredBufferSize) {
                throw new ArgumentException("Insufficient buffer.", "bytes");
            }

            // Decode
            int index = offset;
            // Reads in the same order as Encode: flag, A, B, diversity, QL, then version-dependent
            // fields.
            byte flag = BufferHelper.ReadByte(bytes, ref index);
            SRDRFData RFA = DecodeRFData(bytes, ref index);
            SRDRFData RFB = DecodeRFData(bytes, ref index);
            SRDRFData RFDiversity = DecodeRFData(bytes, ref index);
            ushort QL = BufferHelper.ReadUInt16(bytes, ref index, false);

            // Versions without these fields report them as Invalid, and 0xFF for the single bytes.
            SRDRFData RFC = SRDRFData.Invalid;
            SRDRFData RFD = SRDRFData.Invalid;

            if(codecVersion >= 2) {
                // format version >= 3.0.0
                RFC = DecodeRFData(bytes, ref index);
                RFD = DecodeRFData(bytes, ref index);
            }

            byte AFLevel = InvalidAFLevel;
            byte BatteryStatus = InvalidBatteryStatus;
            byte RFRemote = InvalidRFRemote;
            
            if(codecVersion >= 3) {
                // format version >= 4.0.0
                AFLevel = BufferHelper.ReadByte(bytes, ref index);
                BatteryStatus = BufferHelper.ReadByte(bytes, ref index);
                RFRemote = BufferHelper.ReadByte(bytes, ref index);
            }

            return new SRDData((SRDDataFlag)flag, QL, RFA, RFB, RFDiversity, RFC, RFD, AFLevel, BatteryStatus, RFRemote);
        }

        /// <summary>Decode from bytes to SRDRFData</summary>
        /// <param name="bytes">Bytes</param>
        /// <param name="offset">Offset in bytes.  This value is incremented.</param>
        /// <returns></returns>
        public static SRDRFData DecodeRFData(byte[] bytes, ref int offset) {
            // Check size
            if((bytes.Length - offset) < 3) {
                throw new ArgumentOutOfRangeException("Insufficient buffer.", "bytes");
            }

            // Byte order within each triplet is average, max, min, the same as in
            // SRDRFDataCodec.Encode.
            byte avg = bytes[offset + 0];
            byte max = bytes[offset + 1];
            byte min = bytes[offset + 2];

            // Increment
            offset += 3;

            return new SRDRFData(avg, max, min);
        }
       #endregion
    }
}
