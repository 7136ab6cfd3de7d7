/*
 * Byte-backed alert codes with explicit, gapped values from 10 to 19.
 */
namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;

    internal enum RFChartAlertType : byte
    {
        RFLow = 10,
        QLLow = 11,
        CommunicationTimeout = 13,
        RFOver = 14,
        AcquiringDataFailed = 17,
        SearchingExecuted = 18,
        Unknown = 19,
        /// <summary>
        /// Same value as Unknown, so ToString on 19 may give either name.
        /// </summary>
        MaxNumberOfAlertCodes = 19,
    }
}
