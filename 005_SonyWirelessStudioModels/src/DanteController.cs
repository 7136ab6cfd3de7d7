/*
 * Connects the program to the Dante API through IDante and exposes it as IDanteController, set up
 * through IDanteControllerSetup. DanteController starts with a null engine attached. Startup
 * checks the Dante services once and, when both required services run, swaps in a live engine,
 * sets DanteSystemStatus and releases waiters. Requests go to whichever engine is current, read
 * through a locked property. The engine's result events come back to handlers that update locked
 * state and raise the controller's own events. A timer can recheck the services periodically, and
 * Cleanup swaps the engine out and shuts it down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Engine surface that DanteController drives: the BEGIN/END pairs bracket device detection and
    /// channel setting, and results arrive through the events as DanteResultEventArgs.Result.
    /// </summary>
    public interface IDante
    {
        bool Initialize();
        bool Initialize(object danteConfig);
        bool Uninitialize();

        bool StartLogger(string logFilePath, int logLevel);
        void EndLogger();
        bool dante_HOST_DETECT();

        bool dante_DEVICE_DETECT_BEGIN();

        bool dante_DEVICE_DETECT_END();

        bool dante_CH_SET_BEGIN();

        bool dante_CH_SET(string danteName, int channelIndex);

        bool dante_CH_SET_END();

        bool dante_DEVICE_NAME_CHECK(string danteName);

        bool dante_ONLINE_MODE_SET(bool mode);

        string[] dante_get_CH_STATE();

        int BeginGetAddress(string danteName);
        string EndGetAddress(int id);

        int GetMaxNumberOfNetworkInterfaces();
        bool SetNetworkInterfaces(string[] netifs);
        string[] GetAvailableSharedNetworkInterfaces();
        string[] GetSharedNetworkInterfaces();
        bool SetSharedNetworkInterfaces(string[] netifs);

        event EventHandler<DanteResultEventArgs> DanteHostDetect;
        event EventHandler<DanteResultEventArgs> DanteDeviceDetectBegin;
        event EventHandler<DanteResultEventArgs> DanteDeviceDetectEnd;
        event EventHandler<DanteResultEventArgs> DanteChSetBegin;
        event EventHandler<DanteResultEventArgs> DanteChSet;
        event EventHandler<DanteResultEventArgs> DanteChSetEnd;
        event EventHandler<DanteResultEventArgs> DanteStateChange;
        event EventHandler<DanteResultEventArgs> DanteGetAddress;
        event EventHandler<DanteResultEventArgs> DanteOnlineModeChange;
    }

    internal interface IDanteController : Sony.WirelessStudio.ModelInterfaces.IDanteController
    {
        bool Online { get; set; }
        DanteVSAvailability? DVSAvailability { get; }

        bool StartChangeOnlineMode(bool online);
        bool CanMonitor(string danteName);
        DanteChannelInfo[] GetChannels();
        RequestSetChannelResult RequestSetChannel(DanteChannelInfo channel);
        int BeginGetIPAddress(string danteName);
        string EndGetIPAddress(int id);

        event EventHandler<GenericEventArgs<bool>> OnlineChanged;
        event EventHandler<GenericEventArgs<DanteVSAvailability>> DVSAvailabilityChanged;
        event EventHandler DeviceListChanged;
        event EventHandler ChannelChanged;
        event EventHandler<GenericEventArgs<bool>> SetChannelEnded;
        event EventHandler<GenericEventArgs<int>> GetAddressEnded;
        event EventHandler ChangingOnlineModeEnded;

        int GetMaxNumberOfNetworkInterfaces();
        bool SetNetworkInterfaces(DanteNetworkInterface[] netifs);
        DanteNetworkInterface[] GetAvailableSharedNetworkInterfaces();
        DanteNetworkInterface[] GetSharedNetworkInterfaces();
        bool SetSharedNetworkInterfaces(DanteNetworkInterface[] netifs);

        event EventHandler SharedNetworkInterfaceCandidatesChanged;
        event EventHandler SharedNetworkInterfaceSettingsChanged;
    }

    /// <summary>
    /// Startup comes first; in DanteController it blocks until the service check finishes, and
    /// Cleanup comes from ICleanup.
    /// </summary>
    public interface IDanteControllerSetup : GalaSoft.MvvmLight.ICleanup
    {
        void Startup(string debugLogDirectory);

        void WaitForDanteSystemStatusInit();

        void StartCheckingDanteFacilities();
        void StopCheckingDanteFacilities();
    }

    /// <summary>
    /// Dante_HostDetect casts the engine result straight to this enum, so the members must keep
    /// their order and implicit values 0, 1 and 2.
    /// </summary>
    internal enum DanteVSAvailability
    {
        NotInstalled,
        Unavailable,
        Available
    }

    internal interface IDeviceChannelIdentifier
    {
        IDeviceIdentifier DeviceID { get; }
        int ChannelIndex { get; }
    }

    internal interface IDanteDevice
    {
        string Id { get; }

        bool Enabled { get; }
        int MonitoredChannelIndex { get; }
        string IPAddress { get; }

        void StartUpdateIPAddress();

        event EventHandler<GenericEventArgs<bool>> EnabledChanged;
        event EventHandler<GenericEventArgs<int>> MonitoredChannelIndexChanged;
        event EventHandler<GenericEventArgs<string>> IPAddressChanged;
    }

    internal interface IDanteDeviceProvider
    {
        IDanteDevice GetDevice(string id);
    }

    /// <summary>
    /// StartChecking runs the completion when a check is done; DanteController reads
    /// GetFacilityStatus only inside that completion.
    /// </summary>
    internal interface IDanteFacilityChecker
    {
        DanteFacilityStatus GetFacilityStatus(DanteFacilityKind kind);

        void StartChecking(Action completion);
    }

    public interface IDanteNetworkConfigurationSetting : Sony.WirelessStudio.ModelInterfaces.IDanteNetworkConfigurationSetting
    {
        void TryApplyNetworkInterfaces();
    }
    /// <summary>
    /// Wraps IDante: the Dante API of 009 (DanteBridge) while the Dante services run, else
    /// NullDanteEngine. Begin/End calls and the API's notifications become typed events.
    /// </summary>
    internal class DanteController : IDanteController, IDanteControllerSetup
    {
        private static readonly log4net.ILog Log = Utilities.LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Seconds between two checks of the Dante services after StartCheckingDanteFacilities.
        /// </summary>
        private const int FacilityCheckInterval = 10;

        /// <summary>
        /// Guards the fields from _dante to _facilityCheckTimer; events are raised only after it is
        /// released.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Manual reset: once Startup's completion sets it, it stays set, and every later wait
        /// returns at once.
        /// </summary>
        private readonly System.Threading.ManualResetEvent _statusInitialized = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Never null: it starts as a null engine so calls made before Startup still have a target,
        /// and Cleanup puts a new one back.
        /// </summary>
        private IDante _dante = new NullDanteEngine();
        /// <summary>
        /// Stays Incomplete until Startup's check finishes, then becomes Available or Unavailable.
        /// </summary>
        private DanteSystemStatus _danteSystemStatus = DanteSystemStatus.Incomplete;
        private bool _online;
        /// <summary>
        /// Null until the engine first reports, so the first report of any value raises
        /// DVSAvailabilityChanged.
        /// </summary>
        private DanteVSAvailability? _dvsAvailability;
        /// <summary>
        /// True while a channel request is in flight; RequestSetChannel returns Busy during that
        /// time.
        /// </summary>
        private bool _settingChannel;
        /// <summary>
        /// Set to true at the start of each request and cleared by any failing step; EndSetChannel
        /// ANDs it into the final result.
        /// </summary>
        private bool _setChannelSucceeded;
        /// <summary>
        /// Non-null only between StartCheckingDanteFacilities and StopCheckingDanteFacilities.
        /// </summary>
        private System.Threading.Timer _facilityCheckTimer;

        public DanteController()
        {
            // Attaching the null engine wires the handlers, so Startup's Detach(Dante) has
            // subscriptions to remove.
            Attach(_dante);
        }

        public DanteSystemStatus DanteSystemStatus
        {
            get { lock (_sync) { return _danteSystemStatus; } }
        }

        /// <summary>
        /// The getter returns the last mode the engine reported. The setter only starts a change,
        /// so reading right after setting can still give the old value until Dante_OnlineModeChange
        /// runs.
        /// </summary>
        public bool Online
        {
            get { lock (_sync) { return _online; } }
            set { StartChangeOnlineMode(value); }
        }

        public DanteVSAvailability? DVSAvailability
        {
            get { lock (_sync) { return _dvsAvailability; } }
        }

        public event EventHandler<GenericEventArgs<DanteSystemStatus>> DanteSystemStatusChanged;
        public event EventHandler<GenericEventArgs<bool>> OnlineChanged;
        public event EventHandler<GenericEventArgs<DanteVSAvailability>> DVSAvailabilityChanged;
        public event EventHandler DeviceListChanged;
        public event EventHandler ChannelChanged;
        public event EventHandler<GenericEventArgs<bool>> SetChannelEnded;
        public event EventHandler<GenericEventArgs<int>> GetAddressEnded;
        public event EventHandler ChangingOnlineModeEnded;
        public event EventHandler SharedNetworkInterfaceCandidatesChanged;
        public event EventHandler SharedNetworkInterfaceSettingsChanged;

        #region IDanteControllerSetup

        /// <summary>
        /// Checks the Dante services once; while they run, the Dante API is started with its log
        /// in debugLogDirectory, else the null engine stays and the status is Unavailable.
        /// </summary>
        public void Startup(string debugLogDirectory)
        {
            var checker = ServiceLocator.GetInstance<IDanteFacilityChecker>();
            checker.StartChecking(() =>
            {
                IDante dante = null;
                // A live engine is built only when both ControlAndMonitoring and Discovery are
                // running; otherwise dante stays null.
                if (FacilitiesRunning(checker))
                {
                    try
                    {
                        dante = new DanteBridge();
                        dante.StartLogger(System.IO.Path.Combine(debugLogDirectory, "Dante.log"), 2);
                        // A failed Initialize discards the engine, which leads to the Unavailable
                        // status below.
                        if (!dante.Initialize(new MelsaZo.DanteControlConfig()))
                        {
                            (dante as GalaSoft.MvvmLight.ICleanup).Cleanup();
                            dante = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The native Dante API could not be loaded.
                        Log.Error(ex.Message);
                        dante = null;
                    }
                }

                if (dante != null)
                {
                    // Detach before Attach, so the null engine's handlers are removed and only the
                    // new engine's events reach this controller.
                    Detach(Dante);
                    Attach(dante);
                }
                SetDanteSystemStatus(dante != null ? DanteSystemStatus.Available : DanteSystemStatus.Unavailable);
                // Set before HOST_DETECT, so waiters are released as soon as the status is known;
                // the availability result comes later through Dante_HostDetect.
                _statusInitialized.Set();
                dante?.dante_HOST_DETECT();
            });
            // Blocks the caller until the completion above has set _statusInitialized.
            WaitForDanteSystemStatusInit();
        }

        public void WaitForDanteSystemStatusInit()
        {
            // WaitOne has no timeout, so it returns only after Startup's completion has signaled.
            _statusInitialized.WaitOne();
        }

        public void StartCheckingDanteFacilities()
        {
            lock (_sync)
            {
                // A second call while a timer exists does nothing, so at most one timer runs.
                if (_facilityCheckTimer != null)
                {
                    return;
                }
                var interval = TimeSpan.FromSeconds(FacilityCheckInterval);
                // Due time and period are both the interval, so the first check happens ten
                // seconds after the call, not at once.
                _facilityCheckTimer = new System.Threading.Timer(_ => CheckFacilities(), null, interval, interval);
            }
        }

        public void StopCheckingDanteFacilities()
        {
            lock (_sync)
            {
                _facilityCheckTimer?.Dispose();
                _facilityCheckTimer = null;
            }
        }

        public void Cleanup()
        {
            // The timer is stopped first, so no new facility check starts during teardown.
            StopCheckingDanteFacilities();
            IDante dante;
            lock (_sync)
            {
                // The engine is swapped under the lock, so calls from other threads move to a
                // fresh null engine. That null engine is not attached, so its events reach no
                // handler here.
                dante = _dante;
                _dante = new NullDanteEngine();
            }
            // Handlers are removed before Uninitialize, so the controller stops reacting to the
            // old engine before it shuts down.
            Detach(dante);
            dante.Uninitialize();
            dante.EndLogger();
            (dante as GalaSoft.MvvmLight.ICleanup)?.Cleanup();
        }

        #endregion

        #region IDanteController

        /// <summary>
        /// Online starts the search for Dante devices; offline ends it.
        /// </summary>
        public bool StartChangeOnlineMode(bool online)
        {
            // One snapshot of the engine serves the whole sequence, even if Startup or Cleanup
            // swaps it meanwhile.
            var dante = Dante;
            if (!online)
            {
                // Going offline ends device detection before the mode switch; if the switch then
                // fails, detection stays ended and false is returned.
                dante.dante_DEVICE_DETECT_END();
            }
            if (!dante.dante_ONLINE_MODE_SET(online))
            {
                return false;
            }
            // Detection starts only after the engine has accepted online mode; the returned true
            // reflects only the mode switch, not DEVICE_DETECT_BEGIN.
            if (online)
            {
                dante.dante_DEVICE_DETECT_BEGIN();
            }
            return true;
        }

        public bool CanMonitor(string danteName)
        {
            return Dante.dante_DEVICE_NAME_CHECK(danteName);
        }

        /// <summary>
        /// The monitored channels: each entry of the channel state reads "Dante name,channel
        /// index"; an entry without a channel (index below 0) or in another form is skipped.
        /// </summary>
        public DanteChannelInfo[] GetChannels()
        {
            var channels = new List<DanteChannelInfo>();
            // A null state array yields an empty result.
            foreach (var state in Dante.dante_get_CH_STATE() ?? new string[0])
            {
                // LastIndexOf lets a name contain commas: "A,B,2" gives the name "A,B" and index
                // 2. A null entry gives -1 and is skipped.
                var separator = state?.LastIndexOf(',') ?? -1;
                int index;
                // separator > 0 also rejects an empty name such as ",3"; "Rx1,-1" parses but fails
                // the index >= 0 test.
                if (separator > 0 && int.TryParse(state.Substring(separator + 1), out index) && index >= 0)
                {
                    channels.Add(new DanteChannelInfo { DanteName = state.Substring(0, separator), ChannelIndex = index });
                }
            }
            return channels.ToArray();
        }

        /// <summary>
        /// Toggles the channel: a monitored channel is taken off, any other becomes the one
        /// monitored. SetChannelEnded follows a Success.
        /// </summary>
        public RequestSetChannelResult RequestSetChannel(DanteChannelInfo channel)
        {
            lock (_sync)
            {
                // Allows one request at a time; the flag is cleared by EndSetChannel, or here when
                // BEGIN fails.
                if (_settingChannel)
                {
                    return RequestSetChannelResult.Busy;
                }
                _settingChannel = true;
                _setChannelSucceeded = true;
            }

            var dante = Dante;
            // If channel is already among the monitored ones by DanteChannelInfo equality, index
            // -1 is sent, the same no-channel value GetChannels drops; otherwise the channel's own
            // index is sent.
            var index = Array.IndexOf(GetChannels(), channel) >= 0 ? -1 : channel.ChannelIndex;
            // When BEGIN fails, nothing else is called and no SetChannelEnded is raised; the
            // caller only gets the error result.
            if (!dante.dante_CH_SET_BEGIN())
            {
                lock (_sync)
                {
                    _settingChannel = false;
                }
                return RequestSetChannelResult.UnspecifiedError;
            }

            // A failed CH_SET does not stop the sequence: END is still sent, and the recorded
            // failure makes SetChannelEnded report false.
            if (!dante.dante_CH_SET(channel.DanteName, index))
            {
                lock (_sync)
                {
                    _setChannelSucceeded = false;
                }
            }
            // If END itself fails, the request ends here with false; otherwise SetChannelEnded
            // waits for the engine's DanteChSetEnd result. Success therefore means the request
            // started, not that it worked. For example, CH_SET returns true, DanteChSet reports 1
            // and DanteChSetEnd reports 0, and SetChannelEnded still carries false.
            if (!dante.dante_CH_SET_END())
            {
                EndSetChannel(false);
            }
            return RequestSetChannelResult.Success;
        }

        public int BeginGetIPAddress(string danteName)
        {
            return Dante.BeginGetAddress(danteName);
        }

        public string EndGetIPAddress(int id)
        {
            return Dante.EndGetAddress(id);
        }

        public int GetMaxNumberOfNetworkInterfaces()
        {
            return Dante.GetMaxNumberOfNetworkInterfaces();
        }

        public bool SetNetworkInterfaces(DanteNetworkInterface[] netifs)
        {
            // A null array returns false without calling the engine; each interface is passed as
            // its Id string.
            return netifs != null && Dante.SetNetworkInterfaces(netifs.Select(x => x.Id).ToArray());
        }

        public DanteNetworkInterface[] GetAvailableSharedNetworkInterfaces()
        {
            return ToNetworkInterfaces(Dante.GetAvailableSharedNetworkInterfaces());
        }

        public DanteNetworkInterface[] GetSharedNetworkInterfaces()
        {
            return ToNetworkInterfaces(Dante.GetSharedNetworkInterfaces());
        }

        public bool SetSharedNetworkInterfaces(DanteNetworkInterface[] netifs)
        {
            return netifs != null && Dante.SetSharedNetworkInterfaces(netifs.Select(x => x.Id).ToArray());
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Snapshot of the current engine taken under the lock; callers keep it in a local so that
        /// one operation uses one engine.
        /// </summary>
        private IDante Dante
        {
            get { lock (_sync) { return _dante; } }
        }

        /// <summary>
        /// Both ControlAndMonitoring and Discovery must be Running; VirtualSoundcard is not
        /// consulted.
        /// </summary>
        private static bool FacilitiesRunning(IDanteFacilityChecker checker)
        {
            return checker.GetFacilityStatus(DanteFacilityKind.ControlAndMonitoring) == DanteFacilityStatus.Running
                && checker.GetFacilityStatus(DanteFacilityKind.Discovery) == DanteFacilityStatus.Running;
        }

        /// <summary>
        /// Dante stays unavailable once its services have stopped, until the program restarts.
        /// </summary>
        private void CheckFacilities()
        {
            // Runs on a thread-pool thread from _facilityCheckTimer; when the status drops, the
            // engine is left attached.
            var checker = ServiceLocator.GetInstance<IDanteFacilityChecker>();
            checker.StartChecking(() =>
            {
                if (!FacilitiesRunning(checker))
                {
                    SetDanteSystemStatus(DanteSystemStatus.Unavailable);
                }
            });
        }

        /// <summary>
        /// The compare and store happen under the lock, and the log and event after it, only on a
        /// real change. Repeated Unavailable results from the timer therefore raise
        /// DanteSystemStatusChanged once.
        /// </summary>
        private void SetDanteSystemStatus(DanteSystemStatus status)
        {
            lock (_sync)
            {
                if (_danteSystemStatus == status)
                {
                    return;
                }
                _danteSystemStatus = status;
            }
            Log.Info(status);
            DanteSystemStatusChanged?.Invoke(this, new GenericEventArgs<DanteSystemStatus>(status));
        }

        /// <summary>
        /// _dvsAvailability is nullable, so the first value of any kind differs from null and is
        /// raised.
        /// </summary>
        private void SetDVSAvailability(DanteVSAvailability availability)
        {
            lock (_sync)
            {
                if (_dvsAvailability == availability)
                {
                    return;
                }
                _dvsAvailability = availability;
            }
            DVSAvailabilityChanged?.Invoke(this, new GenericEventArgs<DanteVSAvailability>(availability));
        }

        /// <summary>
        /// Combines the engine's end result with earlier failures: EndSetChannel(true) after a
        /// failed CH_SET still reports false. Clearing _settingChannel here lets the next request
        /// through.
        /// </summary>
        private void EndSetChannel(bool succeeded)
        {
            lock (_sync)
            {
                succeeded &= _setChannelSucceeded;
                _settingChannel = false;
            }
            SetChannelEnded?.Invoke(this, new GenericEventArgs<bool>(succeeded));
        }

        /// <summary>
        /// Keeps the order and count of the ids. An empty or null id becomes
        /// DanteNetworkInterface.None, and an id matching a local adapter's Id wraps that adapter.
        /// Any other id is passed as both constructor arguments, and a null array gives an empty
        /// result.
        /// </summary>
        private static DanteNetworkInterface[] ToNetworkInterfaces(string[] ids)
        {
            var netifs = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            return (ids ?? new string[0]).Select(id =>
            {
                if (string.IsNullOrEmpty(id))
                {
                    return DanteNetworkInterface.None;
                }
                var netif = netifs.FirstOrDefault(x => x.Id == id);
                return netif != null ? new DanteNetworkInterface(netif) : new DanteNetworkInterface(id, id);
            }).ToArray();
        }

        /// <summary>
        /// Stores the engine under the lock, then subscribes seven handlers; DanteDeviceDetectBegin
        /// and DanteChSetBegin are left unsubscribed.
        /// </summary>
        private void Attach(IDante dante)
        {
            lock (_sync)
            {
                _dante = dante;
            }
            dante.DanteHostDetect += Dante_HostDetect;
            dante.DanteDeviceDetectEnd += Dante_DeviceDetectEnd;
            dante.DanteChSet += Dante_ChSet;
            dante.DanteChSetEnd += Dante_ChSetEnd;
            dante.DanteStateChange += Dante_StateChange;
            dante.DanteGetAddress += Dante_GetAddress;
            dante.DanteOnlineModeChange += Dante_OnlineModeChange;
        }

        /// <summary>
        /// Must remove exactly the handlers Attach added. It leaves _dante unchanged, so callers
        /// swap the engine themselves.
        /// </summary>
        private void Detach(IDante dante)
        {
            dante.DanteHostDetect -= Dante_HostDetect;
            dante.DanteDeviceDetectEnd -= Dante_DeviceDetectEnd;
            dante.DanteChSet -= Dante_ChSet;
            dante.DanteChSetEnd -= Dante_ChSetEnd;
            dante.DanteStateChange -= Dante_StateChange;
            dante.DanteGetAddress -= Dante_GetAddress;
            dante.DanteOnlineModeChange -= Dante_OnlineModeChange;
        }

        /// <summary>
        /// Result: 0 not installed, 1 installed but unavailable, 2 available.
        /// </summary>
        private void Dante_HostDetect(object sender, DanteResultEventArgs e)
        {
            // The cast has no range check: a result of 3 or more becomes an undefined enum value
            // that is still stored and raised.
            SetDVSAvailability((DanteVSAvailability)e.Result);
        }

        private void Dante_DeviceDetectEnd(object sender, DanteResultEventArgs e)
        {
            DeviceListChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Dante_ChSet(object sender, DanteResultEventArgs e)
        {
            // Any nonzero result marks the request failed; a zero leaves the flag as it is.
            if (e.Result != 0)
            {
                lock (_sync)
                {
                    _setChannelSucceeded = false;
                }
            }
        }

        private void Dante_ChSetEnd(object sender, DanteResultEventArgs e)
        {
            // Zero means success; the result is ANDed with earlier failures in EndSetChannel.
            EndSetChannel(e.Result == 0);
        }

        private void Dante_StateChange(object sender, DanteResultEventArgs e)
        {
            // These values are offset by one from DanteVSAvailability: DVS_NON 1 maps to
            // NotInstalled 0, DVS_EXIST 2 to Unavailable 1, and DVS_AVAILABLE 3 to Available 2.
            // NON and unknown values fall through and are ignored.
            switch ((DanteStateChangeType)e.Result)
            {
                case DanteStateChangeType.DVS_NON:
                    SetDVSAvailability(DanteVSAvailability.NotInstalled);
                    break;
                case DanteStateChangeType.DVS_EXIST:
                    SetDVSAvailability(DanteVSAvailability.Unavailable);
                    break;
                case DanteStateChangeType.DVS_AVAILABLE:
                    SetDVSAvailability(DanteVSAvailability.Available);
                    break;
                case DanteStateChangeType.RECEIVE_CHANGE:
                    DeviceListChanged?.Invoke(this, EventArgs.Empty);
                    break;
                case DanteStateChangeType.CH_CHANGE:
                    ChannelChanged?.Invoke(this, EventArgs.Empty);
                    break;
                case DanteStateChangeType.NETIF_CANDIDATES_CHANGE:
                    SharedNetworkInterfaceCandidatesChanged?.Invoke(this, EventArgs.Empty);
                    break;
                case DanteStateChangeType.NETIF_SETTINGS_CHANGE:
                    SharedNetworkInterfaceSettingsChanged?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        private void Dante_GetAddress(object sender, DanteResultEventArgs e)
        {
            GetAddressEnded?.Invoke(this, new GenericEventArgs<int>(e.Result));
        }

        /// <summary>
        /// Result: 1 online, 0 offline.
        /// </summary>
        private void Dante_OnlineModeChange(object sender, DanteResultEventArgs e)
        {
            // Any nonzero result counts as online.
            var online = e.Result != 0;
            lock (_sync)
            {
                _online = online;
            }
            // OnlineChanged is raised on every report, even when the mode is unchanged;
            // ChangingOnlineModeEnded then marks the end of the change StartChangeOnlineMode
            // began.
            OnlineChanged?.Invoke(this, new GenericEventArgs<bool>(online));
            ChangingOnlineModeEnded?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
