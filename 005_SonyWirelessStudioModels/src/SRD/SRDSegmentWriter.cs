using System;
using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A base class to write a SRD(Sound Recordings Data) segment 
    /// </summary>
    internal abstract class SRDSegmentWriter
    {
        #region Constructors

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Output stream</param>
        /// <param name="segmentHeader">Segment header</param>
        /// <param name="segmentFooter">Segment footer</param>
        public SRDSegmentWriter(Stream stream, ushort segmentHeader, ushort segmentFooter) {
            // Validate parameters
            if(stream == null) {
                throw new ArgumentNullException("stream");
            }
            if(!stream.CanWrite) {
                throw new ArgumentException("Unwritable stream.", "stream");
            }

            // Set properties
            Stream = stream;
            // The byte order follows the platform's BitConverter.
            SegmentHeader = BitConverter.GetBytes(segmentHeader);
            SegmentFooter = BitConverter.GetBytes(segmentFooter);
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Handler to observe written bytes
        /// </summary>
        public SRDReadWriteHandler WriteHandler {
            // Called after every write, with the same range that went to the stream.
            get;
            set;
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// The target stream
        /// </summary>
        private Stream Stream {
            get;
        }

        /// <summary>
        /// Segment header
        /// </summary>
        private byte[] SegmentHeader {
            get;
        }

        /// <summary>
        /// Segment footer
        /// </summary>
        private byte[] SegmentFooter {
            get;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Write the segment header
        /// </summary>
        public void WriteSegmentHeader() {
            WriteBytes(SegmentHeader);
        }

        /// <summary>
        /// Write the segment footer
        /// </summary>
        public void WriteSegmentFooter() {
            WriteBytes(SegmentFooter);
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Write bytes
        /// </summary>
        /// <param name="bytes">Byte array</param>
        protected void WriteBytes(byte[] bytes) {
            // Writes the whole array, which is 2 bytes for segment headers and footers.
            WriteBytes(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Write bytes
        /// </summary>
        /// <param name="bytes">Buffer containing data to write</param>
        /// <param name="index">Index in the buffer to start from</param>
        /// <param name="count">Count</param>
        protected void WriteBytes(byte[] bytes, int index, int count) {
            // Write to Stream
            Stream.Write(bytes, index, count);

            // Call Handler
            WriteHandler?.Invoke(bytes, index, count);
        }

        #endregion
    }
}
