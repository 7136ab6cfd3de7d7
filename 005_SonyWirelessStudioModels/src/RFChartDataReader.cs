/*
 * Streams an SRD file or stream to caller-supplied callbacks. ReadToEnd reads the metadata first
 * and rejects formats newer than the latest known version. It then wires only the callbacks that
 * are set into the underlying SRDReader and pulls elements until SRDReader reports none left. Each
 * SRD record is converted to its chart type on the way out. Callbacks must be assigned before
 * ReadToEnd, because the wiring happens once at its start, and Close and Dispose clear them before
 * releasing the reader.
 */
using System;
using System.IO;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.SRD;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartDataReader : IRFChartDataReader
    {
        public RFChartDataReader(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            SRDReader = new SRDReader(path);
        }

        public RFChartDataReader(Stream stream, bool leaveOpen = false)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            SRDReader = new SRDReader(stream, leaveOpen);
        }

        /// <summary>
        /// Called once per ReadToEnd with the start time from the metadata, before any sample,
        /// alert or mark.
        /// </summary>
        public Action<DateTime> ReadMetadataHandler { get; set; }
        public Action<RFChartSample> ReadSampleHandler { get; set; }
        public Action<ModelInterfaces.IRFChartAlert> ReadAlertHandler { get; set; }
        public Action<Internal.IRFChartMark> ReadMarkHandler { get; set; }
        public Action<Internal.IRFChartMark> ReadMarkAllHandler { get; set; }
        /// <summary>
        /// Receives the error when the file's format version is newer than SRDFormatVersion.Latest,
        /// and it is not cleared by Close or Dispose.
        /// </summary>
        public Action<ModelInterfaces.IError> ErrorHandler { get; set; }

        private SRDReader SRDReader { get; }

        public void ReadToEnd()
        {
            SRDMetadata metadata = SRDReader.ReadMetadata();

            // A file with a newer format version is refused: ErrorHandler gets UnknownFormat and
            // no other callback fires, not even the metadata one. Equal or older versions go on.
            if (SRDFormatVersion.Latest.Value < metadata.FormatVersion.Value)
            {
                ErrorHandler?.Invoke(RFChartIOError.Create(RFChartIOError.Code.UnknownFormat));
                return;
            }

            // Only callbacks set at this point are hooked to SRDReader, so one assigned later in
            // this call is never invoked. Clearing one later is harmless, because each forwarder
            // uses ?.Invoke.
            if (ReadSampleHandler != null)
            {
                SRDReader.ReadDataHandler = OnReadData;
            }

            if (ReadAlertHandler != null)
            {
                SRDReader.ReadAlertHandler = OnReadAlert;
            }

            if (ReadMarkHandler != null)
            {
                SRDReader.ReadMarkHandler = OnReadMark;
            }

            if (ReadMarkAllHandler != null)
            {
                SRDReader.ReadMarkAllHandler = OnReadMarkAll;
            }

            ReadMetadataHandler?.Invoke(metadata.StartTime);

            // The loop only drives SRDReader until ReadNextElement returns false; all conversion
            // and delivery happen in the forwarders below, which SRDReader calls.
            while (SRDReader.ReadNextElement())
            {
            }
        }

        public void Close()
        {
            // Callbacks are dropped before the reader is closed, so no forwarder passes anything
            // on during or after the close.
            ClearHandlers();
            SRDReader.Close();
        }

        public void Dispose()
        {
            ClearHandlers();
            SRDReader.Dispose();
        }

        private void OnReadData(SRDData data)
        {
            ReadSampleHandler?.Invoke(ToInternalFormat(data));
        }

        private void OnReadAlert(SRDAlert alert)
        {
            ReadAlertHandler?.Invoke(ToInternalFormat(alert));
        }

        private void OnReadMark(SRDMark mark)
        {
            ReadMarkHandler?.Invoke(ToInternalFormat(mark, ModelInterfaces.RFChartMarkType.Normal));
        }

        private void OnReadMarkAll(SRDMark markAll)
        {
            ReadMarkAllHandler?.Invoke(ToInternalFormat(markAll, ModelInterfaces.RFChartMarkType.MarkAll));
        }

        private void ClearHandlers()
        {
            ReadMetadataHandler = null;
            ReadSampleHandler = null;
            ReadAlertHandler = null;
            ReadMarkHandler = null;
            ReadMarkAllHandler = null;
        }

        private static RFChartSample ToInternalFormat(SRDData value)
        {
            return new RFChartSample(
                value.QL,
                ToInternalFormat(value.RF_diversity),
                ToInternalFormat(value.RF_a_branch),
                ToInternalFormat(value.RF_b_branch),
                ToInternalFormat(value.RF_c_branch),
                ToInternalFormat(value.RF_d_branch),
                value.AFLevel,
                value.BatteryStatus,
                value.RFRemote,
                ToInternalFormat(value.Flag));
        }

        private static RFChartRFStatistics ToInternalFormat(SRDRFData value)
        {
            return new RFChartRFStatistics(value.Average, value.Max, value.Min);
        }

        /// <summary>
        /// Maps flag values one to one, and any value outside the four known ones throws instead of
        /// being passed on.
        /// </summary>
        private static RFChartSampleFlag ToInternalFormat(SRDDataFlag value)
        {
            switch (value)
            {
                case SRDDataFlag.Disable:
                    return RFChartSampleFlag.Disable;
                case SRDDataFlag.Enable:
                    return RFChartSampleFlag.Enable;
                case SRDDataFlag.EnableSummertimeStart:
                    return RFChartSampleFlag.EnableSummertimeStart;
                case SRDDataFlag.EnableSummertimeEnd:
                    return RFChartSampleFlag.EnableSummertimeEnd;
                default:
                    throw new Exception("Invalid SRDDataFlag.");
            }
        }

        private static ModelInterfaces.IRFChartAlert ToInternalFormat(SRDAlert value)
        {
            // The stored alert code is decoded by RFChartAlertTypeCoder, the counterpart of the
            // Encode call the writer uses.
            return new RFChartAlert(RFChartAlertTypeCoder.Decode(value.Code), value.Time);
        }

        private static Internal.IRFChartMark ToInternalFormat(SRDMark value, ModelInterfaces.RFChartMarkType markType)
        {
            // The same converter serves both mark lists; only the markType argument tells a normal
            // mark from a mark-all.
            return new RFChartMark(markType, value.Time, ToString(value.Content), value.Number, value.IsEnabled);
        }

        private static string ToString(SRDMarkContent markContent)
        {
            // Mark text is stored as bytes and decoded with RFChartMarkIO's encoding, the same one
            // the writer encodes with, so the text survives a write and read only while both sides
            // use it.
            return RFChartMarkIO.GetEncoding().GetString(markContent.Value);
        }
    }
}
