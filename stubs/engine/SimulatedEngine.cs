// Stand-in for the native device engine behind WirelessStudioEngine: one SimulatedEngine per proxy.
// It keeps the device table, polls the monitored devices of the simulated network
// (SimulatedNetwork.cs), and raises the engine's notifications through the callback that
// EngineBridge registers at the native export WSELIB_SetCallbackProc (callback.c).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using GalsaVo;

/// <summary>What the engine keeps for one receiver channel besides its status.</summary>
internal class SimChannel
{
    internal DwtInformation Dwt;
    internal byte[] SecureKey;
    internal readonly SecureKeyStat SecureKeyStatus = new SecureKeyStat();
    internal readonly GPCHtoTX GpChToTx = new GPCHtoTX();
    internal readonly DWTCommandStatus CodecModeToTx = new DWTCommandStatus();
    internal readonly DWTCommandStatus SearchTx = new DWTCommandStatus();
    /// <summary>When each running transmitter command ends; keyed by the status object it drives.</summary>
    internal readonly Dictionary<object, DateTime> CommandsDue = new Dictionary<object, DateTime>();
    internal KeyValuePair<TypeOfTransmitter, string>? PairingTarget;
    internal DateTime PairingDue;
    internal double FrequencyMHz;
    internal TypeOfTxLock TxLock = TypeOfTxLock.UNLOCK;
    internal TypeOfBatteryDisplayMode BatteryDisplay = TypeOfBatteryDisplayMode.ICON;
    internal bool InternalSG;
    internal bool PowerSwLock;
    // Channel scan
    internal DateTime ScanStarted, ScanDue;
    internal byte ScanBand, ScanGP;
    internal ushort ScanStart, ScanEnd;
    internal readonly Dictionary<TypeOfScanMode, ChannelScanResult> ScanResults = new Dictionary<TypeOfScanMode, ChannelScanResult>();
    // RF status recorder: one sample a second from SamplesFrom on.
    internal readonly List<SRDRFData> Samples = new List<SRDRFData>();
    internal DateTime SamplesFrom;
    internal int DrainIndex;
    internal List<SRDAlert> Alerts = new List<SRDAlert>();
    internal List<SRDMark> Marks = new List<SRDMark>();
}

/// <summary>One entry of the device table.</summary>
internal class SimDevice
{
    internal uint Handle;
    internal WseDevice State;
    /// <summary>The simulated device that answers at the address, or null when none does.</summary>
    internal SimulatedDeviceSpec Spec;
    internal bool Registered;
    internal bool Monitored;
    internal bool FirstPolled;
    /// <summary>-1 until the first poll has told alive (1) or dead (0).</summary>
    internal int AliveReported = -1;
    internal int Misses;
    internal DateTime NextPoll;
    internal int Timeout = -1, Retry = -1;
    internal int DirtyMask;
    internal int PollCount;
    internal uint ParentPB;
    /// <summary>PB only: handle of the receiver in each slot, 0 for an empty slot.</summary>
    internal readonly uint[] Slots = new uint[3];
    internal readonly SimChannel[] Channels = { new SimChannel(), new SimChannel() };
    internal DeviceUpdateInfomation Updates = new DeviceUpdateInfomation();

    internal WseDeviceDWR Dwr => State as WseDeviceDWR;
}

internal partial class SimulatedEngine
{
    internal const int MaskBasic = 1, MaskCommon = 16, MaskRx = 256, MaskRm = 512, MaskMeta = 1024, MaskPBReceiver = 0x10000;
    internal const int MaskAllDWR = MaskBasic | MaskCommon | (MaskRx | MaskRm | MaskMeta) * 0x11;

    private readonly object _sync = new object();
    private readonly Dictionary<uint, SimDevice> _devices = new Dictionary<uint, SimDevice>();
    private readonly Random _random = new Random();
    private uint _nextHandle = 0x101;
    private SimulatedNetwork _network = new SimulatedNetwork();
    private volatile bool _stopping;
    private NotificationQueue _notifications;

    internal string ConfigFolder = "";
    internal TypeOfLocation Location;
    internal PollingConfig Polling = new PollingConfig();
    internal string LocalIPAddress = "";
    internal bool Online;

    internal bool Initialize(TypeOfLocation location, string configFolder, PollingConfig polling)
    {
        if (string.IsNullOrEmpty(configFolder) || !Directory.Exists(configFolder))
            return false;
        lock (_sync)
        {
            Location = location;
            ConfigFolder = configFolder;
            Polling = polling ?? new PollingConfig();
            _network = SimulatedNetwork.Load(configFolder);
        }
        StandInLog.Write("Initialize: {0} simulated devices in {1}", _network.Devices.Count, configFolder);
        _notifications = new NotificationQueue("SimulatedEngine callback", WSELIB_CallCallbackProc, n => ((Notification)n).ToString());
        new Thread(Run) { IsBackground = true, Name = "SimulatedEngine" }.Start();
        return true;
    }

    internal void Shutdown()
    {
        _stopping = true;
        _notifications?.Stop();
    }

    // ---- notifications ------------------------------------------------------------------

    [DllImport("WirelessStudioEngineCLR.dll", EntryPoint = "WSELIB_CallCallbackProc", CallingConvention = CallingConvention.Cdecl)]
    private static extern void WSELIB_CallCallbackProc(int notification, int param1, int param2);

    /// <summary>Queues a notification; they reach the callback in order, on the callback thread,
    /// never under the engine lock, so handlers may call back into the engine.</summary>
    internal void Notify(Notification notification, int param1 = 0, int param2 = 0) =>
        _notifications?.Enqueue((int)notification, param1, param2);

    // ---- device table -----------------------------------------------------------------

    private SimDevice Find(uint handle)
    {
        _devices.TryGetValue(handle, out var device);
        return device;
    }

    private SimDevice AddDevice(TypeOfDevice type, TypeOfModel model, string ipAddress)
    {
        var spec = _network.Find(ipAddress);
        var state = SimulatedNetwork.Build(type, model, ipAddress, spec != null && spec.Type == type ? spec : null);
        if (state == null)
            return null;
        var device = new SimDevice { Handle = _nextHandle++, State = state, Spec = spec };
        state.Handle = device.Handle;
        _devices[device.Handle] = device;
        return device;
    }

    private void RemoveDevice(SimDevice device)
    {
        _devices.Remove(device.Handle);
        foreach (var child in device.Slots)
            if (child != 0)
                _devices.Remove(child);
    }

    /// <summary>A copy of the device as the engine last saw it; a PB carries its slot receivers.</summary>
    private WseDevice Snapshot(SimDevice device)
    {
        var copy = FieldSerializer.Clone(device.State);
        // The PB's own state holds no receivers; the slots are added to the copy.
        if (copy is WseDevicePB pb)
        {
            foreach (var child in device.Slots)
                pb.Add(child != 0 && _devices.TryGetValue(child, out var receiver) ? FieldSerializer.Clone(receiver.Dwr) : null);
        }
        return copy;
    }

    internal WseDevice GetDevice(uint handle)
    {
        lock (_sync)
        {
            var device = Find(handle);
            return device == null ? null : Snapshot(device);
        }
    }

    internal DeviceUpdateInfomation GetDeviceUpdateInfo(uint handle)
    {
        lock (_sync)
        {
            var device = Find(handle);
            if (device == null)
                return null;
            var updates = device.Updates;
            device.Updates = new DeviceUpdateInfomation();
            return updates;
        }
    }

    /// <summary>Runs a change on a device's state under the lock; the change shows in the next
    /// status (mask) and in GetDeviceUpdateInfo (path). False for an unknown handle or a device
    /// of another type.</summary>
    internal bool Change<T>(uint handle, int mask, string path, object value, Action<T, SimDevice> change) where T : WseDevice
    {
        lock (_sync)
        {
            var device = Find(handle);
            if (!(device?.State is T state))
                return false;
            change(state, device);
            device.DirtyMask |= mask;
            device.Updates.Add(value is string text ? new DeviceUpdateValue { XPath = path, ValueString = text }
                : new DeviceUpdateValue { XPath = path, ValueInteger = Convert.ToInt32(value) });
            StandInLog.Write("{0}: handle {1} = {2}", path, handle, value);
            return true;
        }
    }

    /// <summary>A change on the status of one receiver channel (CH_Unspecified: both).</summary>
    internal bool ChangeChannel(uint handle, TypeOfChannel channel, int mask, string path, object value, Action<DWRChannelStatus, SimChannel> change) =>
        Change<WseDeviceDWR>(handle, ChannelMask(channel, mask), path + "/" + channel, value, (dwr, device) =>
        {
            if (channel != TypeOfChannel.CH_2)
                change(dwr.StatusChannel1, device.Channels[0]);
            if (channel != TypeOfChannel.CH_1)
                change(dwr.StatusChannel2, device.Channels[1]);
        });

    internal static int ChannelMask(TypeOfChannel channel, int mask) =>
        channel == TypeOfChannel.CH_1 ? mask : channel == TypeOfChannel.CH_2 ? mask << 4 : mask | mask << 4;

    internal T Query<T>(uint handle, TypeOfChannel channel, Func<SimDevice, int, T> query) where T : class
    {
        lock (_sync)
        {
            var device = Find(handle);
            if (device?.Dwr == null || channel == TypeOfChannel.CH_Unspecified)
                return null;
            return query(device, channel == TypeOfChannel.CH_1 ? 0 : 1);
        }
    }

    // ---- polling ----------------------------------------------------------------------

    private DevicePollingSetting PollingFor(TypeOfDevice type)
    {
        switch (type)
        {
            case TypeOfDevice.PB: return Polling.PB;
            case TypeOfDevice.BC: return Polling.BC;
            case TypeOfDevice.RMU: return Polling.RMU;
            default: return Polling.DWR;
        }
    }

    private void Run()
    {
        while (!_stopping)
        {
            try
            {
                lock (_sync)
                    Tick(DateTime.Now);
            }
            catch (Exception e)
            {
                StandInLog.Write("Engine tick failed: {0}", e);
            }
            Thread.Sleep(100);
        }
    }

    private void Tick(DateTime now)
    {
        foreach (var device in new List<SimDevice>(_devices.Values))
        {
            bool monitored = device.ParentPB != 0 ? Find(device.ParentPB)?.Monitored == true : device.Monitored;
            if (monitored && now >= device.NextPoll)
                Poll(device, now);
            if (device.Dwr != null)
                for (int i = 0; i < 2; i++)
                    RunChannel(device, i, now);
        }
        TickRecorder(now);
    }

    /// <summary>One status request to the device: alive/dead, then the update notifications.</summary>
    private void Poll(SimDevice device, DateTime now)
    {
        var setting = PollingFor(device.State.Type);
        int interval = setting.StatusPollingInterval > 0 ? setting.StatusPollingInterval : 1000;
        device.NextPoll = now.AddMilliseconds(interval);
        var parent = device.ParentPB != 0 ? Find(device.ParentPB) : null;
        bool reachable = device.Spec != null && device.Spec.Type == device.State.Type
            && (parent == null || parent.AliveReported == 1);
        if (!reachable)
        {
            int retry = device.Retry >= 0 ? device.Retry : Math.Max(setting.RetryCount, 0);
            if (++device.Misses > retry && device.AliveReported != 0)
            {
                device.AliveReported = 0;
                device.State.Alive = false;
                Notify(Notification.DeviceDeadOrAlive, (int)device.Handle, 0);
            }
            return;
        }
        device.Misses = 0;
        device.PollCount++;
        if (device.AliveReported != 1)
        {
            device.AliveReported = 1;
            device.State.Alive = true;
            Notify(Notification.DeviceDeadOrAlive, (int)device.Handle, 1);
        }
        int mask = device.DirtyMask | Vary(device);
        device.DirtyMask = 0;
        if (!device.FirstPolled)
        {
            device.FirstPolled = true;
            Notify(Notification.DeviceUpdatedAlmostAll, (int)device.Handle, mask | AllMask(device));
            Notify(Notification.DeviceFirstPolling, (int)device.Handle);
        }
        else if (mask != 0)
            Notify(Notification.DeviceUpdatedAlmostAll, (int)device.Handle, mask);
        else
            Notify(Notification.DeviceUpdatedSmall, (int)device.Handle);
    }

    private static int AllMask(SimDevice device) =>
        device.Dwr != null ? MaskAllDWR : device.State is WseDevicePB ? MaskBasic | MaskCommon | MaskPBReceiver : MaskBasic | MaskCommon;

    /// <summary>What changes by itself between two polls; returns the mask of what changed.</summary>
    private int Vary(SimDevice device)
    {
        switch (device.State)
        {
            case WseDeviceDWR dwr:
                int mask = 0;
                var statuses = new[] { dwr.StatusChannel1, dwr.StatusChannel2 };
                for (int i = 0; i < 2; i++)
                {
                    var rx = statuses[i].RxStatus;
                    var meta = statuses[i].MetaData;
                    bool onAir = statuses[i].RmStatus.IsLink;
                    rx.RSSI_a = Level(onAir ? 62 : 12);
                    rx.RSSI_b = Level(onAir ? 58 : 12);
                    rx.RSSI_c = dwr.CommonStatus.DIVERSITY_SETTING == TypeOfDiversitySetting._4_ANTENNA ? Level(onAir ? 55 : 12) : (byte)0;
                    rx.RSSI_d = rx.RSSI_c == 0 ? (byte)0 : Level(onAir ? 53 : 12);
                    rx.RSSI_SEL = Math.Max(rx.RSSI_a, rx.RSSI_b);
                    rx.DIVERSITY_SEL = rx.RSSI_a >= rx.RSSI_b ? TypeOfDiversitySel.A_branch : TypeOfDiversitySel.B_branch;
                    rx.RSSI_DIVER_MAX_HOLD = Math.Max(rx.RSSI_DIVER_MAX_HOLD, rx.RSSI_SEL);
                    rx.RSSI_DIVER_MIN_HOLD = rx.RSSI_DIVER_MIN_HOLD == 0 ? rx.RSSI_SEL : Math.Min(rx.RSSI_DIVER_MIN_HOLD, rx.RSSI_SEL);
                    rx.RSSI_a_MAX_HOLD = Math.Max(rx.RSSI_a_MAX_HOLD, rx.RSSI_a);
                    rx.RSSI_b_MAX_HOLD = Math.Max(rx.RSSI_b_MAX_HOLD, rx.RSSI_b);
                    rx.QL = (ushort)(onAir ? 5000 + _random.Next(41) : 0);
                    rx.AF_LEVEL = (byte)(onAir ? 10 + _random.Next(40) : 61);
                    rx.AF_PEAK_LEVEL = Math.Min(rx.AF_PEAK_LEVEL == 0 ? (byte)61 : rx.AF_PEAK_LEVEL, rx.AF_LEVEL);
                    mask |= ChannelMask(i == 0 ? TypeOfChannel.CH_1 : TypeOfChannel.CH_2, MaskRx);
                    // The transmitter's battery runs down one percent a minute while it transmits.
                    if (onAir && device.PollCount % 60 == 0 && meta.PowerSave == TypeOfPowerSave.ACTIVE)
                    {
                        meta.BatteryStatus = (byte)Math.Max(meta.BatteryStatus - 1, 0);
                        meta.Time_minutes++;
                        if (meta.Time_minutes == 60) { meta.Time_minutes = 0; meta.Time_hour++; }
                        statuses[i].RmStatus.BatteryStatus = meta.BatteryStatus;
                        mask |= ChannelMask(i == 0 ? TypeOfChannel.CH_1 : TypeOfChannel.CH_2, MaskMeta | MaskRm);
                    }
                    // Alerts as the meters draw them: RF in the lowest two segments (low) or at full scale
                    // (over), QL at its lowest step, AF in the red segment, a transmitter's battery at 10 % or less.
                    rx.RX_ALERT = (byte)((rx.RSSI_SEL < 20 ? 0x04 : 0) | (rx.RSSI_SEL >= 80 ? 0x20 : 0) | (rx.QL <= 3539 ? 0x08 : 0)
                        | (rx.AF_LEVEL <= 3 ? 0x01 : 0) | (onAir && meta.BatteryStatus <= 10 ? 0x02 : 0));
                    // The masked byte leaves out the alerts switched off in the alert function setting.
                    var on = dwr.CommonStatus.ALERT_FUNCTION_SETTING;
                    rx.MASKED_RX_ALERT = (byte)(rx.RX_ALERT & ~((on.RF_low == 0 ? 0x04 : 0) | (on.RF_over == 0 ? 0x20 : 0)
                        | (on.QL_low == 0 ? 0x08 : 0) | (on.AF_peak == 0 ? 0x01 : 0) | (on.Transmitter_battery_low == 0 ? 0x02 : 0)));
                }
                return mask;
            case WseDeviceBC bc:
                // A battery in a slot charges one percent a poll (every other poll when slow).
                if (bc.CommonStatus.CHARGE_MODE == TypeOfBCChargeMode.SLOW && device.PollCount % 2 == 1)
                    return 0;
                int changed = 0;
                foreach (var slot in new[] { bc.StatusSlot1, bc.StatusSlot2 })
                    if (slot.Battery && slot.PERCENT < 100)
                    {
                        SimulatedNetwork.FillSlot(slot, slot.PERCENT + 1);
                        changed = MaskCommon;
                    }
                return changed;
            default:
                return 0;
        }
    }

    private byte Level(int around) => (byte)Math.Max(0, around - 3 + _random.Next(7));
}
