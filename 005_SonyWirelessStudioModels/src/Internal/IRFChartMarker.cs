/*
 * Internal marker that checks whether a mark fits at a time, adds marks by description, time or
 * object, clears, and reports the mark limit.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using System;

    internal interface IRFChartMarker : ModelInterfaces.IRFChartMarker
    {
        Boolean CanAddMark(DateTime dateTime);
        void AddMark(string description);
        void AddMark(string description, DateTime dateTime);
        void AddMark(IRFChartMark mark);
        void Clear();

        bool MarkCountIsUpToLimit();
    }
}
