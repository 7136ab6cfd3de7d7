using System;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Fills the content of one grapher material with the receiver channel's samples, one a
    /// second, from the engine's status recorder. A second the recorder has no sample for is added
    /// as <see cref="RFChartSample.Blank"/>. The alerts and marks of the content are kept in step
    /// with the engine meanwhile.
    /// </summary>
    internal class RFChartSampler : ICleanup
    {
        private IReceiverChannel receiverChannel;

        /// <summary>
        /// The time of the next sample to add, or null before the first reset.
        /// </summary>
        private RFChartTime? nextSampleTime;

        internal RFChartSampler(ModelInterfaces.IRFChartContent content)
        {
            Content = content as Internal.IRFChartContent;
            if (Content == null)
            {
                throw new ArgumentException("Invalid content.", nameof(content));
            }

            DataSource = new RFChartGrapherDataSource();
            DataSync = new RFChartGrapherDataSyncWithEngine(Content);
        }

        private Internal.IRFChartContent Content { get; }

        private RFChartGrapherDataSource DataSource { get; }

        private RFChartGrapherDataSyncWithEngine DataSync { get; }

        internal IReceiverChannel ReceiverChannel
        {
            get
            {
                lock (this)
                {
                    return receiverChannel;
                }
            }
            set
            {
                lock (this)
                {
                    receiverChannel = value;
                    DataSource.ReceiverChannel = value;
                    DataSync.ReceiverChannel = value;
                }
            }
        }

        /// <summary>
        /// Empties the content and starts it again at <paramref name="firstSampleTime"/>.
        /// </summary>
        public void Reset(RFChartTime captureBaseTime, RFChartTime firstSampleTime, RFChartCancellationToken token)
        {
            lock (this)
            {
                Content.Clear();
                Content.FirstSampleTime = firstSampleTime;
                nextSampleTime = firstSampleTime;
                DataSource.Reset(captureBaseTime);
            }
        }

        /// <summary>
        /// Adds the samples up to and including <paramref name="captureBaseTime"/>. A sampler that
        /// was not reset, such as one for a channel added during the capture, starts at
        /// <paramref name="firstSampleTime"/>, the first sample time of the other contents.
        /// </summary>
        public void Execute(RFChartTime captureBaseTime, ref RFChartTime firstSampleTime, RFChartCancellationToken token)
        {
            AddSamples(captureBaseTime, ref firstSampleTime, token, false);
        }

        /// <summary>
        /// Adds the samples that are left when the capture stops, up to and including
        /// <paramref name="captureBaseTime"/>.
        /// </summary>
        public void Flush(RFChartTime captureBaseTime, RFChartCancellationToken token)
        {
            lock (this)
            {
                // A sampler that never sampled has nothing to complete.
                if (nextSampleTime == null)
                {
                    return;
                }

                var firstSampleTime = nextSampleTime.Value;
                AddSamples(captureBaseTime, ref firstSampleTime, token, true);
            }
        }

        /// <summary>
        /// Forgets where the content ended, after the content was cleared.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                nextSampleTime = null;
            }
        }

        public void Cleanup()
        {
            DataSync.Cleanup();
            DataSource.Cleanup();
        }

        private void AddSamples(RFChartTime captureBaseTime, ref RFChartTime firstSampleTime, RFChartCancellationToken token, bool isFlushing)
        {
            lock (this)
            {
                if (nextSampleTime == null)
                {
                    Content.FirstSampleTime = firstSampleTime;
                    nextSampleTime = firstSampleTime;
                }

                var from = nextSampleTime.Value;
                if (captureBaseTime < from)
                {
                    return;
                }

                var count = (captureBaseTime - from).Duration() + 1;
                var data = DataSource.GetData(from, new RFChartTimeSpan(count));
                // Index of the sample at "from" in the engine data; the engine may start later.
                var offset = (data == null) ? 0 : (from - data.Time).Duration();

                for (int i = 0; i < count; i++)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    var index = offset + i;
                    var sample = (data != null && 0 <= index && index < data.NumberOfSamples) ? data.SampleAt(index) : RFChartSample.Blank;
                    Content.AddSample(sample, isFlushing);
                    nextSampleTime = from.AddDuration(i + 1);
                }

                // Samples that fell out of a full content move the shared first sample time on.
                var contentFirstSampleTime = Content.FirstSampleTime;
                if (contentFirstSampleTime != null && firstSampleTime < contentFirstSampleTime.Value)
                {
                    firstSampleTime = contentFirstSampleTime.Value;
                }
            }
        }
    }
}
