/*
 * Keeps a list of DateDirectory objects and moves each one to today's date on registration, on
 * Update, and from a one-shot timer. The timer fires just after each local midnight and
 * reschedules itself. Start creates the timer once and Stop disposes it. The lock on the list also
 * guards the timer, so a callback racing with Stop sees null and does not reschedule.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 登録された <see cref="DateDirectory"/> の日付を、Start から Stop までの間、毎日 0 時に今日の日付にする。
    /// </summary>
    public class DateDirectoryUpdater
    {
        private readonly List<DateDirectory> directories = new List<DateDirectory>();
        private Timer timer;

        /// <summary>
        /// 登録し、日付を今日にする。
        /// </summary>
        public void Register(DateDirectory directory)
        {
            lock (this.directories)
            {
                directory.Date = DateTime.Today;
                this.directories.Add(directory);
            }
        }

        public void Unregister(DateDirectory directory)
        {
            lock (this.directories)
            {
                // List.Remove takes out only the first match, so a directory that was registered
                // twice stays in the list once.
                this.directories.Remove(directory);
            }
        }

        /// <summary>
        /// 次の 0 時からの更新を始める。
        /// </summary>
        public void Start()
        {
            lock (this.directories)
            {
                if (this.timer == null)
                {
                    // Created disabled, with infinite due time and period, then armed by
                    // ScheduleNextMidnight. The period stays infinite, so each firing computes a
                    // fresh delay instead of assuming 24 hours.
                    this.timer = new Timer(_ => OnTimer(), null, Timeout.Infinite, Timeout.Infinite);
                    // A second Start while the timer is running does nothing, because the timer
                    // already exists.
                    ScheduleNextMidnight();
                }
            }
        }

        public void Stop()
        {
            lock (this.directories)
            {
                this.timer?.Dispose();
                this.timer = null;
            }
        }

        /// <summary>
        /// 登録されたすべてのディレクトリの日付を今日にする。
        /// </summary>
        public void Update()
        {
            lock (this.directories)
            {
                var today = DateTime.Today;
                foreach (var directory in this.directories)
                {
                    directory.Date = today;
                }
            }
        }

        private void OnTimer()
        {
            // Update takes the lock on its own before the block below. If Stop runs in between,
            // timer is null and the cycle ends.
            Update();
            lock (this.directories)
            {
                if (this.timer != null)
                {
                    ScheduleNextMidnight();
                }
            }
        }

        private void ScheduleNextMidnight()
        {
            // Example: at 23:30:00 local time, the timer is set for 30 minutes and 100 ms.
            var now = DateTime.Now;
            // 少し遅らせて、0 時を過ぎてから DateTime.Today を読む。
            var dueTime = now.Date.AddDays(1) - now + TimeSpan.FromMilliseconds(100);
            this.timer.Change(dueTime, Timeout.InfiniteTimeSpan);
        }
    }
}
