// Stand-in for the native device engine: the receiver commands that run for a while on the
// device (channel scans, commands sent to the transmitter through the RF remote, pairing), and
// the transmitter settings carried in the channel's metadata.
using System;
using System.Collections.Generic;
using GalsaVo;

internal partial class SimulatedEngine
{
    /// <summary>Channel numbers of one group in the simulated channel plan.</summary>
    private const ushort ChannelsPerGroup = 16;

    private const ushort NoChannel = 65535;

    // ---- channel scans ----------------------------------------------------------------

    /// <summary>Starts a scan on one channel of a receiver that answers. The scan mode shows in
    /// the next status; the scan ends a few seconds later with the mode back at STOP.</summary>
    internal bool StartScan(uint handle, TypeOfChannel channel, TypeOfScanMode mode, byte repeat, byte band, byte gp, ushort start, ushort end)
    {
        if (channel == TypeOfChannel.CH_Unspecified)
            return false;
        lock (_sync)
        {
            if (Find(handle)?.AliveReported != 1)
                return false;
            return ChangeChannel(handle, channel, MaskRx, "CHANNEL_SCAN/" + mode, band, (status, sim) =>
            {
                status.RxStatus.ScanMode = mode;
                sim.ScanResults.Remove(mode);
                sim.ScanBand = band;
                sim.ScanGP = gp;
                sim.ScanStart = mode == TypeOfScanMode.SPECTRUM_SCAN ? start : (ushort)1;
                sim.ScanEnd = mode == TypeOfScanMode.SPECTRUM_SCAN ? Math.Max(start, end) : ChannelsPerGroup;
                sim.ScanStarted = DateTime.Now;
                sim.ScanDue = sim.ScanStarted.AddSeconds(2 + Math.Max((int)repeat, 1));
            });
        }
    }

    internal bool StopScan(uint handle, TypeOfChannel channel) =>
        channel != TypeOfChannel.CH_Unspecified && ChangeChannel(handle, channel, MaskRx, "CHANNEL_SCAN/STOP", 0, (status, sim) =>
        {
            var mode = status.RxStatus.ScanMode;
            if (mode == TypeOfScanMode.STOP)
                return;
            sim.ScanResults[mode] = new ChannelScanResult { BAND = sim.ScanBand, GP = sim.ScanGP, CH = NoChannel, Canceled = true };
            status.RxStatus.ScanMode = TypeOfScanMode.STOP;
        });

    /// <summary>The result of the last scan; while a spectrum scan runs, the channels scanned so far.</summary>
    internal ChannelScanResult ScanResult(uint handle, TypeOfChannel channel, TypeOfScanMode mode) =>
        Query(handle, channel, (device, index) =>
        {
            var sim = device.Channels[index];
            if (sim.ScanResults.TryGetValue(mode, out var result))
                return FieldSerializer.Clone(result);
            var status = index == 0 ? device.Dwr.StatusChannel1 : device.Dwr.StatusChannel2;
            if (mode != TypeOfScanMode.SPECTRUM_SCAN || status.RxStatus.ScanMode != mode)
                return null;
            double total = (sim.ScanDue - sim.ScanStarted).TotalMilliseconds;
            double share = total > 0 ? Math.Min(1, (DateTime.Now - sim.ScanStarted).TotalMilliseconds / total) : 1;
            return ScanLevels(status, sim, (ushort)(sim.ScanStart + (int)((sim.ScanEnd - sim.ScanStart) * share)));
        });

    /// <summary>Channels on air in a band and group: those of the transmitters of every simulated
    /// receiver, as the engine knows them or as they power up, but the scanning channel.</summary>
    private HashSet<ushort> ChannelsOnAir(byte band, byte gp, DWRChannelStatus except)
    {
        var onAir = new HashSet<ushort>();
        var known = new HashSet<string>();
        foreach (var device in _devices.Values)
            if (device.Dwr != null && device.Spec != null)
            {
                known.Add(device.State.IPAddress);
                foreach (var status in new[] { device.Dwr.StatusChannel1, device.Dwr.StatusChannel2 })
                    if (status != except && status.MetaData.TransmitterType != TypeOfTransmitter.Unknown
                        && (byte)status.RxStatus.BandCode == band && status.RxStatus.GP == gp)
                        onAir.Add(status.RxStatus.CH);
            }
        foreach (var spec in _network.Devices)
            if (spec.Type == TypeOfDevice.DWR && !known.Contains(spec.IPAddress) && spec.GetInt("Band", 1) == band)
                for (int i = 1; i <= 2; i++)
                    if (spec.Get("TX" + i, "").Length > 0 && spec.GetInt("GP" + i, 1) == gp)
                        onAir.Add((ushort)spec.GetInt("CH" + i, i));
        return onAir;
    }

    private void FinishScan(DWRChannelStatus status, SimChannel sim)
    {
        sim.ScanResults[status.RxStatus.ScanMode] = ScanLevels(status, sim, sim.ScanEnd);
        status.RxStatus.ScanMode = TypeOfScanMode.STOP;
    }

    /// <summary>The levels of the scanned channels from the first up to lastChannel.</summary>
    private ChannelScanResult ScanLevels(DWRChannelStatus status, SimChannel sim, ushort lastChannel)
    {
        var mode = status.RxStatus.ScanMode;
        var onAir = ChannelsOnAir(sim.ScanBand, sim.ScanGP, status);
        var result = new ChannelScanResult { BAND = sim.ScanBand, GP = sim.ScanGP, CH = NoChannel };
        for (ushort ch = sim.ScanStart; ch <= lastChannel && ch != 0; ch++)
        {
            bool busy = onAir.Contains(ch);
            if (mode == TypeOfScanMode.ACTIVE_SCAN && !busy)
                continue;
            result.AddRFLevel(ch, Level(busy ? 65 : 10));
            // Clear scan: the first free channel; active scan: the first channel on air.
            if (result.CH == NoChannel && (busy == (mode == TypeOfScanMode.ACTIVE_SCAN) || mode == TypeOfScanMode.SPECTRUM_SCAN))
                result.CH = ch;
        }
        return result;
    }

    /// <summary>Ends what is due on one channel: a scan, the transmitter commands, a pairing.</summary>
    private void RunChannel(SimDevice device, int index, DateTime now)
    {
        var status = index == 0 ? device.Dwr.StatusChannel1 : device.Dwr.StatusChannel2;
        var sim = device.Channels[index];
        int mask = ChannelMask(index == 0 ? TypeOfChannel.CH_1 : TypeOfChannel.CH_2, MaskRx | MaskRm | MaskMeta);
        var scan = status.RxStatus.ScanMode;
        if (scan != TypeOfScanMode.STOP && scan != TypeOfScanMode.Unknown && now >= sim.ScanDue)
        {
            FinishScan(status, sim);
            device.DirtyMask |= mask;
        }
        if (sim.PairingTarget.HasValue && now >= sim.PairingDue)
        {
            var paired = sim.PairingTarget.Value;
            sim.PairingTarget = null;
            var previous = status.MetaData;
            _network.PairingCandidates.Remove(paired);
            if (previous.TransmitterType != TypeOfTransmitter.Unknown)
                _network.PairingCandidates.Add(new KeyValuePair<TypeOfTransmitter, string>(previous.TransmitterType, previous.TransmitterName));
            SimulatedNetwork.SetTransmitter(status, paired.Key, paired.Value);
            status.RmStatus.Setting = TypeOfRmSetting.ON;
            sim.Dwt = null;
            // After pairing the receiver hands its group and channel to the transmitter.
            sim.GpChToTx.Result = TypeOfGPCHtoTXResult.COMPLETE;
            sim.GpChToTx.Status = TypeOfDWTCommandStatus.IDLE;
            device.DirtyMask |= mask;
        }
        foreach (var command in new List<KeyValuePair<object, DateTime>>(sim.CommandsDue))
        {
            if (now < command.Value)
                continue;
            sim.CommandsDue.Remove(command.Key);
            bool linked = status.RmStatus.IsLink && status.MetaData.TransmitterType != TypeOfTransmitter.Unknown;
            switch (command.Key)
            {
                case GPCHtoTX gpch:
                    gpch.Result = !linked ? TypeOfGPCHtoTXResult.RM_DISSCONNECT
                        : sim.Dwt != null && sim.Dwt.BAND_CODE != TypeOfBandCode.Unknown && sim.Dwt.BAND_CODE != status.RxStatus.BandCode
                            ? TypeOfGPCHtoTXResult.BAND_UNMATCH : TypeOfGPCHtoTXResult.COMPLETE;
                    gpch.Status = TypeOfDWTCommandStatus.IDLE;
                    break;
                case SecureKeyStat key:
                    key.Result = linked ? TypeOfSecureKeyResult.SET_TX_TO_SECURE_KEY : TypeOfSecureKeyResult.RM_DISSCONNECT;
                    key.Status = TypeOfDWTCommandStatus.IDLE;
                    if (linked)
                    {
                        var mode = sim.SecureKey != null && sim.SecureKey.Length == 32 ? TypeOfEncryptionMode.AES256 : TypeOfEncryptionMode.SECURE_KEY;
                        status.RxStatus.EncryptionMode = mode;
                        status.MetaData.EncryptionMode = mode;
                    }
                    break;
                case DWTCommandStatus other:
                    other.Result = linked ? TypeOfDWTCommandResult.COMPLETE : TypeOfDWTCommandResult.RM_DISSCONNECT;
                    other.Status = TypeOfDWTCommandStatus.IDLE;
                    break;
            }
            device.DirtyMask |= mask;
        }
    }

    // ---- commands to the transmitter ----------------------------------------------------

    /// <summary>Sends a command to the transmitter of one channel: its status runs for a moment,
    /// then goes idle with the result. ack tells that the receiver took the command.</summary>
    internal bool SendToTransmitter(uint handle, TypeOfChannel channel, string path, Func<SimChannel, object> status, ref bool ack)
    {
        ack = false;
        if (channel == TypeOfChannel.CH_Unspecified)
            return false;
        bool sent = ChangeChannel(handle, channel, MaskRm, path, 1, (s, sim) =>
        {
            var command = status(sim);
            switch (command)
            {
                case GPCHtoTX gpch: gpch.Status = TypeOfDWTCommandStatus.RUNNING; break;
                case SecureKeyStat key: key.Status = TypeOfDWTCommandStatus.RUNNING; break;
                case DWTCommandStatus other: other.Status = TypeOfDWTCommandStatus.RUNNING; break;
            }
            sim.CommandsDue[command] = DateTime.Now.AddMilliseconds(1500);
        });
        ack = sent;
        return sent;
    }

    internal bool SecureKeyUseRFRemote(uint handle, TypeOfChannel channel, bool aes256, bool cancel)
    {
        if (cancel)
            return ChangeChannel(handle, channel, MaskRm, "SECURE_KEY_USE_RF_REMOTE/CANCEL", 1, (s, sim) =>
            {
                sim.CommandsDue.Remove(sim.SecureKeyStatus);
                sim.SecureKeyStatus.Status = TypeOfDWTCommandStatus.IDLE;
                sim.SecureKeyStatus.Result = TypeOfSecureKeyResult.CANCEL;
            });
        bool ack = false;
        return SendToTransmitter(handle, channel, "SECURE_KEY_USE_RF_REMOTE", sim =>
        {
            sim.SecureKey = new byte[aes256 ? 32 : 16];
            _random.NextBytes(sim.SecureKey);
            return sim.SecureKeyStatus;
        }, ref ack);
    }

    /// <summary>The transmitters waiting to pair; asked on a channel whose RF remote is on, the
    /// receiver searches for them.</summary>
    internal string[] PairingList(uint handle, TypeOfChannel channel) =>
        Query(handle, channel, (device, index) =>
        {
            var status = index == 0 ? device.Dwr.StatusChannel1 : device.Dwr.StatusChannel2;
            if (status.RmStatus.Setting != TypeOfRmSetting.PAIRING && status.RmStatus.Setting != TypeOfRmSetting.ON)
                return new string[0];
            return _network.PairingCandidates.ConvertAll(c => c.Value).ToArray();
        });

    /// <summary>Pairs with the transmitter at the 1-based index of the pairing list; the RF
    /// remote setting is back ON once the transmitter has answered.</summary>
    internal bool PairingSelect(uint handle, TypeOfChannel channel, byte index, string name)
    {
        lock (_sync)
        {
            if (index < 1 || index > _network.PairingCandidates.Count)
                return false;
            var candidate = _network.PairingCandidates[index - 1];
            return ChangeChannel(handle, channel, MaskRm, "PAIRING_SELECT", name ?? "", (status, sim) =>
            {
                sim.PairingTarget = new KeyValuePair<TypeOfTransmitter, string>(candidate.Key, string.IsNullOrEmpty(name) ? candidate.Value : name);
                sim.PairingDue = DateTime.Now.AddSeconds(2);
                sim.GpChToTx.Status = TypeOfDWTCommandStatus.RUNNING;
            });
        }
    }

    internal bool SetRFRemote(uint handle, TypeOfChannel channel, TypeOfRmSetting setting) =>
        ChangeChannel(handle, channel, MaskRm | MaskMeta, "RF_REMOTE", setting, (status, sim) =>
        {
            status.RmStatus.Setting = setting;
            status.RmStatus.IsLink = setting == TypeOfRmSetting.ON && status.MetaData.TransmitterType != TypeOfTransmitter.Unknown;
            status.RmStatus.LinkMode = setting == TypeOfRmSetting.PAIRING ? TypeOfRmLinkMode.SEARCH : status.RmStatus.IsLink ? TypeOfRmLinkMode.ST : TypeOfRmLinkMode.NT;
            if (setting != TypeOfRmSetting.PAIRING)
                sim.PairingTarget = null;
        });

    /// <summary>A transmitter setting; it reaches the metadata the receiver reports.</summary>
    internal bool SetTransmitter(uint handle, TypeOfChannel channel, string path, object value, Action<DWRMetaData, SimChannel> change) =>
        ChangeChannel(handle, channel, MaskMeta, path, value, (status, sim) =>
        {
            change(status.MetaData, sim);
            // Bits of the settings kept outside the metadata fields, as the program's OtherRemoteSetting
            // reads them: flag version (bits 0-1, 3 = all flags supported), internal signal generator
            // (bit 2), power switch lock (bit 3); battery display (bits 0-1) and setting lock (bit 3)
            // of the second byte.
            status.MetaData.OtherRemoteSettings = (byte)(3 | (sim.InternalSG ? 4 : 0) | (sim.PowerSwLock ? 8 : 0));
            bool settingLock = sim.TxLock == TypeOfTxLock.SETTING || sim.TxLock == TypeOfTxLock.PWRplusSET;
            status.MetaData.OtherRemoteSettings2 = (byte)((int)sim.BatteryDisplay & 3 | (settingLock ? 8 : 0));
        });

    internal bool SetTxLock(uint handle, TypeOfChannel channel, TypeOfTxLock txLock) =>
        SetTransmitter(handle, channel, "TX_LOCK", txLock, (meta, sim) =>
        {
            sim.TxLock = txLock;
            sim.PowerSwLock = txLock == TypeOfTxLock.POWER || txLock == TypeOfTxLock.PWRplusSET;
        });

    internal TypeOfTxLock GetTxLock(uint handle, TypeOfChannel channel)
    {
        var box = Query(handle, channel, (device, index) =>
        {
            var status = index == 0 ? device.Dwr.StatusChannel1 : device.Dwr.StatusChannel2;
            return (object)(status.MetaData.TransmitterType == TypeOfTransmitter.Unknown ? TypeOfTxLock.NO_FUNCTION : device.Channels[index].TxLock);
        });
        return box == null ? TypeOfTxLock.NO_FUNCTION : (TypeOfTxLock)box;
    }

    /// <summary>The transmitter's capabilities: as set, or from the device-config file of its type.</summary>
    internal DwtInformation GetDwtInformation(uint handle, TypeOfChannel channel) =>
        Query(handle, channel, (device, index) =>
        {
            var status = index == 0 ? device.Dwr.StatusChannel1 : device.Dwr.StatusChannel2;
            var sim = device.Channels[index];
            if (sim.Dwt == null && status.MetaData.TransmitterType != TypeOfTransmitter.Unknown)
                sim.Dwt = DwtFromConfig(status.MetaData.TransmitterType, status.RxStatus.BandCode);
            return sim.Dwt == null ? null : FieldSerializer.Clone(sim.Dwt);
        });
}
