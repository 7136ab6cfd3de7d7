/*
 * Holds RFChartGrapher's graph-save settings as change-notifying properties, loaded from and
 * written back to an IDwlNc settings store. The constructor loads the store through GetDwlNc, so
 * every property except DefaultSaveFolder starts from stored values. PutDwlNc writes them back
 * into the store's General section as 0/1 flags, a five-bit mask and formatted time strings, then
 * calls Save. Every property accessor locks on the instance, and setters raise PropertyChanged
 * only when the value changed, after the lock is released. A DateDirectory that follows the custom
 * save folder is registered with a DateDirectoryUpdater from the service locator at construction
 * and unregistered in Cleanup, so Cleanup must be called when the object is discarded.
 */
using GalaSoft.MvvmLight;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RFChartGrapherのグラフ保存設定を提供する
    /// </summary>
    public class RFChartGrapherSaveSetting : ObservableObject, Internal.IRFChartGrapherSaveSetting, ModelInterfaces.IRFChartGrapherSaveSetting, ICleanup
    {
        /// <summary>
        /// The settings store. It is set once in the constructor, read by GetDwlNc and written by
        /// PutDwlNc, and its General section holds every persisted value.
        /// </summary>
        private IDwlNc dwlNc;

        /// <summary>
        /// コンストラクタ
        /// 
        /// RFChartGrapherのグラフ保存設定を生成する
        /// </summary>
        /// 
        /// <param name="dwlNc">参照するDwlNc</param>
        public RFChartGrapherSaveSetting(IDwlNc dwlNc)
            : this(dwlNc, ServiceLocator.GetInstance<IEngine>())
        {
        }

        #region 自動保存設定

        // 自動保存の有効かどうか
        private bool autoSaveEnabled = false;

        // 自動保存設定
        private RFChartGrapherSaveTiming saveTiming = RFChartGrapherSaveTiming.AbsoluteTime;

        // インターバル時間
        private RFChartGrapherSaveTimeInfo intervalTime = new RFChartGrapherSaveTimeInfo(0, 0);

        // 絶対時間1設定
        private bool absoluteTime1Enabled = false;
        /// <summary>
        /// Each absolute-time slot has an enabled flag and a time. The five flags share one integer
        /// bitmask in the store, while the times are stored separately. The setters read Hours and
        /// Minutes of the current value before replacing it, so these fields start at 0:00 rather
        /// than unset.
        /// </summary>
        private RFChartGrapherSaveTimeInfo absoluteTime1 = new RFChartGrapherSaveTimeInfo(0, 0);

        // 絶対時間2設定
        private bool absoluteTime2Enabled = false;
        private RFChartGrapherSaveTimeInfo absoluteTime2 = new RFChartGrapherSaveTimeInfo(0, 0);

        // 絶対時間3設定
        private bool absoluteTime3Enabled = false;
        private RFChartGrapherSaveTimeInfo absoluteTime3 = new RFChartGrapherSaveTimeInfo(0, 0);

        // 絶対時間4設定
        private bool absoluteTime4Enabled = false;
        private RFChartGrapherSaveTimeInfo absoluteTime4 = new RFChartGrapherSaveTimeInfo(0, 0);

        // 絶対時間5設定
        private bool absoluteTime5Enabled = false;
        private RFChartGrapherSaveTimeInfo absoluteTime5 = new RFChartGrapherSaveTimeInfo(0, 0);

        #endregion

        #region 保存先設定

        // デフォルト保存先
        private string defaultSaveFolder = "";

        // カスタム保存機能を有効にするかどうか
        private bool customSaveFolderEnabled = false;

        // カスタム保存先
        private string customSaveFolder = "";

        #endregion

        #region その他設定

        // グラフ保存完了後に、グラフをクリアするかどうか
        private bool clearGraphAfterSavingFilesEnabled;

        // グラフ保存時にCSVファイルを出力するかどうか
        private bool _outputCSVFilesEnabled;

        #endregion

        /// <summary>
        /// The order matters here. The DateDirectory must exist before GetDwlNc runs, because
        /// loading CustomSaveFolder goes through its setter, which writes the directory's
        /// BaseDirectoryPath. The registration at the end is undone only by Cleanup.
        /// </summary>
        public RFChartGrapherSaveSetting(IDwlNc iDwlNc, IEngine engine)
        {
            this.dwlNc = iDwlNc;
            this.Engine = engine;
            // This is created before GetDwlNc so the CustomSaveFolder setter has a target for the
            // base path it copies across.
            this.CustomSaveFolderDateDirectory = new DateDirectory();
            // Loads the stored values through the public setters, so PropertyChanged is raised for
            // each value that differs from the field default. No handler can be attached yet while
            // the constructor runs.
            this.GetDwlNc();
            // Registers the same DateDirectory instance that Cleanup later passes to Unregister.
            // Both calls resolve DateDirectoryUpdater from the ServiceLocator.
            ServiceLocator.GetInstance<DateDirectoryUpdater>()
                       .Register(this.CustomSaveFolderDateDirectory);
        }

        /// <summary>
        /// Taken from the constructor argument. The single-argument constructor resolves it from
        /// the ServiceLocator.
        /// </summary>
        private IEngine Engine { get; }

        /// <inheritdoc cref="ICleanup.Cleanup" />
        public void Cleanup()
        {
            // Removes the registration made in the constructor. It resolves the updater again from
            // the ServiceLocator rather than keeping a reference to it.
            ServiceLocator.GetInstance<DateDirectoryUpdater>()
                       .Unregister(this.CustomSaveFolderDateDirectory);
        }

        /// <summary>
        /// DwlNcにデータを設定する
        /// </summary>
        public void PutDwlNc()
        {
            // Stores 1 when enabled and 0 otherwise. GetDwlNc treats only 1 as enabled, so any
            // other stored value loads as disabled.
            if (!AutoSaveEnabled)
            {
                this.dwlNc.General.RCG_AutoSave = 0;
            }
            else
            {
                this.dwlNc.General.RCG_AutoSave = 1;
            }
            // Interval maps to 0 and any other timing maps to 1. GetDwlNc reverses this with 0
            // giving Interval and anything else giving AbsoluteTime, so both enum values survive a
            // round trip.
            if (SaveTiming == RFChartGrapherSaveTiming.Interval)
            {
                this.dwlNc.General.RCG_SaveTiming = 0;
            }
            else
            {
                this.dwlNc.General.RCG_SaveTiming = 1;
            }

            // The time is stored as text from ToFormattedString. GetDwlNc parses it back with
            // GetHourValueFrom5DigitString and GetMinuteValueFrom5DigitString, so that format and
            // those parsers must stay compatible or times will not reload correctly.
            this.dwlNc.General.RCG_IntervalTime = IntervalTime.ToFormattedString();

            // Packs the five flags into one integer, with slot n setting bit n-1. For example,
            // slots 1, 3 and 5 enabled give 1 + 4 + 16 = 21 (0x15), and all five enabled give 31.
            // GetDwlNc unpacks with the same bit values.
            int absoluteTimeEnabled = 0;
            if (AbsoluteTime1Enabled)
            {
                absoluteTimeEnabled += 1;
            }
            if (AbsoluteTime2Enabled)
            {
                absoluteTimeEnabled += 2;
            }
            if (AbsoluteTime3Enabled)
            {
                absoluteTimeEnabled += 4;
            }
            if (AbsoluteTime4Enabled)
            {
                absoluteTimeEnabled += 8;
            }
            if (AbsoluteTime5Enabled)
            {
                absoluteTimeEnabled += 16;
            }
            this.dwlNc.General.RCG_AbsoluteTime_EnableDisable = absoluteTimeEnabled;

            // All five times are written whether or not their slot is enabled, so a disabled slot
            // keeps its time across save and load.
            this.dwlNc.General.RCG_AbsoluteTime1 = AbsoluteTime1.ToFormattedString();
            this.dwlNc.General.RCG_AbsoluteTime2 = AbsoluteTime2.ToFormattedString();
            this.dwlNc.General.RCG_AbsoluteTime3 = AbsoluteTime3.ToFormattedString();
            this.dwlNc.General.RCG_AbsoluteTime4 = AbsoluteTime4.ToFormattedString();
            this.dwlNc.General.RCG_AbsoluteTime5 = AbsoluteTime5.ToFormattedString();

            // Uses the same 0/1 convention as auto-save. GetDwlNc treats only 1 as enabled.
            if (CustomSaveFolderEnabled)
            {
                this.dwlNc.General.RCG_SaveFolder = 1;
            }
            else
            {
                this.dwlNc.General.RCG_SaveFolder = 0;
            }
            // The custom path is written as the property holds it. DefaultSaveFolder is neither
            // written here nor loaded in GetDwlNc, so it is not persisted through this store.
            this.dwlNc.General.RCG_CustomPath = CustomSaveFolder;

            // Both remaining flags are stored as 1 for true and 0 for false, matching the == 1
            // checks in GetDwlNc.
            this.dwlNc.General.RCG_Other_AfterSavingFiles = ClearGraphAfterSavingFilesEnabled ? 1 : 0;

            this.dwlNc.General.RCG_Other_OutputCSVFiles = OutputCSVFilesEnabled ? 1 : 0;

            // DwlNcに書き込む
            this.dwlNc.Save();
        }

        /// <summary>
        /// Reads every persisted setting from the store through the property setters rather than
        /// the fields. As a result, changes raise PropertyChanged and the CustomSaveFolder setter
        /// keeps the DateDirectory base path in step.
        /// </summary>
        private void GetDwlNc()
        {
            // 自動保存
            AutoSaveEnabled = this.dwlNc.General.RCG_AutoSave == 1;

            // 自動保存の設定
            SaveTiming = this.dwlNc.General.RCG_SaveTiming == 0
                              ? RFChartGrapherSaveTiming.Interval
                              : RFChartGrapherSaveTiming.AbsoluteTime;

            // インターバル時間
            IntervalTime = new RFChartGrapherSaveTimeInfo(
                TimeAndStringConvertUtility.GetHourValueFrom5DigitString(this.dwlNc.General.RCG_IntervalTime),
                TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(this.dwlNc.General.RCG_IntervalTime));

            // 絶対時間の有効/無効
            AbsoluteTime1Enabled = AbsoluteTime2Enabled = AbsoluteTime3Enabled = AbsoluteTime4Enabled = AbsoluteTime5Enabled = false;
            // All five flags were cleared just above, so a slot whose bit is clear ends up false
            // even if it was true before. Each test is a single-bit check. For example, 21 (0x15)
            // has bits 0x01, 0x04 and 0x10 set and enables slots 1, 3 and 5. Bits above 0x10 are
            // ignored.
            int enabled = this.dwlNc.General.RCG_AbsoluteTime_EnableDisable;
            if ((enabled & 0x01) == 1)
            {
                AbsoluteTime1Enabled = true;
            }
            if ((enabled & 0x02) == 2)
            {
                AbsoluteTime2Enabled = true;
            }
            if ((enabled & 0x04) == 4)
            {
                AbsoluteTime3Enabled = true;
            }
            if ((enabled & 0x08) == 8)
            {
                AbsoluteTime4Enabled = true;
            }
            if ((enabled & 0x10) == 0x10)
            {
                AbsoluteTime5Enabled = true;
            }

            // 絶対時間1
            AbsoluteTime1 = new RFChartGrapherSaveTimeInfo(
                TimeAndStringConvertUtility.GetHourValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime1),
                TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime1));

            // 絶対時間2
            AbsoluteTime2 = new RFChartGrapherSaveTimeInfo(
                TimeAndStringConvertUtility.GetHourValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime2),
                TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime2));

            // 絶対時間3
            AbsoluteTime3 = new RFChartGrapherSaveTimeInfo(
                TimeAndStringConvertUtility.GetHourValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime3),
                TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime3));

            // 絶対時間4
            AbsoluteTime4 = new RFChartGrapherSaveTimeInfo(
                TimeAndStringConvertUtility.GetHourValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime4),
                TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime4));

            // 絶対時間5
            AbsoluteTime5 = new RFChartGrapherSaveTimeInfo(
                TimeAndStringConvertUtility.GetHourValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime5),
                TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(this.dwlNc.General.RCG_AbsoluteTime5));

            // 保存先設定
            CustomSaveFolderEnabled = this.dwlNc.General.RCG_SaveFolder == 1;

            // When the loaded path differs from the current one, the setter also copies it into
            // CustomSaveFolderDateDirectory.BaseDirectoryPath.
            CustomSaveFolder = this.dwlNc.General.RCG_CustomPath;

            // Only a stored value of 1 gives true. Zero and any other integer give false.
            ClearGraphAfterSavingFilesEnabled = this.dwlNc.General.RCG_Other_AfterSavingFiles == 1;

            OutputCSVFilesEnabled = this.dwlNc.General.RCG_Other_OutputCSVFiles == 1;
        }

        #region 自動保存設定

        /// <summary>
        /// グラフ保存の自動保存を有効にするかどうか
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public bool AutoSaveEnabled
        {
            // All accessors lock on this same instance, so reads and writes of different
            // properties are serialized against each other as well.
            get
            {
                lock (this)
                {
                    return autoSaveEnabled;
                }
            }

            // The compare and assign happen inside the lock and the notification happens after it
            // is released, so handlers run without the lock held. Setting the current value again
            // changes nothing and raises no event.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (autoSaveEnabled != value)
                    {
                        autoSaveEnabled = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AutoSaveEnabled));
                }
            }
        }

        /// <summary>
        /// 自動保存設定
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public RFChartGrapherSaveTiming SaveTiming
        {
            get
            {
                lock (this)
                {
                    return saveTiming;
                }
            }

            // Follows the same pattern, comparing the enum values directly.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (saveTiming != value)
                    {
                        saveTiming = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(SaveTiming));
                }
            }
        }

        /// <summary>
        /// インターバル時間
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public RFChartGrapherSaveTimeInfo IntervalTime
        {
            get
            {
                lock (this)
                {
                    return intervalTime;
                }
            }

            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    // Two time values count as equal when their Hours and Minutes match. Setting a
                    // new 1:30 over an existing 1:30 keeps the old instance and raises no event,
                    // while 1:45 replaces it and notifies.
                    if (intervalTime.Hours != value.Hours || intervalTime.Minutes != value.Minutes)
                    {
                        intervalTime = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(IntervalTime));
                }
            }
        }

        /// <summary>
        /// 絶対時間1を有効にするかどうか
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public bool AbsoluteTime1Enabled
        {
            get
            {
                lock (this)
                {
                    return absoluteTime1Enabled;
                }
            }

            // Same pattern for slot 1's enabled flag, which is bit 0x01 of the stored mask.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime1Enabled != value)
                    {
                        absoluteTime1Enabled = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime1Enabled));
                }
            }
        }

        /// <summary>
        /// 絶対時間1
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public RFChartGrapherSaveTimeInfo AbsoluteTime1
        {
            get
            {
                lock (this)
                {
                    return absoluteTime1;
                }
            }

            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    // Compared by hour and minute like IntervalTime. The same rule applies to the
                    // other four slot times below.
                    if (absoluteTime1.Hours != value.Hours || absoluteTime1.Minutes != value.Minutes)
                    {
                        absoluteTime1 = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime1));
                }
            }
        }

        /// <summary>
        /// 絶対時間2を有効にするかどうか
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public bool AbsoluteTime2Enabled
        {
            get
            {
                lock (this)
                {
                    return absoluteTime2Enabled;
                }
            }

            // Slot 2 flag, stored as bit 0x02 of the mask.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime2Enabled != value)
                    {
                        absoluteTime2Enabled = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime2Enabled));
                }
            }
        }

        /// <summary>
        /// 絶対時間2
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public RFChartGrapherSaveTimeInfo AbsoluteTime2
        {
            get
            {
                lock (this)
                {
                    return absoluteTime2;
                }
            }

            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime2.Hours != value.Hours || absoluteTime2.Minutes != value.Minutes)
                    {
                        absoluteTime2 = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime2));
                }
            }
        }

        /// <summary>
        /// 絶対時間3を有効にするかどうか
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public bool AbsoluteTime3Enabled
        {
            get
            {
                lock (this)
                {
                    return absoluteTime3Enabled;
                }
            }

            // Slot 3 flag, stored as bit 0x04 of the mask.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime3Enabled != value)
                    {
                        absoluteTime3Enabled = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime3Enabled));
                }
            }
        }

        /// <summary>
        /// 絶対時間3
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public RFChartGrapherSaveTimeInfo AbsoluteTime3
        {
            get
            {
                lock (this)
                {
                    return absoluteTime3;
                }
            }

            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime3.Hours != value.Hours || absoluteTime3.Minutes != value.Minutes)
                    {
                        absoluteTime3 = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime3));
                }
            }
        }

        /// <summary>
        /// 絶対時間4を有効にするかどうか
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public bool AbsoluteTime4Enabled
        {
            get
            {
                lock (this)
                {
                    return absoluteTime4Enabled;
                }
            }

            // Slot 4 flag, stored as bit 0x08 of the mask.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime4Enabled != value)
                    {
                        absoluteTime4Enabled = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime4Enabled));
                }
            }
        }

        /// <summary>
        /// 絶対時間4
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public RFChartGrapherSaveTimeInfo AbsoluteTime4
        {
            get
            {
                lock (this)
                {
                    return absoluteTime4;
                }
            }

            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime4.Hours != value.Hours || absoluteTime4.Minutes != value.Minutes)
                    {
                        absoluteTime4 = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime4));
                }
            }
        }

        /// <summary>
        /// 絶対時間5を有効にするかどうか
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public bool AbsoluteTime5Enabled
        {
            get
            {
                lock (this)
                {
                    return absoluteTime5Enabled;
                }
            }

            // Slot 5 flag, stored as bit 0x10 of the mask.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime5Enabled != value)
                    {
                        absoluteTime5Enabled = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime5Enabled));
                }
            }
        }

        /// <summary>
        /// 絶対時間5
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public RFChartGrapherSaveTimeInfo AbsoluteTime5
        {
            get
            {
                lock (this)
                {
                    return absoluteTime5;
                }
            }

            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (absoluteTime5.Hours != value.Hours || absoluteTime5.Minutes != value.Minutes)
                    {
                        absoluteTime5 = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(AbsoluteTime5));
                }
            }
        }

        #endregion

        #region 保存先設定

        /// <summary>
        /// カスタム保存先を有効にするかどうか
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public bool CustomSaveFolderEnabled
        {
            get
            {
                lock (this)
                {
                    return customSaveFolderEnabled;
                }
            }

            // Switches the stored RCG_SaveFolder value between 1 and 0 when PutDwlNc runs.
            // Changing it here does not touch the DateDirectory.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (customSaveFolderEnabled != value)
                    {
                        customSaveFolderEnabled = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(CustomSaveFolderEnabled));
                }
            }
        }

        /// <summary>
        /// デフォルト保存先
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public string DefaultSaveFolder
        {
            get
            {
                lock (this)
                {
                    return defaultSaveFolder;
                }
            }

            // Strings compare by value here, so assigning an equal string raises nothing. This
            // value starts empty and is set only by callers, never from the store.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (defaultSaveFolder != value)
                    {
                        defaultSaveFolder = value;
                        notifyPropertyChanged = true;
                    }
                }
                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(DefaultSaveFolder));
                }
            }
        }

        /// <summary>
        /// カスタム保存先
        /// 
        /// PropertyChanged通知を行う
        /// </summary>
        public string CustomSaveFolder
        {
            get
            {
                lock (this)
                {
                    return customSaveFolder;
                }
            }

            // A change updates the field and, after the lock is released, the DateDirectory base
            // path.
            set
            {
                bool notifyPropertyChanged = false;
                lock (this)
                {
                    if (customSaveFolder != value)
                    {
                        customSaveFolder = value;
                        notifyPropertyChanged = true;
                    }
                }

                if (notifyPropertyChanged)
                {
                    // The path is read back through the getter, which takes the lock again. If
                    // another thread changed the folder in between, the newer value is the one
                    // copied to the DateDirectory.
                    RaisePropertyChanged(nameof(CustomSaveFolder));
                    // DateDirectoryのBaseDirectoryを更新
                    this.CustomSaveFolderDateDirectory.BaseDirectoryPath = CustomSaveFolder;
                }
            }
        }
        #endregion

        #region その他設定

        /// <summary>
        /// グラフ保存完了後に、グラフをクリアするかどうか
        /// PropertyChanged通知を行う
        /// </summary>
        public bool ClearGraphAfterSavingFilesEnabled
        {
            get
            {
                lock (this)
                {
                    return clearGraphAfterSavingFilesEnabled;
                }
            }

            // Stored as RCG_Other_AfterSavingFiles with the 1/0 convention. Only changes raise a
            // notification.
            set
            {
                bool notifyPropertyChanged = false;
                lock (this)
                {
                    if (clearGraphAfterSavingFilesEnabled != value)
                    {
                        clearGraphAfterSavingFilesEnabled = value;
                        notifyPropertyChanged = true;
                    }
                }

                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(ClearGraphAfterSavingFilesEnabled));
                }
            }
        }

        /// <summary>
        /// グラフ保存時にCSVファイルを出力するかどうか
        /// PropertyChanged通知を行う
        /// </summary>
        public bool OutputCSVFilesEnabled
        {
            get
            {
                lock (this)
                {
                    return _outputCSVFilesEnabled;
                }
            }

            // Stored as RCG_Other_OutputCSVFiles with the 1/0 convention. Only changes raise a
            // notification.
            set
            {
                var notifyPropertyChanged = false;
                lock (this)
                {
                    if (_outputCSVFilesEnabled != value)
                    {
                        _outputCSVFilesEnabled = value;
                        notifyPropertyChanged = true;
                    }
                }

                if (notifyPropertyChanged)
                {
                    RaisePropertyChanged(nameof(OutputCSVFilesEnabled));
                }
            }
        }

        #endregion

        /// <inheritdoc cref="Internal.IRFChartGrapherSaveSetting.CustomSaveDateFolder" />
        public string CustomSaveDateFolder
        {
            // Returns the DateDirectory's Path, whose base is kept equal to CustomSaveFolder by
            // that property's setter. This property has no setter and raises no PropertyChanged of
            // its own.
            get
            {
                lock (this)
                {
                    return this.CustomSaveFolderDateDirectory.Path;
                }
            }
        }

        /// <summary>
        /// カスタム保存先
        /// </summary>
        private DateDirectory CustomSaveFolderDateDirectory { get; }
    }
}
