/*
 * Semi-transparent colours for RF chart markings, built with Color.FromArgb where the first byte
 * is alpha: each normal colour uses alpha 0x4C and its focus variant the same RGB with alpha 0x99.
 */
namespace Sony.WirelessStudio.Views.Constants
{
    using System.Windows.Media;

    internal static class RFChartColorConstants
    {
        /// <summary>
        /// The alert, mark and mark-all pairs differ only in RGB, so focused items draw about twice
        /// as opaque.
        /// </summary>
        public static readonly Color AlertColor = Color.FromArgb(0x4C, 0xFF, 0x00, 0x49);
        public static readonly Color AlertFocusColor = Color.FromArgb(0x99, 0xFF, 0x00, 0x49);
        public static readonly Color MarkColor = Color.FromArgb(0x4C, 0x00, 0x78, 0xFF);
        public static readonly Color MarkFocusColor = Color.FromArgb(0x99, 0x00, 0x78, 0xFF);
        public static readonly Color MarkAllColor = Color.FromArgb(0x4C, 0x00, 0xFF, 0xFF);
        public static readonly Color MarkAllFocusColor = Color.FromArgb(0x99, 0x00, 0xFF, 0xFF);
    }
}
