/*
 * One-shot timer that fires Pulled once after the configured auto-connect interval. Set starts a
 * DispatcherTimer on the UI dispatcher if none is running. The first tick stops and discards the
 * timer, then raises Pulled on a thread-pool task, so re-arming requires another call to Set.
 * Cancel and Cleanup stop a pending timer, and all timer changes happen under one lock.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using log4net;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Reflection;
using System.Windows.Threading;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// デバイス自動接続トリガ クラスです。
    /// </summary>
    class AutoDeviceConnectTrigger : ICleanup
    {
        #region Constructor

        public AutoDeviceConnectTrigger()
        {
            // The device configuration service is fetched once here; its interval is read each
            // time a timer is created.
            _dwlnc = ServiceLocator.GetInstance<IDwlNc>();
        }
        public void Cleanup()
        {
            this.Cancel();
        }
        #endregion

        #region Public members

        /// <summary>
        /// デバイス自動接続トリガが発動した。
        /// </summary>
        public event EventHandler Pulled;

        /// <summary>
        /// デバイス自動接続トリガを設定する。
        /// </summary>
        public void Set()
        {
            lock (_sync)
            {
                this.StartTimer();
            }
        }

        /// <summary>
        /// デバイス自動接続トリガを解除する。
        /// </summary>
        public void Cancel()
        {
            lock (_sync)
            {
                this.StopTimer();
            }
        }

        #endregion

        #region Timer

        /// <summary>
        /// タイマー制御処理を開始する。
        /// </summary>
        private void StartTimer()
        {
            // Calling Set while a timer is pending leaves that timer running, so the countdown is
            // not restarted.
            if (_timer == null)
            {
                _timer = new DispatcherTimer(DispatcherPriority.Send, DispatcherHelper.UIDispatcher);
                // AutoConnectInterval is taken as seconds; for example, 30 gives a 30-second delay
                // before Pulled.
                _timer.Interval = TimeSpan.FromSeconds(_dwlnc.General.AutoConnectInterval);
                _timer.Tick += this.DispatcherTimer_Tick;
                _timer.Start();
            }
        }

        /// <summary>
        /// タイマー制御処理を停止する。
        /// </summary>
        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Tick -= DispatcherTimer_Tick;
                _timer.Stop();
                _timer = null;
            }
        }

        /// <summary>
        /// タイマー制御アイテムのイベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            lock (_sync)
            {
                this.StopTimer();
            }

            // Pulled is raised off the UI thread so a handler's work does not block the
            // dispatcher. The timer is already cleared at this point, so the handler may call Set
            // again.
            System.Threading.Tasks.Task.Run(() =>
            {
                this.Pulled?.Invoke(this, EventArgs.Empty);
            });
        }
        #endregion

        #region Fields

        private static readonly ILog Log = LogUtility.GetLogger(
                    MethodBase.GetCurrentMethod().DeclaringType);

        private DispatcherTimer _timer = null;
        private readonly IDwlNc _dwlnc;
        private readonly Object _sync = new Object();
        #endregion
    }
}
