// Stand-in for the native device engine: detection over the requested address ranges,
// registration, monitoring and connection, portable base units and their slot receivers.
using System;
using System.Collections.Generic;
using System.Threading;
using GalsaVo;

internal partial class SimulatedEngine
{
    internal bool OnLine(bool startMonitoring)
    {
        lock (_sync)
        {
            Online = true;
            if (startMonitoring)
                foreach (var device in _devices.Values)
                    if (device.Registered && device.ParentPB == 0)
                        StartMonitoring(device);
        }
        return true;
    }

    internal bool OffLine()
    {
        lock (_sync)
        {
            Online = false;
            foreach (var device in _devices.Values)
                StopMonitoring(device);
        }
        return true;
    }

    private static void StartMonitoring(SimDevice device)
    {
        device.Monitored = true;
        device.NextPoll = DateTime.Now;
    }

    private static void StopMonitoring(SimDevice device)
    {
        device.Monitored = false;
        device.FirstPolled = false;
        device.AliveReported = -1;
        device.Misses = 0;
        device.State.Alive = false;
    }

    /// <summary>Looks for simulated devices in the address ranges (or network segments) of the
    /// request, in the background: DetectDeviceBegin, DeviceDetected for each device found with
    /// progress after each address answered, then DetectDeviceEnd.</summary>
    internal bool DetectDevice(DeviceFinderParam param)
    {
        if (param == null)
            return false;
        var found = new List<SimulatedDeviceSpec>();
        lock (_sync)
            foreach (var spec in _network.Devices)
                if (spec.Parent.Length == 0 && (param.FindPB || spec.Type != TypeOfDevice.PB) && InSearchRange(param, spec))
                    found.Add(spec);
        int wait = Math.Min(Math.Max(param.WaitResponseTimeout, 0) * Math.Max(param.RepeatCount, 1), 3000);
        ThreadPool.QueueUserWorkItem(_ =>
        {
            Notify(Notification.DetectDeviceBegin);
            for (int i = 0; i < found.Count; i++)
            {
                Thread.Sleep(wait / Math.Max(found.Count, 1));
                SimDevice device;
                lock (_sync)
                {
                    device = FindByAddress(found[i].IPAddress) ?? AddDevice(found[i].Type, found[i].Model, found[i].IPAddress);
                    device.Spec = found[i];
                    // A PB answers with the receivers mounted in its slots.
                    if (device.State is WseDevicePB)
                        MountSlotReceivers(device);
                }
                Notify(Notification.DeviceDetected, (int)device.State.Type, (int)device.Handle);
                Notify(Notification.DetectDeviceProgress, i + 1, found.Count);
            }
            if (found.Count == 0)
                Thread.Sleep(wait);
            Notify(Notification.DetectDeviceEnd);
        });
        return true;
    }

    private static bool InSearchRange(DeviceFinderParam param, SimulatedDeviceSpec spec)
    {
        uint address = SimulatedNetwork.ToNumber(spec.IPAddress);
        if (param.UsesDetectDeviceCommand)
        {
            foreach (var range in param.IPAddressRanges ?? new DeviceIPAddressRange[0])
                if (range != null && (range.DeviceType == TypeOfDevice.Unknown || range.DeviceType == spec.Type)
                    && SimulatedNetwork.ToNumber(range.MinimumIPAddress) <= address && address <= SimulatedNetwork.ToNumber(range.MaximumIPAddress))
                    return true;
            return false;
        }
        for (int i = 0; i < param.CountNetworkSegment; i++)
        {
            uint mask = SimulatedNetwork.ToNumber(param.GetAtSubnetMask(i));
            if ((address & mask) == (SimulatedNetwork.ToNumber(param.GetAtIPAddress(i)) & mask))
                return true;
        }
        return false;
    }

    private SimDevice FindByAddress(string ipAddress)
    {
        foreach (var device in _devices.Values)
            if (device.ParentPB == 0 && device.State.IPAddress == ipAddress)
                return device;
        return null;
    }

    internal bool RegisterDevice(uint handle)
    {
        SimDevice device;
        lock (_sync)
        {
            device = Find(handle);
            if (device == null || device.ParentPB != 0)
                return false;
            device.Registered = true;
        }
        Notify(Notification.DeviceRegistered, (int)device.State.Type, (int)handle);
        return true;
    }

    internal bool RegisterDevice(TypeOfDevice type, TypeOfModel model, string ipAddress)
    {
        if (SimulatedNetwork.ToNumber(ipAddress) == 0)
            return false;
        SimDevice device;
        lock (_sync)
        {
            device = FindByAddress(ipAddress);
            if (device != null && (device.Registered || device.State.Type != type))
                return false;
            device = device ?? AddDevice(type, model, ipAddress);
            if (device == null)
                return false;
            device.State.Model = model;
            device.Registered = true;
        }
        Notify(Notification.DeviceRegistered, (int)type, (int)device.Handle);
        return true;
    }

    internal bool UnregisterDevice(uint handle)
    {
        SimDevice device;
        lock (_sync)
        {
            device = Find(handle);
            if (device == null || device.ParentPB != 0)
                return false;
            RemoveDevice(device);
        }
        Notify(Notification.DeviceUnregistered, (int)device.State.Type, (int)handle);
        return true;
    }

    internal bool WithDevice(uint handle, Action<SimDevice> action)
    {
        lock (_sync)
        {
            var device = Find(handle);
            if (device == null)
                return false;
            action(device);
            return true;
        }
    }

    internal bool StartMonitor(uint handle) => WithDevice(handle, StartMonitoring);

    internal bool EndMonitor(uint handle) => WithDevice(handle, d => d.Monitored = false);

    internal bool Disconnect(uint handle) => WithDevice(handle, StopMonitoring);

    internal bool TryToReconnect(uint handle) => WithDevice(handle, d => { d.Misses = 0; StartMonitoring(d); });

    internal bool ExecutePolling(uint handle) => WithDevice(handle, d =>
    {
        if (d.Monitored)
            d.NextPoll = DateTime.Now;
        else
            Poll(d, DateTime.Now);
    });

    internal bool SetConnectionConfig(uint handle, int timeout, int retry) => WithDevice(handle, d => { d.Timeout = timeout; d.Retry = retry; });

    /// <summary>The device at the handle becomes another model, or another address: its state is
    /// that of the new device, and its next poll reports all of it.</summary>
    internal bool Rebuild(uint handle, TypeOfModel model, string ipAddress)
    {
        if (SimulatedNetwork.ToNumber(ipAddress) == 0 || model == TypeOfModel.Unknown)
            return false;
        return WithDevice(handle, d =>
        {
            d.Spec = _network.Find(ipAddress);
            var state = SimulatedNetwork.Build(d.State.Type, model, ipAddress, d.Spec != null && d.Spec.Type == d.State.Type ? d.Spec : null);
            state.Handle = d.Handle;
            (state as WseDeviceDWR ?? new WseDeviceDWR()).HandleParentPB = d.ParentPB;
            d.State = state;
            d.FirstPolled = false;
            d.AliveReported = -1;
        });
    }

    internal bool ChangeModel(uint handle, TypeOfModel model)
    {
        lock (_sync)
            return Find(handle) is SimDevice d && Rebuild(handle, model, d.State.IPAddress);
    }

    internal bool ChangeIpAddress(uint handle, string ipAddress)
    {
        lock (_sync)
            return Find(handle) is SimDevice d && Rebuild(handle, d.State.Model, ipAddress);
    }

    internal bool SetLocalIPAddress(string ipAddress)
    {
        if (SimulatedNetwork.ToNumber(ipAddress) == 0)
            return false;
        lock (_sync)
            LocalIPAddress = ipAddress;
        return true;
    }

    // ---- portable base unit -----------------------------------------------------------

    /// <summary>The slots as the PB reports them; null when the PB does not answer.</summary>
    internal PBSlotInfo[] GetReceiverAddresses(uint handle)
    {
        lock (_sync)
        {
            var device = Find(handle);
            if (!(device?.State is WseDevicePB) || device.Spec == null || device.AliveReported == 0)
                return null;
            var addresses = device.Spec.Get("Slots", "").Split(',');
            var slots = new PBSlotInfo[device.Slots.Length];
            for (int i = 0; i < slots.Length; i++)
            {
                var address = i < addresses.Length ? addresses[i].Trim() : "";
                var receiver = _network.Find(address);
                slots[i] = new PBSlotInfo
                {
                    Enabled = receiver != null && receiver.Type == TypeOfDevice.DWR && receiver.Parent == device.State.IPAddress,
                    IPAddress = address
                };
            }
            return slots;
        }
    }

    internal bool SetReceiverToPB(uint handle, MountedReceiverList list)
    {
        if (list == null)
            return false;
        lock (_sync)
        {
            var pb = Find(handle);
            if (!(pb?.State is WseDevicePB))
                return false;
            var keep = new bool[pb.Slots.Length];
            for (int n = 0; n < list.ReceiverCount; n++)
            {
                var info = list.GetAtReceiverInfo(n);
                if (info == null || info.Index < 0 || info.Index >= pb.Slots.Length)
                    return false;
                keep[info.Index] = true;
                var current = Find(pb.Slots[info.Index]);
                if (current != null && current.State.IPAddress == info.IpAddress)
                {
                    if (current.State.Model != info.Model)
                        Rebuild(current.Handle, info.Model, info.IpAddress);
                    continue;
                }
                if (current != null)
                    _devices.Remove(current.Handle);
                var receiver = AddDevice(TypeOfDevice.DWR, info.Model, info.IpAddress);
                receiver.Registered = true;
                receiver.ParentPB = handle;
                receiver.Dwr.HandleParentPB = handle;
                pb.Slots[info.Index] = receiver.Handle;
            }
            for (int i = 0; i < keep.Length; i++)
                if (!keep[i] && pb.Slots[i] != 0)
                {
                    _devices.Remove(pb.Slots[i]);
                    pb.Slots[i] = 0;
                }
        }
        Notify(Notification.DeviceUpdatedAlmostAll, (int)handle, MaskBasic | MaskPBReceiver);
        return true;
    }

    internal bool RemoveReceiverAt(uint handle, int index)
    {
        lock (_sync)
        {
            var pb = Find(handle);
            if (!(pb?.State is WseDevicePB) || index < 0 || index >= pb.Slots.Length || pb.Slots[index] == 0)
                return false;
            _devices.Remove(pb.Slots[index]);
            pb.Slots[index] = 0;
        }
        Notify(Notification.DeviceUpdatedAlmostAll, (int)handle, MaskPBReceiver);
        return true;
    }

    /// <summary>Each empty slot of a PB takes the receiver mounted in it (the settings file's
    /// receivers whose Parent is the PB).</summary>
    private void MountSlotReceivers(SimDevice pb)
    {
        var addresses = pb.Spec.Get("Slots", "").Split(',');
        for (int i = 0; i < pb.Slots.Length && i < addresses.Length; i++)
        {
            var mounted = _network.Find(addresses[i].Trim());
            if (pb.Slots[i] != 0 || mounted == null || mounted.Type != TypeOfDevice.DWR || mounted.Parent != pb.State.IPAddress)
                continue;
            var receiver = AddDevice(TypeOfDevice.DWR, mounted.Model, mounted.IPAddress);
            receiver.Registered = true;
            receiver.ParentPB = pb.Handle;
            receiver.Dwr.HandleParentPB = pb.Handle;
            pb.Slots[i] = receiver.Handle;
        }
    }

    /// <summary>Asks the PB again which receivers it holds: an empty slot takes the receiver mounted
    /// in it; the answer comes as an update of the PB with the PBReceiver mask.</summary>
    internal bool UpdateReceiverInfo(uint handle)
    {
        lock (_sync)
        {
            var pb = Find(handle);
            if (!(pb?.State is WseDevicePB) || pb.Spec == null || pb.AliveReported != 1)
                return false;
            MountSlotReceivers(pb);
            foreach (var child in pb.Slots)
                if (Find(child) is SimDevice receiver)
                    receiver.NextPoll = DateTime.Now;
        }
        Notify(Notification.DeviceUpdatedAlmostAll, (int)handle, MaskCommon | MaskPBReceiver);
        return true;
    }
}
