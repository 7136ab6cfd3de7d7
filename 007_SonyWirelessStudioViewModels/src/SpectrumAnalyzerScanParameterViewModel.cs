/*
 * Holds the settings of one spectrum-analyzer scan for a settings window and keeps them in step
 * with the scan-parameter model in both directions. Each property setter writes its value through
 * to the model. The model's change events are sent to the UI thread and assigned back to the same
 * properties, where equality checks stop the echo. A list of band rows, each with a selectable
 * receiver, is kept in step with the model's receiver/band pair list, kept sorted by band index,
 * and can be filled by AutoAssignReceiver or reset by ClearReceiver. OnLoadedWindow fills the rows
 * after construction. Cleanup removes the constructor's subscriptions.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.Toolkit;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows;
using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;
using Sony.WirelessStudio.ViewModels.DataSources;
using System.Linq;
using Sony.WirelessStudio.ViewModels.Messaging;
using GalaSoft.MvvmLight.Threading;
using System.ComponentModel;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Reflection;
using log4net;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Scanパラメーター設定画面ビューモデルのクラスです。
    /// </summary>
    public class SpectrumAnalyzerScanParameterViewModel : ViewModelBase
    {
        private static readonly ILog Log = Sony.WirelessStudio.ViewModels.Utilities.LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = Sony.WirelessStudio.ViewModels.Utilities.LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #region 内部クラス

        /// <summary>
        /// Per-receiver tally used only inside AutoAssignReceiver: the receiver, how many bands it
        /// has been given in the current run, and its model priority, where a lower value wins.
        /// </summary>
        private class AssignInfo
        {
            public IReceiver Receiver
            {
                get;
                set;
            }

            /// <summary>
            /// Starts at 0 in every auto-assign run, because AutoAssignReceiver builds a new
            /// AssignInfo list on each call.
            /// </summary>
            public int AssignedCount
            {
                get;
                set;
            }

            public int Priority
            {
                get;
                set;
            }

            /// <summary>
            /// Leaves Receiver null and both counts at zero; AutoAssignReceiver only uses the
            /// two-argument constructor.
            /// </summary>
            public AssignInfo()
            {
            }

            public AssignInfo(IReceiver receiver, int priority)
            {
                Receiver = receiver;
                AssignedCount = 0;
                Priority = priority;
            }
        }
        #endregion

        #region コンストラクタ、デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scannableBandsAndReceiversManager">スキャン可能なバンド＆レシーバー管理のモデルインターフェース参照</param>
        /// <param name="spectrumScanParameterForAnalyzer">スペクトラムスキャン設定SPAのモデルインターフェース参照</param>
        /// <param name="spectrumChannelScanManager">スペクトラムチャンネルスキャン管理モデルインターフェース</param>
        /// <param name="configuration">コンフィギュレーション</param>
        /// <param name="targetBandDatabase">周波数テーブルデータベースビューモデル</param>
        /// <param name="deviceRepository">デバイスリポジトリ</param>
        public SpectrumAnalyzerScanParameterViewModel(IScannableBandsAndReceiversManager scannableBandsAndReceiversManager, ISpectrumScanParameterForAnalyzer spectrumScanParameterForAnalyzer,
            ISpectrumChannelScanManager spectrumChannelScanManager, IConfiguration configuration, ITargetBandDatabase targetBandDatabase, IDeviceRepository deviceRepository)
        {
            // Each injected dependency is checked before any state is set. The spectrum analyzer
            // manager is not a parameter: it is resolved from Context.Instance.ModelLocator below,
            // so it gets no null check here.
            if (scannableBandsAndReceiversManager == null)
            {
                throw new ArgumentNullException("scannableBandsAndReceiversManager");
            }
            if (spectrumScanParameterForAnalyzer == null)
            {
                throw new ArgumentNullException("spectrumScanParameterForAnalyzer");
            }
            if (spectrumChannelScanManager == null)
            {
                throw new ArgumentNullException("spectrumChannelScanManager");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (targetBandDatabase == null)
            {
                throw new ArgumentNullException("targetBandDatabase");
            }
            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }

            SPAManager = Context.Instance.ModelLocator.GetInstance<ISpectrumAnalyzerManager>();
            ScannableBandsAndReceiversManager = scannableBandsAndReceiversManager;
            SpectrumScanParameterForAnalyzer = spectrumScanParameterForAnalyzer;
            SpectrumChannelScanManager = spectrumChannelScanManager;
            // The band table for the configured location. It is used only by
            // SortPairsByIndexOfBandCode, which maps a band code to its band index.
            AllTargetBandItems = targetBandDatabase.Lookup(configuration.Location);
            DeviceRepository = deviceRepository;

            BandAndReceiversItems = new ObservableCollection<BandAndReceiversItemSource>();
            // The order matters: index 0 stands for 25 and index 1 for 125, and both
            // SelectedIntervalIndex and the constructor's mapping rely on it.
            FrequencyIntervalItems = new ObservableCollection<byte>();
            FrequencyIntervalItems.Add(25);
            FrequencyIntervalItems.Add(125);

            // 現在の設定を画面に反映する（画面生成時に毎回呼ばれるのが前提）
            ContinuousScanChecked = spectrumScanParameterForAnalyzer.IsContinuous;
            // Each of these assignments also writes back to the model, because every setter pushes
            // its value. The backing fields start at -1 or a cast 0xFF, so the first assignment
            // passes the equality check as long as the model's value differs from those sentinels.
            RepeatCount = spectrumScanParameterForAnalyzer.RepeatCount;
            // Any interval other than 25 maps to index 1. For example, a model value of 50 gives
            // index 1, and the setter then writes 125 back to the model.
            SelectedIntervalIndex = spectrumScanParameterForAnalyzer.FrequencyInterval == 25 ? 0 : 1;
            // Index 0 means peak hold on and index 1 means off; SelectedPeakHoldIndex and
            // ScanParameter_PropertyChanged use the same mapping.
            SelectedPeakHoldIndex = spectrumScanParameterForAnalyzer.IsPeakHoldOn ? 0 : 1;
            // Going through the ScanPriority setter also sets the two radio-button flags via
            // OnPriorityTypeChanged.
            ScanPriority = spectrumScanParameterForAnalyzer.ScanPriority;

            // モデルの変更通知を受けて、画面に反映する
            PropertyChangedEventHelper.Observe(SpectrumChannelScanManager, ScanManager_PropertyChanged);
            // These += subscriptions make the models hold a reference to this view model until
            // Cleanup removes them.
            ScannableBandsAndReceiversManager.ScannableBandsAndReceiversChanged += ScannableBandsAndReceiversManager_ScannableBandsAndReceiversChanged;
            SpectrumScanParameterForAnalyzer.ReceiverToScanChanged += SpectrumScanParameterForAnalyzer_ReceiverToScanChanged;
            PropertyChangedEventHelper.ObserveWeakly(SpectrumScanParameterForAnalyzer, ScanParameter_PropertyChanged);

            // The WPF WeakEventManager attaches to the "DataLoaded" event by name, so that source
            // holds this handler only weakly.
            WeakEventManager<ISpectrumAnalyzerManager, EventArgs>.AddHandler(SPAManager, "DataLoaded", SpectrumAnalyzerManager_DataLoaded);
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        public override void Cleanup()
        {
            // Undoes each subscription made in the constructor, one pair at a time. Any
            // subscription added there needs a matching removal here.
            PropertyChangedEventHelper.Unobserve(SpectrumChannelScanManager, ScanManager_PropertyChanged);
            ScannableBandsAndReceiversManager.ScannableBandsAndReceiversChanged -= ScannableBandsAndReceiversManager_ScannableBandsAndReceiversChanged;
            SpectrumScanParameterForAnalyzer.ReceiverToScanChanged -= SpectrumScanParameterForAnalyzer_ReceiverToScanChanged;
            PropertyChangedEventHelper.UnobserveWeakly(SpectrumScanParameterForAnalyzer, ScanParameter_PropertyChanged);
            WeakEventManager<ISpectrumAnalyzerManager, EventArgs>.RemoveHandler(SPAManager, "DataLoaded", SpectrumAnalyzerManager_DataLoaded);

            base.Cleanup();
        }

        #endregion

        #region モデル、ビューモデル

        /// <summary>
        /// スペクトラムアナライザーマネージャー
        /// </summary>
        private ISpectrumAnalyzerManager SPAManager { get; }

        /// <summary>
        /// スキャン可能なバンド＆レシーバー管理のモデルインターフェース参照
        /// </summary>
        private IScannableBandsAndReceiversManager ScannableBandsAndReceiversManager { get; }

        /// <summary>
        /// スペクトラムスキャン設定SPAのモデルインターフェース参照
        /// </summary>
        private ISpectrumScanParameterForAnalyzer SpectrumScanParameterForAnalyzer { get; }

        /// <summary>
        /// スペクトラムチャンネルスキャン管理モデルインターフェース
        /// </summary>
        private ISpectrumChannelScanManager SpectrumChannelScanManager { get; }

        /// <summary>
        /// 周波数テーブルの全持ち物
        /// </summary>
        private IEnumerable<ITargetBandItem> AllTargetBandItems { get; }

        /// <summary>
        /// 画面に表示するBand and レシーバー対象一覧
        /// </summary>
        public ObservableCollection<BandAndReceiversItemSource> BandAndReceiversItems { get; }

        /// <summary>
        /// トランスミッター名称取得用デバイスリポジトリ
        /// </summary>
        private IDeviceRepository DeviceRepository { get; }

        #endregion

        #region プロパティ

        private bool continuousScanChecked;

        /// <summary>
        /// 連続スキャンチェックボックスのチェック状態
        /// </summary>
        public bool ContinuousScanChecked
        {
            get
            {
                return continuousScanChecked;
            }
            set
            {
                // Unlike the other setters this one has no equality check. Every assignment raises
                // both notifications and writes to the model, and IsEnabledRepeatCount is raised
                // because it depends on this flag.
                continuousScanChecked = value;
                RaisePropertyChanged("ContinuousScanChecked");
                RaisePropertyChanged("IsEnabledRepeatCount");
                SpectrumScanParameterForAnalyzer.IsContinuous = value;
            }
        }

        /// <summary>
        /// 繰り返し回数
        /// </summary>
        private int repeatCount = -1;
        /// <summary>
        /// Stored as int but written to the model as a byte. In the default unchecked context,
        /// values outside 0–255 wrap; for example, 300 is sent as 44.
        /// </summary>
        public int RepeatCount
        {
            get
            {
                return repeatCount;
            }
            set
            {
                if (repeatCount != value)
                {
                    repeatCount = value;
                    RaisePropertyChanged("RepeatCount");
                    SpectrumScanParameterForAnalyzer.RepeatCount = (byte)value;
                }
            }
        }

        /// <summary>
        /// スキャン間隔コンボボックスに表示する一覧リスト
        /// </summary>
        public ObservableCollection<byte> FrequencyIntervalItems;

        /// <summary>
        /// スキャン間隔コンボボックスの選択インデックス
        /// </summary>
        private int selectedIntervalIndex = -1;
        /// <summary>
        /// The value indexes FrequencyIntervalItems, so 0 sends 25 and 1 sends 125 to the model.
        /// Any other new index reaches the ObservableCollection indexer, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int SelectedIntervalIndex
        {
            get
            {
                return selectedIntervalIndex;
            }
            set
            {
                if (selectedIntervalIndex != value)
                {
                    selectedIntervalIndex = value;
                    RaisePropertyChanged("SelectedIntervalIndex");
                    SpectrumScanParameterForAnalyzer.FrequencyInterval = FrequencyIntervalItems[value];
                }
            }
        }

        /// <summary>
        /// ピークホールドコンボボックスの選択インデックス
        /// </summary>
        private int selectedPeakHoldIndex = -1;
        /// <summary>
        /// Index 0 turns peak hold on; any other new index, including 1, turns it off.
        /// </summary>
        public int SelectedPeakHoldIndex
        {
            get
            {
                return selectedPeakHoldIndex;
            }
            set
            {
                if (selectedPeakHoldIndex != value)
                {
                    selectedPeakHoldIndex = value;
                    RaisePropertyChanged("SelectedPeakHoldIndex");
                    SpectrumScanParameterForAnalyzer.IsPeakHoldOn = value == 0 ? true : false;
                }
            }
        }

        /// <summary>
        /// This flag and multipleReveicerChecked back a pair of radio buttons.
        /// OnPriorityTypeChanged keeps them consistent with ScanPriority, so at most one is true
        /// for the two known priority types.
        /// </summary>
        private bool minimumReveicerChecked;

        /// <summary>
        /// 最低限チェックボックスのチェック状態
        /// </summary>
        public bool MinimumReveicerChecked
        {
            get
            {
                return minimumReveicerChecked;
            }
            // Checking this button runs this path: SetMinimumReveicerChecked(true) reports a
            // change, ScanPriority becomes MiniMumReceiver, and OnPriorityTypeChanged then clears
            // the other flag and the model is updated. Unchecking only changes the flag and leaves
            // the priority as it was.
            set
            {
                if (SetMinimumReveicerChecked(value))
                {
                    // 値がvalueと一致し、RadioButtonがチェックされている場合のみPriorityの更新処理
                    if (value)
                    {
                        ScanPriority = ScanPriorityType.MiniMumReceiver;
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the flag changed, and raises the notification only in that case.
        /// OnPriorityTypeChanged calls this helper rather than the public setter, so updates driven
        /// by ScanPriority do not re-enter the ScanPriority setter.
        /// </summary>
        private bool SetMinimumReveicerChecked(bool value)
        {
            if (minimumReveicerChecked != value)
            {
                minimumReveicerChecked = value;
                RaisePropertyChanged("MinimumReveicerChecked");

                return true;
            }

            return false;
        }

        private bool multipleReveicerChecked;

        /// <summary>
        /// 複数可能な場合のみチェックボックスの状態
        /// </summary>
        public bool MultipleReveicerChecked
        {
            get
            {
                return multipleReveicerChecked;
            }
            // Mirrors the MinimumReveicerChecked setter: only a real change to true sets
            // ScanPriority, here to MultipleReceiver.
            set
            {
                if (SetMultipleReveicerChecked(value))
                {
                    // 値がvalueと一致し、RadioButtonがチェックされている場合のみPriorityの更新処理
                    if (value)
                    {
                        ScanPriority = ScanPriorityType.MultipleReceiver;
                    }
                }

            }
        }

        private bool SetMultipleReveicerChecked(bool value)
        {
            if (multipleReveicerChecked != value)
            {
                multipleReveicerChecked = value;
                RaisePropertyChanged("MultipleReveicerChecked");

                return true;
            }

            return false;
        }

        /// <summary>
        /// The constructor's first ScanPriority assignment passes the equality check whenever the
        /// model's priority differs from this cast value, so the radio flags are set when the
        /// window is built.
        /// </summary>
        private ScanPriorityType scanPriority = (ScanPriorityType)0xFF; // 初期化用の値
        /// <summary>
        /// 優先順位種別
        /// </summary>
        public ScanPriorityType ScanPriority
        {
            get
            {
                return scanPriority;
            }
            set
            {
                if (scanPriority != value)
                {
                    scanPriority = value;
                    OnPriorityTypeChanged();
                    // The flags are updated before the model write. When the model reports
                    // ScanPriority back through ScanParameter_PropertyChanged, the value already
                    // matches and the setter does nothing.
                    SpectrumScanParameterForAnalyzer.ScanPriority = scanPriority;
                }
            }
        }
        /// <summary>
        /// A priority that is neither of the two known types leaves both radio flags false.
        /// </summary>
        private void OnPriorityTypeChanged()
        {
            SetMinimumReveicerChecked(ScanPriority == ScanPriorityType.MiniMumReceiver);
            SetMultipleReveicerChecked(ScanPriority == ScanPriorityType.MultipleReceiver);
        }

        /// <summary>
        /// 繰り返し回数の入力ボックスが使用可能かどうか
        /// </summary>
        public bool IsEnabledRepeatCount
        {
            get
            {
                // Repeat count can be edited only while continuous scan is off and no scan task is
                // running. Both ContinuousScanChecked and IsParameterChangable raise this
                // notification.
                return !ContinuousScanChecked && IsParameterChangable;
            }
        }

        /// <summary>
        /// 自動割り当てボタンが使用可能かどうか
        /// </summary>
        public bool IsEnabledAutoAssign
        {
            get
            {
                // Recomputed on every read by scanning the rows. Its notification is raised after
                // each row rebuild and when IsParameterChangable changes.
                return CheckScannableReceivers() && IsParameterChangable;
            }
        }

        /// <summary>
        /// クリアボタンが使用可能かどうか
        /// </summary>
        public bool IsEnabledClear
        {
            get
            {
                // Recomputed on every read. It is notified after a row rebuild, after any row
                // selection change in BandAndReceiversItemSource_PropertyChanged, and when
                // IsParameterChangable changes.
                return CheckSelectedReceiverIndex() && IsParameterChangable;
            }
        }

        /// <summary>
        /// Starts as true, meaning editable. SetControlsEnabledStatus sets it from whether the scan
        /// manager has a running task.
        /// </summary>
        private bool isParameterChangable = true;

        /// <summary>
        /// 入力欄の変更可能かどうか
        /// </summary>
        public bool IsParameterChangable
        {
            get
            {
                return isParameterChangable;
            }
            set
            {
                // The equality check means the three derived enabled states are re-announced only
                // on a real change.
                if (isParameterChangable != value)
                {
                    isParameterChangable = value;
                    RaisePropertyChanged("IsParameterChangable");
                    // IsParameterChangableにより再計算を行うプロパティ群
                    RaisePropertyChanged("IsEnabledRepeatCount");
                    RaisePropertyChanged("IsEnabledAutoAssign");
                    RaisePropertyChanged("IsEnabledClear");
                }
            }
        }

        #endregion

        #region コマンド

        public ICommand CloseCommand
        {
            get
            {
                // A new RelayCommand is built on every get. The window is not closed here: the
                // message goes through MvvmLight's default Messenger to whatever recipient is
                // registered under CloseScanParameterWindowMessage.Token.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION SpectrumAlalyzerScanParameter/Close");

                    CloseScanParameterWindowMessage message = new CloseScanParameterWindowMessage();

                    // Closeボタン押下時の画面遷移メッセージを送る
                    Messenger.Default.Send(message, CloseScanParameterWindowMessage.Token);
                });
            }
        }

        public ICommand AutoAssignCommand
        {
            get
            {
                // The Window parameter is not used. No CanExecute predicate is given, so the
                // command is always executable; the enabled state is exposed separately through
                // IsEnabledAutoAssign.
                return new RelayCommand<Window>((Window window) =>
                {
                    LogOP.Info("@OPERATION SpectrumAlalyzerScanParameter/AutoAssign");

                    AutoAssignReceiver();
                });
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                // Same shape as AutoAssignCommand: the Window parameter is ignored, and
                // IsEnabledClear carries the enabled state.
                return new RelayCommand<Window>((Window window) =>
                {
                    LogOP.Info("@OPERATION SpectrumAlalyzerScanParameter/Clear");

                    ClearReceiver();
                });
            }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 画面が生成された時に呼ばれる処理
        /// </summary>
        public void OnLoadedWindow()
        {
            // The rows must exist before SetControlsEnabledStatus runs, because it only sets
            // IsScanning on rows already in BandAndReceiversItems.
            UpdateBandAndReceiverList();
            SetControlsEnabledStatus();
            return;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 画面に表示するBand and レシーバー対象のコレクションを更新する
        /// </summary>
        private void UpdateBandAndReceiverList()
        {
            // Rebuilds every row from the manager's current scannable bands. Each new row is
            // observed for SelectedReceiverIndex before it is added, so the restore loop below
            // already goes through BandAndReceiversItemSource_PropertyChanged.
            BandAndReceiversItems.Clear();

            // 設定可能なBandをリスト化
            foreach (IScanTargetBandAndScannableReceiversSet bandAndReceivers in ScannableBandsAndReceiversManager.GetScannableBandsAndReceivers())
            {
                BandAndReceiversItemSource bandAndReceiversItem = new BandAndReceiversItemSource(bandAndReceivers.TargetBandItem, bandAndReceivers.ScannableReceivers);
                PropertyChangedEventHelper.Observe(bandAndReceiversItem, BandAndReceiversItemSource_PropertyChanged);
                BandAndReceiversItems.Add(bandAndReceiversItem);
            }

            // 選択済みのReceiverとBandのセットを選択状態にする
            foreach (var receiverAndBand in SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs)
            {
                // For each pair in the model, the first row with the same band code that can scan
                // that receiver gets selected. A pair whose receiver is not in that row's list
                // leaves the row at 0, meaning no selection.
                IReceiver receiver = receiverAndBand.Item1;
                BandCode selectedBandCode = receiverAndBand.Item2;

                foreach (var item in BandAndReceiversItems)
                {
                    if (selectedBandCode == (BandCode)item.TargetBandItem.BandCode)
                    {
                        if (item.ScannableReceivers.Contains(receiver))
                        {
                            // The pair already exists in the model, so the row handler finds the
                            // same receiver and writes nothing back. For example, a receiver at
                            // list position 2 becomes SelectedReceiverIndex 3.
                            int selectedIndex = item.ScannableReceivers.IndexOf(receiver);

                            // SelectedReceiverIndexを更新するとBandAndReceiversItemSourceの
                            // PropertyChangedが実行され、関係する内部処理が実行されるので注意
                            item.SelectedReceiverIndex = selectedIndex + 1;

                            break;
                        }
                    }
                }
            }

            // The rebuild can change both whether any row has receivers and whether any row is
            // selected.
            RaisePropertyChanged("IsEnabledAutoAssign");
            RaisePropertyChanged("IsEnabledClear");
        }

        /// <summary>
        /// 画面の有効無効を設定する
        /// </summary>
        private void SetControlsEnabledStatus()
        {
            // A null RunningTask means no scan is in progress: parameters become editable and
            // every row is marked not scanning. Otherwise every input is locked and every row is
            // marked scanning.
            if (SpectrumChannelScanManager.RunningTask == null)
            {
                IsParameterChangable = true;

                foreach (BandAndReceiversItemSource bandAndReceiversItem in BandAndReceiversItems)
                {
                    bandAndReceiversItem.IsScanning = false;
                }
            }
            else
            {
                IsParameterChangable = false;

                foreach (BandAndReceiversItemSource bandAndReceiversItem in BandAndReceiversItems)
                {
                    bandAndReceiversItem.IsScanning = true;
                }
            }
        }

        /// <summary>
        /// Pairsの配列データをBandのIndex順に並び変える
        /// </summary>
        /// <param name="pairs">Pairsの参照</param>
        private void SortPairsByIndexOfBandCode(ref List<Tuple<IReceiver, BandCode>> pairs)
        {

            // 周波数テーブルに存在するバンドとそのIndexの組（Index順）
            var directionaryPairs = new List<Tuple<BandCode, byte>>();

            // Builds a band list ordered by band index using insertion: each band goes before the
            // first entry with a larger index, otherwise at the end, so equal indexes keep their
            // arrival order. The pairs are then rebuilt in that order. Through ref, the caller's
            // variable ends up pointing at a new list. Example: pairs for bands with index 5, 2, 7
            // give [2], then [2,5], then [2,5,7].
            foreach (var pair in pairs)
            {
                // 周波数バンドのコードからIndexを取得する
                var TargetBandItems = AllTargetBandItems.Where(t => (int)pair.Item2 == t.BandCode);

                // If several table items share the band code, the first one found supplies the
                // band index. A band code missing from the table adds no entry, which later causes
                // the count check to return early.
                if (TargetBandItems.Count() > 0)
                {
                    byte BandIndex = TargetBandItems.ElementAt(0).BandIndex;
                    Tuple<BandCode, byte> newPair = new Tuple<BandCode, byte>(pair.Item2, BandIndex);
                    // An empty list needs its own branch, because the insertion loop below would
                    // not run even once and the band would never be added.
                    if (directionaryPairs.Count == 0)
                    {
                        directionaryPairs.Add(newPair);
                    }
                    else
                    {
                        // 大きいところの前に入れる
                        for (int i = 0; i < directionaryPairs.Count; i++)
                        {
                            // Strict less-than: a band whose index equals an existing one goes
                            // after it, either at the next larger entry or at the end.
                            if (BandIndex < directionaryPairs[i].Item2)
                            {
                                directionaryPairs.Insert(i, newPair);
                                break;
                            }
                            else if (i == directionaryPairs.Count - 1)
                            {
                                directionaryPairs.Add(newPair);
                                break;
                            }
                        }
                    }
                }
            }

            // ペアの個数が異なる場合は不正なデータなので、並び変えを行わない
            if (pairs.Count != directionaryPairs.Count)
            {
                // The pairs are left in their original order, and the caller still writes them to
                // the model unsorted.
                return;
            }

            // 出力用リスト
            var sortedPairs = new List<Tuple<IReceiver, BandCode>>();
            // 並び変え
            foreach (Tuple<BandCode, byte> pair in directionaryPairs)
            {
                // For each band in index order, the first pair carrying that band code is taken.
                BandCode BandCode = pair.Item1;
                foreach (Tuple<IReceiver, BandCode> tuple in pairs)
                {
                    if (BandCode == tuple.Item2)
                    {
                        sortedPairs.Add(tuple);
                        break;
                    }
                }
            }

            // 更新
            pairs = new List<Tuple<IReceiver, BandCode>>(sortedPairs);
        }

        /// <summary>
        /// レシーバーを自動割当する
        /// </summary>
        public void AutoAssignReceiver()
        {
            // Only devices of the filtered type that also implement IReceiver get an AssignInfo. A
            // scannable receiver with no matching AssignInfo is invisible to the choice in the
            // multi-receiver branch.
            IEnumerable<IDevice> devices = DeviceRepository.FindDevices(d => d.Type == DeviceType.DWR);

            var assignInfos = new List<AssignInfo>();
            foreach (IDevice device in devices)
            {
                IReceiver receiver = device as IReceiver;
                if (receiver != null)
                {
                    AssignInfo assignInfo = new AssignInfo(receiver, GetReceiverModelPriority(receiver));
                    assignInfos.Add(assignInfo);
                }
            }

            // Bands are handled in list order and each choice raises AssignedCount, so later bands
            // depend on earlier ones. With two receivers of equal priority under MultipleReceiver, the
            // first band gets the first receiver and the second band gets the other one.
            foreach (BandAndReceiversItemSource dataSource in BandAndReceiversItems)
            {
                // Each selection below goes through the row's SelectedReceiverIndex, so the row
                // handler updates the model's pair list one band at a time, in list order.
                List<IReceiver> scanableReceivers = dataSource.ScannableReceivers;
                if (scanableReceivers.Count == 0)
                {
                    // Rows with no scannable receivers are skipped and keep whatever selection
                    // they had; auto-assign never clears rows.
                    continue;
                }

                if (scanableReceivers.Count == 1)
                {
                    // A row with exactly one candidate always takes it, whatever its priority. Its
                    // AssignedCount still rises when that receiver has an AssignInfo, which shapes
                    // the choices for later rows.
                    IReceiver scanableReceiver = scanableReceivers[0];
                    for (int i = 0; i < assignInfos.Count; i++)
                    {
                        AssignInfo info = assignInfos[i];
                        if (info.Receiver == scanableReceiver)
                        {
                            info.AssignedCount++;
                        }
                    }
                    // SelectedReceiverIndex=0が"選択無し"なので実プロパティは+1
                    dataSource.SelectedReceiverIndex = 1;
                }
                else
                {
                    // infoList follows the row's scannable-receiver order, and that order decides
                    // ties on priority.
                    var infoList = new List<AssignInfo>();
                    foreach (IReceiver scanableReceiver in scanableReceivers)
                    {
                        foreach (AssignInfo assignInfo in assignInfos)
                        {
                            if (scanableReceiver == assignInfo.Receiver)
                            {
                                infoList.Add(assignInfo);
                                break;
                            }
                        }
                    }
                    // MiniMumReceiver picks among the receivers with the highest assigned count, which
                    // keeps reusing receivers already in use. The other branch picks among the
                    // lowest count, which spreads bands over as many receivers as possible. Within
                    // either group the lowest model priority value wins, and ties keep the first
                    // receiver in the scannable order.
                    if (ScanPriority == ScanPriorityType.MiniMumReceiver)
                    {
                        // Example with three bands, each scannable by R1 (priority 2) and R2
                        // (priority 0). In this branch, band 1 sees counts 0/0 and picks R2. Bands
                        // 2 and 3 see R2 alone at the highest count, so all three go to R2. In the
                        // other branch, band 1 picks R2, band 2 picks R1 (the only one at count
                        // 0), and band 3 sees 1/1 and picks R2.
                        int maxAssignedCount = int.MinValue;
                        foreach (AssignInfo assignInfo in infoList)
                        {
                            if (assignInfo.AssignedCount > maxAssignedCount)
                            {
                                maxAssignedCount = assignInfo.AssignedCount;
                            }
                        }

                        var infoList2 = new List<AssignInfo>();
                        foreach (AssignInfo assignInfo in infoList)
                        {
                            if (assignInfo.AssignedCount == maxAssignedCount)
                            {
                                infoList2.Add(assignInfo);
                            }
                        }

                        int minPriority = int.MaxValue;
                        IReceiver selectedReceiver = null;
                        AssignInfo infoy = null;
                        foreach (AssignInfo assignInfo in infoList2)
                        {
                            if (assignInfo.Priority < minPriority)
                            {
                                minPriority = assignInfo.Priority;
                                selectedReceiver = assignInfo.Receiver;
                                infoy = assignInfo;
                            }
                        }
                        // selectedReceiver stays null only when infoList2 is empty, that is, none
                        // of the row's receivers has an AssignInfo. The row is then left unchanged
                        // and no count rises.
                        if (selectedReceiver != null)
                        {
                            // SelectedReceiverIndex=0が"選択無し"なので実プロパティは+1
                            dataSource.SelectedReceiverIndex = scanableReceivers.IndexOf(selectedReceiver) + 1;
                            infoy.AssignedCount++;
                        }
                    }
                    else
                    {
                        // The same steps as the branch above, except that the lowest assigned
                        // count forms the candidate group.
                        int minAssignedCount = int.MaxValue;
                        foreach (AssignInfo assignInfo in infoList)
                        {
                            if (assignInfo.AssignedCount < minAssignedCount)
                            {
                                minAssignedCount = assignInfo.AssignedCount;
                            }
                        }

                        var infoList2 = new List<AssignInfo>();
                        foreach (AssignInfo assignInfo in infoList)
                        {
                            if (assignInfo.AssignedCount == minAssignedCount)
                            {
                                infoList2.Add(assignInfo);
                            }
                        }

                        int minPriority = int.MaxValue;
                        IReceiver selectedReceiver = null;
                        AssignInfo infoy = null;
                        foreach (AssignInfo assignInfo in infoList2)
                        {
                            if (assignInfo.Priority < minPriority)
                            {
                                minPriority = assignInfo.Priority;
                                selectedReceiver = assignInfo.Receiver;
                                infoy = assignInfo;
                            }
                        }
                        // As above, a row whose receivers have no AssignInfo is left as it was.
                        if (selectedReceiver != null)
                        {
                            // SelectedReceiverIndex=0が"選択無し"なので実プロパティは+1
                            dataSource.SelectedReceiverIndex = scanableReceivers.IndexOf(selectedReceiver) + 1;
                            infoy.AssignedCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// レシーバーの選択をクリアする
        /// </summary>
        public void ClearReceiver()
        {
            // Each reset to 0 fires the row handler, which removes that band's pair from the
            // model. Rows already at 0 are skipped, so they cause no notification or model write.
            foreach (var dataSource in BandAndReceiversItems)
            {
                // SelectedReceiverIndex=0が"選択無し"なので値が0ではない場合のみクリア処理
                if (dataSource.SelectedReceiverIndex != 0)
                {
                    dataSource.SelectedReceiverIndex = 0;
                }
            }
        }

        /// <summary>
        /// 表示中の周波数データソースから設定可能なReceiverがあるか
        /// </summary>
        /// <returns>設定可能なReceiverがあればtrue、無ければfalse</returns>
        public bool CheckScannableReceivers()
        {
            // True as soon as any row has at least one scannable receiver. An empty row list gives
            // false.
            bool isSetting = false;
            foreach (var dataSource in BandAndReceiversItems)
            {
                if (dataSource.ScannableReceivers.Count != 0)
                {
                    isSetting = true;
                    break;
                }
            }

            return isSetting;
        }

        /// <summary>
        /// 表示中の周波数データソースから選択中のReceiver対象があるか
        /// </summary>
        /// <returns>選択中のReceiver対象があればtrue、無ければfalse</returns>
        public bool CheckSelectedReceiverIndex()
        {
            // True as soon as any row has a receiver selected. An empty row list gives false.
            bool isSetting = false;
            foreach (var dataSource in BandAndReceiversItems)
            {
                // SelectedReceiverIndex=0が"選択無し"なので値が0ではない場合は選択中
                if (dataSource.SelectedReceiverIndex != 0)
                {
                    isSetting = true;
                    break;
                }
            }

            return isSetting;
        }

        /// <summary>
        /// レシーバー機種優先順位の取得
        /// </summary>
        /// <param name="receiver">レシーバー</param>
        /// <returns>優先順位値(小さいほど優先順位が高い)</returns>
        private int GetReceiverModelPriority(IReceiver receiver)
        {
            // The five listed models map to 0 through 4 in the order written. Any other model gets
            // 5, so it loses every priority comparison against them in AutoAssignReceiver.
            switch (receiver.Model)
            {
                case DeviceModel.DWR_R03D:
                    return 0;
                case DeviceModel.DWR_R02DN:
                    return 1;
                case DeviceModel.DWR_R02D:
                    return 2;
                case DeviceModel.DWR_R01D:
                    return 3;
                case DeviceModel.DWR_P01DN:
                    return 4;
                default:
                    return 5;
            }
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// スキャン可能なバンドレシーバー変更時
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">パラメータ情報</param>
        private void ScannableBandsAndReceiversManager_ScannableBandsAndReceiversChanged(object sender, EventArgs e)
        {
            // MvvmLight's CheckBeginInvokeOnUI runs the action at once on the UI thread, or queues
            // it there from another thread. The rebuild touches the bound ObservableCollection, so
            // it has to run on that thread. Only the rows are rebuilt; SetControlsEnabledStatus is
            // not called here.
            DispatcherHelper.CheckBeginInvokeOnUI
                (() =>
                {
                    UpdateBandAndReceiverList();
                });
        }

        /// <summary>
        /// スキャン対象のバンドレシーバーの組み合わせ変更
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">パラメータ情報</param>
        private void SpectrumScanParameterForAnalyzer_ReceiverToScanChanged(object sender, EventArgs e)
        {
            // Brings the rows in line with a pair list changed elsewhere, in two passes. First,
            // each pair selects its receiver in the matching row. Second, any selected row whose
            // band has no pair is reset to 0.
            DispatcherHelper.CheckBeginInvokeOnUI
                (() =>
                {
                    // Read once and used by both passes. The row handler's writes assign a new
                    // list to the model rather than changing this one.
                    List<Tuple<IReceiver, BandCode>> receiverAndBandPairs = SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs;

                    // A row whose band has a pair, but whose list lacks that receiver, keeps its
                    // previous selection: the first pass does not set it and the second pass does
                    // not clear it.
                    foreach (var receiverAndBand in receiverAndBandPairs)
                    {
                        IReceiver receiver = receiverAndBand.Item1;
                        BandCode selectedBandCode = receiverAndBand.Item2;

                        foreach (var item in BandAndReceiversItems)
                        {
                            Nullable<byte> itemBandCode = item.TargetBandItem?.BandCode;
                            if (selectedBandCode == (BandCode)itemBandCode)
                            {
                                if (item.ScannableReceivers.Contains(receiver))
                                {
                                    int selectedIndex = item.ScannableReceivers.IndexOf(receiver);

                                    // SelectedReceiverIndexを更新するとBandAndReceiversItemSourceの
                                    // PropertyChangedが実行され、関係する内部処理が実行されるので注意
                                    item.SelectedReceiverIndex = selectedIndex + 1;

                                    break;
                                }
                            }
                        }
                    }

                    // receiverAndBandPairsのBandの情報と一致していない場合は、リストのBandに合わせて、Receiverの行を初期化する（選択無し）
                    foreach (var item in BandAndReceiversItems)
                    {
                        // Resetting here fires the row handler. That band has no pair in the
                        // model, so nothing is removed or written.
                        if (item.SelectedReceiverIndex > 0)
                        {
                            bool isMatchReceiver = false;
                            foreach (var receiverAndBand in receiverAndBandPairs)
                            {
                                if (item.TargetBandItem.BandCode == (byte)receiverAndBand.Item2)
                                {
                                    isMatchReceiver = true;
                                    break;
                                }
                            }
                            if (!isMatchReceiver)
                            {
                                item.SelectedReceiverIndex = 0;
                            }
                        }
                    }

                });
        }

        /// <summary>
        /// 周波数帯の画面に表示しているデータの変更（Ｍｍｆ等の画面が閉じたとき等）
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">パラメータ情報</param>
        private void BandAndReceiversItemSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes made on a row reach the model here. The handler works on a copy of the pair
            // list and assigns the whole list back only when something changed. Restoring a
            // selection that already matches the model therefore writes nothing, which keeps the
            // model and row events from bouncing.
            if (e.PropertyName == "SelectedReceiverIndex")
            {
                var dataSource = sender as BandAndReceiversItemSource;

                if (dataSource != null)
                {
                    // モデルデータが変更する前（画面編集によら無いケースを考慮して、以前の値を取得しておく）
                    List<Tuple<IReceiver, BandCode>> beforeReceiverAndBandPairs = new List<Tuple<IReceiver, BandCode>>(SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs);

                    // Index 0 removes this band's pair, if there is one. With no pair there is
                    // nothing to write.
                    if (dataSource.SelectedReceiverIndex == 0)
                    {
                        // 選択無し

                        Tuple<IReceiver, BandCode> setDeletePair = null;
                        foreach (var pair in beforeReceiverAndBandPairs)
                        {
                            Nullable<byte> itemBandCode = dataSource.TargetBandItem?.BandCode;
                            // byte compared with Nullable<byte> uses lifted equality, so a row
                            // with no TargetBandItem matches no pair.
                            if ((byte)pair.Item2 == itemBandCode)
                            {
                                setDeletePair = pair;
                                break;
                            }
                        }
                        if (setDeletePair != null)
                        {
                            beforeReceiverAndBandPairs.Remove(setDeletePair);
                            SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs = beforeReceiverAndBandPairs;
                        }
                    }
                    else if (dataSource.SelectedReceiverIndex > 0)
                    {
                        bool isChange = false;
                        bool foundPair = false;

                        for (int i = 0; i < beforeReceiverAndBandPairs.Count; i++)
                        {
                            var pair = beforeReceiverAndBandPairs[i];
                            Nullable<byte> itemBandCode = dataSource.TargetBandItem?.BandCode;
                            if ((byte)pair.Item2 == itemBandCode)
                            {
                                foundPair = true;

                                var oldReceiver = pair.Item1;
                                // The row index is one higher than the list position, because 0
                                // means no selection. For example, index 1 gives
                                // ScannableReceivers[0].
                                var newReceiver = dataSource.ScannableReceivers[dataSource.SelectedReceiverIndex - 1];
                                if (oldReceiver != newReceiver)
                                {
                                    // 上書き
                                    beforeReceiverAndBandPairs[i] = new Tuple<IReceiver, BandCode>(newReceiver, pair.Item2);
                                    isChange = true;
                                }
                                break;
                            }
                        }

                        if (!foundPair)
                        {
                            // 見つからないので追加する
                            Tuple<IReceiver, BandCode> newReceiverAndBandPair = new Tuple<IReceiver, BandCode>(dataSource.ScannableReceivers[dataSource.SelectedReceiverIndex - 1], (BandCode)dataSource.TargetBandItem?.BandCode);
                            // A band without a pair gets one appended, and then the list is sorted
                            // by band index. For example, pairs for band indexes 2 and 7 plus a
                            // new band at index 5 end up in the order 2, 5, 7.
                            beforeReceiverAndBandPairs.Add(newReceiverAndBandPair);
                            // 順序調整
                            SortPairsByIndexOfBandCode(ref beforeReceiverAndBandPairs);
                            // After the call, beforeReceiverAndBandPairs refers to the sorted
                            // list, or to the unsorted one if the sort returned early.
                            isChange = true;
                        }

                        // Only a replaced receiver or a new pair counts as a change; reselecting
                        // the receiver already paired causes no model write.
                        if (isChange == true)
                        {
                            // モデルを更新する
                            SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs = beforeReceiverAndBandPairs;
                        }
                    }

                    // Raised after every selection change on a row, whether or not the model was
                    // written.
                    RaisePropertyChanged("IsEnabledClear");
                }
            }
        }

        /// <summary>
        /// スキャン状態変更時
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">パラメータ情報</param>
        private void ScanManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other scan-manager properties are ignored; only a change of running task can alter
            // the editable state.
            if (e.PropertyName == "RunningTask")
            {
                DispatcherHelper.CheckBeginInvokeOnUI
                    (() =>
                    {
                        SetControlsEnabledStatus();
                    });
            }
        }

        /// <summary>
        /// スキャンパラメータ変更時
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">パラメータ情報</param>
        private void ScanParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors each listed model property into the matching view property on the UI thread.
            // Most setters then stop at their equality check, because the value already came from
            // the model. The ContinuousScanChecked setter has no such check, so it writes the same
            // value back to the model.
            switch (e.PropertyName)
            {
                case "FrequencyInterval":
                    DispatcherHelper.CheckBeginInvokeOnUI
                    (() =>
                    {
                        // IndexOf gives 0 for an interval of 25 and 1 for 125.
                        SelectedIntervalIndex = FrequencyIntervalItems.IndexOf(SpectrumScanParameterForAnalyzer.FrequencyInterval);
                    });
                    break;
                case "IsContinuous":
                    DispatcherHelper.CheckBeginInvokeOnUI
                    (() =>
                    {
                        ContinuousScanChecked = SpectrumScanParameterForAnalyzer.IsContinuous;
                    });
                    break;
                case "IsPeakHoldOn":
                    DispatcherHelper.CheckBeginInvokeOnUI
                        (() =>
                        {
                            SelectedPeakHoldIndex = SpectrumScanParameterForAnalyzer.IsPeakHoldOn ? 0 : 1;
                        });
                    break;
                case "RepeatCount":
                    DispatcherHelper.CheckBeginInvokeOnUI
                        (() =>
                        {
                            // The model's byte repeat count widens to int without loss.
                            RepeatCount = SpectrumScanParameterForAnalyzer.RepeatCount;
                        });
                    break;
                case "ScanPriority":
                    DispatcherHelper.CheckBeginInvokeOnUI
                        (() =>
                        {
                            ScanPriority = SpectrumScanParameterForAnalyzer.ScanPriority;
                        });
                    break;
            }
        }

        /// <summary>
        /// SPA共通データ読み込み時
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">パラメータ情報</param>
        private void SpectrumAnalyzerManager_DataLoaded(object sender, EventArgs e)
        {
            // Shared analyzer data has been reloaded, so the rows are rebuilt from the current
            // scannable bands and model pairs. Enabled states are left as they are.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                UpdateBandAndReceiverList();
            });
        }

        #endregion
    }
}
