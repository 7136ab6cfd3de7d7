using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Models.Internal;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Normal marker class. This is derived from RFChartMarker.
    /// </summary>
    internal class RFChartNormalMarker : RFChartMarker
    {

        #region Creation and Destruction
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="content">content</param>
        internal RFChartNormalMarker(Internal.IRFChartContent content) : base(RFChartMarkType.Normal, content)
        {
        }
        #endregion
    }
}
