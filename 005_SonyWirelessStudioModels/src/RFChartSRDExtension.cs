using System;
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Conversions between the engine's SRD records (status log, alerts, marks) and the RF chart's
    /// samples, alerts and marks.
    /// </summary>
    internal static class RFChartSRDExtension
    {
        /// <summary>
        /// Appends the sample to the engine data.
        /// </summary>
        public static bool AddData(this SRDFormatData @this, RFChartSample sample)
        {
            return @this.AddData(
                (TypeOfStatusDataFlag)sample.Flag,
                ToSRD(sample.RFBranchA),
                ToSRD(sample.RFBranchB),
                ToSRD(sample.RFBranchC),
                ToSRD(sample.RFBranchD),
                ToSRD(sample.RFDiversity),
                sample.QL,
                sample.AFLevel,
                sample.BatteryStatus,
                sample.RFRemote);
        }

        /// <summary>
        /// Appends the alert to the engine data; the alert type is stored as its code.
        /// </summary>
        public static bool AddAlert(this SRDFormatData @this, Internal.IRFChartAlert alert)
        {
            return @this.AddAlert(alert.DateTime, RFChartAlertTypeCoder.Encode(alert.AlertType));
        }

        /// <summary>
        /// Appends the mark to the mark list of its type: marks for all contents go to the mark-all
        /// list.
        /// </summary>
        public static bool AddMark(this SRDFormatData @this, Internal.IRFChartMark mark)
        {
            if (mark.Type == RFChartMarkType.MarkAll)
            {
                return @this.AddMarkAll(mark.IsEnabled, mark.Number, mark.DateTime, mark.Description);
            }

            return @this.AddMark(mark.IsEnabled, mark.Number, mark.DateTime, mark.Description);
        }

        public static RFChartSample ToRFChartSample(this SRDRFData @this)
        {
            return new RFChartSample(
                @this.QL,
                ToRFChart(@this.RF_diversity),
                ToRFChart(@this.RF_a_branch),
                ToRFChart(@this.RF_b_branch),
                ToRFChart(@this.RF_c_branch),
                ToRFChart(@this.RF_d_branch),
                @this.AFLevel,
                @this.BatteryStatus,
                @this.RFRemote,
                (RFChartSampleFlag)@this.DataFlag);
        }

        public static Internal.IRFChartAlert ToRFChartAlert(this SRDAlert @this)
        {
            return new RFChartAlert(RFChartAlertTypeCoder.Decode(@this.AlertCode), (DateTime)@this.TimeAlert);
        }

        public static Internal.IRFChartMark ToRFChartMark(this SRDMark @this, bool markAll)
        {
            return new RFChartMark(
                markAll ? RFChartMarkType.MarkAll : RFChartMarkType.Normal,
                (DateTime)@this.TimeMark, @this.Label, @this.MarkNo, @this.EnableFlag);
        }

        private static SRDRFStatisticalValue ToSRD(RFChartRFStatistics value)
        {
            return new SRDRFStatisticalValue(value.Average, value.Min, value.Max);
        }

        private static RFChartRFStatistics ToRFChart(SRDRFStatisticalValue value)
        {
            return value == null
                ? RFChartRFStatistics.Blank
                : new RFChartRFStatistics(value.Ave, value.Max, value.Min);
        }
    }
}
