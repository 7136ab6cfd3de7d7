/*
 * Maps a raw AF level byte to a Y coordinate in a view split into five equal bands. Each band has
 * its own linear segment, covering levels 0–2, 3–9, 10–19, 20–35 and 36–60. Level 61 maps to the
 * full height, and every higher level yields -1.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    public static class AFLevelUtility
    {
        public static double ConvertAFLevelToPointY(byte afLevelByte, double viewHeight)
        {
            var afLevel = (int)afLevelByte;
            int rangeMax = AFLevelConstants.MaxRawValue;
            if (afLevel > rangeMax)
            {
                return -1d;
            }

            // With a height of 100 each band is 20, so levels 0, 3, 10, 20, 36, 60 and 61 give 0,
            // 20, 40, 60, 80, 99 and 100.
            var levelBarHeight = viewHeight / 5d;
            if (afLevel < 3)
            {
                return (-levelBarHeight / 3d) * -(afLevel - 3) + (1d * levelBarHeight);
            }

            if (afLevel < 10)
            {
                return (-levelBarHeight / 7d) * -(afLevel - 10) + (2d * levelBarHeight);
            }

            if (afLevel < 20)
            {
                return (-levelBarHeight / 10d) * -(afLevel - 20) + (3d * levelBarHeight);
            }

            if (afLevel < 36)
            {
                return (-levelBarHeight / 16d) * -(afLevel - 36) + (4d * levelBarHeight);
            }

            if (afLevel < 61)
            {
                return ((-levelBarHeight + 1d) / 24d) * -(afLevel - 60) + (5d * levelBarHeight) - 1d;
            }

            if (afLevel < 62)
            {
                return viewHeight;
            }

            return -1d;
        }
    }
}
