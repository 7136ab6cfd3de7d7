/*
 * Produces chart data made of randomly generated samples starting just over 24 hours before the
 * current time; the time-range overload of GetData is not supported and throws.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using Sony.WirelessStudio.ModelInterfaces;

    internal class RFChartAnalyzerDummyDataSource : IRFChartDataSource
    {
        internal RFChartAnalyzerDummyDataSource()
        {
            this.Random = new Random();
        }

        private Random Random { get; }

        public IRFChartData GetData(RFChartTime time, RFChartTimeSpan timeSpan)
        {
            throw new NotSupportedException();
        }

        public IRFChartData GetData()
        {
            lock (this)
            {
                var startTime = new RFChartTime(DateTime.Now.AddHours(-24.1));  // [!=]
                // Random.Next excludes its upper bound, so each call yields between 1 and 86399
                // samples; the lock keeps the shared Random from being used by two threads at
                // once, since System.Random is not thread-safe.
                var random = this.Random.Next(1, 86400);
                var samples = new RFChartSample[random];
                for (int i = 0; i < random; ++i)
                {
                    samples[i] = RFChartDummyDataUtility.CreateDummySample(this.Random);
                }

                return new RFChartDummyData(startTime, samples);
            }
        }
    }
}
