/*
 * Keeps the channel plan adviser's working data in one CPASettingData, moves it to and from CPA
 * files and project data, and works out which channels of the chosen plan stay usable. Files and
 * projects go through ReadSetting and WriteSetting, which copy each part between CPASettingData
 * and the engine's setting object. ReadSetting also recomputes the available channels, the checked
 * band codes and the graph data, then raises DataLoaded. The wizard steps read copies of the
 * parts, change them and hand them back through the setters. An edit starts with PrepareEditCPA,
 * which stores a deep copy, and ends with OnFinishedEditCPA, which restores that copy on abort
 * when IsDirty finds a difference. ApplyPlanMode keeps the provider's plan mode in step with the
 * plan type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Channel Plan Adviser (CPA) のデータを管理するクラス。
    /// 各ステップの設定値を <see cref="CPASettingData"/> に保持し、使用可能なチャンネルを算出し、
    /// CPAファイルとプロジェクトへの保存と読み込みを行う。
    /// </summary>
    /// <remarks>
    /// A channel of the plan is disabled when its frequency lies within a guard band: from an active TV
    /// channel's start minus GuardTV to its end plus GuardTV, within GuardOther of another wireless system, or
    /// within GuardScan of a scan result whose level reaches the detect threshold. Each rule applies only when
    /// its Check flag is on; the bounds are inclusive and compared in kHz. Intermodulation is avoided by the
    /// plan itself: the preset groups of the CPA format database (GROUP_MEMO and CPAGroupIndex) hold channels
    /// that work together, and the steps pick one group per band.
    /// </remarks>
    internal class CPADataManager : ICPADataManager
    {
        /// <summary>
        /// All five dependencies are checked for null before any of them is stored. The CPA format
        /// provider is only wrapped in a CPAChannelPlanDataProvider and is not kept on its own.
        /// </summary>
        public CPADataManager(IEngine engine, ICPAFormatDataProvider cpaFormatDataProvider, ITVChannelDatabase tvChannelDatabase, ITargetBandDatabase targetBandDatabase, IConfiguration configuration)
        {
            if (engine == null) throw new ArgumentNullException(nameof(engine));
            if (cpaFormatDataProvider == null) throw new ArgumentNullException(nameof(cpaFormatDataProvider));
            if (tvChannelDatabase == null) throw new ArgumentNullException(nameof(tvChannelDatabase));
            if (targetBandDatabase == null) throw new ArgumentNullException(nameof(targetBandDatabase));
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));

            Engine = engine;
            TVChannelDatabase = tvChannelDatabase;
            TargetBandDatabase = targetBandDatabase;
            Configuration = configuration;
            ChannelPlanDataProvider = new CPAChannelPlanDataProvider(cpaFormatDataProvider);
            Setting = new CPASettingData();
            GraphData = new CPAGraphData();
            // Starts true so the target band items are built on first use. ReadSetting clears it,
            // and ClearCPAData sets it again.
            IsNeedUpdateTargetBandItems = true;
            // Sets the provider's plan mode from the fresh setting, so format item queries are
            // filtered by it before anything is loaded.
            ApplyPlanMode();
        }

        #region Properties

        private IEngine Engine { get; }

        private ITVChannelDatabase TVChannelDatabase { get; }

        private ITargetBandDatabase TargetBandDatabase { get; }

        private IConfiguration Configuration { get; }

        private CPAChannelPlanDataProvider ChannelPlanDataProvider { get; }

        /// <summary>
        /// 現在の設定。PrepareEditCPA で複製が Backup に取られ、中断時にはそれに戻る。
        /// </summary>
        private CPASettingData Setting { get; set; }

        /// <summary>
        /// Deep copy taken by PrepareEditCPA. It is null outside an edit session, which makes
        /// IsDirty false and turns an abort into a no-op.
        /// </summary>
        private CPASettingData Backup { get; set; }

        /// <summary>
        /// Shared graph data handed out by GetCPAGraphData. FillGraphData refills it in place, and
        /// SetCPAGraphData swaps in another instance.
        /// </summary>
        private CPAGraphData GraphData { get; set; }

        /// <summary>
        /// The TV channel table of the location, read once on first use.
        /// </summary>
        private List<TVChannelItem> tvChannelItems;

        public ModelInterfaces.ICPAChannelPlanDataProvider DataProvider => ChannelPlanDataProvider;

        /// <summary>
        /// Band codes of the registered receivers' destinations, remade by
        /// UpdateCheckedBandCodeList. It is null until that method first runs, and
        /// IsChangedCheckedBandCodeList treats null as unchanged.
        /// </summary>
        public List<byte> ShouldCheckedBandCodeList { get; set; }

        public bool IsNeedUpdateTargetBandItems { get; set; }

        public string UserDefineFileName => Setting.UserDefineInfo.FileName;

        /// <summary>
        /// Name shown in the window title. LoadFromProject sets it, and SaveToProject writes it
        /// into the project, as an empty string when it is null.
        /// </summary>
        public string CPAFileNameForWindowTitle { get; set; }

        public string CPAFileNameForWindowTitleBackup { get; set; }

        public bool CurrentPlanIsLikeUserDefine
        {
            get
            {
                // True for a user defined plan, and also for a file-loaded plan that was made as
                // user defined. WriteSetting uses the second case to pick the user define data
                // that came with the file.
                return Setting.PlanType == PlanType.UserDefinePlan
                    || (Setting.PlanType == PlanType.LOAD_FROM_CPA_FILE && Setting.LoadedPlanType == PlanType.UserDefinePlan);
            }
        }

        /// <summary>
        /// Raised only by ReadSetting, after its lock is released, once a CPA file or project has
        /// replaced the data.
        /// </summary>
        public event EventHandler DataLoaded;

        #endregion

        #region Files and projects

        public CPAFileIOResult LoadFromCPAFile(string cpaFilepath)
        {
            // Anything other than a CPAFormatData, including a null result, counts as a format
            // error and leaves the current data as it is.
            var cpaFormatData = Engine.LoadCPAFile(cpaFilepath) as GalsaVo.CPAFormatData;
            if (cpaFormatData == null)
            {
                return CPAFileIOResult.FileFormatError;
            }
            // A file made for another location is refused before any of its data is read, so the
            // current data stays unchanged.
            if ((Location)cpaFormatData.Location != Configuration.Location)
            {
                return CPAFileIOResult.RegionError;
            }

            // This goes through ReadSetting, so success also refreshes the available channels and
            // the graph data and raises DataLoaded.
            SetCPAFormatData(cpaFormatData);
            return CPAFileIOResult.Succeeded;
        }

        public void SaveToCPAFile(string cpaFilepath)
        {
            var cpaFormatData = (GalsaVo.CPAFormatData)GetCPAFormatData();
            // Only the file name is stored inside the file, without its directory.
            cpaFormatData.CPASetting.Filename = Path.GetFileName(cpaFilepath);
            Engine.SaveCPAFile(cpaFormatData, cpaFilepath);
        }

        /// <summary>
        /// Takes a <c>GalsaVo.CPAFormatData</c>, as read from a CPA file, as the current data.
        /// </summary>
        public void SetCPAFormatData(object cpaFormatData)
        {
            // The cast throws InvalidCastException for an object of any other type.
            ReadSetting(((GalsaVo.CPAFormatData)cpaFormatData).CPASetting);
        }

        /// <summary>
        /// Returns the current data as a <c>GalsaVo.CPAFormatData</c>, ready to be written to a CPA file.
        /// </summary>
        public object GetCPAFormatData()
        {
            var cpaFormatData = new GalsaVo.CPAFormatData { Location = (GalsaVo.TypeOfLocation)Configuration.Location };
            WriteSetting(cpaFormatData.CPASetting);
            return cpaFormatData;
        }

        public IError SaveToProject(object obj)
        {
            var miscData = (GalsaVo.DWL2MiscData)obj;
            WriteSetting(miscData.COMMON.ChannelPlanAdviserSetting);
            // The project keeps the window title name as its CPA file name. A null name is written
            // as an empty string, which LoadFromProject reads back as null.
            miscData.COMMON.ChannelPlanAdviserSetting.Filename = CPAFileNameForWindowTitle ?? string.Empty;
            // Always reports success.
            return null;
        }

        /// <summary>
        /// Files that loaded fewer than three common items carry no CPA setting; the current data stays.
        /// </summary>
        public IError LoadFromProject(object obj)
        {
            var common = ((GalsaVo.DWL2MiscData)obj).COMMON;
            // Fewer than three loaded common items means the project holds no CPA setting, so
            // nothing is replaced and no error is reported.
            if (common.LoadedItemCount < 3)
            {
                return null;
            }
            var setting = common.ChannelPlanAdviserSetting;
            // A region mismatch returns CPARegionError and leaves both the current data and the
            // title untouched.
            if ((Location)setting.Location != Configuration.Location)
            {
                return new Error(LoadProjectError.Domain, (int)LoadProjectError.Code.CPARegionError);
            }

            ReadSetting(setting);
            // An empty stored name becomes null. The backup title is reset to the same value.
            CPAFileNameForWindowTitle = string.IsNullOrEmpty(setting.Filename) ? null : setting.Filename;
            CPAFileNameForWindowTitleBackup = CPAFileNameForWindowTitle;
            return null;
        }

        private void WriteSetting(GalsaVo.DWL2CommonCPASetting cpaSetting)
        {
            // The copy runs under the lock, so locked calls such as ReadSetting or ClearCPAData
            // cannot replace Setting halfway through it.
            lock (this)
            {
                var location = (GalsaVo.TypeOfLocation)Configuration.Location;
                cpaSetting.Location = location;

                var condition = cpaSetting.GeneralCondition;
                condition.ProgressStatus_Step2 = Setting.ProgressStatusStep2Finished;
                condition.ProgressStatus_Step3 = Setting.ProgressStatusStep3Finished;
                condition.ProgressStatus_Step4 = Setting.ProgressStatusStep4Finished;
                condition.ProgressStatus_Step5 = Setting.ProgressStatusStep5Finished;
                condition.ProgressStatus_Step6 = Setting.ProgressStatusStep6Finished;
                condition.ProgressStatus_Step7 = Setting.ProgressStatusStep7Finished;
                condition.ScanCondition_RepeatCount = Setting.ScanCondition.RepeatCount;
                condition.ScanCondition_FrequencyInterval = Setting.ScanCondition.FrequencyInterval;
                condition.ScanCondition_DetectThresholdLevel = Setting.ScanCondition.DetectThresholdLevel;
                condition.ScanCondition_SleepEnable = Setting.ScanCondition.SleepEnable;
                condition.AvoidCondition_CondtionType = (int)Setting.AvoidCondition.ConditionType;
                condition.AvoidCondition_CHECK_TV = Setting.AvoidCondition.CheckTV;
                condition.AvoidCondition_GUARD_TV = Setting.AvoidCondition.GuardTV;
                condition.AvoidCondition_CHECK_OTHER = Setting.AvoidCondition.CheckOther;
                condition.AvoidCondition_GUARD_OTHER = Setting.AvoidCondition.GuardOther;
                condition.AvoidCondition_CHECK_SCAN = Setting.AvoidCondition.CheckScan;
                condition.AvoidCondition_GUARD_SCAN = Setting.AvoidCondition.GuardScan;
                // A file-loaded plan is written as the plan it was made with, so reading it again
                // restores it. For example, LoadedPlanType AnalogPlan writes 3, and ReadSetting
                // turns 3 back into LOAD_FROM_CPA_FILE with LoadedPlanType AnalogPlan.
                condition.PlanType = (int)(Setting.PlanType == PlanType.LOAD_FROM_CPA_FILE ? Setting.LoadedPlanType : Setting.PlanType);

                // Only the location, simuke and band codes are written. BandIndex is not, and
                // ReadSetting looks it up again in the target band database.
                foreach (var targetBand in Setting.CPAFileFormatTargetBands)
                {
                    cpaSetting.AddTargetBand((GalsaVo.TypeOfLocation)targetBand.LocationCode, (GalsaVo.TypeOfDestination)targetBand.SimukeCode, (GalsaVo.TypeOfBandCode)targetBand.BandCode);
                }
                foreach (var tvChannel in Setting.CPAFileFormatTVChannels)
                {
                    cpaSetting.AddTVChannel((GalsaVo.TypeOfLocation)tvChannel.Location, tvChannel.TvIndex);
                }
                foreach (var frequency in Setting.CPAFileOtherWirelessDeviceFrequencies)
                {
                    cpaSetting.AddOtherWirelessDevice((uint)frequency);
                }
                foreach (var scanResult in Setting.CPAFileFormatScanResults)
                {
                    cpaSetting.AddScanResult((uint)scanResult.Frequency, scanResult.RFLevel);
                }
                // The whole groups chosen in step 7, disabled channels included, so that a file read
                // elsewhere is judged again against that place's conditions.
                foreach (var summary in Setting.CPAFileAllChannelPlanSummaries)
                {
                    // Summaries carry no location of their own, so each one is written with the
                    // current location.
                    cpaSetting.AddChannelPlanSummery(location, (GalsaVo.TypeOfDestination)summary.SimukeCode, (GalsaVo.TypeOfBandCode)summary.BandCode, summary.CPAGpIndex, summary.ChIndex, summary.GpIndex);
                }

                // When the plan is file-loaded and was made as user defined, the user define data
                // read with that file is written, not the current UserDefineInfo.
                var userDefineInfo = CurrentPlanIsLikeUserDefine && Setting.PlanType != PlanType.UserDefinePlan ? Setting.LoadedUserDefineInfo : Setting.UserDefineInfo;
                cpaSetting.UserDefineInformation.USER_DEFINE_FILE_NAME = userDefineInfo.FileName;
                foreach (var frequency in userDefineInfo.Frequencies)
                {
                    // User frequencies are held in MHz as floats and stored in kHz as uint.
                    cpaSetting.UserDefineInformation.AddFrequency((uint)FrequencyUtility.ConvertToKHz(frequency));
                }
            }
        }

        /// <summary>
        /// Replaces the current data with a saved setting. The plan it holds becomes the loaded plan: a user
        /// defined plan is taken up again as such, any other is offered as "load from CPA file", whose
        /// channels are the saved ones.
        /// </summary>
        private void ReadSetting(GalsaVo.DWL2CommonCPASetting cpaSetting)
        {
            lock (this)
            {
                var condition = cpaSetting.GeneralCondition;
                // A new setting is built instead of changing the current one. A stored PlanType of
                // 4 (UserDefinePlan) stays UserDefinePlan. Any other value becomes
                // LOAD_FROM_CPA_FILE, with LoadedPlanType keeping the stored value: 1 gives
                // DigitalStandardPowerPlan, and 0 gives Undefined.
                var setting = new CPASettingData
                {
                    ProgressStatusStep2Finished = condition.ProgressStatus_Step2,
                    ProgressStatusStep3Finished = condition.ProgressStatus_Step3,
                    ProgressStatusStep4Finished = condition.ProgressStatus_Step4,
                    ProgressStatusStep5Finished = condition.ProgressStatus_Step5,
                    ProgressStatusStep6Finished = condition.ProgressStatus_Step6,
                    ProgressStatusStep7Finished = condition.ProgressStatus_Step7,
                    ScanCondition = new ScanCondition(condition.ScanCondition_RepeatCount, condition.ScanCondition_FrequencyInterval,
                                                      condition.ScanCondition_DetectThresholdLevel, condition.ScanCondition_SleepEnable),
                    AvoidCondition = new AvoidCondition((ConditionType)condition.AvoidCondition_CondtionType,
                                                        condition.AvoidCondition_CHECK_TV, condition.AvoidCondition_GUARD_TV,
                                                        condition.AvoidCondition_CHECK_OTHER, condition.AvoidCondition_GUARD_OTHER,
                                                        condition.AvoidCondition_CHECK_SCAN, condition.AvoidCondition_GUARD_SCAN),
                    PlanType = (PlanType)condition.PlanType == PlanType.UserDefinePlan ? PlanType.UserDefinePlan : PlanType.LOAD_FROM_CPA_FILE,
                    LoadedPlanType = (PlanType)condition.PlanType,
                };

                // The target band table is read only when the file has target bands.
                var targetBandItems = cpaSetting.CountTargetBand > 0 ? TargetBandDatabase.Lookup(Configuration.Location).ToList() : new List<ITargetBandItem>();
                for (var i = 0; i < cpaSetting.CountTargetBand; i++)
                {
                    var targetBand = cpaSetting.GetAtTargetBand(i);
                    // BandIndex comes from the first table item with the same simuke and band
                    // code. It is 0 when the current location's table has no such item.
                    var item = targetBandItems.FirstOrDefault(x => x.SimukeCode == (byte)targetBand.SIMUKE_CODE && x.BandCode == (byte)targetBand.BAND_CODE);
                    setting.CPAFileFormatTargetBands.Add(new TargetBand
                    {
                        LocationCode = (byte)targetBand.LOCATION_CODE,
                        SimukeCode = (byte)targetBand.SIMUKE_CODE,
                        BandCode = (byte)targetBand.BAND_CODE,
                        BandIndex = item == null ? (byte)0 : item.BandIndex,
                    });
                }
                for (var i = 0; i < cpaSetting.CountTVChannel; i++)
                {
                    var tvChannel = cpaSetting.GetAtTVChannel(i);
                    setting.CPAFileFormatTVChannels.Add(new TVChannel { Location = (byte)tvChannel.LOCATION_CODE, TvIndex = tvChannel.TV_INDEX });
                }
                for (var i = 0; i < cpaSetting.CountOtherWirelessDevice; i++)
                {
                    setting.CPAFileOtherWirelessDeviceFrequencies.Add((int)cpaSetting.GetAtOtherWirelessDevice(i).Frequency);
                }
                for (var i = 0; i < cpaSetting.CountScanResult; i++)
                {
                    var scanResult = cpaSetting.GetAtScanResult(i);
                    setting.CPAFileFormatScanResults.Add(new ScanResult { Frequency = (int)scanResult.Frequency, RFLevel = scanResult.Level });
                }
                for (var i = 0; i < cpaSetting.CountChannelPlanSummery; i++)
                {
                    var summary = cpaSetting.GetAtChannelPlanSummery(i);
                    setting.LoadedCPAFileChannelPlanSummaries.Add(new ChannelPlanSummary
                    {
                        BandCode = (byte)summary.BAND_CODE,
                        SimukeCode = (byte)summary.SIMUKE_CODE,
                        CPAGpIndex = summary.CPA_GP_INDEX,
                        GpIndex = summary.GP_INDEX,
                        ChIndex = summary.CH_INDEX,
                    });
                }
                // The loaded summaries also become the full list, so saving again without redoing
                // step 7 writes the same summaries back.
                setting.CPAFileAllChannelPlanSummaries.AddRange(setting.LoadedCPAFileChannelPlanSummaries);

                var userDefineInformation = cpaSetting.UserDefineInformation;
                setting.LoadedUserDefineInfo.FileName = userDefineInformation.USER_DEFINE_FILE_NAME;
                for (var i = 0; i < userDefineInformation.CountFrequency; i++)
                {
                    // The stored kHz values are turned back into MHz floats.
                    setting.LoadedUserDefineInfo.Frequencies.Add((float)FrequencyUtility.ConvertToMHz((int)userDefineInformation.GetAtFrequency(i)));
                }
                // Only a user defined plan takes the loaded frequencies as its working list. For
                // any other plan they stay only in LoadedUserDefineInfo.
                if (setting.PlanType == PlanType.UserDefinePlan)
                {
                    setting.UserDefineInfo.FileName = setting.LoadedUserDefineInfo.FileName;
                    setting.UserDefineInfo.Frequencies.AddRange(setting.LoadedUserDefineInfo.Frequencies);
                }

                // Setting is replaced only here, after everything has been read, so an exception
                // above leaves the previous data in place.
                Setting = setting;
                // This must follow the assignment, because the availability check below asks the
                // provider, and the provider's plan mode has to match the new setting first.
                ApplyPlanMode();

                // The available channels are those of the loaded plan that the loaded conditions leave free.
                if (setting.ProgressStatusStep7Finished)
                {
                    var available = new List<ICPAFormatItem>();
                    foreach (var targetBand in setting.CPAFileFormatTargetBands)
                    {
                        List<ICPAFormatItem> availableItems = null, disabledItems = null;
                        // The plan is now LOAD_FROM_CPA_FILE or UserDefinePlan, so the candidates
                        // are the saved summaries or the user frequencies of this band, checked
                        // against the loaded avoid condition.
                        GetAvailableCPAFormatItems(targetBand.BandCode, ref availableItems, ref disabledItems);
                        available.AddRange(availableItems);
                    }
                    setting.AvailableChannelPlanSummaries = ToChannelPlanSummaries(available);
                }

                // The target bands came from the file, so they are not rebuilt. The band code list
                // is refreshed, and the graph is refilled with change notices.
                IsNeedUpdateTargetBandItems = false;
                UpdateCheckedBandCodeList(Configuration, TargetBandDatabase);
                FillGraphData();
            }

            DataLoaded?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Edit session

        public void PrepareEditCPA()
        {
            lock (this)
            {
                // A deep copy, so later changes to Setting's lists do not reach the backup.
                Backup = Clone(Setting);
            }
        }

        /// <summary>
        /// An aborted edit goes back to the data as it was when the edit began.
        /// </summary>
        public void OnFinishedEditCPA(bool isAborted)
        {
            lock (this)
            {
                // Restores only when the edit was aborted, an edit was begun and the data changed.
                // The backup instance itself becomes Setting.
                if (isAborted && Backup != null && IsDirty())
                {
                    Setting = Backup;
                    // The plan mode and the graph follow the restored setting, as they do after a
                    // load.
                    ApplyPlanMode();
                    FillGraphData();
                }
                // Cleared in every case, which ends the edit session. IsDirty stays false until
                // the next PrepareEditCPA.
                Backup = null;
            }
        }

        /// <summary>
        /// True when the data differ from those of the edit that PrepareEditCPA began.
        /// </summary>
        public bool IsDirty()
        {
            lock (this)
            {
                // Compares the text forms, not the references, so a setter that stored an equal
                // copy does not count as a change.
                return Backup != null && Describe(Setting) != Describe(Backup);
            }
        }

        public void ClearCPAData()
        {
            lock (this)
            {
                // Backup is kept, so aborting an edit that began before the clear restores the
                // data from that edit's start.
                Setting = new CPASettingData();
                ApplyPlanMode();
                // The target band items must be built again for the empty setting.
                IsNeedUpdateTargetBandItems = true;
                FillGraphData();
            }
        }

        public ICPAGraphData GetCPAGraphData()
        {
            // This is the same instance GetEditedGraphDataForSPA returns, so callers see later
            // refills.
            return GraphData;
        }

        public ICPAGraphData GetEditedGraphDataForSPA()
        {
            return GraphData;
        }

        public ICPAGraphData GetNewGraphDataForSPA()
        {
            lock (this)
            {
                var graphData = new CPAGraphData();
                // Filled from the current data without change notices, and not shared with
                // GraphData.
                FillGraphData(graphData);
                return graphData;
            }
        }

        public void SetCPAGraphData(ICPAGraphData cpaGraphData)
        {
            // The cast throws for any ICPAGraphData that is not a CPAGraphData. The graph is not
            // refilled here.
            GraphData = (CPAGraphData)cpaGraphData;
        }

        #endregion

        #region Step data

        /// <summary>
        /// The step flags, like the setters below, read and write Setting without the lock and
        /// without refilling the graph data.
        /// </summary>
        public bool GetProgressStatusStep2() => Setting.ProgressStatusStep2Finished;
        public bool GetProgressStatusStep3() => Setting.ProgressStatusStep3Finished;
        public bool GetProgressStatusStep4() => Setting.ProgressStatusStep4Finished;
        public bool GetProgressStatusStep5() => Setting.ProgressStatusStep5Finished;
        public bool GetProgressStatusStep6() => Setting.ProgressStatusStep6Finished;
        public bool GetProgressStatusStep7() => Setting.ProgressStatusStep7Finished;
        public void SetProgressStatusStep2(bool isFinished) => Setting.ProgressStatusStep2Finished = isFinished;
        public void SetProgressStatusStep3(bool isFinished) => Setting.ProgressStatusStep3Finished = isFinished;
        public void SetProgressStatusStep4(bool isFinished) => Setting.ProgressStatusStep4Finished = isFinished;
        public void SetProgressStatusStep5(bool isFinished) => Setting.ProgressStatusStep5Finished = isFinished;
        public void SetProgressStatusStep6(bool isFinished) => Setting.ProgressStatusStep6Finished = isFinished;
        public void SetProgressStatusStep7(bool isFinished) => Setting.ProgressStatusStep7Finished = isFinished;

        // The getters hand out copies: the steps change what they get and give it back through the setters.
        public AvoidCondition GetAvoidCondition() => Clone(Setting.AvoidCondition);
        /// <summary>
        /// Stores a copy, so the caller can keep changing its own object without touching the
        /// setting.
        /// </summary>
        public void SetAvoidCondition(AvoidCondition avoidCondition) => Setting.AvoidCondition = Clone(avoidCondition);
        public ScanCondition GetScanCondition() => Clone(Setting.ScanCondition);
        public void SetScanCondition(ScanCondition scanCondition) => Setting.ScanCondition = Clone(scanCondition);
        public List<TVChannel> GetTVChannels() => Clone(Setting.CPAFileFormatTVChannels);
        public void SetTVChannels(List<TVChannel> tvChannels) => Setting.CPAFileFormatTVChannels = Clone(tvChannels);
        /// <summary>
        /// Integers need no deep copy, so a new list is enough.
        /// </summary>
        public List<int> GetOtherWirelessDeviceFrequencies() => new List<int>(Setting.CPAFileOtherWirelessDeviceFrequencies);
        public void SetOtherWirelessDeviceFrequencies(List<int> otherWirelessDeviceFrequencies) => Setting.CPAFileOtherWirelessDeviceFrequencies = new List<int>(otherWirelessDeviceFrequencies);
        public List<ScanResult> GetScanResults() => Clone(Setting.CPAFileFormatScanResults);
        public void SetScanResults(List<ScanResult> scanResults) => Setting.CPAFileFormatScanResults = Clone(scanResults);
        public List<TargetBand> GetTargetBands() => Clone(Setting.CPAFileFormatTargetBands);
        public void SetTargetBands(List<TargetBand> targetBands) => Setting.CPAFileFormatTargetBands = Clone(targetBands);
        public PlanType GetPlanType() => Setting.PlanType;

        public void SetPlanType(PlanType planType)
        {
            lock (this)
            {
                Setting.PlanType = planType;
                // The provider's plan mode follows the plan type, so the next availability query
                // already uses the new plan's channels.
                ApplyPlanMode();
            }
        }

        public bool LoadUserDefineChannelPlan(string filePath)
        {
            List<float> frequencies;
            try
            {
                // ToList runs the whole parse inside the try, so format errors found late in the
                // file are still caught here.
                frequencies = UserDefineChannelPlan.Parse(filePath).ToList();
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is OverflowException || e is UnauthorizedAccessException)
            {
                // Only I/O, format, overflow and access errors turn into false. The setting is
                // then left unchanged, and any other exception propagates.
                return false;
            }
            // Only the file name is kept, and the frequency list is replaced as a whole.
            Setting.UserDefineInfo.FileName = Path.GetFileName(filePath);
            Setting.UserDefineInfo.Frequencies = frequencies;
            return true;
        }

        #endregion

        #region Channel plan

        /// <summary>
        /// Splits the channels of the current plan in the band into those the avoid condition leaves free and
        /// those it disables (see the class remarks).
        /// </summary>
        public void GetAvailableCPAFormatItems(byte bandCode, ref List<ICPAFormatItem> cpaFormatItems, ref List<ICPAFormatItem> disabledItems)
        {
            lock (this)
            {
                // The candidates are materialised once, so both lists are drawn from the same set.
                var planItems = GetPlanCPAFormatItems(bandCode).ToList();
                // The predicate captures the avoid data as they are at this moment.
                var isAvoided = CreateAvoidPredicate();
                // The incoming ref values are ignored and replaced. Each candidate ends up in
                // exactly one of the two lists.
                cpaFormatItems = planItems.Where(item => !isAvoided(item.Frequency)).ToList();
                disabledItems = planItems.Where(item => isAvoided(item.Frequency)).ToList();
            }
        }

        public List<ChannelPlanSummary> GetAvailableChannelPlanSummaries()
        {
            // Returns a new list, but the ChannelPlanSummary objects in it are the same instances
            // the setting holds.
            return new List<ChannelPlanSummary>(Setting.AvailableChannelPlanSummaries);
        }

        public void ClearChannelPlanSummaries()
        {
            // Both the available list and the full list are emptied. The graph data are not
            // refilled.
            Setting.AvailableChannelPlanSummaries.Clear();
            Setting.CPAFileAllChannelPlanSummaries.Clear();
        }

        public void SetAvailableChannelPlanByCPAFormatItems(List<ICPAFormatItem> cpaFormatItems)
        {
            Setting.AvailableChannelPlanSummaries = ToChannelPlanSummaries(cpaFormatItems);
        }

        public void SetAllChannelPlanSummariesByCPAFormatItems(List<ICPAFormatItem> cpaFormatItems)
        {
            Setting.CPAFileAllChannelPlanSummaries = ToChannelPlanSummaries(cpaFormatItems);
        }

        /// <summary>
        /// One context per available channel, with every region and band block the channel belongs to.
        /// </summary>
        public IEnumerable<ICPAChannelContext> GenerateAvailableChannels()
        {
            var contexts = new List<ICPAChannelContext>();
            var channels = GetAvailableChannelPlanSummaries()
                .GroupBy(summary => new { summary.BandCode, summary.CPAGpIndex, summary.GpIndex, summary.ChIndex });
            foreach (var channel in channels)
            {
                var key = channel.Key;
                // Every format item of the band with these indices is fetched, whatever
                // destination it belongs to.
                var items = ChannelPlanDataProvider.GetCPAFormatItems(key.BandCode,
                    item => item.CPAGroupIndex == key.CPAGpIndex && item.GroupIndex == key.GpIndex && item.ChannelIndex == key.ChIndex).ToList();
                // A key with no matching item under the current plan mode yields no context.
                if (items.Count == 0)
                {
                    continue;
                }
                // The band, group and channel data and the memo are taken from the first matching
                // item.
                var first = items[0];
                // One band block context is made for each distinct pair of destination and band
                // block among the matches.
                var bandBlockContexts = items
                    .Select(item => new { item.SimukeCode, item.SimukeName, item.BandBlockCode, item.BandBlockName })
                    .Distinct()
                    .Select(x => (ICPABandBlockContext)new CPABandBlockContext(new DestinationInfo((DestinationCode)x.SimukeCode, x.SimukeName),
                                                                               new BandBlockInfo((BandBlockCode)x.BandBlockCode, x.BandBlockName)));
                contexts.Add(new CPAChannelContext(bandBlockContexts,
                                                   new BandInfo((BandCode)first.BandCode, first.BandName),
                                                   new GroupInfo((byte)first.GroupIndex, first.GroupName),
                                                   new ChannelInfo((ushort)first.ChannelIndex, first.ChannelName, first.Frequency),
                                                   first.GroupMemo));
            }
            return contexts;
        }

        /// <summary>
        /// The bands that the registered receivers can use; empty when no receiver is registered.
        /// </summary>
        public void UpdateCheckedBandCodeList(IConfiguration configuration, ITargetBandDatabase targetBandDatabase)
        {
            // Uses the configuration and database passed in, not the ones this instance holds.
            ShouldCheckedBandCodeList = MakeCheckedBandCodeList(configuration, targetBandDatabase);
        }

        /// <summary>
        /// False until the list has been made once.
        /// </summary>
        public bool IsChangedCheckedBandCodeList(IConfiguration configuration, ITargetBandDatabase targetBandDatabase)
        {
            if (ShouldCheckedBandCodeList == null)
            {
                return false;
            }
            var bandCodes = MakeCheckedBandCodeList(configuration, targetBandDatabase);
            // Both lists hold distinct codes, so equal counts with no new code mean the same set
            // in any order. For example, [1,2] against [2,1] is unchanged, and [1,2] against [1,3]
            // is changed.
            return bandCodes.Count != ShouldCheckedBandCodeList.Count || bandCodes.Except(ShouldCheckedBandCodeList).Any();
        }

        private static List<byte> MakeCheckedBandCodeList(IConfiguration configuration, ITargetBandDatabase targetBandDatabase)
        {
            // Destination codes of every registered DWR receiver, fetched from the global device
            // repository on each call.
            var simukeCodes = ServiceLocator.GetInstance<IDeviceRepository>()
                .FindDevices(device => device.Type == DeviceType.DWR)
                .OfType<IReceiver>()
                .Select(receiver => (byte)receiver.Destination().Code)
                .ToList();
            // Keeps the band codes of table items whose simuke matches a receiver. With receivers
            // of destination 3 and items (3, band 1), (3, band 2) and (5, band 3), the result is
            // [1, 2].
            return targetBandDatabase.Lookup(configuration.Location)
                .Where(item => simukeCodes.Contains(item.SimukeCode))
                .Select(item => item.BandCode)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The channels of the band that the current plan offers: the preset groups of the plan, the channels
        /// of the user defined frequencies, or the channels read from a CPA file.
        /// </summary>
        private IEnumerable<ICPAFormatItem> GetPlanCPAFormatItems(byte bandCode)
        {
            switch (Setting.PlanType)
            {
                case PlanType.UserDefinePlan:
                    // Each user frequency maps to this band's item at that frequency. Frequencies
                    // that give no item are dropped.
                    return Setting.UserDefineInfo.Frequencies
                        .Select(frequency => ChannelPlanDataProvider.GetCPAFormatItemByFrequency(bandCode, frequency))
                        .Where(item => item != null);
                case PlanType.LOAD_FROM_CPA_FILE:
                    // The saved summaries of the band are looked up again, and any the provider
                    // does not find are dropped.
                    return Setting.LoadedCPAFileChannelPlanSummaries
                        .Where(summary => summary.BandCode == bandCode)
                        .Select(summary => ChannelPlanDataProvider.GetCPAFormatItem(bandCode, summary.SimukeCode, summary.CPAGpIndex, summary.ChIndex, summary.GpIndex))
                        .Where(item => item != null);
                default:
                    // A preset plan takes every item the provider offers for the band under its
                    // current plan mode.
                    return ChannelPlanDataProvider.GetCPAFormatItems(bandCode);
            }
        }

        /// <summary>
        /// A frequency (MHz) is avoided when it lies within a guard band of the current avoid condition.
        /// </summary>
        private Func<float, bool> CreateAvoidPredicate()
        {
            var avoid = Setting.AvoidCondition;
            // Guard bands are compared in kHz, and TV start and end are in MHz times 1000. A TV
            // channel from 470 to 476 with GuardTV 500 covers 469500 to 476500, so a channel at
            // 476400 kHz is avoided and one at 476600 kHz is not. A null list means the TV rule is
            // off.
            var tvRanges = avoid.CheckTV ? GetActiveTVChannelItems().Select(tv => new { Low = tv.StartFrequency * 1000 - avoid.GuardTV, High = tv.EndFrequency * 1000 + avoid.GuardTV }).ToList() : null;
            // The other two rules use an empty list when they are off, so their Any is simply
            // false.
            var others = avoid.CheckOther ? Setting.CPAFileOtherWirelessDeviceFrequencies.ToList() : new List<int>();
            // Only scan results at or above the detect threshold count. With a threshold of 30, a
            // result at level 29 is ignored.
            var detected = avoid.CheckScan
                ? Setting.CPAFileFormatScanResults.Where(result => result.RFLevel >= Setting.ScanCondition.DetectThresholdLevel).Select(result => result.Frequency).ToList()
                : new List<int>();
            return frequencyMHz =>
            {
                var kHz = FrequencyUtility.ConvertToKHz(frequencyMHz);
                // Bounds are inclusive in every rule. With GuardOther 250 and another system at
                // 500000 kHz, both 499750 and 500250 are avoided.
                return (tvRanges != null && tvRanges.Any(range => range.Low <= kHz && kHz <= range.High))
                    || others.Any(other => Math.Abs(kHz - other) <= avoid.GuardOther)
                    || detected.Any(scanned => Math.Abs(kHz - scanned) <= avoid.GuardScan);
            };
        }

        /// <summary>
        /// The TV channel table entries of the active TV channels; the table is read only when there are some.
        /// </summary>
        private IEnumerable<TVChannelItem> GetActiveTVChannelItems()
        {
            // With no active TV channels, the table is not read at all.
            if (Setting.CPAFileFormatTVChannels.Count == 0)
            {
                return new TVChannelItem[0];
            }
            if (tvChannelItems == null)
            {
                // Read once and cached, so later calls do not read Configuration.Location again.
                tvChannelItems = TVChannelDatabase.Lookup(Configuration.Location).ToList();
            }
            // Matches on TvIndex only and takes the first table entry. Indices missing from the
            // table are dropped.
            return Setting.CPAFileFormatTVChannels
                .Select(tvChannel => tvChannelItems.FirstOrDefault(item => item.TVIndex == tvChannel.TvIndex))
                .Where(item => item != null)
                .ToList();
        }

        private static List<ChannelPlanSummary> ToChannelPlanSummaries(IEnumerable<ICPAFormatItem> cpaFormatItems)
        {
            // The group and channel indices are narrowed to the summary's byte and ushort fields.
            return cpaFormatItems.Select(item => new ChannelPlanSummary
            {
                BandCode = item.BandCode,
                SimukeCode = item.SimukeCode,
                CPAGpIndex = (byte)item.CPAGroupIndex,
                GpIndex = (byte)item.GroupIndex,
                ChIndex = (ushort)item.ChannelIndex,
            }).ToList();
        }

        /// <summary>
        /// The channel plan data provider filters by the plan; a plan read from a CPA file filters by the plan
        /// it was made with.
        /// </summary>
        private void ApplyPlanMode()
        {
            ChannelPlanDataProvider.PlanMode = Setting.PlanType == PlanType.LOAD_FROM_CPA_FILE
                ? Setting.LoadedPlanType.ToPlanMode()
                : Setting.PlanType.ToPlanMode();
        }

        #endregion

        #region Graph data

        private void FillGraphData()
        {
            // The lists are refilled first and the three change notices follow, so listeners are
            // notified only after every list is filled.
            FillGraphData(GraphData);
            GraphData.OnOtherWirelessSystemFrequenciesChanged();
            GraphData.OnDetectedScanResultsChanged();
            GraphData.OnAvailableOrDisabledChannelFrequenciesChanged();
        }

        /// <summary>
        /// Draws the current data into the graph data; the available channels only once step 7 is done.
        /// </summary>
        private void FillGraphData(CPAGraphData graphData)
        {
            // Every list is cleared before it is refilled, so repeated fills do not add up.
            graphData.ActiveTVChannels.Clear();
            foreach (var item in GetActiveTVChannelItems())
            {
                graphData.ActiveTVChannels.Add(item);
            }
            graphData.OtherWirelessSystemFrequencies.Clear();
            // Other system frequencies are stored in kHz and drawn in MHz.
            graphData.OtherWirelessSystemFrequencies.AddRange(Setting.CPAFileOtherWirelessDeviceFrequencies.Select(frequency => frequency.ConvertToMHz()));
            graphData.DetectedScanResults.Clear();
            graphData.DetectedScanResults.AddRange(Setting.CPAFileFormatScanResults);
            // Guard bands are converted from kHz to MHz for drawing.
            graphData.GuardBands[CPAGraphConstants.GUARDBAND_INDEX_ACTIVE_TV] = Setting.AvoidCondition.GuardTV.ConvertToMHz();
            graphData.GuardBands[CPAGraphConstants.GUARDBAND_INDEX_OTHER_WIRELESS] = Setting.AvoidCondition.GuardOther.ConvertToMHz();
            graphData.GuardBands[CPAGraphConstants.GUARDBAND_INDEX_DETECTED_SPECTRUM] = Setting.AvoidCondition.GuardScan.ConvertToMHz();
            // The threshold is narrowed to a byte.
            graphData.DetectThresholdLevel[0] = (byte)Setting.ScanCondition.DetectThresholdLevel;

            graphData.AvailableChannelFrequencies.Clear();
            graphData.DisabledChannelFrequencies.Clear();
            // Both channel lists stay empty until step 7 is finished.
            if (Setting.ProgressStatusStep7Finished)
            {
                // A frequency offered on several channels is drawn only once.
                graphData.AvailableChannelFrequencies.AddRange(GenerateAvailableChannels().Select(channel => channel.Channel.Frequency).Distinct());
                // The disabled channels of the groups chosen in step 7.
                var disabled = new List<double>();
                foreach (var targetBand in Setting.CPAFileFormatTargetBands)
                {
                    List<ICPAFormatItem> availableItems = null, disabledItems = null;
                    GetAvailableCPAFormatItems(targetBand.BandCode, ref availableItems, ref disabledItems);
                    // Matches on band and CPA group only, so every disabled channel of a chosen
                    // group is drawn, whatever its group or channel index.
                    disabled.AddRange(disabledItems
                        .Where(item => Setting.CPAFileAllChannelPlanSummaries.Any(summary => summary.BandCode == item.BandCode && summary.CPAGpIndex == item.CPAGroupIndex))
                        .Select(item => (double)item.Frequency));
                }
                graphData.DisabledChannelFrequencies.AddRange(disabled.Distinct());
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Deep copy through serialization; every CPA data type is [Serializable].
        /// </summary>
        private static T Clone<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                // Serialize throws if any object it reaches is not serializable.
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, value);
                // Rewinds the stream so Deserialize reads what Serialize just wrote.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Text of every public property, lists item by item, so that equal data give equal text.
        /// </summary>
        private static string Describe(object value)
        {
            // Strings are handled here, before the IEnumerable branch, so they are not split into
            // characters. Null and an empty string both give empty text, so they compare as equal.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            var enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                // Lists are described item by item, in order, so the same items in another order
                // count as different.
                return "[" + string.Join(",", enumerable.Cast<object>().Select(Describe)) + "]";
            }
            // Only public properties take part, so data held in fields does not affect IsDirty. A
            // ScanCondition(3, 100, 20, true) gives text such as
            // {RepeatCount=3,FrequencyInterval=100,DetectThresholdLevel=20,SleepEnable=True}.
            return "{" + string.Join(",", value.GetType().GetProperties().Select(p => p.Name + "=" + Describe(p.GetValue(value)))) + "}";
        }

        #endregion
    }
}
