using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A class to read Data segment 
    /// </summary>
    internal class SRDDataReader : SRDSegmentReader {
        #region Constructors

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Source stream</param>
        /// <param name="srdFormatVersion">Format version</param>
        public SRDDataReader(Stream stream, SRDFormatVersion srdFormatVersion)
            : base(stream, SRDConstants.DataSegmentFooter, GetEncodedSize(srdFormatVersion)) {

            // Set properties
            CodecVersion = SRDDataCodec.GetCodecVersion(srdFormatVersion);
            // Equals the buffer length chosen from the codec version: 12, 18 or 21 bytes.
            EncodedSize = Buffer.Length;
        }

       #endregion
       #region Public Properties

        /// <summary>
        /// Handler which is called when a SRDData was read
        /// </summary>
        public SRDReaderReadDataHandler Handler {
            get;
            set;
        }

        /// <summary>
        /// Whether to want to observe the segment
        /// </summary>
        public override bool IsObserved {
            get {
                // Without a handler, data segments are skipped by seeking over fixed-size
                // elements.
                return Handler != null;
            }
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
        /// Size of encoded SRDData
        /// </summary>
        private int EncodedSize {
            get;
        }
       #endregion
       #region Protected Methods

        /// <summary>
        /// Read an element
        /// </summary>
        protected override void ReadElement() {
            // Calculate remaining size to read
            int remain = EncodedSize - ReadSize;
            // The two probe bytes already count toward the element. For example, version 3 has 21
            // - 2 = 19 bytes left.
            if(remain > 0) {
                // Read all bytes
                ReadBytes(remain);
            }

            // Decode
            SRDData data = SRDDataCodec.Decode(CodecVersion, Buffer);

            // Notify to the handler
            Handler?.Invoke(data);
        }

        /// <summary>
        /// Skip the element
        /// </summary>
        protected override void SkipElement() {
            // Calculate remaining size to read
            int remain = EncodedSize - ReadSize;
            // Same arithmetic as ReadElement, but it seeks instead of reading.
            if(remain > 0) {
                // Skip all bytes
                SkipReading(remain);
            }
        }
       #endregion
       #region Private Methods

        /// <summary>
        /// Get size of encoded SRDData
        /// </summary>
        /// <param name="srdFormatVersion">Target version</param>
        /// <returns></returns>
        private static int GetEncodedSize(SRDFormatVersion srdFormatVersion) {
            // Static because it runs inside the base constructor argument, before the instance
            // exists.
            return SRDDataCodec.GetEncodedSize(SRDDataCodec.GetCodecVersion(srdFormatVersion));
        }
       #endregion
    }
}
