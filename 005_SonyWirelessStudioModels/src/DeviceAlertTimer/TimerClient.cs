/*
 * Tracks one owner's pending one-shot timeouts by token, forwards them to the shared
 * TimerManager.Default, and invokes Handler with the token when one fires. A token can be pending
 * only once: AddTimer refuses a duplicate, and a firing or a removal drops it from the local list
 * so it can be added again. All list and handler access goes through one lock, and that lock is
 * static, so every instance shares it.
 */
namespace Sony.WirelessStudio.Models.DeviceAlertTimer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using GalaSoft.MvvmLight;
    using log4net;
    using Utilities;

    internal class TimerClient : ITimerManagerClient, ICleanup
    {
        public TimerClient()
        {
            this.Tokens = new List<object>();
        }
        public Action<object> Handler
        {
            get
            {
                lock (_sync)
                {
                    return this._handler;
                }
            }
            set
            {
                lock (_sync)
                {
                    this._handler = value;
                }
            }
        }

        private List<object> Tokens
        {
            get;
        }
        #region methods of ICleanup

        public void Cleanup()
        {
            lock (_sync)
            {
                this.Clear();
            }
        }

        #endregion

        #region methods of ITimerManagerClient

        /// <summary>
        /// Returns false without rescheduling when an equal token is already pending. The manager
        /// is told only after the local list accepts the token, so the two stay in step.
        /// </summary>
        public bool AddTimer(object token, int interval)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            lock (_sync)
            {
                var contain = this.Tokens.Exists(x => TimerUtility.TokensEqual(x, token));

                if (contain)
                {
                    return false;
                }

                this.Tokens.Add(token);
                TimerManager.Default.AddTimer(this, token, interval);

                return true;
            }
        }

        /// <summary>
        /// The manager entry is removed even when the token is not in the local list; the result
        /// reports only whether the local list held it.
        /// </summary>
        public bool RemoveTimer(object token)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            lock (_sync)
            {
                TimerManager.Default.RemoveTimer(this, token);

                var removeCount = this.Tokens.RemoveAll(x => TimerUtility.TokensEqual(x, token));

                return removeCount > 0;
            }
        }

        public void RemoveAllTimers()
        {
            lock (_sync)
            {
                this.Clear();
            }
        }

        #endregion

        #region methods of ITimerManagerClient

        /// <summary>
        /// The token is dropped before Handler runs, so the handler can add the same token again.
        /// Handler is called outside the lock and read through its locked getter.
        /// </summary>
        void ITimerManagerClient.OnTimerTick(object token)
        {
            lock (_sync)
            {
                this.Tokens.RemoveAll(x => TimerUtility.TokensEqual(x, token));
            }

            this.Handler?.Invoke(token);
        }

        #endregion

        private void Clear()
        {
            TimerManager.Default.RemoveTimer(this);
            this.Tokens.Clear();
        }
        private Action<object> _handler;
        /// <summary>
        /// Static, so it serializes all TimerClient instances together, not just this one.
        /// </summary>
        private static readonly object _sync = new object();
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
