/*
 * Presents an SRDFormatData object as read-only chart data. The counts come straight from that
 * object. Each indexed accessor converts the stored entry to its chart type on every call, and
 * nothing is cached. Marks and mark-alls are read from separate lists and are converted with false
 * and true respectively.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartData : IRFChartData
    {
        public RFChartData(SRDFormatData srdFormatData)
        {
            // A null source is rejected here, so every later member can use it without checking.
            if (srdFormatData == null)
            {
                throw new ArgumentNullException("srdFormatData");
            }

            SRDFormatData = srdFormatData;
        }

        private SRDFormatData SRDFormatData { get; }

        public RFChartTime Time
        {
            get { return GetFirstSampleTime(SRDFormatData); }
        }

        public int NumberOfSamples
        {
            get { return SRDFormatData.CountData; }
        }

        public RFChartSample SampleAt(int index)
        {
            return SRDFormatData.GetAtData(index).ToRFChartSample();

        }

        public int NumberOfAlerts
        {
            get { return SRDFormatData.CountAlert; }
        }

        public ModelInterfaces.IRFChartAlert AlertAt(int index)
        {
            return SRDFormatData.GetAtAlert(index).ToRFChartAlert();

        }

        public int NumberOfMarks
        {
            get { return SRDFormatData.CountMark; }
        }

        public Internal.IRFChartMark MarkAt(int index)
        {
            return SRDFormatData.GetAtMark(index).ToRFChartMark(false);

        }

        public int NumberOfMarkAlls
        {
            get { return SRDFormatData.CountMarkAll; }
        }

        public Internal.IRFChartMark MarkAllAt(int index)
        {
            return SRDFormatData.GetAtMarkAll(index).ToRFChartMark(true);

        }

        private static RFChartTime GetFirstSampleTime(SRDFormatData srdFormatData)
        {
            // Time reports the data's TimeFrom cast to DateTime, and it is recomputed on each
            // read.
            return new RFChartTime((DateTime)srdFormatData.TimeFrom);
        }
    }
}
