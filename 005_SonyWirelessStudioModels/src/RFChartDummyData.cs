/*
 * Serves fixed, caller-supplied samples and alerts through the chart data interface, with no marks
 * of either kind. The arrays are kept by reference, so later changes to them show through.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartDummyData : IRFChartData
    {
        /// <summary>
        /// When no alerts are given, an empty alert array is supplied, so NumberOfAlerts is 0
        /// instead of failing.
        /// </summary>
        public RFChartDummyData(RFChartTime time, RFChartSample[] samples)
            : this(time, samples, new ModelInterfaces.IRFChartAlert[0])
        {
        }

        public RFChartDummyData(RFChartTime time, RFChartSample[] samples, ModelInterfaces.IRFChartAlert[] alerts)
        {
            if (samples == null)
            {
                throw new ArgumentNullException("samples");
            }

            if (alerts == null)
            {
                throw new ArgumentNullException("alerts");
            }

            Time = time;
            Samples = samples;
            Alerts = alerts;
        }

        private RFChartSample[] Samples { get; }
        private ModelInterfaces.IRFChartAlert[] Alerts { get; }

        public RFChartTime Time { get; }

        public int NumberOfSamples { get { return Samples.Length; } }

        public RFChartSample SampleAt(int index)
        {
            // Index bounds are those of the array, and an index outside it throws
            // IndexOutOfRangeException.
            return Samples[index];
        }

        public int NumberOfAlerts { get { return Alerts.Length; } }

        public ModelInterfaces.IRFChartAlert AlertAt(int index)
        {
            return Alerts[index];
        }

        public int NumberOfMarks { get { return 0; } }

        public Internal.IRFChartMark MarkAt(int index)
        {
            // No marks exist, so every index is out of range and this always throws.
            throw new ArgumentOutOfRangeException("index");
        }

        public int NumberOfMarkAlls { get { return 0; } }

        public Internal.IRFChartMark MarkAllAt(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }
    }
}
