/*
 * Collects samples, alerts and marks in memory in an SRDFormatData whose TimeFrom is the given
 * start time. When Finish runs, the whole file is written in one engine call. Abort discards the
 * buffer without saving, and Close and Dispose save if neither has happened. Once finished, every
 * write, Finish or Abort throws InvalidOperationException.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Toolkit;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartDataWriterUsingEngine : IRFChartDataWriter
    {
        public RFChartDataWriterUsingEngine(string path, DateTime startTime)
            : this(path, startTime, ServiceLocator.GetInstance<IEngine>())
        {
        }

        public RFChartDataWriterUsingEngine(string path, DateTime startTime, IEngine engine)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            FilePath = path;
            Engine = engine;
            CoreData = new SRDFormatData();
            CoreData.TimeFrom = startTime;
        }

        private string FilePath { get; }
        private bool IsFinished { get; set; }
        private SRDFormatData CoreData { get; set; }
        private IEngine Engine { get; }

        public void WriteSample(RFChartSample sample)
        {
            ThrowIfFinished();

            CoreData.AddData(sample);
        }

        public void WriteAlert(Internal.IRFChartAlert alert)
        {
            ThrowIfFinished();

            CoreData.AddAlert(alert);
        }

        public void WriteMark(Internal.IRFChartMark mark)
        {
            ThrowIfFinished();

            // Marks of both types go to the same AddMark call, unlike RFChartDataWriter, which
            // splits them by type.
            CoreData.AddMark(mark);
        }

        public void Finish()
        {
            ThrowIfFinished();

            // IsFinished is set only after the save returns, so if gr_SaveSRDFile throws, a later
            // Close or Dispose tries the save again.
            Engine.gr_SaveSRDFile(FilePath, CoreData);
            IsFinished = true;
            // The buffer is released after saving, and the IsFinished guard keeps any later call
            // from reaching it.
            CoreData = null;
        }

        public void Close()
        {
            if (!IsFinished)
            {
                Finish();
            }
        }

        public void Abort()
        {
            ThrowIfFinished();

            IsFinished = true;
            CoreData = null;
        }

        public void Dispose()
        {
            if (!IsFinished)
            {
                Finish();
            }
        }

        private void ThrowIfFinished(string message = "Already finished.")
        {
            if (IsFinished)
            {
                throw new InvalidOperationException(message);
            }
        }
    }
}
