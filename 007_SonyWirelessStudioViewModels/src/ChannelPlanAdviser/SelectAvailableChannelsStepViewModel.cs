/*
 * Lets the user pick a channel-plan source and, for each target band, one channel group to use.
 * The outer view model keeps five check flags in line with a PlanType so that only the flag
 * matching the current type is set. A plan-type change, a completion change, a file load or a
 * user-define file pick rebuilds the rows through InitializeListItems. That method asks the data
 * manager for each band's available and disabled items, splits them into parallel group lists,
 * orders them and wraps them in AvailableChannelsRowItem objects. Each row turns its groups into
 * combo-box names and reports what its selected entry holds. When any row's selected index
 * changes, the total is recounted and the selection is pushed to the data manager, the summaries
 * and the graph data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser {
    /// <summary>
    /// ViewModel類 Step7「SELECT AVAILABLE CHANNELS」用
    /// </summary>
    public class SelectAvailableChannelsStepViewModel : StepViewModel {

        // ロガー
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodInfo.GetCurrentMethod().DeclaringType);

        // 使用しない状態のリスト表示
        private static readonly String DO_NOT_USE = "Do Not Use";
        /// <summary>
        /// Both strings are compared by exact equality against combo-box entries. DO_NOT_USE is
        /// appended after the group entries. NO_AVAILABLE_CHANNEL is either a whole entry or a
        /// suffix after a group name, and only the whole-entry form is treated as "nothing
        /// selected".
        /// </summary>
        private static readonly String NO_AVAILABLE_CHANNEL = "No available channel";

#region AvailableChannelsRowItem
        /// <summary>
        /// 使用可能チャネルリスト行Itemクラス
        /// </summary>
        public class AvailableChannelsRowItem : ObservableObject {
            /// <summary>
            /// ReceiverItem
            /// </summary>
            String receiverModel;

            /// <summary>
            /// Band
            /// </summary>
            String band;

            /// <summary>
            /// GP/CHの状態名一覧
            /// </summary>
            private ObservableCollection<String> gpChNames;

            /// <summary>
            /// 選択中のGP/CHインデックス
            /// </summary>
            private Int32 selectedGpChIndex;

            /// <summary>
            /// 使用可能なGPおよびそれらに属するCPAフォーマットアイテム
            /// </summary>
            List<IEnumerable<ICPAFormatItem>> availableChannelsList;
            /// <summary>
            /// 使用可であっても、その時点では使用不可となっているGPおよびそれらに属するCPAフォーマットアイテム
            /// </summary>
            public List<IEnumerable<ICPAFormatItem>> DisabledChannelsList { get; set; }

            /// <summary>
            /// IsGpEnabled
            /// </summary>
            private bool isGpEnabled;
            /// <summary>
            /// IsGpEnabled
            /// </summary>
            public bool IsGpEnabled {
                get {
                    return this.isGpEnabled;
                }
                set {
                    // Notifies only on a real change. InitializeListItems may set it twice for one
                    // row (from the plan type, then false when the row has no groups) before the
                    // row is added to the list.
                    if(this.isGpEnabled != value) {
                        this.isGpEnabled = value;
                        RaisePropertyChanged("IsGpEnabled");
                    }
                }
            }

            /// <summary>
            /// 使用可能チャネルリスト行アイテム コンストラクタ
            /// </summary>
            public AvailableChannelsRowItem() {
                // The name list starts empty and is replaced as a whole when AvailableChannelsList
                // is assigned; SelectedGpChIndex stays 0, so the first group is the default
                // choice.
                this.GpChNames = new ObservableCollection<String>();
            }

            /// <summary>
            /// ReceiverItem
            /// </summary>
            public String ReceiverModel {
                get {
                    return this.receiverModel;
                }
                set {
                    if(this.receiverModel != value) {
                        this.receiverModel = value;
                        this.RaisePropertyChanged("ReceiverModel");
                    }
                }
            }

            /// <summary>
            /// Band
            /// </summary>
            public String Band {
                get {
                    return this.band;
                }
                set {
                    this.band = value;
                    this.RaisePropertyChanged("Band");
                }
            }

            /// <summary>
            /// GP/CHの状態名一覧 (ComboBox.ItemsSource)
            /// </summary>
            public ObservableCollection<String> GpChNames {
                get {
                    return this.gpChNames;
                }
                set {
                    // Raises no change notification. InitializeListItems gives each row its names
                    // (through AvailableChannelsList) before adding the row to
                    // AvailableChannelsRowItems.
                    this.gpChNames = value;
                }
            }

            /// <summary>
            /// 選択中のGP/CHインデックス (ComboBox.SelectedIndex)
            /// </summary>
            public Int32 SelectedGpChIndex {
                get {
                    return this.selectedGpChIndex;
                }
                set {
                    // The value is an index into GpChNames. When there are groups, GpChNames has
                    // one more entry than AvailableChannelsList, and that last entry is "Do Not
                    // Use". The notification raised here is what
                    // AvailableChannelsRowItem_PropertyChanged in the outer class reacts to.
                    if(this.selectedGpChIndex != value) {
                        this.selectedGpChIndex = value;
                        this.RaisePropertyChanged("SelectedGpChIndex");
                    }
                }
            }

            /// <summary>
            /// 使用可能チャネルが記載されたGPのリスト、および、それらに属するCPAフォーマットアイテムのリスト
            /// </summary>
            public List<IEnumerable<ICPAFormatItem>> AvailableChannelsList {
                get {
                    return this.availableChannelsList;
                }
                set {
                    // Reference comparison, so names are rebuilt only when a different list
                    // instance is assigned. The loop indexes DisabledChannelsList[i] for every
                    // empty available group, so DisabledChannelsList must be assigned first, with
                    // entries parallel to this list.
                    if(this.availableChannelsList != value) {
                        this.availableChannelsList = value;
                        ObservableCollection<String> gpChNamesTemp = new ObservableCollection<String>();
                        for(Int32 i = 0; i < this.availableChannelsList.Count; i++) {
                            IEnumerable<ICPAFormatItem> available = this.availableChannelsList[i];
                            // Example: available counts [4, 0], with the second group having
                            // disabled items in group "G2". The names become "G1 / 4ch", "G2 / No
                            // available channel", "Do Not Use". With IsUserDefine set, each group
                            // name is replaced by "User define".
                            if(available.Count() > 0) {
                                // 使用可能GP
                                String names = String.Format("{0} / {1}ch",
                                                              this.IsUserDefine ? "User define" : (available).ElementAt(0).GroupName,
                                                              available.Count());
                                gpChNamesTemp.Add(names);
                            } else {
                                // 使用不可能GP
                                IEnumerable<ICPAFormatItem> disabled = this.DisabledChannelsList[i];
                                String names = null;
                                if(disabled.Count() > 0) {
                                    names = String.Format("{0} / {1}",
                                                          this.IsUserDefine ? "User define" : (disabled).ElementAt(0).GroupName,
                                                          NO_AVAILABLE_CHANNEL);
                                } else {
                                    // A group with neither available nor disabled items gets the
                                    // bare NO_AVAILABLE_CHANNEL text, which
                                    // GetCurrentAvailableChannelCount treats as an empty
                                    // selection.
                                    names = NO_AVAILABLE_CHANNEL;
                                }
                                gpChNamesTemp.Add(names);
                            }
                        }
                        // With at least one group, "Do Not Use" is added as the last entry. With
                        // no groups, the only entry is NO_AVAILABLE_CHANNEL, so index 0 still
                        // names something.
                        if(gpChNamesTemp.Count > 0) {
                            gpChNamesTemp.Add(DO_NOT_USE);
                        } else {
                            gpChNamesTemp.Add(NO_AVAILABLE_CHANNEL);
                        }
                        this.GpChNames = gpChNamesTemp;
                    }
                }
            }

            /// <summary>
            /// 現在の利用可能チャネル数 取得
            /// </summary>
            /// <returns>現在の利用可能チャネル数</returns>
            public Int32 GetCurrentAvailableChannelCount() {
                // Works only when SelectedGpChIndex lies within GpChNames. The two sentinel names
                // yield 0 before any group list is indexed, since the "Do Not Use" index equals
                // the group count and has no group behind it.
                String currentGpChName = this.GpChNames[this.SelectedGpChIndex];
                if(currentGpChName == SelectAvailableChannelsStepViewModel.DO_NOT_USE || currentGpChName == SelectAvailableChannelsStepViewModel.NO_AVAILABLE_CHANNEL) {
                    return 0;
                }

                // Example: names "G1 / 4ch", "G2 / 2ch", "Do Not Use" with index 1 gives 2, the
                // element count of the second group. A group shown as "G2 / No available channel"
                // also reaches this line and gives 0.
                Int32 count = this.AvailableChannelsList.ElementAt(this.SelectedGpChIndex).Count();

                return count;
            }

            /// <summary>
            /// 現在の利用可能チャネルリスト 取得
            /// </summary>
            /// <param name="cpaFormatItems">利用可能チャネルリスト</param>
            public void GetCurrentAvailableChannels(ref IEnumerable<ICPAFormatItem> cpaFormatItems) {
                // The ref argument is left untouched when the selection holds no channels, so
                // callers pass null in and check for null afterwards.
                if(this.GetCurrentAvailableChannelCount() > 0) {
                    cpaFormatItems = this.AvailableChannelsList.ElementAt(this.SelectedGpChIndex);
                }
            }

            /// <summary>
            /// 現在、使用不可となっているGPに属するCPAフォーマットアイテムリストに含まれる周波数リストの取得
            /// </summary>
            /// <returns>周波数リスト</returns>
            public List<Double> GetCurrentDisabledFrequencies() {
                var ret = new List<Double>();
                // The bounds check covers the "Do Not Use" index, which equals the group count;
                // for it, an empty list is returned.
                if(this.DisabledChannelsList.Count > this.SelectedGpChIndex) {
                    ret = this.DisabledChannelsList.ElementAt(this.SelectedGpChIndex).Select<ICPAFormatItem, Double>(item => item.Frequency).ToList();
                }
                return ret;
            }

            /// <summary>
            /// 現在の全チャネルリスト 取得
            /// </summary>
            /// <param name="cpaFormatItems">全チャネルリスト</param>
            public void GetCurrentAllChannels(out List<ICPAFormatItem> cpaFormatItems) {
                cpaFormatItems = new List<ICPAFormatItem>();
                if(this.GetCurrentAvailableChannelCount() > 0) {
                    // Both parts are added only for a real group index: the available part when it
                    // has channels, the disabled part whenever the index is inside the disabled
                    // list.
                    cpaFormatItems.AddRange(this.AvailableChannelsList.ElementAt(this.SelectedGpChIndex));
                }
                if(this.DisabledChannelsList.Count > this.SelectedGpChIndex) {
                    cpaFormatItems.AddRange(this.DisabledChannelsList.ElementAt(this.SelectedGpChIndex));
                }
                // Duplicates are removed by the items' own equality, then the list is ordered by
                // ascending Frequency. The comparer returns 0 for equal frequencies, and List.Sort
                // does not keep the input order of such ties.
                cpaFormatItems = cpaFormatItems.Distinct().ToList();
                cpaFormatItems.Sort(delegate(ICPAFormatItem x, ICPAFormatItem y) {
                    if(x.Frequency < y.Frequency) {
                        return -1;
                    } else if(x.Frequency == y.Frequency) {
                        return 0;
                    } else {
                        return 1;
                    }
                });
            }

            /// <summary>
            /// 現在のCPAグループインデックス 取得
            /// </summary>
            /// <returns>CPAグループインデックス</returns>
            public Int32 GetCurrentCPAGroupIndex() {
                // Returns the CPAGroupIndex of the selected group's first available item. If that
                // group has none, the first disabled item is used instead.
                if(this.GetCurrentAvailableChannelCount() > 0) {
                    IEnumerable<ICPAFormatItem> available = this.AvailableChannelsList.ElementAt(this.SelectedGpChIndex);
                    if(available.Count() > 0) {
                        return available.ElementAt(0).CPAGroupIndex;
                    }
                } else if(this.DisabledChannelsList.Count > this.SelectedGpChIndex) {
                    IEnumerable<ICPAFormatItem> disabled = this.DisabledChannelsList.ElementAt(this.SelectedGpChIndex);
                    if(disabled.Count() > 0) {
                        // 基本的にArray空の前提だが、保険のため。
                        return disabled.ElementAt(0).CPAGroupIndex;
                    }
                }
                // -1 means no group: "Do Not Use", the sole NO_AVAILABLE_CHANNEL entry, or a group
                // without any items. InitializeListItems relies on this value when it saves the
                // selection.
                return -1;
            }

            /// <summary>
            /// 「Do Not Use」が選択中かの判定
            /// </summary>
            public bool IsSelectedNoUse() {
                // The Contains test makes rows that offer no "Do Not Use" entry answer false right
                // away.
                if(this.GpChNames.Contains(SelectAvailableChannelsStepViewModel.DO_NOT_USE) &&
                   this.GpChNames[this.SelectedGpChIndex] == SelectAvailableChannelsStepViewModel.DO_NOT_USE) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Read by the AvailableChannelsList setter to show "User define" instead of group
            /// names, so it must be set before that list is assigned.
            /// </summary>
            public bool IsUserDefine { get; set; }
        }
#endregion AvailableChannelsRowItem

        // 周波数計画タイプ
        private PlanType planType;

        // Preset Digital Standard「チェック」フラグ
        private bool presetDigitalStandardChecked = false;

        // Preset Digital High Density「チェック」フラグ
        private bool presetDigitalHighDensityChecked = false;

        // Preset Analog「チェック」フラグ
        private bool presetAnalogChecked = false;

        // Load from CPA File「チェック」フラグ
        private bool loadFromCPAFileChecked = false;

        // User Define「チェック」フラグ
        private bool userDefineChecked = false;

        // User Defineファイル名
        private string userDefineFileName = string.Empty;

        // 使用可能チャネルリスト行Item
        private ObservableCollection<AvailableChannelsRowItem> availableChannelsRowItems = null;

        // 使用可能チャネル総数
        private Int32 totalAvailableChCount;

        /// <summary>
        /// SelectAvailableChannelsStepViewModel クラス コンストラクタ
        /// </summary>
        /// <param name="data">周波数計画アドバイザ共通データ</param>
        /// <param name="cpaDataManager">周波数計画アドバイザデータ管理クラスのインスタンス</param>
        /// <param name="cpaGraphData">周波数計画アドバイザグラフデータ管理クラスのインスタンス</param>
        public SelectAvailableChannelsStepViewModel(CPACommonData data, ICPADataManager cpaDataManager, ICPAGraphData cpaGraphData)
                : base (data, cpaDataManager) {

            // cpaGraphData is checked explicitly here; CPAGraphData is read without a null check
            // in SetAvailableAndDisabledFrequenciesForGraph.
            if(cpaGraphData == null) {
                throw new ArgumentNullException("cpaGraphData");
            }
            this.IsSelectable = true;
            this.DataProvider = cpaDataManager.DataProvider;
            this.CPAGraphData = cpaGraphData;
            this.availableChannelsRowItems = new ObservableCollection<AvailableChannelsRowItem>();
            // Goes through the PlanType setter. This sets the check flags and builds the first
            // rows, unless the manager's type equals the field's default enum value; then the
            // setter sees no change and nothing is built here.
            this.PlanType = CPADataManager.GetPlanType();
        }

        /// <summary>
        /// 周波数計画アドバイザViewModelクラスのクリーンアップ処理
        /// </summary>
        public override void Cleanup() {
            base.Cleanup();

            // Detaches the handler from every current row so that leftover rows no longer push
            // selection changes into the data manager.
            foreach(AvailableChannelsRowItem item in this.availableChannelsRowItems) {
                PropertyChangedEventHelper.Unobserve(item, AvailableChannelsRowItem_PropertyChanged);
            }
        }

        /// <summary>
        /// CPA周波数計画データプロバイダーのフィールド
        /// </summary>
        /// <remarks>CPA周波数計画データプロバイダのインスタンス</remarks>
        private ICPAChannelPlanDataProvider DataProvider { get; }

        /// <summary>
        /// 周波数計画アドバイザグラフ表示領域用のデータの取得
        /// </summary>
        private ICPAGraphData CPAGraphData { get; }

        /// <summary>
        /// 周波数計画タイプ
        /// </summary>
        private PlanType PlanType {
            get {
                return planType;
            }
            set {
                // Only a real change runs OnPlanTypeChanged. Code that must rebuild without a type
                // change, such as OnLoadedCPAFile, calls SetPlanType and InitializeListItems
                // itself.
                if(this.planType != value) {
                    this.planType = value;
                    OnPlanTypeChanged();
                }
            }
        }

        /// <summary>
        /// 周波数計画タイプが変更された際の処理（周波数計画タイププロパティに対するセッタ処理）
        /// 他のproperty変更時の処理は、各propertyに記述する。
        /// </summary>
        private void OnPlanTypeChanged() {

            // All five flags are written, so the one matching the new type is set and the other
            // four are cleared, each raising its own notification. The private setters are used so
            // that the public setters do not assign PlanType again.
            SetPresetDigitalStandardChecked(this.PlanType == PlanType.DigitalStandardPowerPlan);
            SetPresetDigitalHighDensityChecked(this.PlanType == PlanType.DigitalHighDensityPowerPlan);
            SetPresetAnalogChecked(this.PlanType == PlanType.AnalogPlan);
            SetLoadFromCPAFileChecked(this.PlanType == PlanType.LOAD_FROM_CPA_FILE);
            SetUserDefineChecked(this.PlanType == PlanType.UserDefinePlan);

            // The manager must know the new type before InitializeListItems, which reads target
            // bands, available items and CurrentPlanIsLikeUserDefine from it.
            this.CPADataManager.SetPlanType(this.PlanType);
            InitializeListItems();

            // "SELECT AVAILABLE CHANNELS" の設定が変更されたらチャネルの再割り当て実施が必要
            CPACommonData.AssignChannelsToReceiversStepComplete = false;
        }

        /// <summary>
        /// 選択状態
        /// </summary>
        public override bool IsSelected {
            get {
                return base.IsSelected;
            }
            set {
                // Leaving the step (true to false) writes the current row selections to the data
                // manager before the base state changes, so later steps see what was chosen here.
                if(!value && base.IsSelected) {
                    this.CPADataManager.SetAvailableChannelPlanByCPAFormatItems(this.GetAllAvailableCPAFormatItems());
                    this.CPADataManager.SetAllChannelPlanSummariesByCPAFormatItems(this.GetAllCPAFormatItems());
                }

                // Entering the step shows the manager's user-define file name, but only when that
                // name is not null.
                if(value && !base.IsSelected && this.CPADataManager.UserDefineFileName != null) {
                    // chplanファイル名の画面反映は、ステップを選択した時とロードされた時に行う
                    UpdateUserDefineFileNameOnUI();
                }

                base.IsSelected = value;
            }
        }

        /// <summary>
        /// 完了状態
        /// </summary>
        public override bool Complete {
            get {
                return base.Complete;
            }

            set {
                // Falling from complete to incomplete drops the channel-plan summaries built from
                // this step.
                if(base.Complete && !value) {
                    this.CPADataManager.ClearChannelPlanSummaries();
                }

                this.CPACommonData.SelectAvailableChannelsStepComplete = value;

                bool isChanged = !(base.Complete == value);
                // The progress flag is set before the rows are rebuilt below, because
                // SetAvailableAndDisabledFrequenciesForGraph fills the graph only while this flag
                // is true.
                this.CPADataManager.SetProgressStatusStep7(value);

                base.Complete = value;
                // On a real change, the local plan type is brought in line with the manager (which
                // runs OnPlanTypeChanged and its rebuild), and then the rows are rebuilt again
                // here.
                if(isChanged) {
                    if(this.CPADataManager.GetPlanType() != this.PlanType) {
                        PlanType newPlanType = this.CPADataManager.GetPlanType();
                        Log.InfoFormat("PlanType is unmatching. changed from [{0}] to [{1}]", this.PlanType, newPlanType);
                        this.PlanType = newPlanType;
                    }
                    InitializeListItems();
                }
            }
        }

        /// <summary>
        /// Preset Digital StandardチェックボタンのON/OFFフラグ
        /// </summary>
        public bool PresetDigitalStandardChecked {
            get {
                return this.presetDigitalStandardChecked;
            }
            set {
                // The plan type changes only when this flag turns on; turning it off alone leaves
                // PlanType, and so the other flags, as they were. The other four public flag
                // setters work the same way.
                if(SetPresetDigitalStandardChecked(value)) {
                    if(value) {
                        this.PlanType = PlanType.DigitalStandardPowerPlan;
                    }
                }
            }
        }

        /// <summary>
        /// Preset Digital StandardチェックボタンのON/OFFフラグを変更
        /// </summary>
        /// <param name="value">New value</param>
        /// <returns>変化があればtrue、無ければfalse</returns>
        private bool SetPresetDigitalStandardChecked(bool value) {
            // Returns whether the flag changed, so the public setter assigns PlanType only on a
            // real change and no notification is raised for a value that is already set.
            if(this.presetDigitalStandardChecked != value) {
                this.presetDigitalStandardChecked = value;
                this.RaisePropertyChanged("PresetDigitalStandardChecked");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Preset Digital High DensityチェックボタンのON/OFFフラグ
        /// </summary>
        public bool PresetDigitalHighDensityChecked {
            get {
                return this.presetDigitalHighDensityChecked;
            }
            set {
                if(SetPresetDigitalHighDensityChecked(value)) {
                    if(value) {
                        this.PlanType = PlanType.DigitalHighDensityPowerPlan;
                    }
                }
            }
        }

        /// <summary>
        /// Preset Digital High DensityチェックボタンのON/OFFフラグを変更
        /// </summary>
        /// <param name="value">New value</param>
        /// <returns>変化があればtrue、無ければfalse</returns>
        private bool SetPresetDigitalHighDensityChecked(bool value) {
            if(this.presetDigitalHighDensityChecked != value) {
                this.presetDigitalHighDensityChecked = value;
                this.RaisePropertyChanged("PresetDigitalHighDensityChecked");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Preset AnalogチェックボタンのON/OFFフラグ
        /// </summary>
        public bool PresetAnalogChecked {
            get {
                return this.presetAnalogChecked;
            }
            set {
                if(SetPresetAnalogChecked(value)) {
                    if(value) {
                        this.PlanType = PlanType.AnalogPlan;
                    }
                }
            }
        }

        /// <summary>
        /// Preset AnalogチェックボタンのON/OFFフラグを変更
        /// </summary>
        /// <param name="value">New value</param>
        /// <returns>変化があればtrue、無ければfalse</returns>
        private bool SetPresetAnalogChecked(bool value) {
            if(this.presetAnalogChecked != value) {
                this.presetAnalogChecked = value;
                this.RaisePropertyChanged("PresetAnalogChecked");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Load from CPA FileチェックボタンのON/OFFフラグ
        /// </summary>
        public bool LoadFromCPAFileChecked {
            get {
                return this.loadFromCPAFileChecked;
            }
            set {
                if(SetLoadFromCPAFileChecked(value)) {
                    if(value) {
                        this.PlanType = PlanType.LOAD_FROM_CPA_FILE;
                    }
                }
            }
        }

        /// <summary>
        /// Load from CPA FileチェックボタンのON/OFFフラグを変更
        /// </summary>
        /// <param name="value">New value</param>
        /// <returns>変化があればtrue、無ければfalse</returns>
        private bool SetLoadFromCPAFileChecked(bool value) {
            if(this.loadFromCPAFileChecked != value) {
                this.loadFromCPAFileChecked = value;
                this.RaisePropertyChanged("LoadFromCPAFileChecked");
                return true;
            }

            return false;
        }

        /// <summary>
        /// User DefineチェックボタンのON/OFFフラグ
        /// </summary>
        public bool UserDefineChecked {
            get {
                return this.userDefineChecked;
            }
            set {
                if(SetUserDefineChecked(value)) {
                    if(value) {
                        // Choosing user define also enables SelectFileCommand, whose can-execute
                        // test reads UserDefineChecked.
                        this.PlanType = PlanType.UserDefinePlan;
                    }
                }
            }
        }

        /// <summary>
        /// User DefineチェックボタンのON/OFFフラグを変更
        /// </summary>
        /// <param name="value">New value</param>
        /// <returns>変化があればtrue、無ければfalse</returns>
        private bool SetUserDefineChecked(bool value) {
            if(this.userDefineChecked != value) {
                this.userDefineChecked = value;
                this.RaisePropertyChanged("UserDefineChecked");
                return true;
            }

            return false;
        }

        /// <summary>
        /// User Defineファイル名
        /// </summary>
        public string UserDefineFileName {
            get {
                return this.userDefineFileName;
            }
            set {
                // Filled from the data manager by UpdateUserDefineFileNameOnUI, not by user input.
                if(this.userDefineFileName != value) {
                    this.userDefineFileName = value;
                    this.RaisePropertyChanged("UserDefineFileName");
                }
            }
        }

        /// <summary>
        /// 使用可能チャネルリスト行Item (ListViewのItemsSource)
        /// </summary>
        public ObservableCollection<AvailableChannelsRowItem> AvailableChannelsRowItems {
            get {
                return this.availableChannelsRowItems;
            }
        }

        /// <summary>
        /// 使用可能チャネル総数
        /// </summary>
        public Int32 TotalAvailableChCount {
            get {
                return this.totalAvailableChCount;
            }
            set {
                if(this.totalAvailableChCount != value) {
                    this.totalAvailableChCount = value;
                    this.RaisePropertyChanged("TotalAvailableChCount");
                }
            }
        }

        /// <summary>
        /// チャンネル情報表示ボタン押下
        /// </summary>
        public ICommand ShowSummaryOfChannelsCommand {
            get {
                // A new RelayCommand is made on each read of this property.
                return new RelayCommand<Window>(window => {
                    LogOP.Info("@OPERATION ChannelPlanAdviser/SelectAvailableChannelsStep/ShowSummaryOfChannels");

                    // 周波数順、Band順に並び替え
                    var itemList = this.GetAllAvailableCPAFormatItems()
                        .OrderBy(item => item.Frequency)
                        .ThenBy(item => item.BandIndex).ToList();
                    // Only the user-define plan type is flagged here; items loaded from a file are
                    // sent without the flag.
                    Boolean isUserDefine = this.PlanType == PlanType.UserDefinePlan;

                    // Show modal window of the channels summary
                    Messenger.Default.Send<OpenSummaryOfChannelsWindowMessage>(
                            new OpenSummaryOfChannelsWindowMessage(itemList, isUserDefine),
                            OpenSummaryOfChannelsWindowMessage.Token);
                }, false);
            }
        }

        /// <summary>
        /// ファイル選択ボタン押下
        /// </summary>
        public ICommand SelectFileCommand {
            get {
                return new RelayCommand<Window>(window => {
                    LogOP.Info("@OPERATION ChannelPlanAdviser/SelectAvailableChannelsStep/SelectFile");

                    string WINDOW_TITLE = "Open a chplan file";

                    // Show modal window of the file open dialog to players
                    var msg = new OpenOpenFileDialogMessage()
                        .Do(x => x.Title              = WINDOW_TITLE)
                        .Do(x => x.Filter             = "Channel plan user define file (*.chplan)|*.chplan")
                        .Do(x => x.InitialDirectory   = Context.Instance.ModelLocator.GetInstance<IConfiguration>().SettingFileDirectoryPath)
                        .Send();

                    // A cancelled dialog leaves the plan, the rows and the completion flags as
                    // they were.
                    if(!msg.Result) {
                        // ファイル選択キャンセル時は何もしない
                        return;
                    }

                    // A file that fails to load leaves the current rows and the assignment-step
                    // completion flag untouched; only an error box is shown.
                    if(!this.CPADataManager.LoadUserDefineChannelPlan(msg.FileName)) {
                        new OpenMessageBoxMessage()
                            .Do(x => x.MessageText = "Some format error are found in this file.")
                            .Do(x => x.Caption = WINDOW_TITLE)
                            .Do(x => x.Image = MessageBoxImage.Error).Send();

                        return;
                    }

                    // "SELECT AVAILABLE CHANNELS" の設定が変更されたらチャネルの再割り当て実施が必要
                    CPACommonData.AssignChannelsToReceiversStepComplete = false;

                    // The rows are rebuilt from the newly loaded plan before the file name is
                    // shown, and no earlier group selection is restored.
                    this.InitializeListItems();
                    this.UpdateUserDefineFileNameOnUI();

                }, window => this.UserDefineChecked, false);
            }
        }

        /// <summary>
        /// リスト初期化
        /// </summary>
        /// <param name="isRestoreGroupSelection">groupの設定状態を保存するか</param>
        public void InitializeListItems(bool isRestoreGroupSelection = false) {
            // Each saved pair is (band name, group index), with -1 standing for "Do Not Use". Rows
            // whose selection has no group and is not "Do Not Use" are not saved, so after the
            // rebuild they fall back to index 0.
            var itemNameList = new List<Tuple<String, Int32>>();
            if(isRestoreGroupSelection) {
                // GP情報など復旧用に現状を保存
                foreach(AvailableChannelsRowItem item in this.AvailableChannelsRowItems) {
                    Int32 index = item.GetCurrentCPAGroupIndex();
                    if(index >= 0) {
                        var itemName = new Tuple<String, Int32>(item.Band, index);
                        itemNameList.Add(itemName);
                    } else if(item.IsSelectedNoUse()) {
                        var itemName = new Tuple<String, Int32>(item.Band, -1);
                        itemNameList.Add(itemName);
                    }
                }
            }

            // Old rows are detached before the clear so that they stop calling
            // AvailableChannelsRowItem_PropertyChanged.
            foreach(AvailableChannelsRowItem item in this.availableChannelsRowItems) {
                PropertyChangedEventHelper.Unobserve(item, AvailableChannelsRowItem_PropertyChanged);
            }
            this.availableChannelsRowItems.Clear();

            IEnumerable<TargetBand> targetBands = this.CPADataManager.GetTargetBands();

            foreach(TargetBand targetBand in targetBands) {
                AvailableChannelsRowItem item = new AvailableChannelsRowItem();
                // The group choice is offered only for preset plans; it is off for plans loaded
                // from a CPA file and for user-define plans.
                item.IsGpEnabled = (this.PlanType != PlanType.LOAD_FROM_CPA_FILE && this.PlanType != PlanType.UserDefinePlan);
                item.IsUserDefine = this.CPADataManager.CurrentPlanIsLikeUserDefine;

                List<ICPAFormatItem> cpaFormatItems = new List<ICPAFormatItem>();
                // SonyPresetAny reads every item of the band, which is used only for the receiver-model
                // names and the band name.
                DataProvider.GetCPAFormatItemsByBandCode(targetBand.BandCode, CPAChannelPlanMode.SonyPresetAny, out cpaFormatItems);

                // シミュレーション機種リストを作成して表示
                List<string> simulationList = new List<string>();
                // Receiver models are listed once each in first-seen order. Example: items with
                // models A, B, A give "A,B". A band with no items keeps a null ReceiverModel and
                // Band.
                foreach(ICPAFormatItem format in cpaFormatItems) {
                    if(!simulationList.Contains(format.SimukeName)) {
                        simulationList.Add(format.SimukeName);
                    }
                }
                if(simulationList.Count > 0) {
                    string mergedSimuNames = simulationList[0];
                    for(Int32 i = 1; i < simulationList.Count; i++) {
                        mergedSimuNames = mergedSimuNames + "," + simulationList[i];
                    }
                    item.ReceiverModel = mergedSimuNames;
                }

                if(cpaFormatItems.Count() > 0) {
                    item.Band = cpaFormatItems.First()?.BandName;
                }

                List<ICPAFormatItem> availableCpaFormatItems = new List<ICPAFormatItem>();
                List<ICPAFormatItem> disabledCpaFormatItems = new List<ICPAFormatItem>();
                // Both lists come back filled for this band; their items are grouped by
                // CPAGroupIndex below.
                CPADataManager.GetAvailableCPAFormatItems(targetBand.BandCode, ref availableCpaFormatItems, ref disabledCpaFormatItems);
                List<IEnumerable<ICPAFormatItem>> availableCPAGroupList = new List<IEnumerable<ICPAFormatItem>>();
                List<IEnumerable<ICPAFormatItem>> disabledCPAGroupList = new List<IEnumerable<ICPAFormatItem>>();

                // A user-define plan gives exactly one group per band, holding all available items
                // and all disabled items of that band.
                if(item.IsUserDefine) {
                    // User defineの場合はグルーピングしない。
                    availableCPAGroupList.Add(availableCpaFormatItems);
                    disabledCPAGroupList.Add(disabledCpaFormatItems);
                } else {
                    List<Int32> indexAvailable = availableCpaFormatItems.Select(g => g.CPAGroupIndex).ToList();
                    List<Int32> indexDisabled = disabledCpaFormatItems.Select(g => g.CPAGroupIndex).ToList();

                    indexAvailable.AddRange(indexDisabled);
                    // The group indexes of available and disabled items are merged, de-duplicated
                    // and sorted ascending, so a group whose items are all disabled still gets an
                    // entry.
                    List<int> indexList = indexAvailable.Distinct().ToList();
                    indexList.Sort();
                    foreach(Int32 cpaGroupIndex in indexList) {
                        // Each group is a deferred Where query over the local lists and is
                        // re-evaluated whenever it is counted. The two lists stay parallel: the
                        // same position holds the same CPAGroupIndex.
                        IEnumerable<ICPAFormatItem> available = availableCpaFormatItems.Where(item1 => item1.CPAGroupIndex == cpaGroupIndex);
                        availableCPAGroupList.Add(available);
                        IEnumerable<ICPAFormatItem> disabled = disabledCpaFormatItems.Where(item2 => item2.CPAGroupIndex == cpaGroupIndex);
                        disabledCPAGroupList.Add(disabled);
                    }
                }

                // CPAグループをチャンネルの少ない順に並び替える
                List<IEnumerable<ICPAFormatItem>> sortedAvailableCPAGroupList = new List<IEnumerable<ICPAFormatItem>>();
                List<IEnumerable<ICPAFormatItem>> sortedDisabledCPAGroupList = new List<IEnumerable<ICPAFormatItem>>();
                for(Int32 i = 0; i < availableCPAGroupList.Count; i++) {
                    IEnumerable<ICPAFormatItem> targetAvailableList = availableCPAGroupList[i];
                    IEnumerable<ICPAFormatItem> targetDisabledList = disabledCPAGroupList[i];
                    // This insertion loop orders groups by available count, largest first. Ties
                    // keep their input order, and both lists are inserted at the same position so
                    // they stay parallel. Example: counts [3, 0, 5, 3] give [3], then [3, 0], then
                    // [5, 3, 0], then [5, 3, 3, 0].
                    if(targetAvailableList.Count() == 0 || (sortedAvailableCPAGroupList.Count == 0)) {
                        sortedAvailableCPAGroupList.Add(targetAvailableList);
                        sortedDisabledCPAGroupList.Add(targetDisabledList);
                    } else {
                        bool setted = false;
                        for(Int32 j = 0; j < sortedAvailableCPAGroupList.Count; j++) {
                            IEnumerable<ICPAFormatItem> comparisonSource = sortedAvailableCPAGroupList[j];
                            // Insertion happens before the first group with fewer channels; a
                            // group with equal or more channels stays ahead of the new one.
                            if(targetAvailableList.Count() > comparisonSource.Count()) {
                                // 見つけたら、そこに挿入する
                                sortedAvailableCPAGroupList.Insert(j, targetAvailableList);
                                sortedDisabledCPAGroupList.Insert(j, targetDisabledList);
                                setted = true;
                                break;
                            }
                        }
                        if(!setted) {
                            // 見つからなければ末尾に追加
                            sortedAvailableCPAGroupList.Add(targetAvailableList);
                            sortedDisabledCPAGroupList.Add(targetDisabledList);
                        }
                    }
                }

                // Disabled groups must be assigned first, because the AvailableChannelsList setter
                // reads them when it builds the names.
                item.DisabledChannelsList = sortedDisabledCPAGroupList;
                item.AvailableChannelsList = sortedAvailableCPAGroupList;
                // Only the non-user-define path can leave no groups, when the band has neither
                // available nor disabled items.
                if(sortedAvailableCPAGroupList.Count == 0) {
                    item.IsGpEnabled = false;
                }
                availableChannelsRowItems.Add(item);

                // The selection is restored before the handler is attached at the end of the loop,
                // so restoring does not fire AvailableChannelsRowItem_PropertyChanged; the totals
                // and data are pushed once after the loop.
                if(isRestoreGroupSelection) {
                    // GPステイタスを回復
                    foreach(var itemName in itemNameList) {
                        if(item.Band == itemName.Item1) {
                            Int32 index = itemName.Item2;
                            // Rows are matched by band name. The scan picks the first group whose
                            // first available item, or first disabled item if it has no available
                            // ones, carries the saved group index; a group with no items is
                            // skipped. A saved -1 selects "Do Not Use" when the row offers it.
                            for(int j = 0; j < item.AvailableChannelsList.Count; j++) {
                                IEnumerable<ICPAFormatItem> available = item.AvailableChannelsList[j];
                                if(available.Count() > 0) {
                                    if(available.ElementAt(0).CPAGroupIndex != index) {
                                        continue;
                                    }
                                    item.SelectedGpChIndex = j;
                                    break;
                                }

                                IEnumerable<ICPAFormatItem> disabled = item.DisabledChannelsList[j];
                                if(disabled.Count() > 0) {
                                    if(disabled.ElementAt(0).CPAGroupIndex != index) {
                                        continue;
                                    }
                                    item.SelectedGpChIndex = j;
                                    break;
                                }
                            }

                            // 対応するGroupが見つからなかった場合は、"Do Not Use"を選択する。
                            if(index == (-1) && item.GpChNames.Contains(SelectAvailableChannelsStepViewModel.DO_NOT_USE)) {
                                item.SelectedGpChIndex = item.GpChNames.IndexOf(SelectAvailableChannelsStepViewModel.DO_NOT_USE);
                            }
                        }
                    }
                }

                // From here on, every change of this row's SelectedGpChIndex reaches
                // AvailableChannelsRowItem_PropertyChanged.
                PropertyChangedEventHelper.Observe(item, AvailableChannelsRowItem_PropertyChanged);
            }
            // The collection instance is not replaced, so this notification asks bindings to read
            // it again.
            this.RaisePropertyChanged("AvailableChannelsRowItems");
            this.UpdateTotalAvailableChannelCount();

            // 内部計画データへ変更を反映
            List<ICPAFormatItem> available1 = this.GetAllAvailableCPAFormatItems();
            // The rebuilt selections are pushed in the same way
            // AvailableChannelsRowItem_PropertyChanged pushes them: available plan, graph
            // frequencies, summaries.
            this.CPADataManager.SetAvailableChannelPlanByCPAFormatItems(available1);
            this.SetAvailableAndDisabledFrequenciesForGraph(available1, this.GetAllDisabledFrequencies());
            this.CPADataManager.SetAllChannelPlanSummariesByCPAFormatItems(this.GetAllCPAFormatItems());
        }

        /// <summary>
        /// 使用可能チャネル総数 更新
        /// </summary>
        private void UpdateTotalAvailableChannelCount() {
            // 使用可能チャネル総数を計算
            Int32 count = 0;
            // Example: rows selecting "G1 / 4ch", "Do Not Use" and "G3 / 2ch" give 4 + 0 + 2 = 6.
            foreach(AvailableChannelsRowItem item in this.availableChannelsRowItems) {
                count += item.GetCurrentAvailableChannelCount();
            }

            this.TotalAvailableChCount = count;
        }

        /// <summary>
        /// 全ての使用可能チャネルリスト 取得
        /// </summary>
        /// <returns>全使用可能チャネルリスト</returns>
        private List<ICPAFormatItem> GetAllAvailableCPAFormatItems() {
            List<ICPAFormatItem> cpaFormatItems = new List<ICPAFormatItem>();
            // Items are joined in row order. Rows whose selection holds no channels leave the
            // variable null and add nothing.
            foreach(AvailableChannelsRowItem row in this.AvailableChannelsRowItems) {
                IEnumerable<ICPAFormatItem> available = null;
                row.GetCurrentAvailableChannels(ref available);
                if(available != null) {
                    cpaFormatItems.AddRange(available);
                }
            }

            return cpaFormatItems;
        }

        /// <summary>
        /// 全ての使用不可となっているGPに属する周波数の取得
        /// </summary>
        /// <returns>全使用不可GPに属する周波数リスト</returns>
        private List<Double> GetAllDisabledFrequencies() {
            var ret = new List<Double>();
            foreach(AvailableChannelsRowItem row in this.AvailableChannelsRowItems) {
                var disabled = row.GetCurrentDisabledFrequencies();
                ret.AddRange(disabled);
            }
            // Frequencies that appear in several rows are kept once; their order follows the rows.
            return ret.Distinct().ToList();
        }

        /// <summary>
        /// 全てのCPAフォーマットアイテムリスト 取得（プレビュー用）
        /// </summary>
        /// <returns>全CPAフォーマットアイテムリスト</returns>
        private List<ICPAFormatItem> GetAllCPAFormatItems() {
            List<ICPAFormatItem> cpaFormatItems = new List<ICPAFormatItem>();
            // Unlike the available list, this one includes the disabled items of each selected
            // group, each row's part sorted by frequency.
            foreach(AvailableChannelsRowItem row in this.AvailableChannelsRowItems) {
                List<ICPAFormatItem> formatItems;
                row.GetCurrentAllChannels(out formatItems);
                if(formatItems != null) {
                    cpaFormatItems.AddRange(formatItems);
                }
            }

            return cpaFormatItems;
        }

        /// <summary>
        /// 使用可能周波数リストと、使用不可の周波数リストを保存（グラフ用）
        /// </summary>
        /// <param name="cpaFormatItems">使用可能周波数リスト</param>
        /// <param name="disabledFrequencies">使用不可の周波数リスト</param>
        private void SetAvailableAndDisabledFrequenciesForGraph(List<ICPAFormatItem> cpaFormatItems, List<Double> disabledFrequencies) {
            // Both graph lists are emptied every time, so an incomplete step shows an empty graph.
            CPAGraphData.AvailableChannelFrequencies.Clear();
            CPAGraphData.DisabledChannelFrequencies.Clear();
            if(this.CPADataManager.GetProgressStatusStep7()) {
                foreach(double indexFrequency in cpaFormatItems.Select(item => item.Frequency)) {
                    CPAGraphData.AvailableChannelFrequencies.Add(indexFrequency);
                }
                // The disabled list is replaced by the given instance, while the available list is
                // refilled item by item.
                CPAGraphData.DisabledChannelFrequencies = disabledFrequencies;
            }

            // Listeners are notified on every call, including when both lists were left empty.
            CPAGraphData.OnAvailableOrDisabledChannelFrequenciesChanged();
        }

        /// <summary>
        /// CPAファイルがロードされた後の処理
        /// </summary>
        public override void OnLoadedCPAFile() {
            // The completion state from the file is applied first; a real change here already
            // rebuilds the rows.
            this.Complete = this.CPADataManager.GetProgressStatusStep7();
            PlanType targetPlanType = this.CPADataManager.GetPlanType();
            PlanType currentPlanType = this.PlanType;

            // A loaded user-define plan stays user define; every other type is shown as
            // LOAD_FROM_CPA_FILE. Example: a file saved with DigitalStandardPowerPlan is handled
            // as LOAD_FROM_CPA_FILE.
            PlanType planType = targetPlanType == PlanType.UserDefinePlan ? PlanType.UserDefinePlan : PlanType.LOAD_FROM_CPA_FILE;
            if(planType != currentPlanType) {
                this.PlanType = planType;
            } else {
                // With an unchanged type the setter would skip its work, so the manager is updated
                // and the rows are rebuilt here directly.
                this.CPADataManager.SetPlanType(planType);
                this.InitializeListItems();
            }

            UpdateUserDefineFileNameOnUI();
        }

        /// <summary>
        /// 周波数計画Newで作った際の初期化処理を行う
        /// </summary>
        public override void RevertEdit() {
            base.RevertEdit();

            // Resets the step to the standard digital preset. If that type is already set, the
            // setter sees no change and the rows are not rebuilt.
            this.PlanType = PlanType.DigitalStandardPowerPlan;
            UpdateUserDefineFileNameOnUI();
        }

        private void UpdateUserDefineFileNameOnUI() {
            // The manager is the source of the name; this property only mirrors it for the view.
            this.UserDefineFileName = this.CPADataManager.UserDefineFileName;
        }

        /// <summary>
        /// LisViewの Availableチャネル選択時 or Channelsドロップダウンリスト 選択時
        /// Available channel、Total available Chを更新
        /// 　プロパティとして更新
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void AvailableChannelsRowItem_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only a change of the selected group matters; other row properties such as
            // IsGpEnabled are ignored.
            if(e.PropertyName == "SelectedGpChIndex") {
                // 使用可能チャネル総数を変更
                this.UpdateTotalAvailableChannelCount();

                // 内部計画データへ変更を反映
                List<ICPAFormatItem> available = this.GetAllAvailableCPAFormatItems();
                // The total is recounted first, then the manager's available plan, the summaries
                // and the graph are updated from the same selection, and finally the assignment
                // step is marked incomplete because its input changed.
                this.CPADataManager.SetAvailableChannelPlanByCPAFormatItems(available);
                this.CPADataManager.SetAllChannelPlanSummariesByCPAFormatItems(this.GetAllCPAFormatItems());
                this.SetAvailableAndDisabledFrequenciesForGraph(available, this.GetAllDisabledFrequencies());

                // "SELECT AVAILABLE CHANNELS" の設定が変更されたらチャネルの再割り当て実施が必要
                CPACommonData.AssignChannelsToReceiversStepComplete = false;
            }
        }
    }
}
