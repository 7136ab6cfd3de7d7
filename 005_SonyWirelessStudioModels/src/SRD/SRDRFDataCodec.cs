using System;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// RF data codec class
    /// </summary>
    internal class SRDRFDataCodec
    {
        #region Public Constants

        /// <summary>Buffer size required to encode RF data</summary>
        public static readonly int RequiredBufferSize = 3;
        #endregion
        #region Public Methods

        /// <summary>Encode SRDRFData to buffer</summary>
        /// <param name="rfdata">Target value</param>
        /// <param name="buffer">Buffer to write an encoded value.</param>
        /// <param name="offset">Offset in buffer</param>
        /// <returns>Number of written bytes</returns>
        public static int Encode(SRDRFData rfdata, byte[] buffer, int offset = 0) {
            // Check size
            if((buffer.Length - offset) < RequiredBufferSize) {
                throw new ArgumentOutOfRangeException("Insufficient buffer.", "buffer");
            }

            // 3 bytes in the order average, max, min.
            buffer[offset + 0] = rfdata.Average;
            buffer[offset + 1] = rfdata.Max;
            buffer[offset + 2] = rfdata.Min;

            return RequiredBufferSize;
        }
       #endregion
    }
}
