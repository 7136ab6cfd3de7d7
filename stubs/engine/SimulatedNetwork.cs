// Stand-in for the devices behind the native engine: the simulated network on this machine, read
// from SimulatedDevices.ini in the device-config folder the program passes to Initialize, and the
// device graphs (as the engine's GetDevice returns them) built for each simulated device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using GalsaVo;

/// <summary>One section of SimulatedDevices.ini: a device that answers at its address.</summary>
internal class SimulatedDeviceSpec
{
    internal readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    internal string Section;

    internal TypeOfDevice Type => Parse(Get("Type", "Unknown"), TypeOfDevice.Unknown);

    internal TypeOfModel Model => Parse(Get("Model", "Unknown"), TypeOfModel.Unknown);

    internal string IPAddress => Get("IPAddress", "");

    /// <summary>Address of the PB whose slot holds this receiver; empty for a device on its own.</summary>
    internal string Parent => Get("Parent", "");

    internal string Get(string key, string defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;

    internal int GetInt(string key, int defaultValue) =>
        int.TryParse(Get(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

    internal static T Parse<T>(string text, T defaultValue) where T : struct =>
        Enum.TryParse(text.Trim(), true, out T value) ? value : defaultValue;
}

internal class SimulatedNetwork
{
    internal const string FileName = "SimulatedDevices.ini";

    internal readonly List<SimulatedDeviceSpec> Devices = new List<SimulatedDeviceSpec>();

    /// <summary>Transmitters in pairing mode near the receivers: type and name.</summary>
    internal readonly List<KeyValuePair<TypeOfTransmitter, string>> PairingCandidates = new List<KeyValuePair<TypeOfTransmitter, string>>();

    /// <summary>Reads the settings file; a folder without one is a network with no devices.</summary>
    internal static SimulatedNetwork Load(string folder)
    {
        var network = new SimulatedNetwork();
        var path = Path.Combine(folder, FileName);
        if (!File.Exists(path))
            return network;
        SimulatedDeviceSpec current = null;
        foreach (var raw in File.ReadAllLines(path))
        {
            var line = raw.Trim();
            if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                continue;
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                current = new SimulatedDeviceSpec { Section = line.Substring(1, line.Length - 2) };
                network.Devices.Add(current);
                continue;
            }
            int equals = line.IndexOf('=');
            if (current != null && equals > 0)
                current.Values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
        }
        var air = network.Devices.Find(d => string.Equals(d.Section, "Air", StringComparison.OrdinalIgnoreCase));
        if (air != null)
        {
            network.Devices.Remove(air);
            foreach (var entry in air.Get("PairingCandidates", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(':');
                network.PairingCandidates.Add(new KeyValuePair<TypeOfTransmitter, string>(
                    SimulatedDeviceSpec.Parse(parts[0], TypeOfTransmitter.Unknown), parts.Length > 1 ? parts[1].Trim() : parts[0].Trim()));
            }
        }
        // Sections of other stand-ins (the Dante host) are no devices of the engine.
        network.Devices.RemoveAll(d => d.Type == TypeOfDevice.Unknown);
        return network;
    }

    internal SimulatedDeviceSpec Find(string ipAddress) =>
        Devices.Find(d => d.IPAddress == ipAddress);

    internal static uint ToNumber(string ipAddress)
    {
        if (!System.Net.IPAddress.TryParse(ipAddress ?? "", out var address))
            return 0;
        var bytes = address.GetAddressBytes();
        return bytes.Length == 4 ? (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]) : 0;
    }

    /// <summary>Builds the device as it answers right after power-on, or the blank device of that
    /// model when nothing answers at the address.</summary>
    internal static WseDevice Build(TypeOfDevice type, TypeOfModel model, string ipAddress, SimulatedDeviceSpec spec)
    {
        WseDevice device;
        switch (type)
        {
            case TypeOfDevice.DWR: device = BuildReceiver(model, ipAddress, spec); break;
            case TypeOfDevice.PB:
                var pb = new WseDevicePB();
                pb.CommonStatus.PB_NAME = spec?.Get("Name", "") ?? "";
                pb.CommonStatus.ANT_ATT_a = (byte)TypeOfAntAtt._0dB;
                pb.CommonStatus.ANT_ATT_b = (byte)TypeOfAntAtt._0dB;
                pb.CommonStatus.ANT_DC_OUT = TypeOfAntDcOut.OFF;
                pb.CommonStatus.AnalogOutputLevel = TypeOfAnalogOutputLevel.LINE;
                pb.CommonStatus.AES_EBU_LVL = TypeOfModeAESEBU._20dBFS_LINEAR;
                pb.CommonStatus.WordSyncSetting = TypeOfWordSyncSource.INTERNAL;
                pb.CommonStatus.IsWordSyncLock = true;
                pb.CommonStatus.HpMonitorMode = TypeOfHpMonitorMode.MIX;
                pb.CommonStatus.HP_MONITOR_SETTING = 0x01;
                pb.CommonStatus.QL_Sensitivity = TypeOfQL_Sensitivity.MID;
                device = pb;
                break;
            case TypeOfDevice.BC:
                var bc = new WseDeviceBC();
                bc.CommonStatus.BC_NAME = spec?.Get("Name", "") ?? "";
                bc.CommonStatus.VERSION = spec?.Get("Version", "") ?? "";
                bc.CommonStatus.CHARGE_MODE = TypeOfBCChargeMode.NORMAL;
                bc.CommonStatus.IP_ADDRESS = ipAddress;
                bc.CommonStatus.SUBNETMASK = MaskOf(ipAddress, spec, "SubnetMask");
                FillSlot(bc.StatusSlot1, spec?.GetInt("Slot1", -1) ?? -1);
                FillSlot(bc.StatusSlot2, spec?.GetInt("Slot2", -1) ?? -1);
                device = bc;
                break;
            case TypeOfDevice.RMU:
                var rmu = new WseDeviceRMU();
                rmu.CommonStatus.RMU_NAME = spec?.Get("Name", "") ?? "";
                rmu.MainCPUVersion = spec?.Get("Version", "") ?? "";
                rmu.RmCPUVersion = spec?.Get("Version", "") ?? "";
                device = rmu;
                break;
            default:
                return null;
        }
        device.Model = model;
        device.IPAddress = ipAddress;
        device.SystemVersion = spec?.Get("Version", "") ?? "";
        return device;
    }

    /// <summary>Percent of the battery in the slot; a negative value leaves the slot empty.</summary>
    internal static void FillSlot(BCSlotStatus slot, int percent)
    {
        slot.Battery = percent >= 0;
        slot.PERCENT = Math.Max(percent, 0);
        slot.BatteryVoltage1 = slot.Battery ? 6.0f + 2.4f * slot.PERCENT / 100 : 0;
        slot.BatteryVoltage2 = slot.BatteryVoltage1;
        slot.TempertureVoltage = slot.Battery ? 1.5f : 0;
    }

    private static WseDeviceDWR BuildReceiver(TypeOfModel model, string ipAddress, SimulatedDeviceSpec spec)
    {
        var dwr = new WseDeviceDWR();
        var band = (TypeOfBandCode)(spec?.GetInt("Band", 1) ?? 1);
        dwr.Destination = (TypeOfDestination)(spec?.GetInt("Destination", 0) ?? 0);
        var common = dwr.CommonStatus;
        common.RECEIVER_NAME = spec?.Get("Name", "") ?? "";
        common.WordSyncSetting = TypeOfWordSyncSource.INTERNAL;
        common.IsWordSyncLock = true;
        common.ANT_DC_OUT = TypeOfAntDcOut.OFF;
        common.BandCode = band;
        common.BandBlockCode = (TypeOfBandBlockCode)(spec?.GetInt("BandBlock", 1) ?? 1);
        common.POWER_SW_STATE = 0x03;
        // The newest model has the functions the older ones report as NO_FUNCTION.
        if (model == TypeOfModel.DWR_R03D)
        {
            common.QL_Sensitivity = TypeOfQL_Sensitivity.MID;
            common.DIVERSITY_SETTING = TypeOfDiversitySetting._2_ANTENNA;
            common.MONITORING_MODE = TypeOfMonitoringMode._1div2;
            common.SUBOUT_SELECT = TypeOfSuboutSelect.AES_EBU;
            common.OUTPUT_SWAP = TypeOfOutputSwap.OFF;
            common.OUTPUT_SWAP_STATE = TypeOfOutputSwapState.NOT_SWAP;
            common.RX_SETTING_LOCK = TypeOfSettingLock.UNLOCK;
            common.DANTE_ID_MODE = TypeOfDanteIdMode.FREE_ID;
            common.DANTE_ID = spec?.Get("DanteID", "") ?? "";
            common.NETWORK_MODE = TypeOfNetworkMode.SWITCHED;
            common.AUTO_FREQ_CHANGE_SETTING = TypeOfAutoFreqChangeSetting.OFF;
        }
        // The network block: the receiver's own address, its Dante main and redundant ones.
        common.RX_IP_MODE = TypeOfIpMode.MANUAL;
        common.RX_IP_ADDRESS = AddressOf(ipAddress);
        common.RX_SUBNETMASK = MaskOf(common.RX_IP_ADDRESS, spec, "SubnetMask");
        common.DANTE_IP_ADDRESS = AddressOf(spec?.Get("DanteIPAddress", ""));
        common.DANTE_IP_MODE = common.DANTE_IP_ADDRESS == "0.0.0.0" ? TypeOfIpMode.NO_FUNCTION : TypeOfIpMode.MANUAL;
        common.DANTE_SUBNETMASK = MaskOf(common.DANTE_IP_ADDRESS, spec, "DanteSubnetMask");
        common.REDUNDANT_IP_ADDRESS = AddressOf(spec?.Get("RedundantIPAddress", ""));
        common.REDUNDANT_IP_MODE = common.REDUNDANT_IP_ADDRESS == "0.0.0.0" ? TypeOfIpMode.NO_FUNCTION : TypeOfIpMode.MANUAL;
        common.REDUNDANT_SUBNETMASK = MaskOf(common.REDUNDANT_IP_ADDRESS, spec, "RedundantSubnetMask");
        var channels = new[] { dwr.StatusChannel1, dwr.StatusChannel2 };
        for (int i = 0; i < 2; i++)
        {
            var status = channels[i];
            status.Channel = i == 0 ? TypeOfChannel.CH_1 : TypeOfChannel.CH_2;
            var rx = status.RxStatus;
            rx.BandCode = band;
            rx.GP = (byte)(spec?.GetInt("GP" + (i + 1), 1) ?? 1);
            rx.CH = (ushort)(spec?.GetInt("CH" + (i + 1), i + 1) ?? i + 1);
            rx.EncryptionMode = TypeOfEncryptionMode.OFF;
            rx.BalOutLevel = TypeOfBalOutLevel.LINE;
            rx.UnbalOutAtt = TypeOfUnbalOutAtt._0dB;
            rx.GroundLift = TypeOfGroundLift.GROUND;
            rx.CodecMode = TypeOfCodecMode.MODE1;
            rx.DIVERSITY_SEL = TypeOfDiversitySel.A_branch;
            rx.AF_OUTPUT_Setting = 0x11;
            rx.MAIN_OUT_LEVEL = 0x00;
            rx.CHANNEL_LABEL = spec?.Get("Label" + (i + 1), "") ?? "";
            status.RmStatus.Setting = TypeOfRmSetting.ON;
            var tx = (spec?.Get("TX" + (i + 1), "") ?? "").Split(new[] { ',' }, 2);
            SetTransmitter(status, SimulatedDeviceSpec.Parse(tx[0], TypeOfTransmitter.Unknown), tx.Length > 1 ? tx[1].Trim() : "");
        }
        foreach (var channel in new[] { TypeOfChannel.CH_Unspecified, TypeOfChannel.CH_1, TypeOfChannel.CH_2 })
            dwr.DelaySamples.Add(new DelaySample
            {
                Channel = channel,
                DigitalSamplingFrequency = TypeOfSamplingFrequency.sf48kHz,
                DigitalDelayMilliSecond = 1.8f,
                AnalogSamplingFrequency = TypeOfSamplingFrequency.sf48kHz,
                AnalogDelayMilliSecond = 2.1f
            });
        return dwr;
    }

    /// <summary>An address as a device reports it: 0.0.0.0 when unused.</summary>
    private static string AddressOf(string address) => ToNumber(address) == 0 ? "0.0.0.0" : address;

    /// <summary>The mask the file gives under key, else the mask of the address's class; 0.0.0.0 for an unused address.</summary>
    private static string MaskOf(string address, SimulatedDeviceSpec spec, string key)
    {
        uint number = ToNumber(address);
        if (number == 0)
            return "0.0.0.0";
        var mask = spec?.Get(key, "") ?? "";
        return mask.Length > 0 ? mask : number < 0x80000000 ? "255.0.0.0" : number < 0xC0000000 ? "255.255.0.0" : "255.255.255.0";
    }

    /// <summary>Puts a transmitter on the channel (Unknown takes it away) as the RF remote links to it.</summary>
    internal static void SetTransmitter(DWRChannelStatus status, TypeOfTransmitter type, string name)
    {
        var meta = new DWRMetaData();
        var rm = status.RmStatus;
        if (type != TypeOfTransmitter.Unknown)
        {
            meta.TransmitterType = type;
            meta.TransmitterName = name;
            meta.InputLevelStatus = TypeOfInputLevelStatus.MIC;
            meta.BatteryStatus = 100;
            meta.BatteryVoltage = "3.0V";
            meta.LCF = 100;
            meta.PhantomStatus = TypeOfPhantomStatus.OFF;
            meta.EncryptionMode = status.RxStatus.EncryptionMode;
            meta.SamplingFrequency = TypeOfSamplingFrequency.sf48kHz;
            meta.FirmwareVersion = "1.00";
            meta.CODEC_Verion = "1.00";
            meta.RF_POWER_mode = TypeOfRfPower.Mid;
            meta.RF_POWER_value = 10;
            meta.PowerSave = TypeOfPowerSave.ACTIVE;
            meta.IsMetaSync = true;
        }
        status.MetaData = meta;
        rm.IsLink = type != TypeOfTransmitter.Unknown;
        rm.LinkMode = rm.IsLink ? TypeOfRmLinkMode.ST : TypeOfRmLinkMode.SEARCH;
        // RF remote version of the linked transmitter (3: every command of the RF remote).
        rm.VERSION = rm.PARING_TX_VERSION = rm.LINK_RMU_VERSION = (byte)(rm.IsLink ? 3 : 0);
        rm.TX_NAME = name;
        rm.LQI = (byte)(rm.IsLink ? 200 : 0);
        rm.BatteryStatus = meta.BatteryStatus;
        rm.Battery_Voltage = meta.BatteryVoltage;
    }
}
