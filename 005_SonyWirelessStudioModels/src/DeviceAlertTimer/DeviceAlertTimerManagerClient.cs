/*
 * Declares a timer that can be started and stopped and raises Elapsed, and a client that receives
 * a token on each tick.
 */
namespace Sony.WirelessStudio.Models.DeviceAlertTimer
{
    using System;

    using log4net;

    interface ITimer
    {
        event EventHandler<ElapsedEventArgs> Elapsed;
        bool Enabled { get; }

        void Start();
        void Stop();
    }

    interface ITimerManagerClient
    {
        void OnTimerTick(object token);
    }
}
