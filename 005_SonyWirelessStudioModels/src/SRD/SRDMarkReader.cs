using System.IO;
using Sony.WirelessStudio.Toolkit.Extensions.UInt16;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A class to read Mark segment 
    /// </summary>
    internal class SRDMarkReader : SRDSegmentReader {
        #region Private Constants
        /// <summary>
        /// Size of fixed part of mark element
        /// </summary>
        private static readonly int FixedPartSize = SRDMarkCodec.FixedPartSize;

        /// <summary>
        /// Maximum mark size
        /// </summary>
        private static readonly int MarkSizeMax = SRDMarkCodec.MarkSizeMax;

        /// <summary>
        /// Size of buffer required to read entire mark element
        /// </summary>
        private static readonly int BufferSize = FixedPartSize + MarkSizeMax;

        /// <summary>
        /// Size of fixed MarkContent
        /// </summary>
        private static readonly int FixedMarkContentSize = 16;
        #endregion
        #region Constructors

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Source stream</param>
        /// <param name="srdFormatVersion"></param>
        /// <param name="markAll"></param>
        public SRDMarkReader(Stream stream, SRDFormatVersion srdFormatVersion, bool markAll)
            : base(stream, markAll ? SRDConstants.MarkAllSegmentFooter : SRDConstants.MarkSegmentFooter, BufferSize) {

            // Format versions with upper byte 1 store mark content as a fixed 16-byte block.
            MarkIsFixedSize = srdFormatVersion.Value.GetUpperByte() == 1;
        }

        #endregion
        #region Public Properties
        /// <summary>
        /// Handler which is called when a SRDMark was read
        /// </summary>
        public SRDReaderReadMarkHandler Handler {
            get;
            set;
        }

        /// <summary>
        /// Whether to want to observe the segment
        /// </summary>
        public override bool IsObserved {
            get {
                return Handler != null;
            }
        }
       #endregion
       #region Private Properties
        /// <summary>
        /// Whether mark has fixed size 
        /// </summary>
        /// <remarks>
        /// Mark contents are fixed parts for some firmwares
        /// </remarks>
        private bool MarkIsFixedSize {
            get;
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Read an element
        /// </summary>
        protected override void ReadElement() {
            // Read fixed part
            ReadFixedPart();

            // Decode fixed part
            byte reserved;
            bool mask;
            System.DateTime time;
            byte markSize;
            // The fixed part starts at Buffer[0], including the two probe bytes.
            SRDMarkCodec.DecodeFixedPart(Buffer, out reserved, out mask, out time, out markSize);

            // A recorded size of 0 means no content, except in fixed-size versions where 16 bytes
            // follow anyway.
            byte realMarkSize = GetRealMarkSize(markSize);

            SRDMarkContent markContent = null;
            // Content is read right after the fixed part and decoded from offset FixedPartSize.
            if(realMarkSize > 0) {
                // Read variable part
                ReadVariablePart(realMarkSize);

                // Decode MarkContent
                markContent = SRDMarkCodec.DecodeMarkContent(Buffer, FixedPartSize, realMarkSize);
            } else {
                // No mark content
                markContent = new SRDMarkContent();
            }

            // Decode SRDMark
            SRDMark mark = new SRDMark(reserved, mask, time, markContent);

            // Notify to the handler
            Handler?.Invoke(mark);
        }

        /// <summary>
        /// Skip the element
        /// </summary>
        protected override void SkipElement() {
            // With fixed-size marks, the length is known without reading: the rest of the fixed
            // part, then always 16 bytes. Otherwise the fixed part has to be read to learn the
            // content length.
            if(MarkIsFixedSize) {
                // Skip fixed part
                SkipFixedPart();

                // Skip content with maximum size constantly
                SkipReading(FixedMarkContentSize);
            } else {
                // Read fixed part
                ReadFixedPart();

                // Calculate mark size in contents part
                byte markSize = GetRealMarkSize(SRDMarkCodec.DecodeMarkSize(Buffer, 0));

                // Skip contents of calculated size
                SkipReading(markSize);
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Read fixed part
        /// </summary>
        /// <remarks>
        /// throws System.IO.IOException when the stream was closed
        /// </remarks>
        private void ReadFixedPart() {
            int remain = FixedPartSize - ReadSize;
            // A short read at the end of the stream throws instead of decoding a partial element.
            if(remain > 0 && ReadBytes(remain) != remain) {
                // Not enough length
                throw new IOException("Insufficient length.");
            }
        }

        /// <summary>
        /// Skip reading fixed part
        /// </summary>
        /// <remarks>
        /// throws System.IO.IOException when the stream was closed
        /// </remarks>
        private void SkipFixedPart() {
            int remain = FixedPartSize - ReadSize;
            if(remain > 0) {
                SkipReading(remain);
            }
        }

        /// <summary>
        /// Read variable part
        /// </summary>
        /// <param name="size">Size</param>
        /// <remarks>
        /// throws System.IO.IOException when the stream was closed
        /// </remarks>
        private void ReadVariablePart(int size) {
            // The content is appended after the fixed part. A short read throws IOException.
            if(size > 0 && ReadBytes(size) != size) {
                // Not enough length
                throw new IOException("Insufficient length.");
            }
        }

        /// <summary>
        /// Calculate real mark size
        /// </summary>
        /// <param name="decodedMarkSize">Decoded mark size</param>
        /// <returns></returns>
        private byte GetRealMarkSize(byte decodedMarkSize) {
            // Examples: fixed-size format with decoded 0 gives 16; decoded 5 gives 5 in any
            // format; variable format with decoded 0 gives 0.
            if(decodedMarkSize != 0 || !MarkIsFixedSize) {
                // Nothing to do
                return decodedMarkSize;
            }

            // For old format version as firmware implementations,
            // even if the mark size read from SRDMarkContent is 0, 
            // the MarkContent is actually recorded with a fixed size,
            return (byte)FixedMarkContentSize;
        }
        #endregion
    }
}
