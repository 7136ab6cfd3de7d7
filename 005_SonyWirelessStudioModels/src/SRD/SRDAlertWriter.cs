using System;
using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A class to write a SRD(Sound Recordings Data) Alert segment 
    /// </summary>
    internal class SRDAlertWriter : SRDSegmentWriter {
        #region Constructors

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Output stream</param>
        public SRDAlertWriter(Stream stream)
            : base(stream, SRDConstants.AlertSegmentHeader, SRDConstants.AlertSegmentFooter) {

            // Create buffer to encode alert
            Buffer = new byte[SRDAlertCodec.RequiredBufferSize];
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// Buffer to encode SRDAlert
        /// </summary>
        private byte[] Buffer {
            // 8 bytes: 7 for the time plus 1 for the code.
            get;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Write a alert
        /// </summary>
        /// <param name="alert">A alert to write</param>
        public void WriteAlert(SRDAlert alert) {
            // Encode the alert
            int written = SRDAlertCodec.Encode(alert, Buffer, 0);

            // Write to the stream
            WriteBytes(Buffer, 0, written);
        }

        #endregion
    }
}
