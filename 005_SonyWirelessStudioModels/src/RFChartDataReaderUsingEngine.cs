/*
 * Reads an SRD file by having the engine load it whole into an SRDFormatData, which is then
 * wrapped in RFChartData. Its contents are replayed to the callbacks in a fixed order: start time,
 * then all samples, all alerts, all marks and all mark-alls. A file whose data holds no samples
 * may first be padded with blank samples. Nothing is held open, so Close and Dispose only clear
 * the data callbacks.
 */
using System;
using System.IO;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartDataReaderUsingEngine : IRFChartDataReader
    {
        public RFChartDataReaderUsingEngine(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            Engine = ServiceLocator.GetInstance<IEngine>();
            FilePath = path;
        }

        public Action<DateTime> ReadMetadataHandler { get; set; }
        public Action<RFChartSample> ReadSampleHandler { get; set; }
        public Action<ModelInterfaces.IRFChartAlert> ReadAlertHandler { get; set; }
        public Action<Internal.IRFChartMark> ReadMarkHandler { get; set; }
        public Action<Internal.IRFChartMark> ReadMarkAllHandler { get; set; }
        public Action<IError> ErrorHandler { get; set; }

        private IEngine Engine { get; }
        private string FilePath { get; }

        public void ReadToEnd()
        {
            var data = Engine.gr_LoadSRDFile(FilePath);
            if (data == null)
            {
                // A file the engine cannot load is reported through ErrorHandler, and no other
                // handler is called.
                ErrorHandler?.Invoke(RFChartIOError.Create(RFChartIOError.Code.UnknownFormat));
                return;
            }

            var srdFormatData = data as SRDFormatData;

            // Pads an empty sample list in place. RFChartData reads counts live from this same
            // object, so the blanks show up in NumberOfSamples.
            SupplementBlankData(srdFormatData);
            var chartData = new RFChartData(srdFormatData);

            // Callbacks are copied to locals so that a Close called from inside a callback, which
            // nulls the properties, cannot make the loops below call a null delegate. Replay then
            // continues to the end with the copies.
            var readMetadataHandler = ReadMetadataHandler;
            var readSampleHandler = ReadSampleHandler;
            var readAlertHandler = ReadAlertHandler;
            var readMarkHandler = ReadMarkHandler;
            var readMarkAllHandler = ReadMarkAllHandler;

            readMetadataHandler?.Invoke(chartData.Time.DateTime);

            if (readSampleHandler != null)
            {
                var count = chartData.NumberOfSamples;
                for (var i = 0; i < count; ++i)
                {
                    readSampleHandler(chartData.SampleAt(i));
                }
            }

            if (readAlertHandler != null)
            {
                var count = chartData.NumberOfAlerts;
                for (var i = 0; i < count; ++i)
                {
                    readAlertHandler(chartData.AlertAt(i));
                }
            }

            if (readMarkHandler != null)
            {
                var count = chartData.NumberOfMarks;
                for (var i = 0; i < count; ++i)
                {
                    readMarkHandler(chartData.MarkAt(i));
                }
            }

            if (readMarkAllHandler != null)
            {
                var count = chartData.NumberOfMarkAlls;
                for (var i = 0; i < count; ++i)
                {
                    readMarkAllHandler(chartData.MarkAllAt(i));
                }
            }
        }

        public void Close()
        {
            ReadMetadataHandler = null;
            ReadSampleHandler = null;
            ReadAlertHandler = null;
            ReadMarkHandler = null;
            ReadMarkAllHandler = null;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Gives a file with no samples a run of blank samples covering the gap from its data start
        /// (TimeFrom) to the file's creation time. Nothing is added when samples exist or when
        /// TimeFrom is not earlier than the creation time.
        /// </summary>
        private void SupplementBlankData(SRDFormatData srdFormatData)
        {
            if (srdFormatData.CountData != 0)
            {
                return;
            }

            var startTimeOfFile = new RFChartTime(System.IO.File.GetCreationTime(FilePath));
            var endTimeOfData = new RFChartTime((DateTime)srdFormatData.TimeFrom);

            if (endTimeOfData < startTimeOfFile)
            {
                // The gap's Duration() is used directly as the number of blanks and is capped at
                // MaxNumberOfSamples. For example, a gap of 5 gives 5 blank samples, and any gap
                // above the cap gives exactly the cap.
                var blankTimeSpan = (startTimeOfFile - endTimeOfData).Duration();
                if (RFChartConstants.MaxNumberOfSamples < blankTimeSpan)
                {
                    blankTimeSpan = RFChartConstants.MaxNumberOfSamples;
                }
                for (var i = 0; i < blankTimeSpan; ++i)
                {
                    srdFormatData.AddData(RFChartSample.Blank);
                }
            }
        }
    }
}
