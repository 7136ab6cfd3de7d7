/*
 * Gives a chart occurrence its timestamp and description, and IRFChartMark builds on it.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IRFChartOccurrence
    {
        DateTime DateTime { get; }
        string Description { get; }
    }
}
