/*
 * Maps each RF chart alert type to its display text; four of the types reuse the display names of
 * the matching device alert types.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class RFChartAlertTypeExtension
    {
        public static string ToDescription(this RFChartAlertType @this)
        {
            switch (@this)
            {
                case RFChartAlertType.RFLow:                    return DeviceAlertTypeExtension.ToDisplayName(DeviceAlertType.RFLow);
                case RFChartAlertType.QLLow:                    return DeviceAlertTypeExtension.ToDisplayName(DeviceAlertType.QLLow);
                case RFChartAlertType.CommunicationTimeout:     return DeviceAlertTypeExtension.ToDisplayName(DeviceAlertType.CommunicationTimeout);
                case RFChartAlertType.RFOver:                   return DeviceAlertTypeExtension.ToDisplayName(DeviceAlertType.RFOver);
                // These last two types have no device alert counterpart, so fixed English text is
                // returned for them.
                case RFChartAlertType.AcquiringDataFailed:      return "WirelessStudio was not able to acquire data before updating graph.";
                case RFChartAlertType.SearchingExecuted:        return "The process of searching devices was executed.";
                // Any other value gives an empty string rather than an exception.
                default: return string.Empty;
            }
        }
    }
}
