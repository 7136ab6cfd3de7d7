using System;
using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A class to read Alert segment 
    /// </summary>
    internal class SRDAlertReader : SRDSegmentReader {
        #region Private Constants

        /// <summary>
        /// Alert segment element size
        /// </summary>
        private const int ElementSize = 8;
        /// <summary>
        /// Buffer size
        /// </summary>
        private const int BufferSize = ElementSize;
        #endregion
        #region Constructors
        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Source stream</param>
        public SRDAlertReader(Stream stream)
            : base(stream, SRDConstants.AlertSegmentFooter, BufferSize) {
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Handler which is called when a SRDAlert was read
        /// </summary>
        public SRDReaderReadAlertHandler Handler {
            get;
            set;
        }

        /// <summary>
        /// Whether to want to observe the segment
        /// </summary>
        public override bool IsObserved {
            get {
                // Without a handler, alert segments are skipped by seeking over 8-byte elements.
                return Handler != null;
            }
        }
       #endregion
       #region Protected Methods
        /// <summary>
        /// Read an element
        /// </summary>
        protected override void ReadElement() {
            // Calculate size not read
            int remain = ElementSize - ReadSize;
            // An element is 8 bytes: year (2, little-endian), month, day, hour, minute, second,
            // code. The probe already took the year bytes, so 6 remain.
            if(remain > 0) {
                // Read all bytes
                ReadBytes(remain);
            }

            // Decode the SRDAlert
            SRDAlert alert = ReadSRDAlert(Buffer, ReadSize);

            // Call the handler
            Handler?.Invoke(alert);
        }

        /// <summary>
        /// Skip the element
        /// </summary>
        protected override void SkipElement() {
            // Calculate size not read
            int remain = ElementSize - ReadSize;
            // Seeks over the 6 bytes after the probe.
            if(remain > 0) {
                // Skip all bytes
                SkipReading(remain);
            }
        }
       #endregion
       #region Private Methods
        /// <summary>
        /// Read the alert from bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="count">Number of effective bytes</param>
        /// <returns></returns>
        private static SRDAlert ReadSRDAlert(byte[] bytes, int count) {
            // Decode each item
            ushort year = LittleEndianBitConverter.ToUInt16(bytes, 0);
            // Fixed offsets 2 to 6 match the layout written by SRDCommonCodec.Encode(DateTime).
            byte month = bytes[2];
            byte day = bytes[3];
            byte hour = bytes[4];
            byte minute = bytes[5];
            byte second = bytes[6];

            // DateTime throws ArgumentOutOfRangeException when a decoded field is out of range,
            // for example month 0.
            DateTime time = new DateTime(year, month, day, hour, minute, second);

            byte code = bytes[7];

            return new SRDAlert(time, code);
        }
       #endregion
    }
}
