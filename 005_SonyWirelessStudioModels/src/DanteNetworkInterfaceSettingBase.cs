/*
 * Base for an editable Dante interface selection. It keeps two arrays: the preferred choice made
 * by the user, and the current list derived from it. Subclasses supply the mode, the available
 * adapters, the error check, the commit and the maximum count. SetNetworkInterfaceAt writes a pick
 * into both arrays. ReconcileNetworkInterfaces rebuilds the current list from the preferred one,
 * putting None where an adapter is no longer available. An optional timer on the UI dispatcher
 * reruns that reconciliation every second.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;

namespace Sony.WirelessStudio.Models
{
    internal abstract class DanteNetworkInterfaceSettingBase : IDanteNetworkInterfaceSetting
    {
        /// <summary>
        /// Seconds between automatic reconciliations, used with TimeSpan.FromSeconds.
        /// </summary>
        private const int AutoReconcileInterval = 1;
        private DispatcherTimer _autoReconcileTimer;
        /// <summary>
        /// Set by subclasses; bounds the index accepted by SetNetworkInterfaceAt.
        /// </summary>
        private int _maxNumberOfNetworkInterfaces;

        public abstract DanteNetworkInterfaceSettingType Type { get; }

        protected abstract DanteNetworkInterface[] GetAvailableNetworkInterfaces();

        public abstract DanteNetworkInterfaceSettingErrorReason GetError();

        public abstract void Commit();

        /// <summary>
        /// Guards both arrays and the timer field; subclasses may lock it too.
        /// </summary>
        protected readonly object _sync = new object();
        private DanteNetworkInterface[] _networkInterfaces = new DanteNetworkInterface[0];
        private DanteNetworkInterface[] _preferedNetworkInterfaces = new DanteNetworkInterface[0];

        public DanteNetworkInterfaceSettingBase()
        {
        }

        public virtual void Cleanup()
        {
        }

        public int MaxNumberOfNetworkInterfaces
        {
            get
            {
                return Interlocked.CompareExchange(ref _maxNumberOfNetworkInterfaces, 0, 0);
            }
            protected set
            {
                Interlocked.CompareExchange(ref _maxNumberOfNetworkInterfaces, value, _maxNumberOfNetworkInterfaces);
            }
        }

        /// <summary>
        /// The copy keeps its DanteNetworkInterface[] runtime type, so callers can cast it back.
        /// </summary>
        INetworkInterface[] Sony.WirelessStudio.ModelInterfaces.IDanteNetworkInterfaceSetting.NetworkInterfaces
        {
            get
            {
                return this.NetworkInterfaces;
            }
        }

        protected DanteNetworkInterface[] NetworkInterfaces
        {
            get
            {
                lock (_sync)
                {
                    // Returns a copy, so callers can change the array without touching stored
                    // state.
                    return _networkInterfaces.ToArray();
                }
            }
            set
            {
                // Null input is rejected; an empty array is accepted.
                if (value == null)
                {
                    throw new ArgumentException("value is null", "value");
                }

                bool raiseEvent = false;
                lock (_sync)
                {
                    var newValue = value.ToArray();
                    // SequenceEqual compares elements with Equals, so setting an equal list
                    // neither stores it nor raises NetworkInterfacesChanged.
                    if (!_networkInterfaces.SequenceEqual(newValue))
                    {
                        _networkInterfaces = newValue;
                        raiseEvent = true;
                    }
                }

                if (raiseEvent)
                {
                    // The event is raised after the lock is released, so handlers run without
                    // holding _sync.
                    NetworkInterfacesChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        INetworkInterface[] Sony.WirelessStudio.ModelInterfaces.IDanteNetworkInterfaceSetting.GetAvailableNetworkInterfaces()
        {
            return this.GetAvailableNetworkInterfaces();
        }

        public virtual void SetNetworkInterfaceAt(int index, INetworkInterface netif)
        {
            int netifsCount = this.MaxNumberOfNetworkInterfaces;
            // The index is checked against MaxNumberOfNetworkInterfaces, not against the length of
            // the current array.
            if ((index < 0) || (netifsCount <= index))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (netif == null)
            {
                throw new ArgumentNullException("netif");
            }

            if (!(netif is DanteNetworkInterface))
            {
                throw new ArgumentException("Invalid type", "netif");
            }

            DanteNetworkInterface item = netif as DanteNetworkInterface;
            DanteNetworkInterface[] netifs = this.NetworkInterfaces;
            netifs[index] = item;
            this.NetworkInterfaces = netifs;
            // An explicit user choice is also stored in the preferred slot, so reconciliation keeps it
            // from then on.
            DanteNetworkInterface[] prefered = this.PreferedNetworkInterfaces;
            // If the preferred list has never been sized to match, the whole current list,
            // including the new pick, becomes the preferred list. For example, preferred [] and
            // current [A,None] with index 1 set to B gives preferred [A,B].
            if (prefered.Length != netifs.Length)
            {
                prefered = netifs;
            }
            else
            {
                prefered[index] = item;
            }
            this.PreferedNetworkInterfaces = prefered;
        }

        protected DanteNetworkInterface[] PreferedNetworkInterfaces
        {
            get
            {
                lock (_sync)
                {
                    return _preferedNetworkInterfaces.ToArray();
                }
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("value is null", "value");
                }

                lock (_sync)
                {
                    var newValue = value.ToArray();
                    // Unlike NetworkInterfaces, changing the preferred list raises no event.
                    if (!_preferedNetworkInterfaces.SequenceEqual(newValue))
                    {
                        _preferedNetworkInterfaces = newValue;
                    }
                }
            }
        }

        public virtual void ReconcileNetworkInterfaces()
        {
            // Works on a copy of the preferred list. The preferred list itself is never altered,
            // so an adapter that comes back is restored on a later pass.
            DanteNetworkInterface[] netifs = PreferedNetworkInterfaces;
            int netifsCount = netifs.Length;
            // With no preferred list, the current list is left as it is.
            if (netifsCount > 0)
            {
                DanteNetworkInterface[] availableNetifs = GetAvailableNetworkInterfaces();
                for (int i = 0; i < netifsCount; i++)
                {
                    DanteNetworkInterface netif = netifs[i];
                    // For example, preferred [A,B] with only A available gives current [A,None];
                    // once B is available again, the next pass gives [A,B].
                    if (availableNetifs.FindIndex(x => x.Id == netif.Id) == -1)
                    {
                        netifs[i] = DanteNetworkInterface.None;
                    }
                }
                this.NetworkInterfaces = netifs;
            }
        }

        public virtual void StartAutoReconcile()
        {
            DispatcherTimer autoReconcileTimer = null;
            lock (_sync)
            {
                // The timer is created only once; repeated calls while it exists do nothing.
                if (_autoReconcileTimer == null)
                {
                    // Ticks are delivered on the UI dispatcher at Send priority, so reconciliation
                    // then runs on the UI thread.
                    autoReconcileTimer = new DispatcherTimer(DispatcherPriority.Send, DispatcherHelper.UIDispatcher);
                    autoReconcileTimer.Interval = TimeSpan.FromSeconds(AutoReconcileInterval);
                    WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(autoReconcileTimer, "Tick", AutoReconcileTimer_Tick);
                    _autoReconcileTimer = autoReconcileTimer;
                }
            }

            // Starting and the first reconcile happen outside the lock, and only for the call that
            // created the timer.
            if (autoReconcileTimer != null)
            {
                autoReconcileTimer.Start();
                ReconcileNetworkInterfaces();
            }
        }

        public virtual void StopAutoReconcile()
        {
            DispatcherTimer autoReconcileTimer = null;
            lock (_sync)
            {
                // Detaching and clearing under the lock lets a later StartAutoReconcile create a
                // new timer; Stop is called after the lock is released.
                if (_autoReconcileTimer != null)
                {
                    autoReconcileTimer = _autoReconcileTimer;
                    WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_autoReconcileTimer, "Tick", AutoReconcileTimer_Tick);
                    _autoReconcileTimer = null;
                }
            }

            autoReconcileTimer?.Stop();
        }

        public event EventHandler AvailableNetworkInterfacesChanged;

        public event EventHandler NetworkInterfacesChanged;

        /// <summary>
        /// Lets subclasses report that their set of available adapters has changed.
        /// </summary>
        protected void RaiseEvent_AvailableNetworkInterfacesChanged()
        {
            AvailableNetworkInterfacesChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseEvent_NetworkInterfacesChanged()
        {
            NetworkInterfacesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AutoReconcileTimer_Tick(object sender, EventArgs e)
        {
            ReconcileNetworkInterfaces();
        }
    }
}
