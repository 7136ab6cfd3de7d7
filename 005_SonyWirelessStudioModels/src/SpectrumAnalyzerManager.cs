/*
 * Central model for the spectrum analyzer screen. It owns two scan lists (scans and files), a
 * selected scan index per layer, the top layer and the transmitter-sleep flag, and raises change
 * notifications. GetGraphData assembles channel, TV, other-system, guard-band and threshold data
 * from the CPA data manager, and that manager's DataLoaded is relayed as GraphDataChanged.
 * SaveToProject and LoadFromProject copy this state and the shared scan parameters to and from a
 * project settings object, using mirrored value encodings and list order. Collaborators are
 * resolved through ServiceLocator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SonyWS = GalsaVo;
using SWSL = Sony.WirelessStudio.ModelInterfaces;
using SWST = Sony.WirelessStudio.Toolkit;
using SWSU = Sony.WirelessStudio.Models.Utilities;
using GalaSoft.MvvmLight;
using MSCommand = System.Windows.Input.ICommand;
using log4net;

namespace Sony.WirelessStudio.Models {
    internal class SpectrumAnalyzerManager : ObservableObject, SWSL.ISpectrumAnalyzerManager, ICleanup {
        /// <summary>
        /// Fixed at two. The index list gets one slot per layer, and save/load read and write
        /// exactly slots 0 and 1.
        /// </summary>
        public int LayerCount { get; } = 2;
        
        public SpectrumAnalyzerManager() {
            this._scanItemIndexes = new List<int>();
            this._scanlist = new SPAScanList();
            this._filelist = new SPAScanList();
            // Resolved once here, so the CPA data manager must be registered in ServiceLocator
            // before this object is created.
            this._cpaDataManager = ServiceLocator.GetInstance<ICPADataManager>();

            // Every layer starts with scan item 0 selected.
            for (int i = 0; i < LayerCount; i++) {
                this._scanItemIndexes.Add(0);
            }

            // Removed again in Cleanup. Until then the CPA manager's event holds a delegate to
            // this instance and its loads are relayed.
            this._cpaDataManager.DataLoaded += this.CPADataManager_DataLoaded;
        }

        public void Cleanup() {
            this._cpaDataManager.DataLoaded -= this.CPADataManager_DataLoaded;
        }

        private static readonly ILog Log = Utilities.LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These fields are shared across threads: the two ints are accessed through Interlocked,
        /// and the index list under its own lock.
        /// </summary>
        private int _topLayerIndex;
        /// <summary>
        /// Stored as 0/1 because Interlocked has no bool overload.
        /// </summary>
        private int _shouldSleepTransmitterWhileScanning;
        private List<int> _scanItemIndexes;
        private SPAScanList _scanlist;
        private SPAScanList _filelist;
        private ICPADataManager _cpaDataManager;
        
        public int TopLayerIndex
        {
            // Comparing 0 with 0 never changes the field, so this call is an atomic read.
            get { return System.Threading.Interlocked.CompareExchange(ref this._topLayerIndex, 0, 0); }
            set
            {
                // The call returns the previous value. PropertyChanged is raised only when that
                // value differs from the new one, so setting 1 over 1 raises nothing.
                var origValue = System.Threading.Interlocked.CompareExchange(ref this._topLayerIndex, value, this._topLayerIndex);
                if (value != origValue) {
                    RaisePropertyChanged();
                }
            }
        }

        public int GetSelectedScanItemIndexForLayerAt(int layerIndex) {
            lock (this._scanItemIndexes) {
                // layerIndex must be 0 to LayerCount-1; any other value makes the List indexer
                // throw ArgumentOutOfRangeException.
                return this._scanItemIndexes[layerIndex];
            }
        }

        public void SetSelectedScanItemIndexForLayerAt(int layerIndex, int scanItemIndex) {
            // Only negative values are rejected. No upper bound against the scan list's item count
            // is checked here.
            if (scanItemIndex < 0) {
                throw new ArgumentException("scanItemIndex should not be nagative integer", nameof(scanItemIndex));
            }

            lock (this._scanItemIndexes) {
                this._scanItemIndexes[layerIndex] = scanItemIndex;
            }
        }

        /// <summary>
        /// Returns the live list objects, not copies, so items callers add or remove change what
        /// SaveToProject writes.
        /// </summary>
        public SWSL.ISPAScanList GetScanList(SWSL.SPAScanListType type) {
            switch (type) {
                case SWSL.SPAScanListType.Scan:
                    return this._scanlist;

                case SWSL.SPAScanListType.File:
                    return this._filelist;

                default:
                    throw new ArgumentException($"Unexpected SPA scan list type: {type}");
            }
        }

        public bool ShouldSleepTransmitterWhileScanning
        {
            get { return 0 != System.Threading.Interlocked.CompareExchange(ref this._shouldSleepTransmitterWhileScanning, 0, 0); }
            set
            {
                // true maps to 1 and false to 0 before the exchange, and the change test compares
                // these ints.
                var v = (value ? 1 : 0);
                var origValue = System.Threading.Interlocked.CompareExchange(ref this._shouldSleepTransmitterWhileScanning, v, this._shouldSleepTransmitterWhileScanning);
                if (v != origValue) {
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Empties both lists and resets the shared scan parameters, then fires DataCleared. The
        /// top layer, per-layer indexes and sleep flag are kept.
        /// </summary>
        public void ClearData() {
            this._scanlist.Clear();
            this._filelist.Clear();
            ServiceLocator.GetInstance<ISpectrumScanParameterForAnalyzer>().Reset();
            this.DataCleared?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DataCleared;

        public event EventHandler DataLoaded;

        /// <summary>
        /// Builds a new object on every call. Guard bands are filled in the order TV, other
        /// systems, scan, each converted to MHz.
        /// </summary>
        public SWSL.ICPAGraphData GetGraphData() {
            CPAGraphData graphData = new CPAGraphData();

            graphData.AvailableChannelFrequencies.AddRange(this.EnumerateCPAAvailableFrequencies());
            foreach (TVChannelItem item in this.EnumerableCPAActiveTVChannels()) {
                graphData.ActiveTVChannels.Add(item);
            }
            graphData.OtherWirelessSystemFrequencies.AddRange(this.EnumerableCPAOtherWirelessSystemFrequencies());
            var ac = this._cpaDataManager.GetAvoidCondition();
            graphData.GuardBands[0] = SWST.FrequencyUtility.ConvertToMHz(ac.GuardTV);
            graphData.GuardBands[1] = SWST.FrequencyUtility.ConvertToMHz(ac.GuardOther);
            graphData.GuardBands[2] = SWST.FrequencyUtility.ConvertToMHz(ac.GuardScan);
            // The threshold is cast to byte, so only values 0 to 255 pass unchanged.
            graphData.DetectThresholdLevel[0] = (byte)this._cpaDataManager.GetScanCondition().DetectThresholdLevel;
            return graphData;
        }

        public event EventHandler GraphDataChanged;

        /// <summary>
        /// Returns an empty sequence unless progress step 7 is set and at least one channel exists.
        /// </summary>
        private IEnumerable<double> EnumerateCPAAvailableFrequencies() {
            if (!this._cpaDataManager.GetProgressStatusStep7()) {
                return new double[0];
            }

            var channels = this._cpaDataManager.GenerateAvailableChannels();
            if (channels.Count() <= 0) {
                return new double[0];
            }
            // For each target band the manager fills two lists by ref. Only the second list's
            // records are gathered, and their frequencies are removed from the channel frequencies
            // below.
            var unavailableRecords = new List<SWSL.ICPAFormatItem>();
            foreach (var band in this._cpaDataManager.GetTargetBands()) {
                List<SWSL.ICPAFormatItem> dummyRecords = new List<SWSL.ICPAFormatItem>();
                List<SWSL.ICPAFormatItem> selectRecords = new List<SWSL.ICPAFormatItem>();
                this._cpaDataManager.GetAvailableCPAFormatItems(band.BandCode, ref dummyRecords, ref selectRecords);
                unavailableRecords.AddRange(selectRecords);
            }
            var unavailableFrequencies = unavailableRecords
                .Select(record => new { freq = (double)record.Frequency })
                .OrderBy(a => a.freq)
                .Select(a => a.freq)
                .Distinct();

            // Example: channel frequencies 476, 470 and 476 with a gathered record at 470 leave a
            // single 476. Values are compared as exact doubles, so both sides must be in the same
            // unit.
            return channels
                .Select(channel => new { freq = channel.Channel.Frequency })
                .Where(a => !unavailableFrequencies.Contains(a.freq))
                .OrderBy(a => a.freq)
                .Select(a => a.freq)
                .Distinct();
        }

        /// <summary>
        /// Runs lazily while GetGraphData iterates it. Each CPA TV channel is matched by TV index
        /// against the database entries for the configured location.
        /// </summary>
        private IEnumerable<TVChannelItem> EnumerableCPAActiveTVChannels() {
            var database = ServiceLocator.GetInstance<SWSL.ITVChannelDatabase>();
            var config = ServiceLocator.GetInstance<SWSL.IConfiguration>();
            var tvItems = database.Lookup(config.Location);
            foreach (var tvChannel in this._cpaDataManager.GetTVChannels()) {
                TVChannelItem item;
                try {
                    item = tvItems.First(x => x.TVIndex == tvChannel.TvIndex);
                }
                catch (Exception ex) {
                    Log.Fatal($"TV channel not found: TVIndex={tvChannel.TvIndex}");
                    Log.Error(ex.Message);
                    continue;
                }
                yield return item;
            }
        }

        /// <summary>
        /// Lazy projection that converts each stored frequency to MHz. GetGraphData's AddRange
        /// evaluates it at once.
        /// </summary>
        private IEnumerable<double> EnumerableCPAOtherWirelessSystemFrequencies() {
            return _cpaDataManager
                .GetOtherWirelessDeviceFrequencies()
                .Select(freq => SWST.FrequencyUtility.ConvertToMHz(freq))
                ;
        }

        /// <summary>
        /// Accepts only DWL2MiscData and writes into its common spectrum analyzer setting. Always
        /// returns null, the same value LoadFromProject returns on success.
        /// </summary>
        public SWSL.IError SaveToProject(object obj) {
            if (!(obj is SonyWS.DWL2MiscData)) {
                throw new ArgumentException("Invalid type", nameof(obj));
            }
            SonyWS.DWL2CommonSPASetting spaSetting = (obj as SonyWS.DWL2MiscData).COMMON.SpectrumAnalyzerSetting;
            var scanParam = ServiceLocator.GetInstance<SWSL.ISpectrumScanParameterForAnalyzer>();
            spaSetting.Location = SWSU.TypeConverter.ToEngine(ServiceLocator.GetInstance<SWSL.IConfiguration>().Location);
            // The stored codes are inverted relative to the flags: continuous is 0 and single is
            // 1, peak hold on is 0 and off is 1. LoadFromProject decodes them the same way.
            spaSetting.ScanCondition_ScanMode = scanParam.IsContinuous ? 0 : 1;
            spaSetting.ScanCondition_RepeatCount = scanParam.RepeatCount;
            spaSetting.ScanCondition_FrequencyInterval = scanParam.FrequencyInterval;
            spaSetting.ScanCondition_SleepEnable = this.ShouldSleepTransmitterWhileScanning;
            spaSetting.ScanCondition_PeakHold = scanParam.IsPeakHoldOn ? 0 : 1;
            spaSetting.ScanCondition_ScanPriority = (int)scanParam.ScanPriority;
            spaSetting.Other_TopLayer = this.TopLayerIndex;
            // Both layer indexes are read under one lock, so the saved pair is consistent.
            lock (this._scanItemIndexes) {
                spaSetting.Other_Data1_Index = this._scanItemIndexes[0];
                spaSetting.Other_Data2_Index = this._scanItemIndexes[1];
            }
            // Scans, then files, then band/receiver pairs are appended. Each list is numbered from
            // 0 in list order.
            this.SaveScanList(spaSetting);
            this.SaveFileList(spaSetting);
            SpectrumAnalyzerManager.SaveBandsAndReceivers(spaSetting, scanParam);
            return null;
        }

        public SWSL.IError LoadFromProject(object obj) {
            if (!(obj is SonyWS.DWL2MiscData)) {
                throw new ArgumentException("Invalid type", nameof(obj));
            }
            SonyWS.DWL2MiscData mscData = (obj as SonyWS.DWL2MiscData);
            // Below four loaded items, nothing is changed, null is returned and DataLoaded is not
            // raised.
            if (mscData.COMMON.LoadedItemCount < 4) {
                return null;
            }
            SonyWS.DWL2CommonSPASetting spaSetting = mscData.COMMON.SpectrumAnalyzerSetting;
            var engineLocation = SWSU.TypeConverter.FromEngine(spaSetting.Location);
            // A region mismatch returns an error before any state is modified, so current data
            // stays as it was.
            if (engineLocation != ServiceLocator.GetInstance<SWSL.IConfiguration>().Location) {
                Log.Error($"Region error: {engineLocation}");
                return new SWSL.Error(SWSL.LoadProjectError.Domain, (int)SWSL.LoadProjectError.Code.SPARegionError);
            }
            var scanParam = ServiceLocator.GetInstance<SWSL.ISpectrumScanParameterForAnalyzer>();
            scanParam.IsContinuous = (spaSetting.ScanCondition_ScanMode == 0);
            // Stored ints are narrowed to byte here, so values above 255 are not kept unchanged.
            scanParam.RepeatCount = (byte)spaSetting.ScanCondition_RepeatCount;
            scanParam.FrequencyInterval = (byte)spaSetting.ScanCondition_FrequencyInterval;
            this.ShouldSleepTransmitterWhileScanning = spaSetting.ScanCondition_SleepEnable;
            scanParam.IsPeakHoldOn = (spaSetting.ScanCondition_PeakHold == 0);
            scanParam.ScanPriority = (ScanPriorityType)(byte)spaSetting.ScanCondition_ScanPriority;
            this.TopLayerIndex = spaSetting.Other_TopLayer;
            lock (this._scanItemIndexes) {
                this._scanItemIndexes[0] = spaSetting.Other_Data1_Index;
                this._scanItemIndexes[1] = spaSetting.Other_Data2_Index;
            }
            // Each list is cleared and refilled in saved order, so item positions line up with the
            // restored layer indexes as they were saved.
            this.LoadScanList(spaSetting);
            this.LoadFileList(spaSetting);
            SpectrumAnalyzerManager.LoadBandsAndReceivers(spaSetting, scanParam);

            // Raised only after all values, lists and pairs are in place, so handlers see the
            // complete loaded state.
            this.DataLoaded?.Invoke(this, EventArgs.Empty);

            return null;
        }

        private void SaveScanList(SonyWS.DWL2CommonSPASetting spaSetting) {
            int scanIndex = 0;
            // Items is a snapshot, so each written index matches the item's position at the moment
            // of the call.
            foreach (var scan in this._scanlist.Items) {
                spaSetting.AddScan(scanIndex, scan.Name);
                foreach (var data in scan.Results) {
                    // Frequency is cast to uint for storage, and EnumerateScanData casts it back
                    // to int on load.
                    spaSetting.AddScanData(scanIndex, (uint)data.Frequency, data.RFLevel);
                }
                scanIndex++;
            }
        }

        private void SaveFileList(SonyWS.DWL2CommonSPASetting spaSetting) {
            int scanIndex = 0;
            foreach (var scan in this._filelist.Items) {
                spaSetting.AddFile(scanIndex, scan.Name);
                foreach (var data in scan.Results) {
                    spaSetting.AddFileData(scanIndex, (uint)data.Frequency, data.RFLevel);
                }
                scanIndex++;
            }
        }

        private static void SaveBandsAndReceivers(SonyWS.DWL2CommonSPASetting spaSetting, SWSL.ISpectrumScanParameterForAnalyzer scanParam) {
            // One entry is written for every scannable band, whether or not a receiver was chosen
            // for it.
            var scannableBandAndReceivers = ServiceLocator.GetInstance<SWSL.IScannableBandsAndReceiversManager>().GetScannableBandsAndReceivers();

            // NOTE: マルチバンドスキャンフローにて対象外とした周波数の場合、
            //       ScanReceiverAndBandPairsはユーザー選択として成立していないためここで対象外。
            var setScanReceiver = scanParam.ScanReceiverAndBandPairs;
            foreach (var scannableBandAndReceiver in scannableBandAndReceivers) {
                var band = (BandCode)scannableBandAndReceiver.TargetBandItem.BandCode;
                var ipaddress = "0.0.0.0";
                // A chosen pair counts only if its band matches and its receiver is among that
                // band's scannable receivers. Otherwise the band is saved with 0.0.0.0.
                var pair = setScanReceiver.Find(x => x.Item2 == band && scannableBandAndReceiver.ScannableReceivers.Contains(x.Item1));
                if (pair != null) {
                    ipaddress = pair.Item1.IPAddress.ToString();
                }
                // NOTE: 0.0.0.0以外も追加される（ターゲットバンドに対する接続Receiverが0.0.0.0でないもの）
                spaSetting.AddBandAndReceiver(SWSU.TypeConverter.ToEngine(band), ipaddress);
            }
        }

        private void LoadScanList(SonyWS.DWL2CommonSPASetting spaSetting) {
            this._scanlist.Clear();
            var count = spaSetting.CountScan;
            for (int i = 0; i < count; i++) {
                SpectrumAnalyzerManager.AddScanItem(this._scanlist, spaSetting.GetAtScan(i));
            }
        }

        private void LoadFileList(SonyWS.DWL2CommonSPASetting spaSetting) {
            this._filelist.Clear();
            var count = spaSetting.CountFile;
            for (int i = 0; i < count; i++) {
                SpectrumAnalyzerManager.AddScanItem(this._filelist, spaSetting.GetAtFile(i));
            }
        }

        private static void LoadBandsAndReceivers(SonyWS.DWL2CommonSPASetting spaSetting, SWSL.ISpectrumScanParameterForAnalyzer scanParam) {
            // ToList runs the lazy enumeration now and replaces the whole pair list. Stored
            // entries that match no current scannable band and receiver are dropped.
            scanParam.ScanReceiverAndBandPairs = SpectrumAnalyzerManager.EnumerateScannableReceiverAndBand(spaSetting).ToList();
        }

        private static void AddScanItem(SPAScanList scanlist, SonyWS.DWL2CommonSPAScan spaScan) {
            // SPAScanItem copies the results to an array, so the lazy EnumerateScanData runs fully
            // here while spaScan is still in hand.
            scanlist.AddItem(spaScan.NAME, SpectrumAnalyzerManager.EnumerateScanData(spaScan));
        }

        private static IEnumerable<ScanResult> EnumerateScanData(SonyWS.DWL2CommonSPAScan spaScan) {
            var count = spaScan.CountData;
            for (int i = 0; i < count; i++) {
                var spaData = spaScan.GetAtData(i);
                // Frequency goes back from uint to int, mirroring the cast made on save.
                yield return new ScanResult() { Frequency = (int)spaData.Frequency, RFLevel = spaData.Level };
            }
        }

        private static IEnumerable<Tuple<SWSL.IReceiver, BandCode>> EnumerateScannableReceiverAndBand(SonyWS.DWL2CommonSPASetting spaSetting) {
            // Lazy: the scannable set is fetched only once enumeration starts and at least one
            // stored entry exists.
            var itemCount = spaSetting.CountBandAndReceiver;
            // UIからのフロー（保存データなし）においても、count = 0とはならない（≒正常動作）
            // ここでitemCountが0の場合は例外的に呼及ばれた場合とし、例外処理とはしない
            if (itemCount > 0) {
                var scannableBandsAndReceivers = ServiceLocator.GetInstance<SWSL.IScannableBandsAndReceiversManager>().GetScannableBandsAndReceivers();
                for (int i = 0; i < itemCount; i++) {
                    SonyWS.DWL2CommonSPABandAndReceiver bandAndReceiver = spaSetting.GetAtBandAndReceiver(i);
                    BandCode band = SWSU.TypeConverter.FromEngine(bandAndReceiver.BandCode);
                    // NOTE Receiverは0.0.0.0(Nullオブジェクト)のものがあり得る（ターゲット/アイドリングバンドを0.0.0.0で登録の場合）null返しのないように注意。
                    SWSL.IReceiver receiver = SpectrumAnalyzerManager.FindScannableReceiver(scannableBandsAndReceivers, band, bandAndReceiver.ReceiverIPAddress);
                    // Pairs whose receiver cannot be found are skipped; none is returned with a
                    // null receiver.
                    if (receiver != null) {
                        yield return new Tuple<SWSL.IReceiver, BandCode>(receiver, band);
                    }
                }
            }
        }

        private static SWSL.IReceiver FindScannableReceiver(IReadOnlyList<SWSL.IScanTargetBandAndScannableReceiversSet> scannableBandsAndReceivers, BandCode band, string address) {
            // Matches on the band's integer code. When no set has that band, null is returned
            // without searching receivers.
            var scannableReceiversSet = scannableBandsAndReceivers.Find(x => x.TargetBandItem.BandCode == (int)band);
            if (scannableReceiversSet == null) {
                return null;
            }
            // Receivers are matched by comparing the string form of their address with the stored
            // address string.
            return scannableReceiversSet.ScannableReceivers.Find(rx => rx.IPAddress.ToString() == address);
        }

        private void CPADataManager_DataLoaded(object sender, EventArgs e) {
            // Relays the CPA manager's load so listeners can call GetGraphData again.
            this.GraphDataChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
