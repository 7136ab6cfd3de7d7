/*
 * Adapts a System.Timers.Timer to the ITimer interface and re-raises each tick as this namespace's
 * Elapsed event with the same signal time. Start and Stop attach or detach the inner handler along
 * with enabling or disabling the timer, so ticks reach subscribers only while it runs. Cleanup
 * stops the timer and then closes it.
 */
namespace Sony.WirelessStudio.Models.DeviceAlertTimer
{
    using System;
    using System.Reflection;
    using GalaSoft.MvvmLight;
    using log4net;
    using Utilities;

    internal class SystemTimerWrapper : Object, ITimer, ICleanup
    {
        public SystemTimerWrapper(double interval)
        {
            this.InnerTimer = new System.Timers.Timer(interval);
        }

        private System.Timers.Timer InnerTimer
        {
            get;
        }

        #region properties of ITimer

        public event EventHandler<ElapsedEventArgs> Elapsed;

        public bool Enabled
        {
            get
            {
                return this.InnerTimer.Enabled;
            }
        }

        #endregion

        #region methods of ITimer

        public void Start()
        {
            if (this.InnerTimer.Enabled)
            {
                return;
            }

            // Attaching only after the Enabled check keeps a repeated Start from adding the
            // handler twice, which would double every tick.
            this.InnerTimer.Elapsed += this.InnerTimer_Tick;
            this.InnerTimer.Start();
        }

        public void Stop()
        {
            if (!this.InnerTimer.Enabled)
            {
                return;
            }

            // Detaching here pairs with the attach in Start, so a later Start adds exactly one
            // handler again.
            this.InnerTimer.Elapsed -= this.InnerTimer_Tick;
            this.InnerTimer.Stop();
        }

        #endregion

        #region methods of ICleanup

        public void Cleanup()
        {
            this.Stop();
            this.InnerTimer.Close();
        }

        #endregion

        private void InnerTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Copying the delegate before the null check means a subscriber removed on another
            // thread between check and call cannot cause a null invocation; ticks arrive on
            // thread-pool threads.
            var temp = this.Elapsed;

            if (temp != null)
            {
                temp(this, new ElapsedEventArgs(e.SignalTime));
            }
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
