/*
 * Watches a directory tree for writes to files named status.xml inside subfolders named after
 * device IP addresses, and copies each file's values into the matching receiver's status objects.
 * The file system handler parses the folder name as an address and queues the read on the
 * dispatcher, so all status writes happen on the dispatcher's thread. Reading goes from the
 * receiver status to the common status and then to each channel's Rx, RM and metadata sections,
 * taking each value from a child element by name. Reads that fail while a file is still being
 * written are retried a limited number of times.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Win32.SafeHandles;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels;

namespace Sony.WirelessStudio.Main
{
    /// <summary>
    /// デバイスの状態を更新する処理を提供するクラスです。
    /// </summary>
    internal class XmlDeviceStatusUpdater : ICleanup
    {
        /// <summary>
        /// XmlDeviceStatusUpdater の新しいインスタンスを生成して
        /// デバイスステータスxmlファイルを更新するフォルダのパスをセットします。
        /// </summary>
        /// <param name="devicesDirectory">デバイスステータスxmlを更新するフォルダのパス。</param>
        public XmlDeviceStatusUpdater(string devicesDirectory, Dispatcher dispatcher)
        {
            // Only null is checked here. The FileSystemWatcher constructor below throws
            // ArgumentException when the path is empty or the directory does not exist.
            if (devicesDirectory == null)
                throw new ArgumentNullException(nameof(devicesDirectory));
            if (dispatcher == null)
                throw new ArgumentNullException(nameof(dispatcher));

            this.Dispatcher = dispatcher;
            // The watcher is created idle, and nothing is raised until Start enables it.
            this.FileSystemWatcher = new FileSystemWatcher(devicesDirectory);
        }

        /// <summary>
        /// ファイルシステム監視オブジェクトを取得します。
        /// </summary>
        private FileSystemWatcher FileSystemWatcher { get; }

        /// <summary>
        /// ディスパッチャを取得します。
        /// </summary>
        private Dispatcher Dispatcher { get; }

        #region IDisposableパターンの実装

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Cleanup()
        {
            // Removing the handler stops events from reaching this object. The watcher itself is
            // not disposed here.
            this.FileSystemWatcher.Changed -= this.FileSystemWatcher_Changed;
        }

        #endregion

        /// <summary>
        /// デバイスの状態を更新を開始します。
        /// </summary>
        public void Start()
        {
            // デバイスのステータスファイルは devices ディレクトリ配下の IP アドレス名のディレクトリに
            // status.xml という名前になっている。
            this.FileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
            // Because IncludeSubdirectories is set below, this filter matches status.xml at any
            // depth, such as devices/<address>/status.xml. Other file names are ignored.
            this.FileSystemWatcher.Filter = "status.xml";
            // Each Start adds the handler again, so calling Start twice without Cleanup makes
            // every change be handled twice.
            this.FileSystemWatcher.Changed += this.FileSystemWatcher_Changed;
            this.FileSystemWatcher.IncludeSubdirectories = true;
            // Enabling events last means all of the settings above are in place before the first
            // event can arrive.
            this.FileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// デバイスの状態を更新を停止します。
        /// </summary>
        public void Stop()
        {
            // The handler stays attached, so a later Start resumes events and also subscribes the
            // handler once more.
            this.FileSystemWatcher.EnableRaisingEvents = false;
        }

        /// <summary>
        /// ファイルが変更された時に発生するイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントの送信元となったオブジェクトです。</param>
        /// <param name="e">新旧のファイル情報などが含まれているクラスです。</param>
        private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // 変更されたファイルのパスから、IPアドレスの書かれたフォルダ部分を抽出
            string ipString = e.Name.Split(Path.DirectorySeparatorChar)[0];
            IPAddress ipAddress = null;
            if(!IPAddress.TryParse(ipString, out ipAddress))
                return;

            // The watcher raises Changed on a thread-pool thread, so the read is queued on the
            // dispatcher. One save can raise several Changed events, and each one queues its own
            // read.
            this.Dispatcher.InvokeAsync(() =>
            {
                // At most ten attempts are made. The first call uses 10, each failure queues the
                // next call with one less, and a call with 0 returns without reading.
                this.UpdateDeviceStatus(ipAddress, e.FullPath, 10);
            });
        }

        /// <summary>
        /// 指定された機器の状態を更新します。
        /// </summary>
        /// <param name="ipAddress">更新する機器の IP アドレス。</param>
        /// <param name="statusFilePath">ステータス情報を保持しているファイルのパス。</param>
        /// <param name="retryCount">リトライ回数。</param>
        private void UpdateDeviceStatus(IPAddress ipAddress, string statusFilePath, int retryCount)
        {
            try
            {
                // Counts 10 down to 1 give ten reads. The call that arrives with 0 ends the chain
                // without touching the file.
                if (retryCount <= 0)
                    return;

                // Exceptions whose types are not listed in the filter below are not caught here
                // and leave the dispatcher callback.
                this.UpdateDeviceStatus(ipAddress, statusFilePath);
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException || ex is FormatException
                || ex is OverflowException || ex is ArgumentException || ex is NullReferenceException)
            {
                // 先行する処理でファイルが展開中だと、ここに到達する可能性がある。
                // その場合は指定時間待機してリトライ。
                --retryCount;

                // The retry is queued rather than called directly, so other dispatcher work can
                // run between attempts. The 500 ms wait then runs on the dispatcher's own thread
                // before the next read. Fields written before the failure keep their new values
                // until the retry writes them again.
                this.Dispatcher.InvokeAsync(() =>
                {
                    Thread.Sleep(500);
                    this.UpdateDeviceStatus(ipAddress, statusFilePath, retryCount);
                });
            }
        }

        /// <summary>
        /// 指定された機器の状態を更新します。
        /// </summary>
        /// <param name="ipAddress">更新する機器の IP アドレス。</param>
        /// <param name="statusFilePath">ステータス情報を保持しているファイルのパス。</param>
        private void UpdateDeviceStatus(IPAddress ipAddress, string statusFilePath)
        {
            // 更新
            IDevice device = Context.Instance.ModelLocator.GetInstance<IDeviceRepository>().FindFirstDevice(
                delegate (IDevice _device)
                {
                    // Matching uses IPAddress.Equals, so the address parsed from the folder name
                    // has to equal the device's address exactly.
                    return _device.IPAddress.Equals(ipAddress);
                });

            // A status file for an address with no known device is ignored, and no retry is queued
            // for it.
            if (device == null)
                return;

            // Only devices of type DWR are read, and they are then used as IReceiver. Other device
            // types are skipped.
            if (device.Type == DeviceType.DWR)
            {
                var receiver = device as IReceiver;
                // Opening a file that the writer still holds throws IOException, which the caller
                // turns into a retry. The using block releases the file even when parsing or
                // updating fails.
                using (var reader = new StreamReader(statusFilePath))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // A null XmlResolver stops the document from fetching external DTDs or
                    // entities while it loads.
                    xmlDocument.XmlResolver = null;
                    // Parse errors throw XmlException, which is retried like an IOException.
                    xmlDocument.Load(reader);

                    // The status objects are updated while the reader is still open. Because this
                    // runs inside a dispatcher callback, every write happens on the dispatcher's
                    // thread.
                    this.UpdateReceiverStatus(receiver.Status, xmlDocument);
                }
            }
        }

        /// <summary>
        /// 指定された Xml 情報からレシーバのステータス情報を更新します。
        /// </summary>
        /// <param name="receiverStatus">更新するレシーバのステータス。</param>
        /// <param name="xmlDocument">ステータスの XmlDocument オブジェクト。</param>
        private void UpdateReceiverStatus(IReceiverStatus receiverStatus, XmlDocument xmlDocument)
        {
            // The assignment views the same status object through IDeviceStatus, whose properties
            // are set in the next three lines.
            IDeviceStatus deviceStatus = receiverStatus;
            // Every lookup here uses an absolute path from the ReceiverStatus root. A missing
            // element makes SelectSingleNode return null, and reading its InnerText then throws
            // NullReferenceException, which is one of the retried types.
            deviceStatus.DeviceModel = ParseEnumValue<DeviceModel>(xmlDocument.SelectSingleNode("/ReceiverStatus/DeviceModel"));
            // Boolean.Parse accepts True or False in any case, with surrounding spaces. Any other
            // text throws FormatException.
            deviceStatus.Alive = Boolean.Parse(xmlDocument.SelectSingleNode("/ReceiverStatus/Alive").InnerText);
            deviceStatus.SystemVersion = xmlDocument.SelectSingleNode("/ReceiverStatus/SystemVersion").InnerText;
            receiverStatus.DestinationCode = ParseEnumValue<DestinationCode>(xmlDocument.SelectSingleNode("/ReceiverStatus/DestinationCode"));

            // CommonStatus の更新
            this.UpdateCommonStatus(receiverStatus.CommonStatus, xmlDocument.SelectSingleNode("/ReceiverStatus/CommonStatus"));

            // ChannelStatus の取得・更新
            XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/ReceiverStatus/ChannelStatus");
            // Channel nodes are matched to channels by document order: the first ChannelStatus
            // element updates ChannelStatusAt(0), the second updates ChannelStatusAt(1), and so
            // on. The count comes from the XML, not from the receiver.
            for (int index = 0; index < xmlNodeList.Count; ++index)
                this.UpdateChannelStatus(receiverStatus.ChannelStatusAt(index), xmlNodeList[index]);
        }

        /// <summary>
        /// 指定された Xml 情報からレシーバの共通ステータス情報を更新します。
        /// </summary>
        /// <param name="commonStatus">更新するレシーバの共通ステータス。</param>
        /// <param name="xmlNode">ステータスの XmlNode オブジェクト。</param>
        private void UpdateCommonStatus(IReceiverCommonStatus commonStatus, XmlNode xmlNode)
        {
            // Paths here are relative to the CommonStatus node. Byte.Parse reads decimal text:
            // "200" gives 200, "256" throws OverflowException and "0x10" throws FormatException,
            // and both of those are retried.
            commonStatus.CommonAlert = Byte.Parse(xmlNode.SelectSingleNode("CommonAlert").InnerText);
            commonStatus.CommonError = Byte.Parse(xmlNode.SelectSingleNode("CommonError").InnerText);
            commonStatus.WordSync = ParseEnumValue<WordSync>(xmlNode.SelectSingleNode("WordSync"));
            commonStatus.WordSyncStatus = ParseEnumValue<WordSyncStatus>(xmlNode.SelectSingleNode("WordSyncStatus"));
            commonStatus.AntAttA = ParseEnumValue<AntAtt>(xmlNode.SelectSingleNode("AntAttA"));
            commonStatus.AntAttB = ParseEnumValue<AntAtt>(xmlNode.SelectSingleNode("AntAttB"));
            commonStatus.AntDCOut = ParseEnumValue<AntDCOut>(xmlNode.SelectSingleNode("AntDCOut"));
            commonStatus.BandCode = ParseEnumValue<BandCode>(xmlNode.SelectSingleNode("BandCode"));
            commonStatus.DelayAdjust = Boolean.Parse(xmlNode.SelectSingleNode("DelayAdjust").InnerText);
            commonStatus.ReceiverName = xmlNode.SelectSingleNode("ReceiverName").InnerText;
            // A new AlertFunctionSetting is built from the nested element on every read and
            // assigned in place of the previous one.
            commonStatus.AlertFunctionSetting = this.ParseAlertFunctionSetting(xmlNode.SelectSingleNode("AlertFunctionSetting"));
            commonStatus.MaskedCommonAlert = byte.Parse(xmlNode.SelectSingleNode("MaskedCommonAlert").InnerText);
            commonStatus.BandBlockCode = ParseEnumValue<BandBlockCode>(xmlNode.SelectSingleNode("BandBlockCode"));
            commonStatus.PowerSWState = byte.Parse(xmlNode.SelectSingleNode("PowerSWState").InnerText);
            commonStatus.IsPowerSwCH1 = Boolean.Parse(xmlNode.SelectSingleNode("IsPowerSwCH1").InnerText);
            commonStatus.IsPowerSwCH2 = Boolean.Parse(xmlNode.SelectSingleNode("IsPowerSwCH2").InnerText);
            commonStatus.QLSensitivity = ParseEnumValue<QLSensitivity>(xmlNode.SelectSingleNode("QLSensitivity"));
            
        }

        /// <summary>
        /// 指定された Xml 情報からレシーバのチャンネルステータス情報を更新します。
        /// </summary>
        /// <param name="channelStatus">更新するレシーバのチャンネルステータス。</param>
        /// <param name="xmlNode">ステータスの XmlNode オブジェクト。</param>
        private void UpdateChannelStatus(IReceiverChannelStatus channelStatus, XmlNode xmlNode)
        {
            // Each channel node needs RxStatus, RmStatus and Metadata children. A missing one
            // passes null down, and the first read from it throws NullReferenceException.
            this.UpdateRxStatus(channelStatus.RxStatus, xmlNode.SelectSingleNode("RxStatus"));
            this.UpdateRmStatus(channelStatus.RmStatus, xmlNode.SelectSingleNode("RmStatus"));
            this.UpdateMetadata(channelStatus.Metadata, xmlNode.SelectSingleNode("Metadata"));
        }

        /// <summary>
        /// 指定された Xml 情報からレシーバの受信機ステータス情報を更新します。
        /// </summary>
        /// <param name="rxStatus">更新するレシーバの受信機ステータス。</param>
        /// <param name="xmlNode">ステータスの XmlNode オブジェクト。</param>
        private void UpdateRxStatus(IReceiverChannelRxStatus rxStatus, XmlNode xmlNode)
        {
            // XPath element names are case-sensitive, so each child element has to be spelled
            // exactly as it is written here.
            rxStatus.RFAlert = ParseEnumValue<RFAlert>(xmlNode.SelectSingleNode("RFAlert"));
            rxStatus.QLLow = Boolean.Parse(xmlNode.SelectSingleNode("QLLow").InnerText);
            rxStatus.AFPeakAlert = Boolean.Parse(xmlNode.SelectSingleNode("AFPeakAlert").InnerText);
            rxStatus.EncryptionUnmatch = Boolean.Parse(xmlNode.SelectSingleNode("EncryptionUnmatch").InnerText);
            rxStatus.CodecModeUnmatch = Boolean.Parse(xmlNode.SelectSingleNode("CodecModeUnmatch").InnerText);
            rxStatus.RXAlert = Byte.Parse(xmlNode.SelectSingleNode("RXAlert").InnerText);
            rxStatus.RXError = Byte.Parse(xmlNode.SelectSingleNode("RXError").InnerText);
            rxStatus.ScanMode = ParseEnumValue<ScanMode>(xmlNode.SelectSingleNode("ScanMode"));
            rxStatus.DiversitySel = ParseEnumValue<DiversitySel>(xmlNode.SelectSingleNode("DiversitySel"));
            rxStatus.RssiSel = Byte.Parse(xmlNode.SelectSingleNode("RssiSel").InnerText);
            rxStatus.RssiA = Byte.Parse(xmlNode.SelectSingleNode("RssiA").InnerText);
            rxStatus.RssiB = Byte.Parse(xmlNode.SelectSingleNode("RssiB").InnerText);
            // QL and CH are parsed as 16-bit unsigned numbers from 0 to 65535. Larger values throw
            // OverflowException.
            rxStatus.QL = UInt16.Parse(xmlNode.SelectSingleNode("QL").InnerText);
            rxStatus.AFLevel = Byte.Parse(xmlNode.SelectSingleNode("AFLevel").InnerText);
            rxStatus.GP = Byte.Parse(xmlNode.SelectSingleNode("GP").InnerText);
            rxStatus.CH = UInt16.Parse(xmlNode.SelectSingleNode("CH").InnerText);
            rxStatus.EncryptionMode = ParseEnumValue<EncryptionMode>(xmlNode.SelectSingleNode("EncryptionMode"));
            // Text fields such as Password and RmuIPAddress are taken without parsing. An empty
            // element gives an empty string.
            rxStatus.Password = xmlNode.SelectSingleNode("Password").InnerText;
            rxStatus.AnalogOutputLevel = ParseEnumValue<AnalogOutputLevel>(xmlNode.SelectSingleNode("AnalogOutputLevel"));
            rxStatus.AFPeakLevel = Byte.Parse(xmlNode.SelectSingleNode("AFPeakLevel").InnerText);
            rxStatus.RssiDiverMaxHold = Byte.Parse(xmlNode.SelectSingleNode("RssiDiverMaxHold").InnerText);
            rxStatus.RssiDiverMinHold = Byte.Parse(xmlNode.SelectSingleNode("RssiDiverMinHold").InnerText);
            rxStatus.RssiAMaxHold = Byte.Parse(xmlNode.SelectSingleNode("RssiAMaxHold").InnerText);
            rxStatus.RssiAMinHold = Byte.Parse(xmlNode.SelectSingleNode("RssiAMinHold").InnerText);
            rxStatus.RssiBMaxHold = Byte.Parse(xmlNode.SelectSingleNode("RssiBMaxHold").InnerText);
            rxStatus.RssiBMinHold = Byte.Parse(xmlNode.SelectSingleNode("RssiBMinHold").InnerText);
            rxStatus.RmuIPAddress = xmlNode.SelectSingleNode("RmuIPAddress").InnerText;
            rxStatus.UnbalOutAtt = ParseEnumValue<UnbalOutAtt>(xmlNode.SelectSingleNode("UnbalOutAtt"));
            rxStatus.GroundLift = ParseEnumValue<GroundLift>(xmlNode.SelectSingleNode("GroundLift"));
            rxStatus.MaskedRXAlert = Byte.Parse(xmlNode.SelectSingleNode("MaskedRXAlert").InnerText);
            rxStatus.CodecMode = ParseEnumValue<CodecMode>(xmlNode.SelectSingleNode("CodecMode"));
            rxStatus.BandCode = ParseEnumValue<BandCode>(xmlNode.SelectSingleNode("BandCode"));
            rxStatus.AFOutputSetting = Byte.Parse(xmlNode.SelectSingleNode("AFOutputSetting").InnerText);
            rxStatus.AFOutput = ParseEnumValue<AFOutput>(xmlNode.SelectSingleNode("AFOutput"));
        }

        /// <summary>
        /// 指定された Xml 情報からレシーバの RM ステータス情報を更新します。
        /// </summary>
        /// <param name="rmStatus">更新するレシーバの RM ステータス。</param>
        /// <param name="xmlNode">ステータスの XmlNode オブジェクト。</param>
        private void UpdateRmStatus(IReceiverChannelRmStatus rmStatus, XmlNode xmlNode)
        {
            // These reads are relative to the channel's RmStatus node. Like the Rx section, they
            // stop at the first element that is missing or does not parse, and fields set before
            // that point keep their new values.
            rmStatus.LinkQuality = ParseEnumValue<LinkQuality>(xmlNode.SelectSingleNode("LinkQuality"));
            rmStatus.LinkMode = ParseEnumValue<RMLinkMode>(xmlNode.SelectSingleNode("LinkMode"));
            rmStatus.IsLink = Boolean.Parse(xmlNode.SelectSingleNode("IsLink").InnerText);
            rmStatus.LQI = Byte.Parse(xmlNode.SelectSingleNode("LQI").InnerText);
            rmStatus.Setting = ParseEnumValue<RMSetting>(xmlNode.SelectSingleNode("Setting"));
            rmStatus.Version = Byte.Parse(xmlNode.SelectSingleNode("Version").InnerText);
            rmStatus.IsSleepDispEnabled = Boolean.Parse(xmlNode.SelectSingleNode("IsSleepDispEnabled").InnerText);
            rmStatus.TXName = xmlNode.SelectSingleNode("TXName").InnerText;
            rmStatus.BatteryAlerm = Boolean.Parse(xmlNode.SelectSingleNode("BatteryAlerm").InnerText);
            rmStatus.BatteryStatus = Byte.Parse(xmlNode.SelectSingleNode("BatteryStatus").InnerText);
            // BatteryVoltage is kept as text and is not parsed as a number.
            rmStatus.BatteryVoltage = xmlNode.SelectSingleNode("BatteryVoltage").InnerText;
            rmStatus.PairingTXVersion = Byte.Parse(xmlNode.SelectSingleNode("PairingTXVersion").InnerText);
            rmStatus.LinkRmuVersion = Byte.Parse(xmlNode.SelectSingleNode("LinkRmuVersion").InnerText);
        }

        /// <summary>
        /// 指定された Xml 情報からレシーバのメタデータ情報を更新します。
        /// </summary>
        /// <param name="metadata">更新するレシーバのメタデータ。</param>
        /// <param name="xmlNode">ステータスの XmlNode オブジェクト。</param>
        private void UpdateMetadata(IReceiverChannelMetadata metadata, XmlNode xmlNode)
        {
            // Metadata values come from the channel's Metadata node and follow the same parsing
            // rules as the Rx and RM sections.
            metadata.InputLevelStatus = ParseEnumValue<InputLevelStatus>(xmlNode.SelectSingleNode("InputLevelStatus"));
            metadata.AudioPeak = Byte.Parse(xmlNode.SelectSingleNode("AudioPeak").InnerText);
            metadata.BatteryAlerm = Boolean.Parse(xmlNode.SelectSingleNode("BatteryAlerm").InnerText);
            metadata.BatteryStatus = Byte.Parse(xmlNode.SelectSingleNode("BatteryStatus").InnerText);
            metadata.BatteryVoltage = xmlNode.SelectSingleNode("BatteryVoltage").InnerText;
            metadata.Lcf = UInt16.Parse(xmlNode.SelectSingleNode("Lcf").InnerText);
            metadata.TimeHour = Byte.Parse(xmlNode.SelectSingleNode("TimeHour").InnerText);
            metadata.TimeMinutes = Byte.Parse(xmlNode.SelectSingleNode("TimeMinutes").InnerText);
            // AttStatus is parsed as a signed 32-bit integer, so negative text such as "-6" is
            // accepted for it.
            metadata.AttStatus = Int32.Parse(xmlNode.SelectSingleNode("AttStatus").InnerText);
            metadata.OtherRemoteSettingFlgVersion = byte.Parse(xmlNode.SelectSingleNode("OtherRemoteSettingFlgVersion").InnerText);
            metadata.InternalSG = ParseEnumValue<InternalSG>(xmlNode.SelectSingleNode("InternalSG"));
            metadata.PowerSWLock = Boolean.Parse(xmlNode.SelectSingleNode("PowerSWLock").InnerText);
            metadata.PowerSWState = ParseEnumValue<PowerSWState>(xmlNode.SelectSingleNode("PowerSWState"));
            metadata.TransmitterType = ParseEnumValue<TransmitterType>(xmlNode.SelectSingleNode("TransmitterType"));
            metadata.PhantomStatus = ParseEnumValue<PhantomStatus>(xmlNode.SelectSingleNode("PhantomStatus"));
            metadata.EncryptionMode = ParseEnumValue<EncryptionMode>(xmlNode.SelectSingleNode("EncryptionMode"));
            metadata.SamplingFrequency = ParseEnumValue<SamplingFrequency>(xmlNode.SelectSingleNode("SamplingFrequency"));
            // Only this value is parsed with the invariant culture, so "1.5" is read with a dot as
            // the decimal separator on any system. The integer parses above use the current
            // culture.
            metadata.DelaySamples = Single.Parse(xmlNode.SelectSingleNode("DelaySamples").InnerText, System.Globalization.CultureInfo.InvariantCulture);
            metadata.TransmitterName = xmlNode.SelectSingleNode("TransmitterName").InnerText;
            metadata.FirmwareVersion = xmlNode.SelectSingleNode("FirmwareVersion").InnerText;
            metadata.CodecVersion = xmlNode.SelectSingleNode("CodecVersion").InnerText;
            metadata.RFPowerMode = ParseEnumValue<RFPower>(xmlNode.SelectSingleNode("RFPowerMode"));
            metadata.RFPowerValue = UInt16.Parse(xmlNode.SelectSingleNode("RFPowerValue").InnerText);
            metadata.PowerSave = ParseEnumValue<PowerSave>(xmlNode.SelectSingleNode("PowerSave"));
            metadata.MetaSync = bool.Parse(xmlNode.SelectSingleNode("MetaSync").InnerText);
        }

        /// <summary>
        /// 指定された Xml 情報からアラート機能設定ステータスを返却します。
        /// </summary>
        /// <param name="xmlNode">アラート機能設定ステータスの Xml Node 情報。</param>
        /// <returns>アラート機能設定ステータス。</returns>
        private AlertFunctionSetting ParseAlertFunctionSetting(XmlNode xmlNode)
        {
            // The values are passed by position, so the order of these eight lookups must match
            // the parameter order of the AlertFunctionSetting constructor.
            return new AlertFunctionSetting(
                ParseEnumValue<AlertFunctionSetting.Data>(xmlNode.SelectSingleNode("RFLow")),
                ParseEnumValue<AlertFunctionSetting.Data>(xmlNode.SelectSingleNode("RFOver")),
                ParseEnumValue<AlertFunctionSetting.Data>(xmlNode.SelectSingleNode("QLLow")),
                ParseEnumValue<AlertFunctionSetting.Data>(xmlNode.SelectSingleNode("AFPeak")),
                ParseEnumValue<AlertFunctionSetting.Data>(xmlNode.SelectSingleNode("TransmitterBatteryLow")),
                ParseEnumValue<AlertFunctionSetting.Data>(xmlNode.SelectSingleNode("EncryptionUnmatch")),
                ParseEnumValue<AlertFunctionSetting.Data>(xmlNode.SelectSingleNode("ExternalWordSync")),
                ParseEnumValue<AlertFunctionSetting.Data>(xmlNode.SelectSingleNode("CodecModeUnmatch"))
                );
        }

        /// <summary>
        /// Converts an element's text with Enum.Parse, which here is case-sensitive and accepts
        /// either a member name or a number, so "Lock" and "1" both parse. A number with no defined
        /// member still casts to T. An unknown name throws ArgumentException and a null node throws
        /// NullReferenceException, and both are retried.
        /// </summary>
        private T ParseEnumValue<T>(XmlNode xmlNode)
        {
            return (T)Enum.Parse(typeof(T), xmlNode.InnerText);
        }
    }
}
