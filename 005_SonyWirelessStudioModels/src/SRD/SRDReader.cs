using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A class to decode SRD(Sound Recordings Data)
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class SRDReader : IDisposable
    {
        #region Private Fields
        private SRDReaderReadDataHandler readDataHandler_;
        private SRDReaderReadAlertHandler readAlertHandler_;
        private SRDReaderReadMarkHandler readMarkHandler_;
        private SRDReaderReadMarkHandler readMarkAllHandler_;
        #endregion
        #region Constructors

        /// <summary>
        /// Create an instance
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="leaveOpen"></param>
        public SRDReader(Stream stream, bool leaveOpen = false) {
            // Validate parameters 
            if(stream == null) {
                throw new ArgumentNullException("stream");
            }
            if(!stream.CanRead) {
                throw new ArgumentException("Unreadable stream.", "stream");
            }

            // Set properties
            Stream = stream;
            // LeaveOpen decides ownership for both Close and Dispose. When it is true, the caller
            // keeps the stream and must close it.
            LeaveOpen = leaveOpen;

            // Read metadata
            ReadMetadata();
        }

        /// <summary>
        /// Create an instance
        /// </summary>
        /// <param name="path"></param>
        public SRDReader(string path)
            : this(File.OpenRead(path), false) {
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Called when reading data is done
        /// </summary>
        /// <remarks>
        /// Set null to disable
        /// </remarks>
        public SRDReaderReadDataHandler ReadDataHandler {
            get {
                return readDataHandler_;
            }
            set {
                // The handler is also passed to a segment reader that already exists, so a change
                // takes effect from the next element. Readers created later pick it up in their
                // Get method. Setting null makes that segment kind unobserved, so it is skipped.
                if(readDataHandler_ != value) {
                    readDataHandler_ = value;
                    if(DataReader != null) {
                        DataReader.Handler = readDataHandler_;
                    }
                }
            }
        }

        /// <summary>
        /// Called when reading alert is done
        /// </summary>
        /// <remarks>
        /// Set null to disable
        /// </remarks>
        public SRDReaderReadAlertHandler ReadAlertHandler {
            get {
                return readAlertHandler_;
            }
            set {
                if(readAlertHandler_ != value) {
                    readAlertHandler_ = value;
                    if(AlertReader != null) {
                        AlertReader.Handler = readAlertHandler_;
                    }
                }
            }
        }

        /// <summary>
        /// Called when reading mark is done
        /// </summary>
        /// <remarks>
        /// Set null to disable
        /// </remarks>
        public SRDReaderReadMarkHandler ReadMarkHandler {
            get {
                return readMarkHandler_;
            }
            set {
                if(readMarkHandler_ != value) {
                    readMarkHandler_ = value;
                    if(MarkReader != null) {
                        MarkReader.Handler = readMarkHandler_;
                    }
                }
            }
        }

        /// <summary>
        /// Called when reading markAll is done
        /// </summary>
        /// <remarks>
        /// Set null to disable
        /// </remarks>
        public SRDReaderReadMarkHandler ReadMarkAllHandler {
            get {
                return readMarkAllHandler_;
            }
            set {
                if(readMarkAllHandler_ != value) {
                    readMarkAllHandler_ = value;
                    if(MarkAllReader != null) {
                        MarkAllReader.Handler = readMarkAllHandler_;
                    }
                }
            }
        }

       #endregion
       #region Private Properties

        /// <summary>
        /// Target stream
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
            set;
        }

        /// <summary>
        /// Current segment reader
        /// </summary>
        private SRDSegmentReader CurrentSegmentReader {
            get;
            set;
        }

        /// <summary>
        /// Data segment reader
        /// </summary>
        private SRDDataReader DataReader {
            get;
            set;
        }

        /// <summary>
        /// Alert segment reader
        /// </summary>
        private SRDAlertReader AlertReader {
            get;
            set;
        }

        /// <summary>
        /// Mark segment reader
        /// </summary>
        private SRDMarkReader MarkReader {
            get;
            set;
        }

        /// <summary>
        /// MarkAll segment reader
        /// </summary>
        private SRDMarkReader MarkAllReader {
            get;
            set;
        }

        /// <summary>
        /// Whether the end of stream was reached
        /// </summary>
        private bool IsEnd {
            get;
            set;
        }

       #endregion
       #region Public Methods

        /// <summary>
        /// Get a metadata
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// The metadata is decoded when SRDReader is created.
        /// This method doesn't read the SRD header actually. 
        /// Just return the retained metadata.
        /// </remarks>
        public SRDMetadata ReadMetadata() {
            // The header is decoded once, from the constructor. After that Metadata is non-null,
            // so later calls only return it and never touch the stream. InitReadSegment must come
            // after the header decode because the first segment code directly follows the 128-byte
            // header.
            if(Metadata == null) {
                // Decode the SRD header
                Metadata = SRDHeaderCodec.Decode(Stream);

                // Initialize to read a segment
                InitReadSegment();
            }

            return Metadata;
        }

        /// <summary>
        /// Read the next element
        /// </summary>
        /// <returns></returns>
        public bool ReadNextElement() {
            // Loops until one element of an observed segment has been delivered, or until an
            // unknown segment code ends the stream. Unobserved segments are skipped whole without
            // calling any handler.
            bool readOneElement = false;
            while(!readOneElement) {
                if(IsEnd) {
                    return false;
                }

                // IsObserved is true only when a handler is set for that segment kind.
                if(CurrentSegmentReader.IsObserved) {
                    // Try to read the next element in this segment
                    readOneElement = CurrentSegmentReader.ReadNextElement();
                } else {
                    // Skip this segment
                    CurrentSegmentReader.Skip();
                }

                // False here means either the observed segment hit its footer or the segment was
                // skipped, so the next 2-byte segment code is read.
                if(!readOneElement) {
                    // No element or not reading, try to move to the next segment
                    InitReadSegment();
                }
            }

            // Reached only right after an element was read, so IsEnd is false and this returns
            // true.
            return !IsEnd;
        }

        /// <summary>
        /// Close the reader
        /// </summary>
        public void Close() {
            if(!LeaveOpen) {
                Stream.Close();
            }
        }

        /// <summary>
        /// Dispose the instance
        /// </summary>
        public void Dispose() {
            if(!LeaveOpen) {
                Stream.Dispose();
            }
        }

       #endregion
      #region Private Methods
        /// <summary>
        /// Initialize to read a segment
        /// </summary>
        private void InitReadSegment() {
            // Reset
            CurrentSegmentReader = null;

            // Read a segment header
            int code = StreamExtension.ReadUInt16(Stream);
            // Every segment starts with a 2-byte code. Any value that is not one of the four known
            // codes ends reading. That includes the checksum the writer puts after the last
            // segment footer.
            switch(code) {
                case SRDConstants.DataSegmentHeader:
                    // Data segment
                    CurrentSegmentReader = GetDataReader();
                    break;

                case SRDConstants.AlertSegmentHeader:
                    // Alert segment
                    CurrentSegmentReader = GetAlertReader();
                    break;

                case SRDConstants.MarkSegmentHeader:
                    // Mark segment
                    CurrentSegmentReader = GetMarkReader();
                    break;

                case SRDConstants.MarkAllSegmentHeader:
                    // MarkAll segment
                    CurrentSegmentReader = GetMarkAllReader();
                    break;

                default:
                    // End of stream 
                    IsEnd = true;
                    break;
            }

            // Reset the new segment reader
            CurrentSegmentReader?.Reset();
        }

        /// <summary>
        /// Get a data segment reader
        /// </summary>
        /// <returns></returns>
        private SRDDataReader GetDataReader() {
            // Segment readers are created lazily and then reused. The data and mark readers depend
            // on Metadata.FormatVersion, so they can only be built after the header was decoded.
            if(DataReader == null) {
                DataReader = new SRDDataReader(Stream, Metadata.FormatVersion);
                DataReader.Handler = ReadDataHandler;
            }

            return DataReader;
        }

        /// <summary>
        /// Get an alert segment reader
        /// </summary>
        /// <returns></returns>
        private SRDAlertReader GetAlertReader() {
            if(AlertReader == null) {
                AlertReader = new SRDAlertReader(Stream);
                AlertReader.Handler = ReadAlertHandler;
            }

            return AlertReader;
        }

        /// <summary>
        /// Get a mark segment reader
        /// </summary>
        /// <returns></returns>
        private SRDMarkReader GetMarkReader() {
            if(MarkReader == null) {
                // false selects the plain mark footer; the markAll reader below passes true for
                // the markAll footer.
                MarkReader = new SRDMarkReader(Stream, Metadata.FormatVersion, false);
                MarkReader.Handler = ReadMarkHandler;
            }

            return MarkReader;
        }

        /// <summary>
        /// Get a markAll segment reader
        /// </summary>
        /// <returns></returns>
        private SRDMarkReader GetMarkAllReader() {
            if(MarkAllReader == null) {
                MarkAllReader = new SRDMarkReader(Stream, Metadata.FormatVersion, true);
                MarkAllReader.Handler = ReadMarkAllHandler;
            }

            return MarkAllReader;
        }
#endregion
    }
}
