using System;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// SRD alert codec class
    /// </summary>
    internal class SRDAlertCodec
    {
        #region Public Constants
        /// <summary>
        /// Buffer size required to encode an alert
        /// </summary>
        public static readonly int RequiredBufferSize = 8;
        #endregion
        #region Public Methods

        /// <summary>Encode SRDAlert to bytes</summary>
        /// <param name="alert">Target value</param>
        /// <param name="buffer">Buffer to write an encoded value</param>
        /// <param name="offset">Offset in bytes</param>
        /// <returns></returns>
        public static int Encode(SRDAlert alert, byte[] buffer, int offset) {
            int index = offset;
            // 7 bytes of time followed by 1 code byte make 8.
            index += SRDCommonCodec.Encode(alert.Time, buffer, index);
            buffer[index] = alert.Code;
            index++;

            return RequiredBufferSize;
        }
        #endregion
    }
}
