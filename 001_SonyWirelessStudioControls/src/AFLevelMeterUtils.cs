/*
 * Maps a signed level to a number of lit meter segments and picks each segment's brush, with the
 * top count / 8 segments red (at least one when count exceeds 1) and the rest green.
 */
using System;
using System.Windows.Media;
namespace Sony.WirelessStudio.Controls
{
public static class AFLevelMeterUtils
{
#region Antenna Level
public static Brush GetSegmentBrushAt(int index, int count, bool bright)
{
int redCount = GetRedSegmentCount(count);
if (index >= redCount)
{
// Green
if (!bright)
{
return AFLevelMeterBrushes.DarkGreenSegment;
}
return AFLevelMeterBrushes.BrightGreenSegment;
}
// Red
if (!bright)
{
return AFLevelMeterBrushes.DarkRedSegment;
}
return AFLevelMeterBrushes.BrightRedSegment;
}
public static int GetRedSegmentCount(int count)
{
int redCount = count / 8;
if ((redCount == 0) && (count > 1))
{
redCount = 1;
}
return redCount;
}
#endregion
#region 32 step
public static int GetBrightSegmentCountFor32Steps(int afLevel)
{
// Only the magnitude matters; Math.Abs throws OverflowException for int.MinValue.
int value = Math.Abs(afLevel);
if (value <= 10)
{
return 32 - value;
}
if (value <= 30)
{
// This band uses two levels per segment, so 11 and 12 give 21 and 30 gives 12; the next band uses
// three per segment, running from 11 at 31 down to 2 at 60.
return 21 - ((value - 11) / 2);
}
if (value <= 60)
{
return 11 - ((value - 31) / 3);
}
if (value <= 61)
{
return 1;
}
return 0;
}
#endregion
#region 8 step
public static int GetBrightSegmentCountFor8Steps(int afLevel)
{
int value = Math.Abs(afLevel);
if (value <= 3)
{
return 8;
}
if (value <= 8)
{
return 7;
}
if (value <= 14)
{
return 6;
}
if (value <= 20)
{
return 5;
}
if (value <= 26)
{
return 4;
}
if (value <= 33)
{
return 3;
}
if (value <= 60)
{
return 2;
}
if (value <= 61)
{
return 1;
}
return 0;
}
#endregion
}
}
