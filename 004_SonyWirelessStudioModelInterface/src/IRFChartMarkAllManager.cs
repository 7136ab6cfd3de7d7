/*
 * Extends the marker contract with a date-time edit check for a mark that applies across all
 * contents.
 */
using System;
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IRFChartMarkAllManager : IRFChartMarker
    {
        bool CanEditDateTimeOfAllContents(IRFChartMark mark, DateTime dateTime);
    }
}
