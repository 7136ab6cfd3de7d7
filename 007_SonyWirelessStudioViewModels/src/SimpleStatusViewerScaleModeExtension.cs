/*
 * Maps each scale mode value to its display text, falling back to an empty string for any value
 * without a case.
 */
namespace Sony.WirelessStudio.ViewModels
{
    using Sony.WirelessStudio.ModelInterfaces;

    public static class SimpleStatusViewerScaleModeExtension
    {
        public static string ToDisplayName(this SimpleStatusViewerScaleMode @this)
        {
            switch (@this)
            {
                case SimpleStatusViewerScaleMode.AllSame:
                    return "All same";
                case SimpleStatusViewerScaleMode.Individual:
                    return "Individual";
                // Reached by values outside the two named members, such as an integer cast to the
                // enum.
                default:
                    return string.Empty;
            }
        }
    }
}
