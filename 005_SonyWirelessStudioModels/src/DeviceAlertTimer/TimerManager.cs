/*
 * Multiplexes many one-shot timeouts onto a single timer that polls every 500 ms. Each client gets
 * a ClientInfo holding TimerInfos, and each TimerInfo is a token plus an absolute due time.
 * AddTimer registers an entry and starts polling. RemoveTimer drops entries. Each tick collects
 * and removes every entry whose due time has passed. Clients left with no entries are discarded,
 * and polling stops once no clients remain. Due callbacks run only after the static lock is
 * released.
 */
namespace Sony.WirelessStudio.Models.DeviceAlertTimer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using GalaSoft.MvvmLight;
    using log4net;
    using Utilities;

    internal class TimerManager : Object, ICleanup
    {
        public TimerManager()
        {
            this.InternalTimer = CreateInternalTimer();
            this.ClientInfos = new List<ClientInfo>();
        }

        #region properties

        /// <summary>
        /// The instance TimerClient talks to. It is created when the type is first used, and that
        /// builds the poll timer but does not start it.
        /// </summary>
        public static TimerManager Default = new TimerManager();

        private ITimer InternalTimer
        {
            get;
        }

        private List<ClientInfo> ClientInfos
        {
            get;
        }

        #endregion

        #region methods of ICleanup

        /// <summary>
        /// Stops polling, passes the poll timer to CleanupUtility and forgets every client without
        /// notifying any of them.
        /// </summary>
        public void Cleanup()
        {
            lock (_sync)
            {
                StopTimer();
                CleanupUtility.Cleanup(this.InternalTimer);
                this.ClientInfos.Clear();
            }
        }

        #endregion

        #region methods

        public void AddTimer(ITimerManagerClient client, object token, int interval)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            lock (_sync)
            {
                AddClientInfo(client);
                var clientInfo = FindClientInfo(client);
                // Due time is absolute local time and is checked only on 500 ms ticks. For
                // example, interval 1200 added at 10:00:00.000 is due at 10:00:01.200 and fires on
                // the first tick whose signal time is at or after that, so up to about half a
                // second late. A zero or negative interval fires on the next tick.
                var time = DateTime.Now + TimeSpan.FromMilliseconds(interval);

                // Adding an existing token replaces its entry, so its countdown restarts from now
                // instead of creating a second entry.
                AddTimerInfo(clientInfo, new TimerInfo(token, time));
                StartTimerIfNeeded();
            }
        }

        /// <summary>
        /// Drops all of this client's pending timeouts at once, then stops polling if no clients
        /// remain.
        /// </summary>
        public void RemoveTimer(ITimerManagerClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            lock (_sync)
            {
                RemoveClientInfo(client);
                StopTimerIfNeeded();
            }
        }

        public void RemoveTimer(ITimerManagerClient client, object token)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            lock (_sync)
            {
                var clientInfo = FindClientInfo(client);

                if (clientInfo == null)
                {
                    return;
                }

                RemoveTimerInfo(clientInfo, token);
                // A client whose last token was removed is discarded here. ClientInfos therefore
                // holds only clients that have pending entries, and StopTimerIfNeeded relies on
                // that.
                RemoveClientInfosThatDoesNotContainTimerInfos();
                StopTimerIfNeeded();
            }
        }

        #endregion

        #region private

        private static ITimer CreateInternalTimer()
        {
            return new SystemTimerWrapper(DefaultTimerInterval);
        }

        /// <summary>
        /// Clients are compared with == on the interface type, which is reference identity. Returns
        /// null when the client is absent.
        /// </summary>
        private ClientInfo FindClientInfo(ITimerManagerClient client)
        {
            var clientInfo = this.ClientInfos.Find(x => x.Client == client);

            return clientInfo;
        }

        private void AddClientInfo(ITimerManagerClient client)
        {
            var hasClientInfo = this.ClientInfos.Exists(x => x.Client == client);

            if (!hasClientInfo)
            {
                this.ClientInfos.Add(new ClientInfo(client));
            }
        }

        private void RemoveClientInfo(ITimerManagerClient client)
        {
            this.ClientInfos.RemoveAll(x => x.Client == client);
        }

        private void RemoveClientInfosThatDoesNotContainTimerInfos()
        {
            this.ClientInfos.RemoveAll(x => x.TimerInfos.Count <= 0);
        }

        private static TimerInfo FindTimerInfo(ClientInfo clientInfo, object token)
        {
            var timerInfo = clientInfo.TimerInfos.Find(x => TimerUtility.TokensEqual(x.Token, token));

            return timerInfo;
        }

        /// <summary>
        /// Replaces in place instead of appending, so a client holds at most one entry per equal
        /// token.
        /// </summary>
        private static void AddTimerInfo(ClientInfo clientInfo, TimerInfo timerInfo)
        {
            var index = clientInfo.TimerInfos.FindIndex(x => TimerUtility.TokensEqual(x.Token, timerInfo.Token));

            if (index != -1)
            {
                clientInfo.TimerInfos[index] = timerInfo;
            }
            else
            {
                clientInfo.TimerInfos.Add(timerInfo);
            }
        }

        private static int RemoveTimerInfo(ClientInfo clientInfo, object token)
        {
            var removeCount = clientInfo.TimerInfos.RemoveAll(x => TimerUtility.TokensEqual(x.Token, token));

            return removeCount;
        }

        /// <summary>
        /// Removes every entry whose token equals any token in the given list. The tick uses this
        /// to drop the entries it is about to fire.
        /// </summary>
        private static int RemoveTimerInfos(ClientInfo clientInfo, List<TimerInfo> timerInfos)
        {
            var removeCount = clientInfo.TimerInfos.RemoveAll(x => timerInfos.Exists(y => TimerInfosEqual(x, y)));

            return removeCount;
        }
        private static bool TimerInfosEqual(TimerInfo t1, TimerInfo t2)
        {
            return TimerUtility.TokensEqual(t1.Token, t2.Token);
        }

        /// <summary>
        /// The Enabled guard keeps Timer_Tick from being attached twice. StopTimer detaches it, so
        /// starts and stops pair up.
        /// </summary>
        private void StartTimer()
        {
            if (this.InternalTimer.Enabled)
            {
                return;
            }

            this.InternalTimer.Elapsed += this.Timer_Tick;
            this.InternalTimer.Start();
        }

        private void StopTimer()
        {
            if (!this.InternalTimer.Enabled)
            {
                return;
            }

            this.InternalTimer.Elapsed -= this.Timer_Tick;
            this.InternalTimer.Stop();
        }

        private void StartTimerIfNeeded()
        {
            if (this.ClientInfos.Count <= 0)
            {
                return;
            }

            StartTimer();
        }

        private void StopTimerIfNeeded()
        {
            if (this.ClientInfos.Count > 0)
            {
                return;
            }

            StopTimer();
        }

        private void Timer_Tick(object sender, ElapsedEventArgs e)
        {
            List<ClientInfo> clientInfos = null;

            lock (_sync)
            {
                foreach (var clientInfo in this.ClientInfos)
                {
                    ClientInfo tempClientInfo = null;

                    foreach (var timerInfo in clientInfo.TimerInfos)
                    {
                        var signalTime = e.SignalTime;

                        // An entry is due when its time is at or before the tick's signal time.
                        // Due entries are first copied into a separate per-client list, because
                        // TimerInfos cannot be changed while foreach is iterating over it.
                        if (timerInfo.Time <= signalTime)
                        {
                            if (tempClientInfo == null)
                            {
                                tempClientInfo = new ClientInfo(clientInfo.Client);
                            }

                            tempClientInfo.TimerInfos.Add(timerInfo);
                        }
                    }

                    if (tempClientInfo != null)
                    {
                        if (clientInfos == null)
                        {
                            clientInfos = new List<ClientInfo>();
                        }

                        clientInfos.Add(tempClientInfo);

                        // Runs after the inner loop has finished, so the live list is not modified
                        // during its enumeration.
                        RemoveTimerInfos(clientInfo, tempClientInfo.TimerInfos);
                    }
                }

                RemoveClientInfosThatDoesNotContainTimerInfos();
                // Polling stops once the last pending entry is gone, so an idle manager stops
                // ticking.
                StopTimerIfNeeded();
            }

            // Callbacks run after the lock is released. TimerClient takes its own lock and then
            // this one, so calling into it while this lock is held could deadlock against a thread
            // inside TimerClient.AddTimer. Callbacks run in client order, then in entry order.
            if (clientInfos != null)
            {
                foreach (var clientInfo in clientInfos)
                {
                    foreach (var timerInfo in clientInfo.TimerInfos)
                    {
                        clientInfo.Client.OnTimerTick(timerInfo.Token);
                    }
                }
            }
        }

        #endregion
        #region ClientInfo

        /// <summary>
        /// Holds one client's pending entries; the constructor rejects a null client.
        /// </summary>
        private class ClientInfo : Object
        {
            public ClientInfo(ITimerManagerClient client)
            {
                if (client == null)
                {
                    throw new ArgumentNullException("client");
                }

                this.Client = client;
                this.TimerInfos = new List<TimerInfo>();
            }

            public ITimerManagerClient Client
            {
                get;
            }

            public List<TimerInfo> TimerInfos
            {
                get;
            }
        }
        #endregion

        #region TimerInfo

        /// <summary>
        /// Immutable pairing of a token with its absolute due time. Because it is a struct,
        /// changing an entry means storing a new value.
        /// </summary>
        private struct TimerInfo
        {
            public TimerInfo(object token, DateTime time)
            {
                this.Token = token;
                this.Time = time;
            }
            public object Token
            {
                get;
            }

            public DateTime Time
            {
                get;
            }
        }
        #endregion
        private const int DefaultTimerInterval = 500;
        /// <summary>
        /// Static, so it is shared by every TimerManager instance.
        /// </summary>
        private static readonly object _sync = new object();
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
