// Stand-in for the native device engine: the RF status recorder and its SRD files, project
// (DWL) files with the engine's devices, single-device setting files, CPA and SCDAT files, the
// device-config files and the message log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using GalsaVo;

internal partial class SimulatedEngine
{
    private const string DwlMagic = "DWL3";
    private const int DwlHeaderSize = 64;

    private bool _recording;
    private DateTime _lastSample;
    private List<SRDMark> _marksAll = new List<SRDMark>();
    private SRDSaveSetting _autoSave;
    private bool _autoSaveSuspended;
    private DateTime _nextAutoSave = DateTime.MaxValue;
    private string _messageLogFolder, _messageLogTitle;

    // ---- RF status recorder -----------------------------------------------------------

    internal bool SetRecording(bool recording)
    {
        lock (_sync)
            _recording = recording;
        return true;
    }

    /// <summary>One sample a second for each channel of each monitored receiver; a second in which
    /// the receiver does not answer is a disabled sample.</summary>
    private void TickRecorder(DateTime now)
    {
        var second = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond, now.Kind);
        if (_recording && second > _lastSample)
        {
            _lastSample = second;
            foreach (var device in _devices.Values)
                if (device.Dwr != null && device.Registered && (device.Monitored || device.ParentPB != 0))
                    for (int i = 0; i < 2; i++)
                        AddSample(device, i, second);
        }
        if (_autoSave != null && !_autoSaveSuspended && now >= _nextAutoSave)
        {
            _nextAutoSave = NextAutoSave(now);
            SaveSRDFiles(Path.Combine(_autoSave.SaveFolder ?? "", _autoSave.SaveDateFolder ?? ""), _autoSave.ClearAfterSaving);
        }
    }

    private static void AddSample(SimDevice device, int index, DateTime time)
    {
        var sim = device.Channels[index];
        var status = index == 0 ? device.Dwr.StatusChannel1 : device.Dwr.StatusChannel2;
        if (sim.Samples.Count == 0)
            sim.SamplesFrom = time;
        while (sim.SamplesFrom.AddSeconds(sim.Samples.Count) < time)
            sim.Samples.Add(new SRDRFData());
        var rx = status.RxStatus;
        var sample = new SRDRFData();
        if (device.AliveReported == 1)
        {
            sample.DataFlag = TypeOfStatusDataFlag.Enable;
            sample.RF_a_branch = new SRDRFStatisticalValue(rx.RSSI_a, rx.RSSI_a, rx.RSSI_a);
            sample.RF_b_branch = new SRDRFStatisticalValue(rx.RSSI_b, rx.RSSI_b, rx.RSSI_b);
            sample.RF_c_branch = new SRDRFStatisticalValue(rx.RSSI_c, rx.RSSI_c, rx.RSSI_c);
            sample.RF_d_branch = new SRDRFStatisticalValue(rx.RSSI_d, rx.RSSI_d, rx.RSSI_d);
            sample.RF_diversity = new SRDRFStatisticalValue(rx.RSSI_SEL, Math.Min(rx.RSSI_a, rx.RSSI_b), rx.RSSI_SEL);
            sample.QL = rx.QL;
            sample.AFLevel = rx.AF_LEVEL;
            // The sample keeps the battery in 5 % steps down from full (0 = 100 %), 0xFF when unknown.
            if (status.MetaData.TransmitterType != TypeOfTransmitter.Unknown)
                sample.BatteryStatus = (byte)((102 - status.MetaData.BatteryStatus) / 5);
            sample.RFRemote = (byte)status.RmStatus.Setting;
        }
        sim.Samples.Add(sample);
    }

    /// <summary>The samples, alerts and marks of one channel from the sample at index first on,
    /// at most count samples, as SRD data.</summary>
    private SRDFormatData LogOf(SimChannel sim, int first, int count)
    {
        first = Math.Max(0, Math.Min(first, sim.Samples.Count));
        count = Math.Max(0, Math.Min(count, sim.Samples.Count - first));
        var from = sim.Samples.Count == 0 ? DateTime.Now : sim.SamplesFrom.AddSeconds(first);
        var to = from.AddSeconds(count);
        var data = new SRDFormatData(from, count, sim.Alerts.Count, sim.Marks.Count, _marksAll.Count);
        foreach (var sample in sim.Samples.GetRange(first, count))
            data.AddData(sample.DataFlag, sample.RF_a_branch, sample.RF_b_branch, sample.RF_c_branch, sample.RF_d_branch, sample.RF_diversity,
                sample.QL, sample.AFLevel, sample.BatteryStatus, sample.RFRemote);
        foreach (var alert in sim.Alerts)
            if (Within(alert.TimeAlert, from, to))
                data.AddAlert(alert.TimeAlert, alert.AlertCode);
        foreach (var mark in sim.Marks)
            if (Within(mark.TimeMark, from, to))
                data.AddMark(mark.EnableFlag, mark.MarkNo, mark.TimeMark, mark.Label);
        foreach (var mark in _marksAll)
            if (Within(mark.TimeMark, from, to))
                data.AddMarkAll(mark.EnableFlag, mark.MarkNo, mark.TimeMark, mark.Label);
        return data;
    }

    private static bool Within(ValueType time, DateTime from, DateTime to) =>
        time is DateTime t && t >= from && t < to;

    internal SRDFormatData GetStatusLog(uint handle, TypeOfChannel channel, ValueType timeFrom, uint durationSec) =>
        Query(handle, channel, (device, index) =>
        {
            var sim = device.Channels[index];
            var from = timeFrom is DateTime t ? t : DateTime.MinValue;
            int first = from <= sim.SamplesFrom ? 0 : (int)Math.Ceiling((from - sim.SamplesFrom).TotalSeconds);
            int last = (int)Math.Ceiling((from.AddSeconds(durationSec) - sim.SamplesFrom).TotalSeconds);
            return LogOf(sim, first, last - first);
        });

    /// <summary>All samples since the last drain; with clear the next call starts after them.</summary>
    internal SRDFormatData GetStatusLog(uint handle, TypeOfChannel channel, bool clear) =>
        Query(handle, channel, (device, index) =>
        {
            var sim = device.Channels[index];
            var data = LogOf(sim, sim.DrainIndex, sim.Samples.Count);
            if (clear)
                sim.DrainIndex = sim.Samples.Count;
            return data;
        });

    internal bool ClearStatusLog(uint? handle)
    {
        lock (_sync)
        {
            if (handle.HasValue && Find(handle.Value)?.Dwr == null)
                return false;
            foreach (var device in _devices.Values)
                if (!handle.HasValue || device.Handle == handle.Value)
                    foreach (var sim in device.Channels)
                    {
                        sim.Samples.Clear();
                        sim.DrainIndex = 0;
                        sim.Alerts.Clear();
                        sim.Marks.Clear();
                    }
            if (!handle.HasValue)
                _marksAll.Clear();
            return true;
        }
    }

    internal bool ChangeAlerts(uint handle, TypeOfChannel channel, Func<List<SRDAlert>, bool> change) =>
        Query(handle, channel, (device, index) => (object)change(device.Channels[index].Alerts)) is bool done && done;

    internal bool SetMarks(bool all, uint handle, TypeOfChannel channel, List<SRDMark> marks)
    {
        if (marks == null)
            return false;
        var copy = FieldSerializer.Clone(marks);
        if (all)
        {
            lock (_sync)
                _marksAll = copy;
            return true;
        }
        return Query(handle, channel, (device, index) => device.Channels[index].Marks = copy) != null;
    }

    internal bool SetAutoSaveSetting(SRDSaveSetting setting)
    {
        if (setting == null)
            return false;
        lock (_sync)
        {
            _autoSave = setting.AutoSave ? FieldSerializer.Clone(setting) : null;
            _nextAutoSave = NextAutoSave(DateTime.Now);
        }
        return true;
    }

    internal bool SuspendAutoSave(bool suspend)
    {
        lock (_sync)
            _autoSaveSuspended = suspend;
        return true;
    }

    private DateTime NextAutoSave(DateTime now)
    {
        if (_autoSave == null)
            return DateTime.MaxValue;
        if (_autoSave.SaveTiming == TypeOfSaveTiming.Interval)
            return _autoSave.Interval is TimeSpan interval && interval > TimeSpan.Zero ? now + interval : DateTime.MaxValue;
        var next = DateTime.MaxValue;
        foreach (var item in (IEnumerable)FieldSerializer.GetField(_autoSave, "_listAbsoluteTime"))
            if (item is DateTime time)
            {
                var today = now.Date + time.TimeOfDay;
                var candidate = today > now ? today : today.AddDays(1);
                if (candidate < next)
                    next = candidate;
            }
        return next;
    }

    internal bool SaveAsSRDFile(string folder)
    {
        if (string.IsNullOrEmpty(folder))
            return false;
        lock (_sync)
            return SaveSRDFiles(folder, false);
    }

    /// <summary>Writes one SRD file for each channel that holds samples, in the background, with
    /// SaveSRDFileBegin, progress after each file, then SaveSRDFileEnd.</summary>
    private bool SaveSRDFiles(string folder, bool clearAfterSaving)
    {
        var files = new List<KeyValuePair<string, SRDFormatData>>();
        var stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
        foreach (var device in _devices.Values)
            for (int i = 0; i < 2; i++)
                if (device.Dwr != null && device.Channels[i].Samples.Count > 0)
                {
                    var name = string.Format("{0}_CH{1}_{2}.srd", device.State.IPAddress, i + 1, stamp);
                    files.Add(new KeyValuePair<string, SRDFormatData>(Path.Combine(folder, name), LogOf(device.Channels[i], 0, device.Channels[i].Samples.Count)));
                    if (clearAfterSaving)
                        device.Channels[i].Samples.Clear();
                }
        ThreadPool.QueueUserWorkItem(_ =>
        {
            Notify(Notification.SaveSRDFileBegin);
            for (int i = 0; i < files.Count; i++)
            {
                if (!SaveSRDFile(files[i].Key, files[i].Value))
                    StandInLog.Write("SRD file not written: {0}", files[i].Key);
                Notify(Notification.SaveSRDFileProgress, i + 1, files.Count);
            }
            Notify(Notification.SaveSRDFileEnd);
        });
        return true;
    }

    internal bool SaveSRDFile(string path, SRDFormatData data) => Save(path, "SRD", data);

    internal SRDFormatData LoadSRDFile(string path) => Load<SRDFormatData>(path, "SRD");

    // ---- files ------------------------------------------------------------------------

    internal static bool Save(string path, string kind, object value)
    {
        if (string.IsNullOrEmpty(path) || value == null)
            return false;
        try
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            using (var stream = File.Create(path))
            {
                if (kind == DwlMagic)
                    stream.Write(Encoding.ASCII.GetBytes(DwlMagic.PadRight(DwlHeaderSize, '\0')), 0, DwlHeaderSize);
                var root = value as XElement ?? FieldSerializer.Write("Data", value, value.GetType());
                new XElement("WirelessStudioEngineFile", new XAttribute("kind", kind), root).Save(stream);
            }
            return true;
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
        {
            StandInLog.Write("Save {0} failed: {1}", path, e.Message);
            return false;
        }
    }

    /// <summary>The content of a file the stand-in wrote, or null for a file of another kind.</summary>
    internal static XElement LoadElement(string path, string kind)
    {
        try
        {
            using (var stream = File.OpenRead(path))
            {
                if (kind == DwlMagic)
                {
                    if (GetDWLVersion(path) == DWLVersion.DWLUnknown)
                        return null;
                    stream.Seek(DwlHeaderSize, SeekOrigin.Begin);
                }
                var document = XElement.Load(stream);
                return (string)document.Attribute("kind") == kind ? (XElement)document.FirstNode : null;
            }
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is System.Xml.XmlException || e is NotSupportedException)
        {
            StandInLog.Write("Load {0} failed: {1}", path, e.Message);
            return null;
        }
    }

    internal static T Load<T>(string path, string kind) where T : class
    {
        var element = LoadElement(path, kind);
        try
        {
            return element == null ? null : FieldSerializer.Read(element, typeof(T)) as T;
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is TypeLoadException || e is ArgumentException)
        {
            return null;
        }
    }

    internal static DWLVersion GetDWLVersion(string path)
    {
        try
        {
            var magic = new byte[4];
            using (var stream = File.OpenRead(path))
                if (stream.Read(magic, 0, 4) != 4)
                    return DWLVersion.DWLUnknown;
            switch (Encoding.ASCII.GetString(magic))
            {
                case "DWL2": return DWLVersion.DWL2;
                case "DWL3": return DWLVersion.DWL3;
                default: return DWLVersion.DWLUnknown;
            }
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
        {
            return DWLVersion.DWLUnknown;
        }
    }

    /// <summary>A project file: the application's data and the engine's registered devices.</summary>
    internal bool SaveAsDWL2File(DWL2MiscData misc, string path)
    {
        if (misc == null)
            return false;
        var devices = new XElement("Devices");
        lock (_sync)
            foreach (var device in _devices.Values)
                if (device.Registered && device.ParentPB == 0)
                    devices.Add(FieldSerializer.Write("Device", Snapshot(device), typeof(WseDevice)));
        return Save(path, DwlMagic, new XElement("DWL", FieldSerializer.Write("Misc", misc, typeof(DWL2MiscData)), devices));
    }

    private static List<WseDevice> DevicesIn(XElement dwl)
    {
        var devices = new List<WseDevice>();
        foreach (var element in dwl.Element("Devices")?.Elements("Device") ?? new XElement[0])
            if (FieldSerializer.Read(element, typeof(WseDevice)) is WseDevice device)
                devices.Add(device);
        return devices;
    }

    /// <summary>Reads a project file: its devices join the table as detected devices, announced in
    /// the background between LoadedDeviceBegin and LoadedDeviceEnd.</summary>
    internal DWL2MiscData LoadFromDWL2File(string path)
    {
        var dwl = LoadElement(path, DwlMagic);
        var misc = dwl?.Element("Misc") == null ? null : FieldSerializer.Read(dwl.Element("Misc"), typeof(DWL2MiscData)) as DWL2MiscData;
        if (misc == null)
            return null;
        var detected = new List<SimDevice>();
        lock (_sync)
            foreach (var state in DevicesIn(dwl))
            {
                var device = new SimDevice { Handle = _nextHandle++, State = state, Spec = _network.Find(state.IPAddress) };
                state.Handle = device.Handle;
                _devices[device.Handle] = device;
                detected.Add(device);
                if (state is WseDevicePB pb)
                {
                    for (int i = 0; i < pb.ReceiverCount && i < device.Slots.Length; i++)
                        if (pb.GetAtReceiver(i) is WseDeviceDWR receiver)
                        {
                            var child = new SimDevice { Handle = _nextHandle++, State = receiver, Spec = _network.Find(receiver.IPAddress), Registered = true, ParentPB = device.Handle };
                            receiver.Handle = child.Handle;
                            receiver.HandleParentPB = device.Handle;
                            _devices[child.Handle] = child;
                            device.Slots[i] = child.Handle;
                        }
                    ((IList)FieldSerializer.GetField(pb, "_listReceiver")).Clear();
                }
            }
        ThreadPool.QueueUserWorkItem(_ =>
        {
            Notify(Notification.LoadedDeviceBegin);
            foreach (var device in detected)
                Notify(Notification.DeviceDetected, (int)device.State.Type, (int)device.Handle);
            Notify(Notification.LoadedDeviceEnd);
        });
        return misc;
    }

    /// <summary>True when a receiver in the project file names a transmitter type the engine does not know.</summary>
    internal static bool CheckUnknownTransmitterTypes(string path)
    {
        var dwl = LoadElement(path, DwlMagic);
        if (dwl == null)
            return false;
        foreach (var device in DevicesIn(dwl))
        {
            var receivers = new List<WseDeviceDWR>();
            if (device is WseDeviceDWR dwr)
                receivers.Add(dwr);
            if (device is WseDevicePB pb)
                for (int i = 0; i < pb.ReceiverCount; i++)
                    if (pb.GetAtReceiver(i) != null)
                        receivers.Add(pb.GetAtReceiver(i));
            foreach (var receiver in receivers)
                foreach (var status in new[] { receiver.StatusChannel1, receiver.StatusChannel2 })
                    if (!Enum.IsDefined(typeof(TypeOfTransmitter), status.MetaData.TransmitterType))
                        return true;
        }
        return false;
    }

    // ---- device-config files ------------------------------------------------------------

    /// <summary>The value of TAG=value in a file of the device-config folder; null when absent.</summary>
    internal string FindConfigValue(string fileName, string tag)
    {
        if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tag))
            return null;
        var path = Path.Combine(ConfigFolder, fileName);
        if (!File.Exists(path))
            return null;
        foreach (var raw in File.ReadAllLines(path))
        {
            var line = raw.Trim();
            int equals = line.IndexOf('=');
            if (!line.StartsWith(";") && equals > 0 && line.Substring(0, equals).Trim() == tag)
                return line.Substring(equals + 1).Trim();
        }
        return null;
    }

    internal string[] FindConfigValues(string fileName, string tag)
    {
        var value = FindConfigValue(fileName, tag);
        if (value == null)
            return null;
        var items = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < items.Length; i++)
            items[i] = items[i].Trim();
        return items;
    }

    internal int[] FindConfigInts(string fileName, string tag)
    {
        var items = FindConfigValues(fileName, tag);
        if (items == null)
            return null;
        var values = new int[items.Length];
        for (int i = 0; i < items.Length; i++)
            if (!int.TryParse(items[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]))
                return null;
        return values;
    }

    internal bool FindConfigInt(string fileName, string tag, ref int value)
    {
        var values = FindConfigInts(fileName, tag);
        if (values == null || values.Length != 1)
            return false;
        value = values[0];
        return true;
    }

    /// <summary>The capabilities of a transmitter type, from the .dwt file that names it.</summary>
    private DwtInformation DwtFromConfig(TypeOfTransmitter type, TypeOfBandCode band)
    {
        var info = new DwtInformation { BAND_CODE = band };
        var typeName = type.ToString().Replace("_E", "E").Replace('_', '-');
        if (!Directory.Exists(ConfigFolder))
            return info;
        foreach (var path in Directory.GetFiles(ConfigFolder, "*.dwt"))
        {
            var file = Path.GetFileName(path);
            if (FindConfigValue(file, "TYPE_NAME") != typeName)
                continue;
            int value = 0;
            info.RF_POWER_TABLE = Array.ConvertAll(FindConfigInts(file, "RF_POWER_TABLE") ?? new int[0], x => (ushort)x);
            info.LCF_TABLE = Array.ConvertAll(FindConfigInts(file, "LCF_TABLE") ?? new int[0], x => (byte)x);
            if (FindConfigInt(file, "INPUT_LEVEL_TABLE", ref value)) info.INPUT_LEVEL_TABLE = (byte)value;
            if (FindConfigInt(file, "ATT_STEP", ref value)) info.ATT_STEP = (byte)value;
            if (FindConfigInt(file, "ATT_MAX", ref value)) info.ATT_MAX = (byte)value;
            if (FindConfigInt(file, "ATT_MIN", ref value)) info.ATT_MIN = (byte)value;
            if (FindConfigInt(file, "PHANTOM_TABLE", ref value)) info.PHANTOM_TABLE = (byte)value;
            break;
        }
        return info;
    }

    // ---- message log --------------------------------------------------------------------

    internal bool InitializeMessageLog(string folder, string title)
    {
        if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(title))
            return false;
        lock (_sync)
        {
            _messageLogTitle = title;
            return ChangeMessageLogFolder(folder);
        }
    }

    internal bool ChangeMessageLogFolder(string folder)
    {
        lock (_sync)
        {
            if (_messageLogTitle == null || string.IsNullOrEmpty(folder))
                return false;
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
            _messageLogFolder = folder;
            return true;
        }
    }

    /// <summary>Appends one CSV line: time, device, channel, then the messages.</summary>
    internal bool AddMessageLog(MessageLogItem item)
    {
        if (item == null)
            return false;
        var fields = new List<string>
        {
            item.LogTime is DateTime time ? time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) : "",
            item.DeviceName ?? "",
            item.Channel ?? ""
        };
        for (int i = 0; i < item.CountMessage; i++)
            fields.Add(item.GetAtMessage(i) ?? "");
        var line = string.Join(",", fields.ConvertAll(f => f.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? f : "\"" + f.Replace("\"", "\"\"") + "\""));
        lock (_sync)
        {
            if (_messageLogFolder == null)
                return false;
            try
            {
                File.AppendAllText(Path.Combine(_messageLogFolder, _messageLogTitle), line + "\r\n", Encoding.UTF8);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
