/*
 * Carries the signal time of a timer tick from the timer wrapper to its Elapsed subscribers.
 */
namespace Sony.WirelessStudio.Models.DeviceAlertTimer
{
    using System;

    internal class ElapsedEventArgs : EventArgs
    {
        public ElapsedEventArgs(DateTime signalTime)
        {
            this.SignalTime = signalTime;
        }

        public DateTime SignalTime
        {
            get;
        }
    }
}
