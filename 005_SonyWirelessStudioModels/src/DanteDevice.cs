/*
 * Keeps per-device Dante state in step with events from the shared IDanteController: whether the
 * device can be monitored, which channel index it is monitored on, and its IP address. Controller
 * events recompute Enabled first and then MonitoredChannelIndex, because the index is -1 whenever
 * the device is disabled. IP lookup goes to a nested retriever: it issues one asynchronous
 * controller request, matches the completion event by request handle, and gives up when a
 * dispatcher timer fires. Fields are guarded by _sync, and change events are raised only after the
 * lock is released.
 */
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Log = log4net.ILog;

namespace Sony.WirelessStudio.Models
{
	internal class DanteDevice : IDanteDevice, GalaSoft.MvvmLight.ICleanup
	{
		#region IPAddressRetriever

		/// <summary>
		/// Runs one asynchronous IP address request for a single Dante id and reports the outcome
		/// once through Ended. Ended carries null on cancel, timeout or an invalid address. A
		/// retriever is single-use from DanteDevice's side: after Ended it is cleaned up and
		/// discarded.
		/// </summary>
		private class IPAddressRetriever : GalaSoft.MvvmLight.ICleanup
		{
			public string Id { get; }
			private readonly IDanteController _danteController;

			public event EventHandler<GenericEventArgs<string>> Ended;

			/// <summary>
			/// _executing makes a second Start a no-op until the request finishes or is cancelled;
			/// _canceled makes a completion event that races with Cancel get ignored.
			/// </summary>
			private bool _executing;
			private bool _canceled;
			private bool IsCanceled
			{
				get { lock (_sync) { return _canceled; } }
			}

			private DispatcherTimer _timeoutTimer;
			private const int _getAddressTimeoutDefault = 5000; // ms

			private readonly object _sync = new object();
			private static readonly object _syncStatic = new object();

			private static readonly Log Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

			/// <summary>
			/// Holds -1 while no request is outstanding. It is set once BeginGetIPAddress returns
			/// and reset to -1 as soon as the matching completion is consumed.
			/// </summary>
			private int _requestHandle = -1;
			private int RequestHandle
			{
				get { lock (_sync) { return _requestHandle; } }
			}

			public IPAddressRetriever(IDanteController danteController, string id)
			{
				if (danteController == null) throw new ArgumentNullException(nameof(danteController));
				if (id == null) throw new ArgumentNullException(nameof(id));

				_danteController = danteController;
				Id = id;

				// Every retriever subscribes to the same controller event, so the handler below
				// must filter completions by request handle.
				WeakEventManager<IDanteController, GenericEventArgs<int>>.AddHandler(_danteController, nameof(_danteController.GetAddressEnded), DanteController_GetAddressEnded);
			}

			public void Start()
			{
				lock (_sync)
				{
					if (_executing)
						return;
					_executing = true;
				}

				// BeginGetIPAddress is called outside the lock. A completion or Cancel arriving
				// before the handle is stored finds -1 and returns.
				var req = _danteController.BeginGetIPAddress(Id);
				Log.Info($"Id={Id}, Req={req}");

				lock (_sync)
				{
					_requestHandle = req;
					// The timeout timer starts only after the handle is stored, so a
					// timeout-driven Cancel always has a handle to end.
					StartTimeoutTimer();
				}
			}

			public void Cancel()
			{
				int req = -1;

				lock (_sync)
				{
					if (!_executing)
						return;
					// If a completion has already cleared the handle, Cancel does nothing, so
					// Ended is not raised twice for one request.
					if (_requestHandle == -1)
						return;

					// Set before EndGetIPAddress is called outside the lock, so a completion event
					// for this handle that arrives meanwhile is dropped.
					_canceled = true;

					req = _requestHandle;
					StopTimeoutTimer();
				}

				Log.Info($"Id={Id}, Req={req}");
				_danteController.EndGetIPAddress(req);

				lock (_sync)
				{
					_executing = false;
					_canceled = false;
				}

				Ended?.Invoke(this, new GenericEventArgs<string>(null));
			}

			private static int GetTimeout()
			{
				// The timeout defaults to 5000 ms and can be overridden by the
				// "Dante"/"GetAddressTimeout" developer setting. It is read each time a timer is
				// created.
				return ServiceLocator.GetInstance<IDeveloperConfiguration>().GetInt("Dante", "GetAddressTimeout", _getAddressTimeoutDefault);
			}

			/// <summary>
			/// Callers hold _sync. The timer is created only when none exists and is thrown away by
			/// StopTimeoutTimer, so each request gets a fresh timer.
			/// </summary>
			private void StartTimeoutTimer()
			{
				if (_timeoutTimer == null)
				{
					_timeoutTimer = new DispatcherTimer(DispatcherPriority.Send, GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher);
					_timeoutTimer.Interval = TimeSpan.FromMilliseconds(GetTimeout());
					_timeoutTimer.Tick += TimeoutTimer_Tick;
					_timeoutTimer.Start();
				}
			}

			private void StopTimeoutTimer()
			{
				if (_timeoutTimer != null)
				{
					_timeoutTimer.Tick -= TimeoutTimer_Tick;
					_timeoutTimer.Stop();
					_timeoutTimer = null;
				}
			}

			public void Cleanup()
			{
				lock (_sync)
				{
					StopTimeoutTimer();
				}

				WeakEventManager<IDanteController, GenericEventArgs<int>>.RemoveHandler(_danteController, nameof(_danteController.GetAddressEnded), DanteController_GetAddressEnded);
			}

			private void DanteController_GetAddressEnded(object sender, GenericEventArgs<int> e)
			{
				var request = -1;
				string ipAddress;

				lock (_sync)
				{
					if (_canceled)
						return;
					if (_requestHandle == -1)
						return;
					if (_requestHandle != e.Content)
						return;

					// The handle is copied and cleared under the lock before EndGetIPAddress, so a
					// timeout tick that follows finds -1 and its Cancel returns early.
					request = _requestHandle;

					_requestHandle = -1;
					StopTimeoutTimer();
				}

				ipAddress = _danteController.EndGetIPAddress(request);
				Log.Info($"Id={Id}, Req={request}, Addr={ipAddress}");

				if (!DanteDevice.IPAddressIsValid(ipAddress))
				{
					// 範囲を越えるタイムアウトとキャンセルが無い限り通常は無い
					Log.Error("Invalid: " + ipAddress);
					ipAddress = null;
				}

				lock (_sync)
				{
					_executing = false;
					_canceled = false;
				}

				Ended?.Invoke(this, new GenericEventArgs<string>(ipAddress));
			}

			private void TimeoutTimer_Tick(object sender, EventArgs e)
			{
				// The tick fires on the UI dispatcher, but Cancel, including its EndGetIPAddress
				// call and the Ended event, runs on a thread-pool thread. The timer itself is
				// stopped inside Cancel.
				Task.Run(() =>
				{
					Log.Debug($"Id={Id}, Req={RequestHandle}");
					Cancel();
				});
			}
		}

		#endregion IPAddressRetriever

		private readonly object _sync = new object();
		private static readonly object _syncUpdateIPAddress = new object();

		private static readonly Log Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly IDanteController _danteController;
		private IPAddressRetriever _ipAddressRetriever;

		public DanteDevice(string id)
		{
			if (id == null) throw new ArgumentNullException(nameof(id));

			Id = id;
			// The initial Enabled and channel index are computed before the controller events are
			// subscribed. WeakEventManager holds the handlers weakly, so these subscriptions do
			// not keep the device alive.
			_danteController = ServiceLocator.GetInstance<IDanteController>();
			UpdateEnabledAndMonitoredChannelIndex();
			WeakEventManager<IDanteController, GenericEventArgs<DanteSystemStatus>>.AddHandler(_danteController, nameof(_danteController.DanteSystemStatusChanged), DanteController_DanteSystemStatusChanged);
			WeakEventManager<IDanteController, GenericEventArgs<bool>>.AddHandler(_danteController, nameof(_danteController.OnlineChanged), DanteController_OnlineChanged);
			WeakEventManager<IDanteController, GenericEventArgs<DanteVSAvailability>>.AddHandler(_danteController, nameof(_danteController.DVSAvailabilityChanged), DanteController_DVSAvailabilityChanged);
			WeakEventManager<IDanteController, EventArgs>.AddHandler(_danteController, nameof(_danteController.DeviceListChanged), DanteController_DeviceListChanged);
			WeakEventManager<IDanteController, EventArgs>.AddHandler(_danteController, nameof(_danteController.ChannelChanged), DanteController_ChannelChanged);
			WeakEventManager<IDanteController, GenericEventArgs<bool>>.AddHandler(_danteController, nameof(_danteController.SetChannelEnded), DanteController_SetChannelEnded);
		}

		public void Cleanup()
		{
			WeakEventManager<IDanteController, GenericEventArgs<DanteSystemStatus>>.RemoveHandler(_danteController, nameof(_danteController.DanteSystemStatusChanged), DanteController_DanteSystemStatusChanged);
			WeakEventManager<IDanteController, GenericEventArgs<bool>>.RemoveHandler(_danteController, nameof(_danteController.OnlineChanged), DanteController_OnlineChanged);
			WeakEventManager<IDanteController, GenericEventArgs<DanteVSAvailability>>.RemoveHandler(_danteController, nameof(_danteController.DVSAvailabilityChanged), DanteController_DVSAvailabilityChanged);
			WeakEventManager<IDanteController, EventArgs>.RemoveHandler(_danteController, nameof(_danteController.DeviceListChanged), DanteController_DeviceListChanged);
			WeakEventManager<IDanteController, EventArgs>.RemoveHandler(_danteController, nameof(_danteController.ChannelChanged), DanteController_ChannelChanged);
			WeakEventManager<IDanteController, GenericEventArgs<bool>>.RemoveHandler(_danteController, nameof(_danteController.SetChannelEnded), DanteController_SetChannelEnded);
			// Any in-flight IP lookup is dropped without a final IPAddressChanged, because
			// CancelUpdateIPAddress detaches Ended first.
			CancelUpdateIPAddress();
		}

		public string Id { get; }

		public bool Enabled
		{
			get { lock (_sync) { return _enabled; } }
			set
			{
				bool raiseEnabledChanged = false;
				bool raiseMonitoredChannelIndexChanged = false;
				bool raiseIPAddressChanged = false;
				lock (_sync)
				{
					// When Enabled turns false, the channel index is forced to -1 and the address
					// to null. Events fire outside the lock in the order EnabledChanged,
					// MonitoredChannelIndexChanged, IPAddressChanged, and each fires only if its
					// value actually changed.
					if (_enabled != value)
					{
						_enabled = value;
						raiseEnabledChanged = true;

						if (!value)
						{
							if (_monitoredChannelIndex != -1)
							{
								_monitoredChannelIndex = -1;
								raiseMonitoredChannelIndexChanged = true;
							}

							if (_ipAddress != null)
							{
								_ipAddress = null;
								raiseIPAddressChanged = true;
							}
						}
					}
				}

				if (raiseEnabledChanged)
					EnabledChanged?.Invoke(this, new GenericEventArgs<bool>(value));
				if (raiseMonitoredChannelIndexChanged)
					MonitoredChannelIndexChanged?.Invoke(this, new GenericEventArgs<int>(-1));
				if (raiseIPAddressChanged)
					IPAddressChanged?.Invoke(this, new GenericEventArgs<string>(null));
			}
		}
		private bool _enabled;
		public event EventHandler<GenericEventArgs<bool>> EnabledChanged;

		private void UpdateEnabled()
		{
			Enabled = GetNewEnabled();
		}

		/// <summary>
		/// All four controller conditions must hold: system status Available, online, virtual
		/// soundcard Available, and CanMonitor(Id). The first one that fails returns false.
		/// </summary>
		private bool GetNewEnabled()
		{
			if (_danteController.DanteSystemStatus != DanteSystemStatus.Available)
				return false;

			if (!_danteController.Online)
				return false;

			if (_danteController.DVSAvailability != DanteVSAvailability.Available)
				return false;

			if (!_danteController.CanMonitor(Id))
				return false;

			return true;
		}

		public int MonitoredChannelIndex
		{
			get { lock (_sync) { return _monitoredChannelIndex; } }
			set
			{
				int oldIndex;
				lock (_sync)
				{
					oldIndex = _monitoredChannelIndex;
					// The value is always stored, but the event fires only when it differs from
					// the previous value.
					_monitoredChannelIndex = value;
				}

				if (oldIndex != value)
					MonitoredChannelIndexChanged?.Invoke(this, new GenericEventArgs<int>(value));
			}
		}
		private int _monitoredChannelIndex = -1;
		public event EventHandler<GenericEventArgs<int>> MonitoredChannelIndexChanged;

		private void UpdateMonitoredChannelIndex()
		{
			MonitoredChannelIndex = GetNewMonitoredChannelIndex();
		}

		/// <summary>
		/// The index of the first channel whose DanteName equals Id is returned. A special case
		/// applies: if there are exactly two channels, both named Id, with indices {0,1} in either
		/// order, the result is 2. For example, [(Id,1),(Id,0)] gives 2, while [(Id,1),(other,0)]
		/// gives 1. With no match, or when disabled, the result is -1.
		/// </summary>
		private int GetNewMonitoredChannelIndex()
		{
			if (!Enabled)
				return -1;

			var channels = _danteController.GetChannels();
			for (int i = 0; i < channels.Length; i++)
			{
				if (channels[i].DanteName == Id)
				{
					if ((channels.Length == 2) && (channels[0].DanteName == channels[1].DanteName))
					{
						if ((channels[0].ChannelIndex == 0) && (channels[1].ChannelIndex == 1))
						{
							return 2;
						}
						else if ((channels[0].ChannelIndex == 1) && (channels[1].ChannelIndex == 0))
						{
							return 2;
						}
					}

					return channels[i].ChannelIndex;
				}
			}

			return -1;
		}

		private void UpdateEnabledAndMonitoredChannelIndex()
		{
			// The order matters, because GetNewMonitoredChannelIndex reads the Enabled value that
			// UpdateEnabled has just written.
			UpdateEnabled();
			UpdateMonitoredChannelIndex();
		}

		public string IPAddress
		{
			get { lock (_sync) { return _ipAddress; } }
			set
			{
				bool chaned = false;
				lock (_sync)
				{
					if (_ipAddress != value)
					{
						_ipAddress = value;
						chaned = true;
					}
				}

				if (chaned)
					IPAddressChanged?.Invoke(this, new GenericEventArgs<string>(value));
			}
		}
		private string _ipAddress;
		public event EventHandler<GenericEventArgs<string>> IPAddressChanged;

		/// <summary>
		/// This does nothing when the device is disabled or a retriever is already in flight. Start
		/// runs outside _sync, so the retriever's own locking never nests inside the device lock.
		/// </summary>
		public void StartUpdateIPAddress()
		{
			if (!Enabled)
				return;

			IPAddressRetriever newRetriever;
			lock (_sync)
			{
				if (_ipAddressRetriever != null)
					return;

				newRetriever = new IPAddressRetriever(_danteController, Id);
				newRetriever.Ended += IPAddressRetriever_Ended;
				_ipAddressRetriever = newRetriever;
			}
			newRetriever?.Start();
		}

		private void CancelUpdateIPAddress()
		{
			IPAddressRetriever oldRetriever = null;
			lock (_sync)
			{
				oldRetriever = _ipAddressRetriever;
				_ipAddressRetriever = null;
			}
			if (oldRetriever != null)
			{
				// Ended is detached before Cancel, so the null result that Cancel raises never
				// reaches IPAddressRetriever_Ended and the current IPAddress stays unchanged.
				oldRetriever.Ended -= IPAddressRetriever_Ended;
				oldRetriever.Cancel();
				oldRetriever.Cleanup();
			}
		}

		private void IPAddressRetriever_Ended(object sender, GenericEventArgs<string> e)
		{
			lock (_sync)
			{
				if (_ipAddressRetriever != null)
				{
					_ipAddressRetriever.Ended -= IPAddressRetriever_Ended;
					_ipAddressRetriever.Cleanup();
					_ipAddressRetriever = null;
				}
			}
			// A failed or timed-out lookup is stored as an empty string rather than null. Within
			// this class, null is assigned only when Enabled turns false.
			IPAddress = e.Content ?? string.Empty;
		}

		private void DanteController_DanteSystemStatusChanged(object sender, GenericEventArgs<DanteSystemStatus> e)
		{
			UpdateEnabledAndMonitoredChannelIndex();
		}

		private void DanteController_OnlineChanged(object sender, GenericEventArgs<bool> e)
		{
			bool online = e.Content;
			// Going offline cancels the lookup before recomputing. Coming back online starts a
			// fresh lookup only if the recomputed state is enabled.
			if (!online)
				CancelUpdateIPAddress();
			UpdateEnabledAndMonitoredChannelIndex();
			if (online)
			{
				if (Enabled)
					StartUpdateIPAddress();
			}
		}

		private void DanteController_DVSAvailabilityChanged(object sender, GenericEventArgs<DanteVSAvailability> e)
		{
			UpdateEnabledAndMonitoredChannelIndex();
		}

		private void DanteController_DeviceListChanged(object sender, EventArgs e)
		{
			UpdateEnabledAndMonitoredChannelIndex();
			if (Enabled)
			{
				// A changed device list always restarts the lookup: any running retriever is
				// discarded before a new one is started.
				CancelUpdateIPAddress();
				StartUpdateIPAddress();
			}
		}

		private void DanteController_ChannelChanged(object sender, EventArgs e)
		{
			UpdateMonitoredChannelIndex();
		}

		private void DanteController_SetChannelEnded(object sender, GenericEventArgs<bool> e)
		{
			UpdateMonitoredChannelIndex();
		}

		private static bool IPAddressIsValid(string ipAddress)
		{
			return ((ipAddress != null)
				 && (ipAddress != string.Empty)
				 && (ipAddress != "0.0.0.0")
				 && (ipAddress != "255.255.255.255"));
		}
	}
}
