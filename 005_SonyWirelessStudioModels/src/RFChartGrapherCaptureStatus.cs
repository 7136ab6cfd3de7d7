/*
 * Tracks a capture window of samples for the grapher. Reset sets the start time and a cap on
 * retained samples. AddSampleCount grows the count and moves any excess beyond the cap into a
 * count of samples gone from the front. Start, base and end times are derived from these counts,
 * which are all read and changed under one lock, while Active is a separate flag read and written
 * with volatile access.
 */
using System;
using System.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartGrapherCaptureStatus : IRFChartGrapherCaptureStatus
    {
        public RFChartGrapherCaptureStatus()
        {
        }

        public bool Active
        {
            get { return Volatile.Read(ref _active); }
            set { Volatile.Write(ref _active, value); }
        }

        public RFChartTime StartTime
        {
            get
            {
                lock (_sync)
                {
                    return _startTime;
                }
            }
        }

        public int NumberOfSamples
        {
            get
            {
                lock (_sync)
                {
                    return _numberOfSamples;
                }
            }
        }

        public int NumberOfGoneSamples
        {
            get
            {
                lock (_sync)
                {
                    return _numberOfGoneSamples;
                }
            }
        }

        /// <summary>
        /// Time of the oldest retained sample: the start time moved forward by the gone count. For
        /// example, with 30 gone it is StartTime.AddDuration(30).
        /// </summary>
        public RFChartTime BaseTime
        {
            get
            {
                lock (_sync)
                {
                    if (_numberOfGoneSamples <= 0)
                    {
                        return _startTime;
                    }

                    return _startTime.AddDuration(_numberOfGoneSamples);
                }
            }
        }

        public RFChartTime EndTime
        {
            get
            {
                lock (_sync)
                {
                    // The end counts gone and retained samples together, so it keeps advancing
                    // after the cap is reached.
                    return _startTime.AddDuration(_numberOfGoneSamples + _numberOfSamples);
                }
            }
        }

        private int SampleCountMax { get; set; }

        public void Reset(RFChartTime startTime, int sampleCountMax)
        {
            // A negative cap is refused, and a cap of 0 sends every added sample straight to the
            // gone count.
            if (sampleCountMax < 0)
            {
                throw new ArgumentException("Invalid argument.", nameof(sampleCountMax));
            }

            lock (_sync)
            {
                _startTime = startTime;
                _numberOfSamples = 0;
                _numberOfGoneSamples = 0;
                SampleCountMax = sampleCountMax;
            }
        }

        public void AddSampleCount(int sampleCount)
        {
            if (sampleCount < 0)
            {
                throw new ArgumentException("Invalid argument.", nameof(sampleCount));
            }

            lock (_sync)
            {
                _numberOfSamples += sampleCount;

                // Overflow beyond the cap moves to the gone count. For example, with a cap of 100,
                // adding 80 and then 50 gives a total of 130, so 30 become gone and 100 are
                // retained.
                if (SampleCountMax < _numberOfSamples)
                {
                    _numberOfGoneSamples += _numberOfSamples - SampleCountMax;
                    _numberOfSamples = SampleCountMax;
                }
            }
        }

        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private bool _active = false;
        private RFChartTime _startTime;
        private int _numberOfSamples = 0;
        private int _numberOfGoneSamples = 0;
        private readonly object _sync = new object();
    }
}
