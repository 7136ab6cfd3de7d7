using System;
using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A class to encode SRD(Sound Recordings Data)
    /// </summary>
    internal class SRDWriter : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Output stream</param>
        /// <param name="metadata">metadata</param>
        /// <param name="leaveOpen">True if the stream should be left open on close</param>
        public SRDWriter(Stream stream, SRDMetadata metadata, bool leaveOpen = false) {
            // Validate parameters
            if(stream == null) {
                throw new ArgumentNullException("stream");
            }
            if(!stream.CanWrite) {
                throw new ArgumentException("Unwritable stream.", "stream");
            }
            if(metadata == null) {
                throw new ArgumentNullException("metadata");
            }

            // Set properties
            Stream = stream;
            Metadata = metadata;
            // The header is written immediately, so the stream must be positioned where the file
            // should begin.
            LeaveOpen = leaveOpen;

            // Write SRD header
            WriteHeader();
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Write a data
        /// </summary>
        /// <param name="data">A data to write.</param>
        public void WriteData(SRDData data) {
            // Get Data segment writer and init it if needed
            SRDDataWriter writerData = GetDataWriter();
            // Consecutive writes of the same kind share one segment. Switching kinds writes the
            // old footer and then the new header. For example, data, data, alert, data produces
            // three segments.
            ShiftSegmentIfNeeded(writerData);

            // Write data
            writerData.WriteData(data);
        }

        /// <summary>
        /// Write a alert
        /// </summary>
        /// <param name="alert">A alert to write.</param>
        public void WriteAlert(SRDAlert alert) {
            // Get Alert segment writer and init it if needed
            SRDAlertWriter writerAlert = GetAlertWriter();
            ShiftSegmentIfNeeded(writerAlert);

            // Write alert
            writerAlert.WriteAlert(alert);
        }

        /// <summary>
        /// Write a mark
        /// </summary>
        /// <param name="mark">A mark to write</param>
        public void WriteMark(SRDMark mark) {
            // Get Mark segment writer and init it if needed
            SRDMarkWriter writerMark = GetMarkWriter();
            ShiftSegmentIfNeeded(writerMark);

            // Write mark
            writerMark.WriteMark(mark);
        }

        /// <summary>
        /// Write a markAll
        /// </summary>
        /// <param name="markAll">A markAll to write</param>
        public void WriteMarkAll(SRDMark markAll) {
            // Get MarkAll segment writer and init it if needed
            SRDMarkWriter writerMarkAll = GetMarkAllWriter();
            ShiftSegmentIfNeeded(writerMarkAll);

            // Write mark to the writer of MarkAll
            writerMarkAll.WriteMark(markAll);
        }

        /// <summary>
        /// Finish writing
        /// </summary>
        public void Finish() {
            // Repeated calls do nothing after the first.
            if(!IsFinished) {
                InternalFinish();
            }
        }

        /// <summary>
        /// Flush to the stream
        /// </summary>
        public void Flush() {
            Stream.Flush();
        }

        /// <summary>
        /// Close the writer
        /// </summary>
        public void Close() {
            // Close runs once; later calls are ignored.
            if(!IsClosed) {
                InternalClose();
            }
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
        /// Whether to leave the stream open
        /// </summary>
        private bool LeaveOpen {
            get;
        }

        /// <summary>
        /// SRD metadata
        /// </summary>
        private SRDMetadata Metadata {
            get;
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// Whether SRD is finished (footer is written)
        /// </summary>
        private bool IsFinished {
            get;
            set;
        }

        /// <summary>
        /// Whether SRD is closed
        /// </summary>
        private bool IsClosed {
            get;
            set;
        }

        /// <summary>
        /// Current checksum value
        /// </summary>
        private ushort Checksum {
            get;
            set;
        }

        /// <summary>
        /// Current segment writer
        /// </summary>
        private SRDSegmentWriter CurrentSegmentWriter {
            get;
            set;
        }

        /// <summary>
        /// Data segment writer
        /// </summary>
        private SRDDataWriter DataWriter {
            get;
            set;
        }

        /// <summary>
        /// Alert segment writer
        /// </summary>
        private SRDAlertWriter AlertWriter {
            get;
            set;
        }

        /// <summary>
        /// Mark segment writer
        /// </summary>
        private SRDMarkWriter MarkWriter {
            get;
            set;
        }

        /// <summary>
        /// MarkAll segment writer
        /// </summary>
        private SRDMarkWriter MarkAllWriter {
            get;
            set;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Get a data segment writer
        /// </summary>
        /// <returns></returns>
        private SRDDataWriter GetDataWriter() {
            if(DataWriter == null) {
                DataWriter = new SRDDataWriter(Stream, Metadata.FormatVersion);
                // Every segment writer reports to OnWriteBytes, so segment headers, footers and
                // elements all count toward the checksum.
                DataWriter.WriteHandler = new SRDReadWriteHandler(OnWriteBytes);
            }

            return DataWriter;
        }

        /// <summary>
        /// Get a alert segment writer
        /// </summary>
        /// <returns></returns>
        private SRDAlertWriter GetAlertWriter() {
            if(AlertWriter == null) {
                AlertWriter = new SRDAlertWriter(Stream);
                AlertWriter.WriteHandler = new SRDReadWriteHandler(OnWriteBytes);
            }

            return AlertWriter;
        }

        /// <summary>
        /// Get a mark segment writer
        /// </summary>
        /// <returns></returns>
        private SRDMarkWriter GetMarkWriter() {
            if(MarkWriter == null) {
                MarkWriter = new SRDMarkWriter(Stream, Metadata.FormatVersion, false);
                MarkWriter.WriteHandler = new SRDReadWriteHandler(OnWriteBytes);
            }

            return MarkWriter;
        }

        /// <summary>
        /// Get a markAll segment writer
        /// </summary>
        /// <returns></returns>
        private SRDMarkWriter GetMarkAllWriter() {
            if(MarkAllWriter == null) {
                MarkAllWriter = new SRDMarkWriter(Stream, Metadata.FormatVersion, true);
                MarkAllWriter.WriteHandler = new SRDReadWriteHandler(OnWriteBytes);
            }

            return MarkAllWriter;
        }

        /// <summary>
        /// Complete the current segment and switch to newSegmentWriter if needed
        /// </summary>
        /// <param name="newSegmentWriter">New segment writer</param>
        private void ShiftSegmentIfNeeded(SRDSegmentWriter newSegmentWriter) {
            // Check whether the segment were switched or not.
            if(CurrentSegmentWriter != newSegmentWriter) {
                // Write footer of the current segment
                CurrentSegmentWriter?.WriteSegmentFooter();

                // ***The segment switches here.
                CurrentSegmentWriter = newSegmentWriter;

                // Write header of the new segment
                newSegmentWriter.WriteSegmentHeader();
            }
        }

        /// <summary>
        /// Write the header of SRD file
        /// </summary>
        private void WriteHeader() {
            // Encode
            byte[] buffer = new byte[SRDHeaderCodec.EncodedSize];
            SRDHeaderCodec.Encode(Metadata, buffer);

            // Write to the stream
            Stream.Write(buffer, 0, buffer.Length);
            // Header bytes are included in the checksum as well.
            OnWriteBytes(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Write the footer of SRD file
        /// </summary>
        private void WriteFooter() {
            WriteChecksum();
        }

        /// <summary>
        /// Write the checksum
        /// </summary>
        private void WriteChecksum() {
            // Write as little endian order without changing checksum. 
            byte[] bytes = LittleEndianBitConverter.GetBytes(Checksum);
            // Written straight to the stream rather than through OnWriteBytes, so the checksum
            // bytes are not added to the sum.
            Stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Finish the SRD
        /// </summary>
        private void InternalFinish() {
            // Write footer of the current segment
            CurrentSegmentWriter?.WriteSegmentFooter();

            // Cleared so the footer of the last segment is not written a second time.
            CurrentSegmentWriter = null;

            // Write the SRD footer
            WriteFooter();

            IsFinished = true;
        }

        /// <summary>
        /// Close the SRD
        /// </summary>
        private void InternalClose() {
            // Finish if needed
            if (!IsFinished) {
                // Closing always finishes first, so the last segment footer and the checksum are
                // present.
                InternalFinish();
            }

            // Dispose segment writers
            if(DataWriter != null) {
                // Detaching the handlers stops the writers from touching this instance's checksum.
                DataWriter.WriteHandler = null;
                DataWriter = null;
            }
            if(AlertWriter != null) {
                AlertWriter.WriteHandler = null;
                AlertWriter = null;
            }
            if(MarkWriter != null) {
                MarkWriter.WriteHandler = null;
                MarkWriter = null;
            }
            if(MarkAllWriter != null) {
                MarkAllWriter.WriteHandler = null;
                MarkAllWriter = null;
            }

            // Close the stream if needed
            if(!LeaveOpen) {
                Stream.Close();
            }

            IsClosed = true;
        }

        /// <summary>
        /// Called when some bytes were written
        /// </summary>
        /// <param name="bytes">Written bytes</param>
        /// <param name="index">Index of first written byte</param>
        /// <param name="count">Count of written bytes</param>
        private void OnWriteBytes(byte[] bytes, int index, int count) {
            // Checksum is a ushort, so the sum wraps modulo 65536. For example, 0xFFFF plus a byte
            // of 2 gives 1.
            int endExclusive = index + count;
            for(int i = index; i < endExclusive; i++) {
                // Add bytes values
                Checksum += bytes[i];
            }
        }
       #endregion
      #region IDisposable Support
        /// <summary>
        /// Dispose the instance
        /// </summary>
        public void Dispose() {
            // Dispose finishes and closes if needed, then disposes the stream unless the caller
            // owns it.
            if(!IsClosed) {
                InternalClose();
            }

            if(!LeaveOpen) {
                Stream.Dispose();
            }
        }
       #endregion
    }
}
