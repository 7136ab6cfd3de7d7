/*
 * Picks the edit-mark window title from the mark type: Normal gives "Mark", MarkAll gives "Mark
 * all", and any other value gives an empty title.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using Sony.WirelessStudio.ModelInterfaces;

    internal static class RFChartMarkUtility
    {
        public static string GetEditMarkWindowTitle(RFChartMarkType markType)
        {
            switch (markType)
            {
                case RFChartMarkType.Normal:
                    return "Mark";

                case RFChartMarkType.MarkAll:
                    return "Mark all";

                default:
                    return string.Empty;
            }
        }
    }
}
