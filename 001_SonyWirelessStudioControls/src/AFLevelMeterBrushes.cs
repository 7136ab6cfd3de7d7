/*
 * Provides four shared segment brushes, a bright and a dark shade of green and of red. Each is
 * created on first access and the same instance is returned afterwards.
 */
using System.Windows.Media;

namespace Sony.WirelessStudio.Controls
{
    public static class AFLevelMeterBrushes
    {
        /// <summary>
        /// Each backing field stays null until its getter first runs and then always holds that one
        /// brush.
        /// </summary>
        private static SolidColorBrush _brightGreenSegment;
        private static SolidColorBrush _darkGreenSegment;
        private static SolidColorBrush _brightRedSegment;
        private static SolidColorBrush _darkRedSegment;

        public static SolidColorBrush BrightGreenSegment
        {
            get
            {
                if (_brightGreenSegment == null)
                {
                    _brightGreenSegment = new SolidColorBrush(Color.FromRgb(39, 231, 44));
                    // Freezing makes the brush unmodifiable, so the single instance can be shared
                    // by every element that uses it and read from any thread.
                    _brightGreenSegment.Freeze();
                }

                return _brightGreenSegment;
            }
        }

        public static SolidColorBrush DarkGreenSegment
        {
            get
            {
                if (_darkGreenSegment == null)
                {
                    _darkGreenSegment = new SolidColorBrush(Color.FromRgb(0, 52, 20));
                    _darkGreenSegment.Freeze();
                }

                return _darkGreenSegment;
            }
        }

        public static SolidColorBrush BrightRedSegment
        {
            get
            {
                if (_brightRedSegment == null)
                {
                    _brightRedSegment = new SolidColorBrush(Color.FromRgb(252, 13, 27));
                    _brightRedSegment.Freeze();
                }

                return _brightRedSegment;
            }
        }

        public static SolidColorBrush DarkRedSegment
        {
            get
            {
                if (_darkRedSegment == null)
                {
                    _darkRedSegment = new SolidColorBrush(Color.FromRgb(66, 29, 22));
                    _darkRedSegment.Freeze();
                }

                return _darkRedSegment;
            }
        }
    }
}
