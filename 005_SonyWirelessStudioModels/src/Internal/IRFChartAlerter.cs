/*
 * Records an alert of a given type at a given time.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using System;

    internal interface IRFChartAlerter
    {
        void AddAlert(RFChartAlertType alertType, DateTime dateTime);
    }
}
