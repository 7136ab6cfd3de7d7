// Stand-in for the Dante network behind the native Dante API: the Dante host (the virtual
// soundcard) and the Dante devices on this machine, read from DeviceConfig/SimulatedDevices.ini
// beside the program (sections with a DanteID; [DanteHost] State=NotInstalled|Unavailable|Available),
// the channels monitored, address look-ups and the network interfaces of this machine.
// Results: 0 success, 1 failure; DanteHostDetect carries 0 not installed, 1 unavailable,
// 2 available; DanteStateChange the kind of change; DanteGetAddress the request id.
// dante_get_CH_STATE answers "<Dante name>,<monitored channel index or -1>" for each device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using MelsaZo;

internal class SimulatedDanteNetwork
{
    internal const int MaxNetworkInterfaces = 2;
    private const int HostNotInstalled = 0, HostUnavailable = 1, HostAvailable = 2;
    private const int StateDvsNone = 1, StateDvsExist = 2, StateDvsAvailable = 3, StateReceiveChange = 4, StateChannelChange = 5,
        StateNetifCandidatesChange = 6, StateNetifSettingsChange = 7;

    private readonly object _sync = new object();
    private readonly Dictionary<string, string> _devices = new Dictionary<string, string>();
    private readonly Dictionary<string, int> _monitored = new Dictionary<string, int>();
    private readonly Dictionary<int, string> _addresses = new Dictionary<int, string>();
    private NotificationQueue _notifications;
    private Dictionary<string, int> _pending;
    private int _host = HostNotInstalled;
    private bool _online;
    private int _nextRequest = 1;
    private int _interval = 1000;
    private string[] _netifs = new string[0], _shared = new string[0];
    private volatile bool _stopping;

    internal bool Initialize(DanteControlConfig config)
    {
        var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceConfig", "SimulatedDevices.ini");
        lock (_sync)
        {
            _interval = config != null && config.StatusPollingInterval > 0 ? config.StatusPollingInterval : 1000;
            if (File.Exists(path))
                Load(File.ReadAllLines(path));
        }
        StandInLog.Write("Initialize: {0} Dante devices, host {1}", _devices.Count, _host);
        _notifications = new NotificationQueue("SimulatedDante callback", WSELIB_CallDanteCallbackProc, n => ((Notification)n).ToString());
        new Thread(WatchNetworkInterfaces) { IsBackground = true, Name = "SimulatedDante" }.Start();
        return true;
    }

    private void Load(string[] lines)
    {
        var section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string name = null;
        Action flush = () =>
        {
            if (string.Equals(name, "DanteHost", StringComparison.OrdinalIgnoreCase) && section.TryGetValue("State", out var state))
                _host = state == "Available" ? HostAvailable : state == "Unavailable" ? HostUnavailable : HostNotInstalled;
            else if (section.TryGetValue("DanteID", out var id) && id.Length > 0)
                _devices[id] = section.TryGetValue("DanteIPAddress", out var address) ? address : section.TryGetValue("IPAddress", out address) ? address : "";
            section.Clear();
        };
        foreach (var raw in lines)
        {
            var line = raw.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                flush();
                name = line.Substring(1, line.Length - 2);
            }
            else if (!line.StartsWith(";") && line.IndexOf('=') > 0)
                section[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
        }
        flush();
    }

    internal void Shutdown()
    {
        _stopping = true;
        _notifications?.Stop();
    }

    // ---- notifications ------------------------------------------------------------------

    [DllImport("WirelessStudioDanteCLR.dll", EntryPoint = "WSELIB_CallDanteCallbackProc", CallingConvention = CallingConvention.Cdecl)]
    private static extern void WSELIB_CallDanteCallbackProc(int notification, int param1, int param2);

    private void Notify(Notification notification, int result) => _notifications?.Enqueue((int)notification, result, 0);

    // ---- host, devices, channels --------------------------------------------------------

    internal bool HostDetect()
    {
        int host;
        lock (_sync)
            host = _host;
        Notify(Notification.DanteHostDetect, host);
        Notify(Notification.DanteStateChange, host == HostAvailable ? StateDvsAvailable : host == HostUnavailable ? StateDvsExist : StateDvsNone);
        return true;
    }

    private bool HostAvailableNow
    {
        get { lock (_sync) return _host == HostAvailable; }
    }

    internal bool DeviceDetect(bool begin)
    {
        if (!HostAvailableNow)
            return false;
        Notify(begin ? Notification.DanteDeviceDetectBegin : Notification.DanteDeviceDetectEnd, 0);
        return true;
    }

    internal bool DeviceNameCheck(string danteName)
    {
        lock (_sync)
            return danteName != null && _devices.ContainsKey(danteName);
    }

    internal bool ChannelSetBegin()
    {
        if (!HostAvailableNow)
            return false;
        lock (_sync)
            _pending = new Dictionary<string, int>();
        Notify(Notification.DanteChSetBegin, 0);
        return true;
    }

    /// <summary>Adds a device channel to the set being built; ChNone takes the device out of it.</summary>
    internal bool ChannelSet(string danteName, TypeOfChannel channel)
    {
        bool known;
        lock (_sync)
        {
            if (_pending == null || danteName == null)
                return false;
            known = _devices.ContainsKey(danteName);
            if (known && channel != TypeOfChannel.ChNone)
                _pending[danteName] = channel == TypeOfChannel.Ch1 ? 0 : 1;
            else
                _pending.Remove(danteName);
        }
        Notify(Notification.DanteChSet, known ? 0 : 1);
        return true;
    }

    internal bool ChannelSetEnd()
    {
        lock (_sync)
        {
            if (_pending == null)
                return false;
            _monitored.Clear();
            foreach (var entry in _pending)
                _monitored[entry.Key] = entry.Value;
            _pending = null;
        }
        Notify(Notification.DanteChSetEnd, 0);
        Notify(Notification.DanteStateChange, StateChannelChange);
        return true;
    }

    internal bool OnlineModeSet(bool mode)
    {
        lock (_sync)
            _online = mode;
        Notify(Notification.DanteOnlineModeChange, mode ? 1 : 0);
        Notify(Notification.DanteStateChange, StateReceiveChange);
        return true;
    }

    internal string[] GetChannelState()
    {
        lock (_sync)
        {
            var states = new List<string>();
            foreach (var name in _devices.Keys)
                states.Add(name + "," + (_online && _monitored.TryGetValue(name, out var index) ? index : -1));
            return states.ToArray();
        }
    }

    /// <summary>Looks the device's address up in the background; DanteGetAddress carries the
    /// request id, EndGetAddress the address (null for a name nobody answers to).</summary>
    internal int BeginGetAddress(string danteName)
    {
        if (!HostAvailableNow)
            return -1;
        int id;
        lock (_sync)
            id = _nextRequest++;
        ThreadPool.QueueUserWorkItem(_ =>
        {
            Thread.Sleep(100);
            lock (_sync)
                _addresses[id] = danteName != null && _devices.TryGetValue(danteName, out var address) ? address : null;
            Notify(Notification.DanteGetAddress, id);
        });
        return id;
    }

    internal string EndGetAddress(int id)
    {
        lock (_sync)
        {
            _addresses.TryGetValue(id, out var address);
            _addresses.Remove(id);
            return address;
        }
    }

    // ---- network interfaces of this machine ---------------------------------------------

    internal static string[] AvailableNetworkInterfaces()
    {
        var ids = new List<string>();
        try
        {
            foreach (var netif in NetworkInterface.GetAllNetworkInterfaces())
                ids.Add(netif.Id);
        }
        catch (NetworkInformationException)
        {
        }
        return ids.ToArray();
    }

    /// <summary>At most MaxNetworkInterfaces, each one of this machine's or "" for none.</summary>
    internal bool SetNetworkInterfaces(string[] netifs, bool shared)
    {
        if (netifs == null || netifs.Length > MaxNetworkInterfaces)
            return false;
        var available = new List<string>(AvailableNetworkInterfaces());
        foreach (var id in netifs)
            if (id == null || (id.Length > 0 && !available.Contains(id)))
                return false;
        bool sharedChanged;
        lock (_sync)
        {
            sharedChanged = shared && string.Join("|", _shared) != string.Join("|", netifs);
            if (shared)
                _shared = (string[])netifs.Clone();
            else
                _netifs = (string[])netifs.Clone();
        }
        // Only a change of the shared interfaces is told: the program answers it by setting the
        // individual ones again.
        if (sharedChanged)
            Notify(Notification.DanteStateChange, StateNetifSettingsChange);
        return true;
    }

    internal string[] GetSharedNetworkInterfaces()
    {
        lock (_sync)
            return (string[])_shared.Clone();
    }

    /// <summary>Tells when the interfaces of this machine change, at the status polling interval.</summary>
    private void WatchNetworkInterfaces()
    {
        var known = string.Join("|", AvailableNetworkInterfaces());
        while (!_stopping)
        {
            Thread.Sleep(_interval);
            var now = string.Join("|", AvailableNetworkInterfaces());
            if (now != known)
            {
                known = now;
                Notify(Notification.DanteStateChange, StateNetifCandidatesChange);
            }
        }
    }
}
