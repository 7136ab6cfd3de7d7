/*
 * Delivers RF chart contents through settable Action callbacks for metadata time, samples, alerts,
 * marks, mark-alls and errors, so the handlers belong in place before ReadToEnd runs.
 */
namespace Sony.WirelessStudio.Models
{
    using System;

    using ModelInterfaces;

    /// <summary>
    /// RFChart データを読み込みます。
    /// </summary>
    internal interface IRFChartDataReader : IDisposable
    {
        void ReadToEnd();
        void Close();

        Action<DateTime> ReadMetadataHandler { get; set; }

        Action<RFChartSample> ReadSampleHandler { get; set; }

        Action<IRFChartAlert> ReadAlertHandler { get; set; }

        Action<Internal.IRFChartMark> ReadMarkHandler { get; set; }
        Action<Internal.IRFChartMark> ReadMarkAllHandler { get; set; }
        Action<IError> ErrorHandler { get; set; }
    }
}
