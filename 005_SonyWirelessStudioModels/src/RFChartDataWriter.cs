/*
 * Writes RF chart data to a new SRD file as it arrives. Each sample, alert and mark is converted
 * to its SRD record and handed to an SRDWriter opened on the file with the latest format version
 * and the given start time. IsFinished guards the lifecycle: Finish completes the file once and
 * Abort stops without finishing. After either one, every later write, Finish or Abort throws
 * InvalidOperationException, and Close and Dispose finish the file first if neither has happened.
 */
using System;
using System.IO;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.SRD;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartDataWriter : IRFChartDataWriter
    {
        public RFChartDataWriter(string path, DateTime startTime)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // File.Create creates the file, or truncates an existing one at this path.
            var stream = File.Create(path);
            SRDWriter = new SRDWriter(stream, new SRDMetadata(SRDFormatVersion.Latest, startTime), false);
        }

        private SRDWriter SRDWriter { get; }
        private bool IsFinished { get; set; }

        public void WriteSample(RFChartSample sample)
        {
            ThrowIfFinished();

            SRDWriter.WriteData(ToSRDFormat(sample));
        }

        public void WriteAlert(Internal.IRFChartAlert alert)
        {
            ThrowIfFinished();

            SRDWriter.WriteAlert(ToSRDFormat(alert));
        }

        public void WriteMark(Internal.IRFChartMark mark)
        {
            ThrowIfFinished();

            WriteMark(SRDWriter, mark);
        }

        public void Finish()
        {
            ThrowIfFinished();

            SRDWriter.Finish();
            IsFinished = true;
        }

        public void Close()
        {
            if (!IsFinished)
            {
                Finish();
            }
            SRDWriter.Close();
        }

        public void Abort()
        {
            // Abort skips SRDWriter.Finish and only closes, so the file is left without the Finish
            // step.
            ThrowIfFinished();

            IsFinished = true;
            SRDWriter.Close();
        }

        public void Dispose()
        {
            // A writer disposed without Finish or Abort still finishes the file; after Abort this
            // step is skipped.
            if (!IsFinished)
            {
                Finish();
            }
            SRDWriter.Dispose();
        }

        private void ThrowIfFinished(string message = "Already finished.")
        {
            if (IsFinished)
            {
                throw new InvalidOperationException(message);
            }
        }

        private static SRDData ToSRDFormat(RFChartSample sample)
        {
            // Arguments follow SRDData's constructor order, which differs from the reader's: the
            // flag comes first and diversity sits after branch B. Keep each position matched when
            // changing either side.
            return new SRDData(
                ToSRDFormat(sample.Flag),
                sample.QL,
                ToSRDFormat(sample.RFBranchA),
                ToSRDFormat(sample.RFBranchB),
                ToSRDFormat(sample.RFDiversity),
                ToSRDFormat(sample.RFBranchC),
                ToSRDFormat(sample.RFBranchD),
                sample.AFLevel,
                sample.BatteryStatus,
                sample.RFRemote);
        }

        /// <summary>
        /// Maps flag values one to one and throws on any other value, mirroring the reader's
        /// conversion.
        /// </summary>
        private static SRDDataFlag ToSRDFormat(RFChartSampleFlag value)
        {
            switch (value)
            {
                case RFChartSampleFlag.Disable:
                    return SRDDataFlag.Disable;
                case RFChartSampleFlag.Enable:
                    return SRDDataFlag.Enable;
                case RFChartSampleFlag.EnableSummertimeStart:
                    return SRDDataFlag.EnableSummertimeStart;
                case RFChartSampleFlag.EnableSummertimeEnd:
                    return SRDDataFlag.EnableSummertimeEnd;
                default:
                    throw new Exception("Invalid RFChartSampleFlag.");
            }
        }

        private static SRDRFData ToSRDFormat(RFChartRFStatistics value)
        {
            return new SRDRFData(value.Average, value.Max, value.Min);
        }

        private static SRDAlert ToSRDFormat(Internal.IRFChartAlert value)
        {
            // The alert type is encoded by RFChartAlertTypeCoder and narrowed to a byte, the form
            // the reader decodes.
            return new SRDAlert(value.DateTime, (byte)RFChartAlertTypeCoder.Encode(value.AlertType));
        }

        private static void WriteMark(SRDWriter writer, Internal.IRFChartMark mark)
        {
            // Normal marks and mark-alls go to separate SRD lists, which the reader reports
            // through separate callbacks. Any other mark type throws.
            switch (mark.Type)
            {
                case RFChartMarkType.Normal:
                    writer.WriteMark(ToSRDFormat(mark));
                    break;
                case RFChartMarkType.MarkAll:
                    writer.WriteMarkAll(ToSRDFormat(mark));
                    break;
                default:
                    throw new InvalidOperationException("Invalid RFChartMarkType");
            }
        }

        private static SRDMark ToSRDFormat(Internal.IRFChartMark mark)
        {
            return new SRDMark(
                (byte)mark.Number,
                mark.IsEnabled,
                mark.DateTime,
                MarkContentToSRDFormat(mark));
        }

        private static SRDMarkContent MarkContentToSRDFormat(Internal.IRFChartMark mark)
        {
            // The size limit applies to the encoded bytes, not to the character count of
            // Description. Content over SRDMarkCodec.MarkContentSizeMax throws ArgumentException
            // before anything is written.
            var encodedContent = RFChartMarkIO.GetEncoding().GetBytes(mark.Description);

            if (encodedContent.Length > SRDMarkCodec.MarkContentSizeMax)
            {
                throw new ArgumentException(
                    $"Too big mark content. Max={SRDMarkCodec.MarkContentSizeMax} Actual={encodedContent.Length}");
            }

            return new SRDMarkContent(encodedContent, 0, encodedContent.Length);
        }
    }
}
