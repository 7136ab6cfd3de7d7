/*
 * Internal mark with a read-only number and enabled flag, and a writable date-time and
 * description.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using System;

    /// <summary>
    /// RFChartのMark（印）です。
    /// </summary>
    internal interface IRFChartMark : ModelInterfaces.IRFChartMark
    {
         int Number { get; }
         DateTime DateTime { get; set; }
         string Description { get; set; }
         Boolean IsEnabled { get; }
    }
}
