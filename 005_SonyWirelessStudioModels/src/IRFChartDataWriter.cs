/*
 * Accepts samples, alerts and marks one at a time, with Finish as a closing step separate from
 * Dispose.
 */
namespace Sony.WirelessStudio.Models
{
    using System;

    using ModelInterfaces;

    internal interface IRFChartDataWriter : IDisposable
    {
        void WriteSample(RFChartSample sample);
        void WriteAlert(Internal.IRFChartAlert alert);
        void WriteMark(Internal.IRFChartMark mark);

        void Finish();
    }
}
