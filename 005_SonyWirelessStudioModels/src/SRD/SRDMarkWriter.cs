using System;
using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A class to write a SRD(Sound Recordings Data) Mark segment 
    /// </summary>
    internal class SRDMarkWriter : SRDSegmentWriter {
        #region Constructors

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Output stream</param>
        /// <param name="srdFormatVersion">Format version</param>
        /// <param name="markAll"></param>
        public SRDMarkWriter(Stream stream, SRDFormatVersion srdFormatVersion, bool markAll)
            : base(stream, markAll ? SRDConstants.MarkAllSegmentHeader : SRDConstants.MarkSegmentHeader,
                  markAll ? SRDConstants.MarkAllSegmentFooter : SRDConstants.MarkSegmentFooter) {

            // Get SRDMarkCodec version
            CodecVersion = SRDMarkCodec.GetCodecVersion(srdFormatVersion);

            // Create buffer to encode data
            Buffer = new byte[SRDMarkCodec.MarkSizeMax];
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// Version of SRDMarkCodec
        /// </summary>
        private int CodecVersion {
            // Derived from the format version given to the constructor.
            get;
        }

        /// <summary>
        /// Buffer to encode SRDMark
        /// </summary>
        private byte[] Buffer {
            // Sized to the largest mark the codec may produce.
            get;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Write a mark
        /// </summary>
        /// <param name="mark">A mark to write</param>
        public void WriteMark(SRDMark mark) {
            // Encode the mark
            int written = SRDMarkCodec.Encode(mark, CodecVersion, Buffer, 0);

            // Write to the stream
            WriteBytes(Buffer, 0, written);
        }

        #endregion
    }
}
