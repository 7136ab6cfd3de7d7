using System;
using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A class to write a SRD(Sound Recordings Data) Data segment 
    /// </summary>
    internal class SRDDataWriter : SRDSegmentWriter {
        #region Constructors

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Output stream</param>
        /// <param name="srdFormatVersion">Format version</param>
        public SRDDataWriter(Stream stream, SRDFormatVersion srdFormatVersion)
            : base(stream, SRDConstants.DataSegmentHeader, SRDConstants.DataSegmentFooter) {

            // Get SRDDataCodec version
            CodecVersion = SRDDataCodec.GetCodecVersion(srdFormatVersion);

            // Create buffer to encode data
            Buffer = new byte[SRDDataCodec.GetEncodedSize(CodecVersion)];
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// Version of SRDDataCodec
        /// </summary>
        private int CodecVersion {
            get;
        }

        /// <summary>
        /// Buffer to encode SRDData
        /// </summary>
        private byte[] Buffer {
            // Sized from the codec version, so every element has the full encoded length.
            get;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Write a data
        /// </summary>
        /// <param name="data">A data to write</param>
        public void WriteData(SRDData data) {
            // Encode the data
            int written = SRDDataCodec.Encode(data, CodecVersion, Buffer, 0);

            // Write to the stream
            WriteBytes(Buffer, 0, written);
        }

        #endregion
    }
}
