/*
 * Holds a chart viewer's auto-scroll flag, horizontal offset and zoom scale as one value, with
 * equality that compares all three properties.
 */
using System;

namespace Sony.WirelessStudio.ViewModels
{
    internal struct RFChartViewerMiscData
    {
        #region Properties
        #region public
        public bool AutoScrollEnabled { get; set; }
        public double HorizontalOffset { get; set; }
        public int ZoomScale { get; set; }
        #endregion
        #endregion

        #region Public
        #region Methods
        /// <summary>
        /// Both operators route through the typed Equals, so ==, != and Equals always give matching
        /// answers.
        /// </summary>
        public static bool operator == (RFChartViewerMiscData value1, RFChartViewerMiscData value2)
        {
            return (value1.Equals(value2));
        }

        public static bool operator != (RFChartViewerMiscData value1, RFChartViewerMiscData value2)
        {
            return (!value1.Equals(value2));
        }

        public override bool Equals(object obj)
        {
            // A null or any boxed value of another type is unequal; otherwise the value is unboxed
            // and the typed overload decides.
            if (!(obj is RFChartViewerMiscData)) return false;

            return (Equals((RFChartViewerMiscData)obj));
        }

        public bool Equals(RFChartViewerMiscData other)
        {
            // Offsets are compared exactly as doubles, so a NaN offset makes two values unequal.
            return ((AutoScrollEnabled == other.AutoScrollEnabled) &&
                    (HorizontalOffset == other.HorizontalOffset) &&
                    (ZoomScale == other.ZoomScale));
        }

        public override int GetHashCode()
        {
            return (base.GetHashCode());
        }
        #endregion
        #endregion
    }
}
