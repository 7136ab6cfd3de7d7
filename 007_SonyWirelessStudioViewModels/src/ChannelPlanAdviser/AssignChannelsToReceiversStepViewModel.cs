/*
 * Runs the wizard step that pairs receiver channels with generated channel plans and then writes
 * the chosen band, group and channel to the devices. When the step is selected, it copies the
 * graph's available frequencies. It then builds two lists: one row for each displayable channel of
 * each DWR device that has a destination and format items, and the plans produced by the data
 * manager, narrowed by the chosen filter and by any RF remote range. Selecting a receiver row
 * recomputes the filter, rebuilds the plan list, moves the plan selection and highlights its
 * frequency on the graph; a highlight set on the graph can in turn select a plan. The manual,
 * automatic and clearing commands keep each row's assigned plan and each plan's IsAssigned flag in
 * step. OnNextClickedToSendConfig sends the assignments from a background task behind a progress
 * window, and deselecting or closing the step puts the copied graph frequencies back.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Step view model. The base class supplies CPACommonData, CPADataManager, IsSelected and
    /// Complete, and this class extends them with its own list handling.
    /// </summary>
    public class AssignChannelsToReceiversStepViewModel : StepViewModel
    {
        #region static fields

        private static readonly ILog Log =
            LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        //ログに出力させるために追加
        private static readonly ILog LogOP =
            LogUtility.GetLoggerOP(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Confirmation text for a band conflict between the two channels of one receiver. {0} is
        /// filled with the other row's ChannelName, which is the channel whose setting would be
        /// cleared.
        /// </summary>
        private static readonly string BAND_NOT_MATCHED_STRING_FORMAT = "Selected frequency is not matched with frequency band of this receiver's {0}.\n" +
                                                                          "Are you sure that this receiver's {0} setting will be cleared?";

        /// <summary>
        /// Same confirmation as above, but for a band-block conflict, used for the models that
        /// compare band blocks instead of band codes.
        /// </summary>
        private static readonly string BANDBLOCK_NOT_MATCHED_STRING_FORMAT = "Selected frequency is not matched with frequency band-block of this receiver's {0}.\n" +
                                                                             "Are you sure that this receiver's {0} setting will be cleared?";

        #endregion static fields

        #region instance fields

        /// <summary>
        /// Backing fields for the receiver and channel whose BandBlock and Band properties are
        /// weakly observed. Only the setters of SelectedReceiver and SelectedReceiverChannel change
        /// them, so each subscription is removed before the next one is added.
        /// </summary>
        private IReceiver _selectedReceiver;
        private IReceiverChannel _selectedReceiverChannel;

        #endregion instance fields

        #region Constructor

        /// <summary>
        /// The two null checks cover only the arguments this class uses directly. Configuration and
        /// the three collections are set before ChannelFilteringSelectedIndex because that setter
        /// reads Configuration.Location and rebuilds ChannelPlanRowItems from
        /// AvailableChannelPlanItems. At that moment both lists are empty, and the graph is left
        /// alone because no frequency backup exists yet.
        /// </summary>
        public AssignChannelsToReceiversStepViewModel(CPACommonData data, IDeviceRepository deviceRepository, ICPADataManager cpaDataManager, ICPAGraphData cpaGraphData)
            : base(data, cpaDataManager)
        {
            if (deviceRepository == null)
            {
                throw new ArgumentNullException(nameof(deviceRepository));
            }

            if (cpaGraphData == null)
            {
                throw new ArgumentNullException(nameof(cpaGraphData));
            }

            IsSelectable = true;

            DeviceRepository = deviceRepository;
            DataProvider = CPADataManager.DataProvider;
            GraphData = cpaGraphData;
            Configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();

            ReceiverChannelRowItems = new ObservableCollection<ReceiverChannelRowItem>();
            ChannelPlanRowItems = new ObservableCollection<ChannelPlanRowItem>();
            AvailableChannelPlanItems = new List<ChannelPlanRowItem>();

            IsEnabledAssignToReceiver = true;

            // The combo items come from Enum.GetValues, so combo index i stands for the i-th
            // ChannelFilteringType value. Moving from the initial -1 to 0 runs the filter setter
            // once and stores a first filter parameter.
            ChannelFilteringItems = new ObservableCollection<string>(GetChannelFilteringItems());
            ChannelFilteringSelectedIndex = 0;

            // Weak subscription so that a highlight changed on the graph can select a plan.
            // Cleanup removes it.
            PropertyChangedEventHelper.ObserveWeakly(GraphData, CPAGraphData_PropertyChanged);
        }

        #endregion Constructor

        #region private properties

        private IDeviceRepository DeviceRepository { get; }

        private IConfiguration Configuration { get; }

        private ICPAChannelPlanDataProvider DataProvider { get; }

        private ICPAGraphData GraphData { get; }

        /// <summary>
        /// Every plan generated for the current project, before filtering. ChannelPlanRowItems is
        /// always rebuilt from items of this list, and the same row objects sit in both lists, so
        /// an IsAssigned flag set through one list is seen through the other.
        /// </summary>
        private List<ChannelPlanRowItem> AvailableChannelPlanItems { get; }

        /// <summary>
        /// A selected index of -1 reads as None. Any other index is cast straight to the enum,
        /// which relies on the combo list following Enum.GetValues order.
        /// </summary>
        private ChannelFilteringType ChannelFilteringType
        {
            get
            {
                return ChannelFilteringSelectedIndex == -1 ?
                        ChannelFilteringType.None : (ChannelFilteringType)ChannelFilteringSelectedIndex;
            }
        }

        /// <summary>
        /// Last filter parameter used to build ChannelPlanRowItems. Setting it to null forces the
        /// next UpdateChannelFilteringParameter call to rebuild, because a null never equals a
        /// newly created parameter.
        /// </summary>
        private Tuple<ChannelFilteringType, object> ChannelFilteringParameter { get; set; }

        /// <summary>
        /// Copy of the graph's available frequencies, taken when the step is selected. While it is
        /// non-null the graph shows this step's filtered frequencies; while it is null,
        /// RemakeDisplayableFrequencies does nothing.
        /// </summary>
        private List<double> AvailableFrequenciesBackup { get; set; }

        /// <summary>
        /// Bounds-checked view of the selected receiver row. It is null for -1 or for an index past
        /// the end of the list.
        /// </summary>
        private ReceiverChannelRowItem SelectedReceiverChannelItem
        {
            get
            {
                if (0 <= SelectedReceiverChannelIndex && SelectedReceiverChannelIndex < ReceiverChannelRowItems.Count)
                {
                    return ReceiverChannelRowItems[SelectedReceiverChannelIndex];
                }

                return null;
            }
        }

        /// <summary>
        /// Plan row at SelectedChannelPlanIndex, or null when the index is out of range. The index
        /// is read once so that both checks and the lookup use the same value.
        /// </summary>
        private ChannelPlanRowItem SelectedChannelPlanItem
        {
            get
            {
                var index = SelectedChannelPlanIndex;
                if (0 <= index && index < ChannelPlanRowItems.Count)
                {
                    return ChannelPlanRowItems[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Set around programmatic moves of the receiver selection. It stops the receiver setter
        /// from jumping to the first related plan, so the caller can pick the plan itself.
        /// </summary>
        private bool DisableInitSelectedChannelPlanIndex { get; set; }

        #endregion private properties

        #region public properties2

        /// <summary>
        /// Entering the step first copies the graph frequencies, which allows
        /// RemakeDisplayableFrequencies to run. A completed step keeps its lists and only redraws
        /// the graph, while an incomplete one rebuilds everything from the device repository.
        /// Leaving the step restores the copied frequencies. The base value changes only after this
        /// work.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                if (IsSelected == value)
                {
                    return;
                }

                if (value)
                {
                    // This is a copy, not the graph's own list, so the later Clear and AddRange on
                    // the graph list leave the backup intact.
                    AvailableFrequenciesBackup = new List<double>(GraphData.AvailableChannelFrequencies);
                    if (Complete)
                    {
                        RemakeDisplayableFrequencies();
                    }
                    else
                    {
                        InitializeLists();
                    }
                }
                else
                {
                    if (AvailableFrequenciesBackup != null)
                    {
                        RestoreAvailableFrequencies();
                    }
                }

                base.IsSelected = value;
            }
        }

        /// <summary>
        /// The value is written to CPACommonData.AssignChannelsToReceiversStepComplete before the
        /// base setter runs, so the shared data always carries the same completion state as this
        /// step.
        /// </summary>
        public override bool Complete
        {
            get
            {
                return base.Complete;
            }
            set
            {
                this.CPACommonData.AssignChannelsToReceiversStepComplete = value;
                base.Complete = value;
            }
        }

        /// <summary>
        /// Both lists are replaced as whole new instances rather than edited, and a change
        /// notification is raised for each new instance. Code that holds on to an old instance does
        /// not see later rows.
        /// </summary>
        public ObservableCollection<ReceiverChannelRowItem> ReceiverChannelRowItems { get; set; }

        public ObservableCollection<ChannelPlanRowItem> ChannelPlanRowItems { get; set; }

        private int selectedReceiverChannelIndex = -1;

        /// <summary>
        /// Order matters here. First the new receiver channel is observed, then the filter is
        /// recomputed (which may rebuild the plan list), and last the plan selection moves to the
        /// first plan related to the row's destination code, unless
        /// DisableInitSelectedChannelPlanIndex is set. Writing the current value again does nothing
        /// at all, which is why InitializeLists calls UpdateChannelFilteringParameter itself.
        /// </summary>
        public int SelectedReceiverChannelIndex
        {
            get
            {
                return selectedReceiverChannelIndex;
            }
            set
            {
                if (selectedReceiverChannelIndex != value)
                {
                    selectedReceiverChannelIndex = value;
                    RaisePropertyChanged(() => SelectedReceiverChannelIndex);
                    // A -1 index gives null here, which drops both the Band and the BandBlock
                    // subscriptions.
                    SelectedReceiverChannel = SelectedReceiverChannelItem?.ReceiverChannel;
                    UpdateChannelFilteringParameter();
                    if (!DisableInitSelectedChannelPlanIndex)
                    {
                        InitializeSelectedChannelPlanIndex();
                    }
                }
            }
        }

        private int selectedChannelPlanIndex = -1;

        /// <summary>
        /// Changing the plan selection re-enables the Assign command and sends the plan's frequency
        /// to the graph as the highlight. For -1 or an out-of-range index, double.MinValue is sent
        /// instead.
        /// </summary>
        public int SelectedChannelPlanIndex
        {
            get
            {
                return selectedChannelPlanIndex;
            }
            set
            {
                if (selectedChannelPlanIndex != value)
                {
                    selectedChannelPlanIndex = value;
                    RaisePropertyChanged(() => SelectedChannelPlanIndex);
                    OnSelectedChannelPlanIndexChanged();
                }
            }
        }

        /// <summary>
        /// Set to false by the auto-advance helpers when no further receiver row can be reached.
        /// That disables AssignToReceiverCommand until any command runs or the plan selection
        /// changes.
        /// </summary>
        private bool IsEnabledAssignToReceiver { get; set; }

        private void OnSelectedChannelPlanIndexChanged()
        {
            IsEnabledAssignToReceiver = true;
            GraphData.HighlightedChannelFrequency = GetChannelPlanFrequencyAt(selectedChannelPlanIndex);
        }

        public ObservableCollection<string> ChannelFilteringItems { get; }

        private int _channelFilteringSelectedIndex = -1;

        /// <summary>
        /// Changing the filter recomputes the filter parameter for the selected row, and the plan
        /// list is rebuilt when that parameter differs from the last one.
        /// </summary>
        public int ChannelFilteringSelectedIndex
        {
            get
            {
                return _channelFilteringSelectedIndex;
            }
            set
            {
                if (_channelFilteringSelectedIndex != value)
                {
                    _channelFilteringSelectedIndex = value;
                    RaisePropertyChanged(() => ChannelFilteringSelectedIndex);
                    OnChannelFilteringSelectedIndexChanged();
                }
            }
        }

        /// <summary>
        /// Swapping the receiver moves the weak subscription from the old receiver's BandBlock
        /// property to the new one's, so a band-block change reported by the device refreshes the
        /// filter. Setting the same receiver again leaves the subscription as it is.
        /// </summary>
        private IReceiver SelectedReceiver
        {
            get
            {
                return _selectedReceiver;
            }
            set
            {
                if (_selectedReceiver != value)
                {
                    if (_selectedReceiver != null)
                    {
                        PropertyChangedEventHelper.UnobserveWeakly(
                            _selectedReceiver.GetProperty(RXPropertyIDs.BandBlock),
                            BandBlockProperty_PropertyChanged);
                    }

                    _selectedReceiver = value;

                    if (_selectedReceiver != null)
                    {
                        PropertyChangedEventHelper.ObserveWeakly(
                            _selectedReceiver.GetProperty(RXPropertyIDs.BandBlock),
                            BandBlockProperty_PropertyChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Swapping the channel moves the weak Band subscription in the same way and then sets
        /// SelectedReceiver from the channel's Receiver. Setting null drops both subscriptions, as
        /// Close does.
        /// </summary>
        private IReceiverChannel SelectedReceiverChannel
        {
            get
            {
                return _selectedReceiverChannel;
            }
            set
            {
                if (_selectedReceiverChannel != value)
                {
                    if (_selectedReceiverChannel != null)
                    {
                        PropertyChangedEventHelper.UnobserveWeakly(
                            _selectedReceiverChannel.GetProperty(RXPropertyIDs.Band),
                            BandProperty_PropertyChanged);
                    }

                    _selectedReceiverChannel = value;

                    if (_selectedReceiverChannel != null)
                    {
                        PropertyChangedEventHelper.ObserveWeakly(
                            _selectedReceiverChannel.GetProperty(RXPropertyIDs.Band),
                            BandProperty_PropertyChanged);
                    }

                    SelectedReceiver = _selectedReceiverChannel?.Receiver;
                }
            }
        }

        #endregion public properties2

        #region Command

        /// <summary>
        /// A new command object is built on each read of this property. It can run only when both
        /// lists have rows. With no filter it runs the pairing assignment over the displayed plans;
        /// otherwise each row is matched against its own filtered view of all available plans.
        /// </summary>
        public ICommand AutoAssignCommand
        {
            get
            {
                return
                    new RelayCommand<Window>(
                        window =>
                        {
                            IsEnabledAssignToReceiver = true;
                            LogOP.Info("@OPERATION ChannelPlanAdviser/AssignChannelsToReceiversStep/AutoAssign");

                            switch (ChannelFilteringType)
                            {
                                case ChannelFilteringType.None:
                                    ProcAutoAssignPlansToReceivers();
                                    break;
                                case ChannelFilteringType.ReceiversBandBlock:
                                case ChannelFilteringType.ReceiversBand:
                                    ProcAutoAssignFilteredPlansToReceivers();
                                    break;
                            }
                        },
                        window =>
                        {
                            return ReceiverChannelRowItems.Count > 0 && ChannelPlanRowItems.Count > 0;
                        },
                        false);
            }
        }

        /// <summary>
        /// Assigns the selected plan to the selected row. On success it tries to move both
        /// selections forward, so the next row can be assigned with one more click.
        /// </summary>
        public ICommand AssignToReceiverCommand
        {
            get
            {
                return
                    new RelayCommand<Window>(
                        window =>
                        {
                            IsEnabledAssignToReceiver = true;
                            LogOP.Info("@OPERATION ChannelPlanAdviser/AssignChannelsToReceiversStep/AssignToReceiver");

                            // ProcAssignPlanToReceiver returns false when the user declines the
                            // confirmation or the model is not handled. In that case neither
                            // selection moves.
                            if (ProcAssignPlanToReceiver(ReceiverChannelRowItems[SelectedReceiverChannelIndex], ChannelPlanRowItems[SelectedChannelPlanIndex]))
                            {
                                switch (ChannelFilteringType)
                                {
                                    case ChannelFilteringType.None:
                                        // チャネルプランが連続してアサインされることを容易にするように
                                        // 次のレシーバーのチャネルをアサイン可能なチャネルプランアイテムに選択インデックスを移動する
                                        TryToIncreamentReceiverAndChannelPlanSelectedIndex();
                                        break;
                                    case ChannelFilteringType.ReceiversBandBlock:
                                    case ChannelFilteringType.ReceiversBand:
                                        TryToIncreamentReceiverSelectedIndexWhenFiltered();
                                        break;
                                    default:
                                        break;
                                }
                            }
                        },
                        window =>
                        {
                            // The guard requires both selections, the enable flag, the DO2 rule,
                            // and a plan related to the row's destination code. The execute part
                            // indexes both lists directly and depends on these checks having
                            // passed.
                            if (SelectedReceiverChannelIndex < 0)
                            {
                                return false;
                            }

                            if (SelectedChannelPlanIndex < 0)
                            {
                                return false;
                            }

                            if (!IsEnabledAssignToReceiver)
                            {
                                return false;
                            }

                            var receiverChItem = ReceiverChannelRowItems[SelectedReceiverChannelIndex];
                            var chplanItem = ChannelPlanRowItems[SelectedChannelPlanIndex];

                            // "DO2" plans are offered only to DWR-R03D receivers.
                            if (receiverChItem.Receiver.Model != DeviceModel.DWR_R03D
                                && chplanItem.Channel.GroupMemo == "DO2")
                            {
                                return false;
                            }

                            return chplanItem.RelatesTo(receiverChItem.SimukeCode);
                        },
                        false);
            }
        }

        /// <summary>
        /// Clears the selected row's plan, freeing that plan when no other row holds it, then moves
        /// the selection up one row so repeated clicks work upward. At row 0 the selection stays
        /// where it is.
        /// </summary>
        public ICommand ClearAssignCommand
        {
            get
            {
                return
                    new RelayCommand<Window>(
                        window =>
                        {
                            IsEnabledAssignToReceiver = true;
                            LogOP.Info("@OPERATION ChannelPlanAdviser/AssignChannelsToReceiversStep/ClearAssign");
                            UnassignChannel(ReceiverChannelRowItems[SelectedReceiverChannelIndex]);
                            if (SelectedReceiverChannelIndex >= 1)
                            {
                                SelectedReceiverChannelIndex--;
                            }
                        },
                        window =>
                        {
                            // Enabled only when a row is selected and that row holds a plan.
                            return SelectedReceiverChannelIndex >= 0 ? ReceiverChannelRowItems[SelectedReceiverChannelIndex].AssignedChannel != null : false;
                        },
                        false);
            }
        }

        #endregion Command

        #region Override methods

        /// <summary>
        /// Removes the graph subscription made in the constructor before the base cleanup runs.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(GraphData, CPAGraphData_PropertyChanged);
            base.Cleanup();
        }

        #endregion Override methods

        #region Private methods

        /// <summary>
        /// Builds one row for each displayable channel of every DWR device whose destination is
        /// known and has format items. Each row takes its destination index and code from the first
        /// format item and its MaxFrequency from the highest frequency among them. The plan list,
        /// the filter parameter and both selections are then reset for the new rows.
        /// </summary>
        private void InitializeLists()
        {
            var receivers = DeviceRepository.FindDevices(d => d.Type == DeviceType.DWR);
            var receiverChItems = new List<ReceiverChannelRowItem>();
            foreach (IReceiver receiver in receivers)
            {
                // A device without a destination gets no rows, so it can never receive a plan in
                // this step.
                var destinfo = ReceiverExtension.Destination(receiver);
                if (destinfo != DestinationInfo.Empty)
                {
                    List<ICPAFormatItem> formatsList = null;
                    DataProvider.GetCPAFormatItemsBySimukeCode(
                            (Byte)destinfo.Code, CPAChannelPlanMode.SonyPresetAny, out formatsList);
                    // The format items are returned through an out list, and a null list also
                    // skips the receiver.
                    if (formatsList != null)
                    {
                        // Example: format frequencies 470, 608 and 714 give MaxFrequency 714,
                        // while SimukeIndex and SimukeCode come only from the first item.
                        var maxFrequency = formatsList.Max(i => i.Frequency);
                        var simukeIndex = formatsList[0].SimukeIndex;
                        var simukeCode = formatsList[0].SimukeCode;
                        for(var i=0; i< receiver.NumberOfChannels; ++i)
                        {
                            var receiverChannel = receiver.ChannelAt(i);
                            if (receiverChannel.IsDisplayable)
                            {
                                // ChannelName is 1-based, so channel index 0 shows as CH-1.
                                receiverChItems.Add(new ReceiverChannelRowItem
                                {
                                    ReceiverName = receiver.Name,
                                    ChannelName = $"CH-{i + 1}",
                                    MaxFrequency = maxFrequency,
                                    SimukeIndex = simukeIndex,
                                    SimukeCode = (DestinationCode)simukeCode,
                                    IPAddressValue = IPAddressUtility.ConvertToUINT(receiver.IPAddress),
                                    Receiver = receiver,
                                    ReceiverChannel = receiverChannel,
                                    Is1CH4Diversity = Is4DiverChannel(receiver, receiverChannel)
                                });
                            }
                        }
                    }
                }
            }

            // Rows are sorted by the numeric IP value first, then by the channel name text,
            // destination index and maximum frequency. The pairing pass in
            // ProcAutoAssignPlansToReceivers walks this order two rows at a time.
            ReceiverChannelRowItems = new ObservableCollection<ReceiverChannelRowItem>((
                                receiverChItems
                                    .OrderBy(i => i.IPAddressValue)
                                    .ThenBy(i => i.ChannelName)
                                    .ThenBy(i => i.SimukeIndex)
                                    .ThenBy(i => i.MaxFrequency)).ToList());
            RaisePropertyChanged(() => ReceiverChannelRowItems);

            // Plans are regenerated here but not yet displayed. The display list is rebuilt when
            // the filter parameter is recomputed below; clearing the parameter to null guarantees
            // that rebuild.
            InitializeAvailableChannelPlanItems();

            // ChannelFilterParameter プロパティの初期化
            ChannelFilteringParameter = null;
            // SelectedReceiverChannelIndex の初期化前の値を保存
            var orgReceiverChIndex = SelectedReceiverChannelIndex;

            // 選択インデックスを初期化する前に
            // 各受信機のチャンネルがどのチャンネルにもアサインされていないことを想定して
            // 受信機のチャンネル一覧の最初のチャンネルを選択する
            InitializeSelectedIndex();

            // SelectedReceiverChannelIndex に変化がなかった場合はプロパティのセッターが働かず
            // そのかわりに UpdateChannelFilteringParameter を明示的に動作させたい
            if (SelectedReceiverChannelIndex == orgReceiverChIndex)
            {
                // Example: the previous index was 0 and the new list still has rows, so the index
                // stays 0, the setter is skipped, and only this call rebuilds the plan list.
                UpdateChannelFilteringParameter();
            }

            IsEnabledAssignToReceiver = true;
        }

        /// <summary>
        /// Marks the first channel of a two-channel receiver whose second channel is hidden.
        /// Example: NumberOfChannels 2, channel 0 displayable and channel 1 not displayable gives
        /// true for channel 0; every other case gives false. Rows marked this way are assigned
        /// alone, not in pairs, by the automatic pass.
        /// </summary>
        private Boolean Is4DiverChannel(IReceiver receiver, IReceiverChannel receiverChannel)
        {
            Boolean retVal = false;

            if ( 2 == receiver.NumberOfChannels
                 && receiverChannel.IsDisplayable
                 && 0 == receiverChannel.ChannelIndex
                 && false == receiver.ChannelAt( 1 ).IsDisplayable
            )
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Plans exist only once GetProgressStatusStep7 reports true. Otherwise the list is
        /// emptied, so nothing can be offered or assigned.
        /// </summary>
        private void InitializeAvailableChannelPlanItems()
        {
            if (CPADataManager.GetProgressStatusStep7() == false)
            {
                AvailableChannelPlanItems.Clear();
                return;
            }

            AvailableChannelPlanItems.Clear();
            var chplanItems = CPADataManager.GenerateAvailableChannels();
            AvailableChannelPlanItems.AddRange(chplanItems.Select(channel => new ChannelPlanRowItem(channel)));
        }

        /// <summary>
        /// The plan index field is cleared directly, so no highlight or notification fires. The
        /// receiver index then goes through its setter, so the filter and the plan selection follow
        /// it.
        /// </summary>
        private void InitializeSelectedIndex()
        {
            selectedChannelPlanIndex = -1;
            SelectedReceiverChannelIndex = ReceiverChannelRowItems.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// Picks the first displayed plan related to the selected row's destination code. When none
        /// is found, the current plan selection is kept.
        /// </summary>
        private void InitializeSelectedChannelPlanIndex()
        {
            var chplanIndex = SelectedReceiverChannelItem != null
                                    ? FindChannelPlanIndex(SelectedReceiverChannelItem)
                                    : -1;
            if (chplanIndex != -1)
            {
                SelectedChannelPlanIndex = chplanIndex;
            }
        }

        /// <summary>
        /// Searches the whole displayed list, starting at index 0, for a plan related to the row's
        /// destination code.
        /// </summary>
        private int FindChannelPlanIndex(ReceiverChannelRowItem receiverChItem)
        {
            if (receiverChItem == null)
            {
                throw new ArgumentNullException(nameof(receiverChItem));
            }

            var simukeCode = receiverChItem.SimukeCode;
            return FindChannelPlanIndex(x => x.RelatesTo(simukeCode));
        }

        /// <summary>
        /// Searches ChannelPlanRowItems in a circle from startIndex, wrapping at the end, and stops
        /// on returning to the end index. The end index defaults to startIndex, so every item is
        /// tried once. Example: with 5 items and startIndex 3, the order is 3, 4, 0, 1, 2. An empty
        /// list returns -1; a non-empty list rejects a negative start or a start at or past its
        /// count.
        /// </summary>
        private int FindChannelPlanIndex(Predicate<ChannelPlanRowItem> predicate, int startIndex = 0, int endIndex = -1)
        {
            var lastIndex = ChannelPlanRowItems.Count;
            if (startIndex < 0 || (lastIndex > 0 && lastIndex <= startIndex))
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            }

            if (lastIndex == 0)
            {
                return -1;
            }

            var index = startIndex;
            var end = endIndex != -1 ? endIndex : startIndex;
            var rolled = false;

            do
            {
                var item = ChannelPlanRowItems[index];
                if (predicate(item))
                {
                    return index;
                }

                ++index;
                if (index == lastIndex)
                {
                    index = 0;
                    rolled = true;
                }
            }
            while (!(index == end && rolled));

            return -1;
        }

        private void RemakeDisplayableChannelPlanItems()
        {
            RemakeDisplayableChannelPlanItems(ChannelFilteringParameter);
        }

        private void RemakeDisplayableChannelPlanItems(Tuple<ChannelFilteringType, object> filterParam)
        {
            RemakeDisplayableChannelPlanItems(CreateChannelFilter(filterParam));
        }

        /// <summary>
        /// Clears the plan selection first, so the graph highlight is dropped before the list it
        /// points into is replaced.
        /// </summary>
        private void RemakeDisplayableChannelPlanItems(Predicate<ICPAChannelContext> isDisplayable)
        {
            SelectedChannelPlanIndex = -1;

            var chplanItems = new List<ChannelPlanRowItem>();
            var bIsRfRemote = false;
            // RF remote mode on any single row narrows the plan list for every row.
            foreach ( ReceiverChannelRowItem item in ReceiverChannelRowItems )
            {
                var rfRemoteSource = new RFRemoteSource(item.ReceiverChannel);
                if ( rfRemoteSource.Value == true )
                {
                    bIsRfRemote = true;
                    break;
                }
            }

            var minFreq = 0.0f;
            var maxFreq = 0.0f;
            if ( bIsRfRemote == true )
            {
                // The limits come from IDwlNc. A zero limit on either side turns the narrowing
                // off.
                var dwlNc = Context.Instance.ModelLocator.GetInstance<IDwlNc>();
                if ( dwlNc == null )
                {
                    throw new ArgumentNullException( nameof( dwlNc ) );
                }
                minFreq = dwlNc.General.RFR_FILTER_MIN;
                maxFreq = dwlNc.General.RFR_FILTER_MAX;
            }

            // With both limits set, only plans outside the range are kept. Example: limits 500 and
            // 600 keep a 470 plan and a 610 plan and drop a 550 plan; a plan at exactly 500 is
            // also dropped, since the range includes its ends.
            if ( minFreq != 0 && maxFreq != 0 )
            {
                foreach ( var item in AvailableChannelPlanItems )
                {
                    if (isDisplayable(item.Channel) == true)
                    {
                        if ( item.Frequency < minFreq
                                || item.Frequency > maxFreq)
                        {
                            chplanItems.Add( item );
                        }
                    }
                }
            }
            else
            {
                foreach (var item in AvailableChannelPlanItems)
                {
                    if (isDisplayable(item.Channel) == true)
                    {
                        chplanItems.Add(item);
                    }
                }
            }

            // A new collection replaces the old one. The plan selection is then set against the
            // new list and the graph is redrawn from it.
            ChannelPlanRowItems = new ObservableCollection<ChannelPlanRowItem>(chplanItems);
            RaisePropertyChanged(() => ChannelPlanRowItems);

            InitializeSelectedChannelPlanIndex();

            RemakeDisplayableFrequencies();
        }

        /// <summary>
        /// Runs only while a backup exists, that is, while the step is shown. The highlight is
        /// reset before the frequency list is swapped, the displayed plans' frequencies are loaded,
        /// and then the current selection is highlighted again.
        /// </summary>
        private void RemakeDisplayableFrequencies()
        {
            if (AvailableFrequenciesBackup == null)
            {
                return;
            }

            GraphData.HighlightedChannelFrequency = double.MinValue;
            GraphData.AvailableChannelFrequencies.Clear();
            GraphData.AvailableChannelFrequencies.AddRange(
                ChannelPlanRowItems.Select(x => x.Channel.Channel.Frequency));
            GraphData.OnAvailableOrDisabledChannelFrequenciesChanged();
            GraphData.HighlightedChannelFrequency = GetChannelPlanFrequencyAt(selectedChannelPlanIndex);
        }

        /// <summary>
        /// Used after a manual assignment with no filter. It disables Assign when the row selection
        /// is invalid or already on the last row, and only clears the plan selection when the last
        /// plan is selected. Otherwise it looks, starting after the current plan and wrapping
        /// around, for the first free plan related to the next row's destination. If one is found
        /// both selections move forward; if not, nothing changes.
        /// </summary>
        private void TryToIncreamentReceiverAndChannelPlanSelectedIndex()
        {
            if (SelectedReceiverChannelIndex < 0
                || ReceiverChannelRowItems.Count <= SelectedReceiverChannelIndex)
            {
                IsEnabledAssignToReceiver = false;
                return;
            }

            if (SelectedReceiverChannelIndex == ReceiverChannelRowItems.Count - 1)
            {
                IsEnabledAssignToReceiver = false;
                return;
            }

            if (SelectedChannelPlanIndex == ChannelPlanRowItems.Count - 1)
            {
                // SeletedChannelPlanIndex だけ又は
                // SelectedReceiverChannelIndex と SeletedChannelPlanIndex
                // を同時に操作するときは -1ではない変化ごとにイベントリスナーを動作させたいので
                // 変化前に -1 にしておく
                SelectedChannelPlanIndex = -1;
                return;
            }

            var nextReceiverChItem = ReceiverChannelRowItems[SelectedReceiverChannelIndex + 1];
            // Example: plans 0 to 4 with plan 1 selected, and the next row related to plans 1 and
            // 3 where plan 3 is free: the search tries 2, then 3, and returns 3.
            var nextChItemIndex = FindChannelPlanIndex(
                                        chplanItem => !chplanItem.IsAssigned && chplanItem.RelatesTo(nextReceiverChItem.SimukeCode),
                                        SelectedChannelPlanIndex + 1);

            if (nextChItemIndex != -1)
            {
                // The flag stops the receiver setter from choosing its own plan between the two
                // moves, so the plan found here is the one that ends up selected.
                DisableInitSelectedChannelPlanIndex = true;
                ++SelectedReceiverChannelIndex;
                DisableInitSelectedChannelPlanIndex = false;
                SelectedChannelPlanIndex = nextChItemIndex;
            }
        }

        /// <summary>
        /// Filtered variant. Moving to the next row may rebuild the plan list for that row's
        /// filter, so the selected plan object is remembered and looked up again in the new list.
        /// The search for a free related plan starts just after it, or at 0 when it is gone or was
        /// last. On the last row, Assign is disabled instead.
        /// </summary>
        private void TryToIncreamentReceiverSelectedIndexWhenFiltered()
        {
            var nextReceiverChIndex = SelectedReceiverChannelIndex + 1;
            if (nextReceiverChIndex < ReceiverChannelRowItems.Count)
            {
                var orgChplanItem = SelectedChannelPlanItem;

                DisableInitSelectedChannelPlanIndex = true;
                SelectedReceiverChannelIndex = nextReceiverChIndex;
                DisableInitSelectedChannelPlanIndex = false;

                var selectedReceiverChItem = SelectedReceiverChannelItem;
                if (selectedReceiverChItem != null)
                {
                    var searchStartedIndex = 0;
                    // FindIndex compares row objects by reference. The old plan is found whenever
                    // the rebuilt list still contains it, because both lists draw their items from
                    // AvailableChannelPlanItems.
                    var selectedChplanItemIndex = ChannelPlanRowItems.FindIndex(x => x == orgChplanItem);
                    if (selectedChplanItemIndex != -1 && selectedChplanItemIndex < ChannelPlanRowItems.Count - 1)
                    {
                        searchStartedIndex = selectedChplanItemIndex + 1;
                    }

                    var nextChItemIndex = FindChannelPlanIndex(
                        chplanItem => !chplanItem.IsAssigned && chplanItem.RelatesTo(selectedReceiverChItem.SimukeCode),
                        searchStartedIndex);

                    if (nextChItemIndex != -1)
                    {
                        SelectedChannelPlanIndex = nextChItemIndex;
                    }
                }
            }
            else
            {
                IsEnabledAssignToReceiver = false;
            }
        }

        /// <summary>
        /// True when every row holds a plan. An empty row list also gives true.
        /// </summary>
        private bool IsAllAssignedReceiverChannel()
        {
            var returnValue = true;
            foreach (var receiverChItem in ReceiverChannelRowItems)
            {
                if (receiverChItem.AssignedChannel == null)
                {
                    returnValue = false;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the other row of the same receiver only when exactly one such row is displayed.
        /// A receiver with a single row, or with three or more rows, gives null.
        /// </summary>
        private ReceiverChannelRowItem FindSameReceiverItem(ReceiverChannelRowItem item)
        {
            var sameReceiverItems = ReceiverChannelRowItems
                                        .Where(i => item.Receiver == i.Receiver && item.ReceiverChannel != i.ReceiverChannel);

            if (sameReceiverItems.Count() == 1)
            {
                return sameReceiverItems.ElementAt(0);
            }

            return null;
        }

        private bool IsAssignedToSomeReceivers(ChannelPlanRowItem chplanItem)
        {
            return IsAssignedToSomeReceivers(chplanItem.Channel);
        }

        /// <summary>
        /// A plan counts as held while any row's AssignedChannel refers to the same context object.
        /// </summary>
        private bool IsAssignedToSomeReceivers(ICPAChannelContext chplan)
        {
            return ReceiverChannelRowItems.FindIndex(x => x.AssignedChannel == chplan) != -1;
        }

        /// <summary>
        /// Assigns at once when the receiver has no sibling row or the sibling is empty. Otherwise
        /// the model decides whether the new plan fits the sibling's plan: band code for DWR_R01D
        /// and DWR_R02D, a shared band block for DWR_R02DN and DWR_R03D, and no check for
        /// DWR_P01DN. A plan that does not fit asks the user whether to clear the sibling. Any
        /// other model returns false.
        /// </summary>
        private bool ProcAssignPlanToReceiver(ReceiverChannelRowItem targetItem, ChannelPlanRowItem planRowItem)
        {
            var succeeeded = false;

            var sameReceiverItem = FindSameReceiverItem(targetItem);
            if (sameReceiverItem == null || sameReceiverItem.AssignedChannel == null)
            {
                AssignChannel(planRowItem, targetItem);
                succeeeded = true;
                return succeeeded;
            }

            if (sameReceiverItem != null && sameReceiverItem.AssignedChannel != null)
            {
                DeviceModel receiverModel = targetItem.Receiver.Model;
                switch (receiverModel)
                {   // check whether Band matches
                    case DeviceModel.DWR_R01D:
                    case DeviceModel.DWR_R02D:
                        {
                            if (sameReceiverItem.AssignedChannel.Band.Code == planRowItem.Channel.Band.Code)
                            {
                                AssignChannel(planRowItem, targetItem);
                                succeeeded = true;
                            }
                            else
                            {
                                // Band が異なる場合、確認メッセージを表示し同じレシーバーの設定を解除するかユーザーに尋ねる
                                // ここでは 同じレシーバーの設定解除するようにユーザが承認する場合に受信設定を解除する
                                var messageText = string.Format(BAND_NOT_MATCHED_STRING_FORMAT, sameReceiverItem.ChannelName);
                                var msgOpenMessageBox = CreateConfirmMessageBoxMessage(messageText);
                                // Result is read as soon as Send returns, so the registered
                                // handler has to fill it in during Send.
                                Messenger.Default.Send(msgOpenMessageBox, OpenMessageBoxMessage.Token);

                                if (msgOpenMessageBox.Result == MessageBoxResult.Yes)
                                {
                                    // The sibling's plan is looked up only among the displayed
                                    // plans. A plan hidden by the filter keeps its IsAssigned
                                    // flag.
                                    var sameReceiverChPlanItem = ChannelPlanRowItems.Where(item => item.Channel == sameReceiverItem.AssignedChannel).FirstOrDefault();
                                    if (sameReceiverChPlanItem != null)
                                    {
                                        sameReceiverChPlanItem.IsAssigned = false;
                                    }

                                    sameReceiverItem.Unassign();
                                    AssignChannel(planRowItem, targetItem);
                                    succeeeded = true;
                                }
                            }
                        }
                        break;
                    case DeviceModel.DWR_R02DN:
                    case DeviceModel.DWR_R03D:
                        {
                            // MatchesBandBlocks compares the sibling's stored band-block contexts
                            // with the new plan's contexts by destination code and band-block
                            // code.
                            if (MatchesBandBlocks(sameReceiverItem, planRowItem))
                            {
                                AssignChannel(planRowItem, targetItem);
                                succeeeded = true;
                            }
                            else
                            {
                                var messageText = string.Format(BANDBLOCK_NOT_MATCHED_STRING_FORMAT, sameReceiverItem.ChannelName);
                                var msgOpenMessageBox = CreateConfirmMessageBoxMessage(messageText);
                                Messenger.Default.Send(msgOpenMessageBox, OpenMessageBoxMessage.Token);

                                if (msgOpenMessageBox.Result == MessageBoxResult.Yes)
                                {
                                    var sameReceiverChPlanItem = ChannelPlanRowItems.Where(item => item.Channel == sameReceiverItem.AssignedChannel).FirstOrDefault();
                                    if (sameReceiverChPlanItem != null)
                                    {
                                        sameReceiverChPlanItem.IsAssigned = false;
                                    }

                                    sameReceiverItem.Unassign();
                                    AssignChannel(planRowItem, targetItem);
                                    succeeeded = true;
                                }
                            }
                        }
                        break;
                    case DeviceModel.DWR_P01DN:
                        AssignChannel(planRowItem, targetItem);
                        succeeeded = true;
                        break;
                    default:
                        break;
                }
            }

            return succeeeded;
        }

        /// <summary>
        /// Unfiltered automatic assignment, done in two passes over freshly cleared rows and
        /// displayed plans. The first pass takes rows two at a time and gives them two adjacent
        /// free plans. The second pass gives each row that is still empty the first free plan that
        /// suits its model.
        /// </summary>
        private void ProcAutoAssignPlansToReceivers()
        {
            #region フィルタ適用しない場合の Channel Plan - Receiver 自動割り当て処理

            foreach (var item in ReceiverChannelRowItems)
            {
                // 既存の割り当て取り消しの前手順として
                // 各受信機のチャンネルにチャネルプランがアサインされているなら渡し切っておく
                item.Unassign();
            }
            // Only the displayed plans are freed here. Hidden plans keep whatever flag they had,
            // and this pass never looks at them.
            foreach (var item in ChannelPlanRowItems)
            {
                // 既存の割り当て取り消しの前手順として
                // すべてのチャネルプランを未アサイン状態に戻しておく
                item.IsAssigned = false;
            }

            // 受信機の数を記録
            var numberOfReceivers = ReceiverChannelRowItems.Count;
            // 探索する受信機インデックスを保てる変数
            int receiverIndex = 0;

            // チャネルプランの数を記録
            var numberOfChannelPlans = ChannelPlanRowItems.Count;
            // 探索するチャネルプランインデックスを保てる変数
            int chplanIndex = 0;

            int rcvAssignedIndex = 2;    // 受信機インデックスの増分。通常時の加算値は 2
            bool tf;

            // The step to the next row is chosen inside the loop body, before the increment uses
            // it. Example with 5 rows and no diversity row: rows 0-1 and 2-3 are paired and row 4
            // is handled alone. If row 2 were a diversity row, rows 0-1 pair, row 2 is handled
            // alone, then rows 3-4 pair.
            for (receiverIndex = 0; receiverIndex < numberOfReceivers; receiverIndex += rcvAssignedIndex)
            {
                // receiverIndex が 1CH ダイバーシティのチャンネルだった場合、rcvAssignedIndex に 1 をセットし
                // 加算値をデフォルトの 2 から 1 に変更し
                // 2 チャンネル同時の処理をせずに単品処理に移る
                var channelChecker = ReceiverChannelRowItems[ receiverIndex ].Is1CH4Diversity
                                     || receiverIndex + 1 >= numberOfReceivers;
                rcvAssignedIndex = (true == channelChecker) ? 1                   : 2;

                // 受信機の探索開始点から
                // Channel Plan Assign Logic で決められた条件を満たす最初のチャネルプランを探索していく
                if ( true == channelChecker )
                {
                    var rcvItem = ReceiverChannelRowItems[ receiverIndex ]; // 対象受信機
                    // Each row restarts its plan search from 0; the IsAssigned flag keeps earlier
                    // picks from being reused.
                    chplanIndex = 0;    // Channel Plan探索用インデックスを前回探索時の値から戻している

                    for (; chplanIndex < numberOfChannelPlans; ++chplanIndex)
                    {
                        tf = false;
                        var planItem = ChannelPlanRowItems[chplanIndex]; // 対象チャネルプラン
                        // A plan whose group memo is "DO2" may only go to DWR-R03D receivers. The same
                        // rule is applied in the command guard and in every assign path.
                        if ( !( planItem.Channel.GroupMemo == "DO2" && rcvItem.Receiver.Model != DeviceModel.DWR_R03D)
                                && planItem.RelatesTo( rcvItem.SimukeCode ) )
                        {
                            tf = true;
                        }

                        if ( tf )
                        {
                            if ( false == planItem.IsAssigned )
                            {
                                AssignChannel( planItem, rcvItem );
                                break;
                            }
                        }
                    }
                }
                else
                {
                    var rcvItem1 = ReceiverChannelRowItems[ receiverIndex     ]; // 対象受信機 その1
                    // The pair logic assumes receiverIndex + 1 exists. A last row reached at an
                    // even step without a partner row is handled alone in the single-row branch
                    // above.
                    var rcvItem2 = ReceiverChannelRowItems[ receiverIndex + 1 ]; // 対象受信機 その2
                    chplanIndex = 0;    // Channel Plan探索用インデックスを前回探索時の値から戻している

                    // The pair loop stops one plan early so that chplanIndex + 1 stays inside the
                    // list. With a single displayed plan no pair is found, and both rows are left
                    // for the fallback pass.
                    for (; chplanIndex < numberOfChannelPlans - 1; ++chplanIndex)
                    {
                        tf = false;
                        var planItem1 = ChannelPlanRowItems[ chplanIndex     ]; // 対象チャネルプラン その1
                        var planItem2 = ChannelPlanRowItems[ chplanIndex + 1 ]; // 対象チャネルプラン その2

                        if ( !( planItem1.Channel.GroupMemo == "DO2" && rcvItem1.Receiver.Model != DeviceModel.DWR_R03D)
                                && !( planItem2.Channel.GroupMemo == "DO2" && rcvItem2.Receiver.Model != DeviceModel.DWR_R03D)
                                && planItem1.RelatesTo( rcvItem1.SimukeCode )
                                && planItem2.RelatesTo( rcvItem2.SimukeCode ) )
                        {
                            // 対象受信機のモデルに応じて、アサイン可能なチャネルプランとするかの条件を加え、成立していれば tf に true
                            switch ( rcvItem1.Receiver.Model )
                            {
                                case DeviceModel.DWR_R01D:
                                case DeviceModel.DWR_R02D:
                                case DeviceModel.DWR_P01DN:
                                    // For DWR-R01D, DWR-R02D and DWR-P01DN both plans of a pair must share a band
                                    // code. DWR-R02DN and DWR-R03D accept any pair that relates to the
                                    // destinations.
                                    if ( planItem1.Channel.Band.Code != planItem2.Channel.Band.Code )
                                    {
                                        break;
                                    }
                                    tf = true;
                                    break;
                                case DeviceModel.DWR_R02DN:
                                case DeviceModel.DWR_R03D:
                                    tf = true;
                                    break;
                                default:
                                    break;
                            }

                            // Example with all plans related: A free, B taken, C free, D free. The
                            // pair A-B is skipped because B is taken, B-C is skipped for the same
                            // reason, and C-D is assigned.
                            if ( tf && false == planItem1.IsAssigned && false == planItem2.IsAssigned )
                            {
                                AssignChannel( planItem1, rcvItem1 );
                                AssignChannel( planItem2, rcvItem2 );
                                break;
                            }
                        }
                    }
                }
            }
            #endregion フィルタ適用しない場合の Channel Plan - Receiver 自動割り当て処理

            #region フィルタ条件に基づく未割り当て受信機 - Channel Plan 自動割り当て処理
            // This is the fallback pass for rows the pairing pass left empty. Each empty row takes
            // the first free plan: by destination for DWR-R01D/DWR-R02D, or by a band code listed for the
            // destination for DWR-R02DN/DWR-R03D/DWR-P01DN.
            foreach (var item in ReceiverChannelRowItems)
            {
                if (item.AssignedChannel == null)
                {
                    var destCode = ReceiverExtension.Destination(item.Receiver).Code;
                    var rcvModel = item.Receiver.Model;

                    List<ICPAFormatItem> formatsList = null;
                    DataProvider.GetCPAFormatItemsBySimukeCode(
                            (Byte)destCode, CPAChannelPlanMode.SonyPresetAny, out formatsList);

                    // Example: format items with band codes 1, 1 and 4 give {1, 4}, so a free plan
                    // in band 4 qualifies for the models that check band codes. The query is lazy
                    // and runs again on each Contains call.
                    var bandCodeCollection = formatsList.Select(formatItem => formatItem.BandCode).Distinct();

                    // Plans are tried in display order and the first one that qualifies is taken,
                    // so earlier rows tend to get lower-indexed plans.
                    foreach (ChannelPlanRowItem chplanItem in ChannelPlanRowItems)
                    {
                        if (chplanItem.IsAssigned)
                        {
                            continue;
                        }

                        if (item.Receiver.Model != DeviceModel.DWR_R03D
                            && chplanItem.Channel.GroupMemo == "DO2")
                        {
                            continue;
                        }

                        var assignable = false;
                        switch (rcvModel)
                        {
                            case DeviceModel.DWR_R01D:
                            case DeviceModel.DWR_R02D:
                                assignable = chplanItem.Channel.RelatesTo(destCode);
                                break;
                            case DeviceModel.DWR_R02DN:
                            case DeviceModel.DWR_R03D:
                            case DeviceModel.DWR_P01DN:
                                assignable = bandCodeCollection.Contains((byte)chplanItem.Channel.Band.Code);
                                break;
                            default:
                                break;
                        }

                        if (assignable)
                        {
                            AssignChannel(chplanItem, item);
                            break;
                        }
                    }
                }
            }
            #endregion フィルタ条件に基づく未割り当て受信機 - Channel Plan 自動割り当て処理
        }

        /// <summary>
        /// Filtered automatic assignment. Every row is cleared and every available plan, shown or
        /// hidden, is freed. Then each row, in display order, builds the filter for itself and
        /// takes the first free plan that passes that filter and its model check. Because each
        /// filter comes from that row's own band or band block, a plan hidden in the current
        /// display can still be assigned.
        /// </summary>
        private void ProcAutoAssignFilteredPlansToReceivers()
        {
            #region フィルタが適用されているときの Channel Plan - Receiver 割り当て処理

            foreach (var item in ReceiverChannelRowItems)
            {
                // 既存の割り当て取り消しの前手順として
                // 受信機のチャンネルにチャネルプランがアサインされているなら渡し切っておく
                item.Unassign();
            }

            // All available plans are freed here, not only the displayed ones, since the per-row
            // filters below can reach any of them.
            foreach (var item in AvailableChannelPlanItems)
            {
                // 既存の割り当て取り消しの前手順として
                // すべてのチャネルプランを未アサイン状態に戻しておく
                item.IsAssigned = false;
            }

            foreach (ReceiverChannelRowItem chrcvItem in ReceiverChannelRowItems)
            {
                // The parameter is built for this row, not the selected one, using the current
                // filter type and the configured location.
                Tuple<ChannelFilteringType, object> param = CreateChannelFilteringParameter(ChannelFilteringType, chrcvItem, Configuration.Location);
                Predicate<ICPAChannelContext> filter = CreateChannelFilter(param);
                IEnumerable<ChannelPlanRowItem> filteredItems = AvailableChannelPlanItems.Where(item => filter(item.Channel));
                ChannelPlanRowItem chplanItem = FindAssignableChannelPlanItem(filteredItems, chrcvItem);
                if (chplanItem != null)
                {
                    AssignChannel(chplanItem, chrcvItem);
                }
            }
            #endregion フィルタが適用されているときの Channel Plan - Receiver 割り当て処理
        }

        /// <summary>
        /// Returns the first free plan in the given sequence that the DO2 rule allows, that relates
        /// to the row's destination code, and that passes the model check. It returns null for an
        /// empty sequence, when nothing qualifies, or for a model not listed.
        /// </summary>
        private ChannelPlanRowItem FindAssignableChannelPlanItem(IEnumerable<ChannelPlanRowItem> chplanItems, ReceiverChannelRowItem receiverChItem)
        {
            if (chplanItems.Count() == 0)
            {
                return null;
            }

            var rcvModel = receiverChItem.Receiver.Model;
            var destCode = receiverChItem.Receiver.Destination().Code;

            List<ICPAFormatItem> formatsList = null;
            DataProvider.GetCPAFormatItemsBySimukeCode(
                    (Byte)destCode, CPAChannelPlanMode.SonyPresetAny, out formatsList);

            var bandCodeCollection = formatsList.Select(item => item.BandCode).Distinct();

            foreach (ChannelPlanRowItem chplanItem in chplanItems)
            {
                if (chplanItem.IsAssigned)
                {
                    continue;
                }

                if (receiverChItem.Receiver.Model != DeviceModel.DWR_R03D
                    && chplanItem.Channel.GroupMemo == "DO2")
                {
                    continue;
                }

                if (chplanItem.RelatesTo(receiverChItem.SimukeCode))
                {
                    switch (rcvModel)
                    {
                        case DeviceModel.DWR_R01D:
                        case DeviceModel.DWR_R02D:
                            if (chplanItem.Channel.RelatesTo(destCode))
                            {
                                return chplanItem;
                            }
                            break;
                        case DeviceModel.DWR_R02DN:
                        case DeviceModel.DWR_R03D:
                        case DeviceModel.DWR_P01DN:
                            if (bandCodeCollection.Contains((byte)chplanItem.Channel.Band.Code))
                            {
                                return chplanItem;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Clearing the row first frees its previous plan when no other row still holds it. The
        /// plan's band-block contexts are filtered to the receiver's destination code and stored on
        /// the row, where MatchesBandBlocks later reads them.
        /// </summary>
        private void AssignChannel(ChannelPlanRowItem chplanItem, ReceiverChannelRowItem receiverChItem)
        {
            UnassignChannel(receiverChItem);
            var bandBlockContexts = FindBandBlockContextsForReceiver(chplanItem, receiverChItem.Receiver);
            receiverChItem.Assign(chplanItem.Channel, bandBlockContexts);
            chplanItem.IsAssigned = true;
        }

        /// <summary>
        /// Frees a plan only after checking that no row still refers to it, and the lookup covers
        /// only the displayed plans. When the row held nothing, the null check matches the row that
        /// was just cleared, so nothing is freed.
        /// </summary>
        private void UnassignChannel(ReceiverChannelRowItem receiverChItem)
        {
            var chplan = receiverChItem.AssignedChannel;
            receiverChItem.Unassign();
            if (!IsAssignedToSomeReceivers(chplan))
            {
                var chplanItem = ChannelPlanRowItems.Find(x => x.Channel == chplan);
                if (chplanItem != null)
                {
                    chplanItem.IsAssigned = false;
                }
            }
        }

        /// <summary>
        /// Lazy query: it is stored on the row as it is and evaluated each time it is enumerated,
        /// yielding the contexts whose destination code equals the receiver's.
        /// </summary>
        private static IEnumerable<ICPABandBlockContext> FindBandBlockContextsForReceiver(ChannelPlanRowItem chplanItem, IReceiver receiver)
        {
            var simukeCode = receiver.Destination().Code;
            return chplanItem.Channel.BandBlockContexts.Where(context => context.Simuke.Code == simukeCode);
        }

        /// <summary>
        /// True when at least one (destination code, band-block code) pair appears both in the
        /// row's assigned contexts and in the plan's contexts. Example: the row holds block X for
        /// destination D; a plan listing X for D matches, while a plan listing X only for another
        /// destination does not.
        /// </summary>
        private static bool MatchesBandBlocks(ReceiverChannelRowItem receiverChItem, ChannelPlanRowItem chplanItem)
        {
            return -1 != receiverChItem.AssignedBandBlockContexts
                        .FindIndex(bbContext1 => -1 !=
                            chplanItem.Channel.BandBlockContexts
                                .FindIndex(bbContext2 => bbContext2.Simuke.Code == bbContext1.Simuke.Code
                                                         && bbContext2.BandBlock.Code == bbContext1.BandBlock.Code));
        }

        /// <summary>
        /// Builds a Yes/No question with No given as the default result. Every dialog of this step
        /// uses the same title.
        /// </summary>
        private OpenMessageBoxMessage CreateConfirmMessageBoxMessage(string messageText)
        {
            var msgOpen = new OpenMessageBoxMessage(
                                messageText, "Assign channels to receivers",
                                MessageBoxButton.YesNo, MessageBoxImage.Question,
                                MessageBoxResult.No);
            return msgOpen;
        }

        #endregion Private methods

        #region Public methods

        /// <summary>
        /// Moving to the next step is allowed once at least one row holds a plan.
        /// </summary>
        public override bool CanMoveNextStep
        {
            get
            {
                foreach (var item in ReceiverChannelRowItems)
                {
                    if (item.AssignedChannel != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Collects the rows to send: every assigned row when offline, and only the assigned rows
        /// of alive receivers when online. Nothing happens if that list is empty. Online, the user
        /// is first asked whether transmitters should follow the receivers. The writes then run one
        /// row at a time in a background task shown in a progress window, and one closing dialog
        /// reports errors, or reports an abort when there were no errors.
        /// </summary>
        public void OnNextClickedToSendConfig()
        {
            var targetRowItems = new List<ReceiverChannelRowItem>();
            // Kept as a double so that count / totalCount gives a fraction. Example with 4 rows:
            // progress reads 0, 0.25, 0.5 and 0.75 before each row, and 0.25 up to 1.0 after each
            // row.
            var totalCount = 0.0;
            foreach (ReceiverChannelRowItem item in ReceiverChannelRowItems)
            {
                if (item.AssignedChannel != null)
                {
                    if (false == this.CPACommonData.Configuration.OnlineMode
                        || item.Receiver.Alive)
                    {
                        targetRowItems.Add(item);
                    }
                }
            }

            totalCount = targetRowItems.Count;

            // A zero count ends here, before any dialog or task is created.
            if (totalCount == 0.0)
            {
                return;
            }

            var sendToTX = false;

            // When offline, sendToTX stays false and no question is asked.
            if (this.CPACommonData.Configuration.OnlineMode)
            {
                var msgOpenMessageBox = CreateConfirmMessageBoxMessage("Do you want to synchronize transmitter's GP/CH\nsetting with receiver?");
                Messenger.Default.Send(msgOpenMessageBox, OpenMessageBoxMessage.Token);

                if (msgOpenMessageBox.Result == MessageBoxResult.Yes)
                {
                    sendToTX = true;
                }
            }

            // set settings
            var msgOpenProgress = new OpenProgressWindowMessage();
            bool isAnyError = false;

            var wholeTask = new ConvenientBackgroundTask<bool>(Application.Current.MainWindow.Dispatcher);
            wholeTask.Task = progressControl =>
                {
                    double count = 0;
                    foreach (ReceiverChannelRowItem targetItem in targetRowItems)
                    {
                        // Abort is checked before each row, and rows already written stay written.
                        if (wholeTask.IsAborted)
                        {
                            break;
                        }
                        var receiver = targetItem.Receiver;
                        var receiverChannel = targetItem.ReceiverChannel;
                        var chplanItem = targetItem.AssignedChannel;
                        // Starts from the plan's first band block for the receiver's destination,
                        // or Unknown when there is none.
                        var bandblock = FindBandBlockToAssign(chplanItem, receiver) ?? BandBlockCode.Unknown;

                        {
                            var receiverDestInfo = receiver.Destination();
                            var formats = DataProvider.GetCPAFormatItems(
                                (Byte)chplanItem.Band.Code,
                                item => item.SimukeCode == (int)receiverDestInfo.Code);
                            // When the destination is known and format items exist for the plan's
                            // band and that destination, the first format item's band block
                            // replaces the earlier choice. Example: the plan suggests block A but
                            // the first matching format item lists B, so B is sent.
                            if (receiverDestInfo != DestinationInfo.Empty
                                && formats.Count() > 0
                                && (int)bandblock != formats.ElementAt(0).BandBlockCode)
                            {
                                bandblock = (BandBlockCode)formats.ElementAt(0).BandBlockCode;
                            }
                        }

                        // The channel index is shown 1-based, matching the row names.
                        var progressSyncMessageStr = $"Now setting {receiverChannel.Receiver?.Name} [CH{receiverChannel.ChannelIndex + 1}] ...";

                        var progress = count / totalCount;
                        progressControl.ProgressSyncMessage = new Tuple<Double, String>(progress, progressSyncMessageStr);

                        // Writes the band, band block, group index and channel index to the
                        // channel. sendToTX carries the user's answer to the sync question.
                        var task = receiverChannel.AssignBandGpChOperation.ExecuteAssignBandGpCh(
                             receiver,
                             receiverChannel,
                             chplanItem.Band.Code,
                             bandblock,
                             chplanItem.Group.Index,
                             (Int32)chplanItem.Channel.Index,
                             sendToTX);

                        // A single "UnpairedWithTransmitter" result from the GP/CH domain does not count as
                        // a failure; any other non-success result sets isAnyError and shows the
                        // "Some settings are not applied" notice.
                        if (task.Result.ResultCode != TaskResultCode.Complete)
                        {
                            if (false == IsUnpairedWithTransmitter(task.Result))
                            {
                                isAnyError = true;
                            }
                        }

                        count++;
                        progress = count / totalCount;
                        progressControl.ProgressSyncMessage = new Tuple<Double, String>(progress, progressSyncMessageStr);
                    }

                    System.Threading.Thread.Sleep(300);

                    return true;
                };

            msgOpenProgress.TitleSource = new StringSource
            {
                Value = "Assign channels to receivers"
            };
            msgOpenProgress.Task = wholeTask;
            msgOpenProgress.Aborter = wholeTask;
            msgOpenProgress.AbortCaption = "Abort";

            //ProgressSyncMessageの追加
            msgOpenProgress.ProgressSource = wholeTask.ProgressSource;

            // ProgressWindow用の設定
            msgOpenProgress.WaitInfo.WaitTime = 1; // Setting waits 1 seconds.

            // The task is started before the progress window message is sent, so the window
            // attaches to a task that is already running.
            wholeTask.Run();

            // isAnyError and IsAborted are read once Send returns. They describe the finished run
            // only if the progress window stays open until the task ends.
            Messenger.Default.Send(msgOpenProgress, OpenProgressWindowMessage.Token);

            // 処理の結果通知
            if (isAnyError)
            {
                var msgOpenUserNotification = new OpenMessageBoxMessage("Some settings are not applied to devices.", "Assign channels to receivers",
                                                    MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                Messenger.Default.Send(msgOpenUserNotification, OpenMessageBoxMessage.Token);
            }
            else if (wholeTask.IsAborted)
            {
                // 処理中断
                var msgOpenUserNotification = new OpenMessageBoxMessage("Aborted.", "Assign channels to receivers",
                                                    MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                Messenger.Default.Send(msgOpenUserNotification, OpenMessageBoxMessage.Token);
            }
        }

        /// <summary>
        /// Looks up the band block using the receiver's destination code.
        /// </summary>
        private static BandBlockCode? FindBandBlockToAssign(ICPAChannelContext channel, IReceiver receiver)
        {
            return FindBandBlockToAssign(channel, receiver.Destination().Code);
        }

        /// <summary>
        /// Returns the first band block listed for the destination, or null when the plan lists
        /// none for it.
        /// </summary>
        private static BandBlockCode? FindBandBlockToAssign(ICPAChannelContext channel, DestinationCode simukeCode)
        {
            var bandblocks = channel.BandBlockContexts.Where(x => x.Simuke.Code == simukeCode)
                    .Select(x => x.BandBlock);
            if (bandblocks.Count() > 0)
            {
                return bandblocks.ElementAt(0).Code;
            }
            return null;
        }

        /// <summary>
        /// Puts the backed-up list object back on the graph and drops the backup, so the restore
        /// happens once per selection. The check compares references, not contents.
        /// </summary>
        private void RestoreAvailableFrequencies()
        {
            if (GraphData.AvailableChannelFrequencies != AvailableFrequenciesBackup)
            {
                GraphData.AvailableChannelFrequencies = AvailableFrequenciesBackup;
                AvailableFrequenciesBackup = null;
                GraphData.OnAvailableOrDisabledChannelFrequenciesChanged();
            }
        }

        /// <summary>
        /// Restores the graph first, then clears the selected channel, which also clears the
        /// selected receiver and removes both weak property subscriptions, before the base close.
        /// </summary>
        public override void Close()
        {
            if (AvailableFrequenciesBackup != null)
            {
                RestoreAvailableFrequencies();
            }

            SelectedReceiverChannel = null;

            base.Close();
        }

        /// <summary>
        /// Dropping the backup after the base revert means a later deselect does not restore the
        /// graph, and RemakeDisplayableFrequencies stays idle until the step is selected again.
        /// </summary>
        public override void RevertEdit()
        {
            base.RevertEdit();
            AvailableFrequenciesBackup = null;
        }

        /// <summary>
        /// One row for each displayable receiver channel. The display fields are filled once when
        /// the row is built, and the assignment changes only through Assign and Unassign.
        /// </summary>
        public class ReceiverChannelRowItem : ObservableObject
        {
            private ICPAChannelContext assignedChannel;

            public string ReceiverName { get; set; }
            public string ChannelName { get; set; }

            public string BandName { get; set; }

            public string GpChString { get; set; }

            public IReceiver Receiver { get; set; }

            public IReceiverChannel ReceiverChannel { get; set; }

            public Double MaxFrequency { get; set; }

            public Byte SimukeIndex { get; set; }

            public DestinationCode SimukeCode { get; set; }

            public UInt32 IPAddressValue { get; set; }

            public ICPAChannelContext AssignedChannel
            {
                get
                {
                    return assignedChannel;
                }
                // Setting a plan fills BandName and GpChString from it, and setting null blanks
                // them. Change notifications are raised for those two texts.
                private set
                {
                    if (assignedChannel != value)
                    {
                        assignedChannel = value;
                        if (value == null)
                        {
                            BandName = string.Empty;
                            GpChString = string.Empty;
                        }
                        else
                        {
                            BandName = value.Band.Name;
                            GpChString = value.ToGpChString();
                        }

                        RaisePropertyChanged(() => BandName);
                        RaisePropertyChanged(() => GpChString);
                    }
                }
            }

            /// <summary>
            /// Null when the row is unassigned. An assigned row always holds a non-null sequence,
            /// because a null argument to Assign becomes an empty array.
            /// </summary>
            public IEnumerable<ICPABandBlockContext> AssignedBandBlockContexts { get; private set; }

            public Boolean Is1CH4Diversity
            {
                get;
                set;
            }

            /// <summary>
            /// Assigning the plan the row already holds changes nothing, including the stored
            /// band-block contexts. A null channel throws.
            /// </summary>
            public void Assign(ICPAChannelContext channel, IEnumerable<ICPABandBlockContext> bandBlockContexts)
            {
                if (channel == null)
                {
                    throw new ArgumentNullException(nameof(channel));
                }

                if (AssignedChannel != channel)
                {
                    AssignedChannel = channel;
                    AssignedBandBlockContexts = bandBlockContexts ?? new ICPABandBlockContext[0];
                }
            }

            public void Unassign()
            {
                AssignedChannel = null;
                AssignedBandBlockContexts = null;
            }
        }

        /// <summary>
        /// Wraps one generated plan. GpChString is computed once at construction, BandName and
        /// Frequency are read live from the plan, and IsAssigned is a plain flag kept by the assign
        /// helpers without change notification.
        /// </summary>
        public class ChannelPlanRowItem : ObservableObject
        {
            public ChannelPlanRowItem(ICPAChannelContext channel)
            {
                if (channel == null)
                {
                    throw new ArgumentNullException(nameof(channel));
                }

                Channel = channel;

                GpChString = Channel.ToGpChString();
            }

            public ICPAChannelContext Channel { get; }

            public string BandName { get { return Channel.Band.Name; } }

            public string GpChString { get; }

            /// <summary>
            /// Frequency is narrowed to float. GetChannelPlanIndexForFrequency compares this float
            /// value, widened back to double, against graph frequencies.
            /// </summary>
            public float Frequency { get { return (float)Channel.Channel.Frequency; } }

            public bool IsAssigned { get; set; }

            public bool RelatesTo(DestinationCode simukeCode)
            {
                return Channel.RelatesTo(simukeCode);
            }

            public bool RelatesTo(BandBlockCode bandBlockCode)
            {
                return Channel.RelatesTo(bandBlockCode);
            }
        }

        #endregion Public methods

        #region channel filtering

        /// <summary>
        /// Display texts for the filter combo. A value not listed gives an empty text.
        /// </summary>
        private static string ToDisplayString(ChannelFilteringType type)
        {
            switch (type)
            {
                case ChannelFilteringType.None:
                    return "None";
                case ChannelFilteringType.ReceiversBandBlock:
                    return "Receiver's band block";
                case ChannelFilteringType.ReceiversBand:
                    return "Receiver's band";
                default:
                    // Assert.Unreachable
                    return string.Empty;
            }
        }

        /// <summary>
        /// Items follow Enum.GetValues order, which lets the selected combo index be cast back to
        /// the enum.
        /// </summary>
        private static IEnumerable<string> GetChannelFilteringItems()
        {
            return (Enum.GetValues(typeof(ChannelFilteringType)) as IEnumerable<ChannelFilteringType>)
                    .Select(type => ToDisplayString(type));
        }

        private void OnChannelFilteringSelectedIndexChanged()
        {
            UpdateChannelFilteringParameter();
        }

        /// <summary>
        /// Rebuilds the plan list only when the new parameter differs from the last one. Moving
        /// between rows that share a band or band block therefore keeps the list, and only the plan
        /// selection changes.
        /// </summary>
        private void UpdateChannelFilteringParameter()
        {
            var newParameter = CreateChannelFilteringParameter(ChannelFilteringType, SelectedReceiverChannelItem, Configuration.Location);
            if (!ChannelFilteringParametersEqual(ChannelFilteringParameter, newParameter))
            {
                ChannelFilteringParameter = newParameter;
                RemakeDisplayableChannelPlanItems();
            }
        }

        /// <summary>
        /// Two nulls, or the same instance, are equal; a single null is not. For band-block
        /// filters, the band block, destination and band list are compared item by item, the list
        /// through NullableSequenceEqual. For every other type the payload is unboxed as an int, so
        /// None (-1) always equals None, and band filters compare their band codes.
        /// </summary>
        private static bool ChannelFilteringParametersEqual(Tuple<ChannelFilteringType, object> p1, Tuple<ChannelFilteringType, object> p2)
        {
            if (p1 == p2)
            {
                return true;
            }

            if (p1 == null || p2 == null)
            {
                return false;
            }

            if (p1.Item1 != p2.Item1)
            {
                return false;
            }

            switch (p1.Item1)
            {
                case ChannelFilteringType.ReceiversBandBlock:
                    {
                        var t1 = p1.Item2 as Tuple<BandBlockCode, DestinationCode, BandCode[]>;
                        var t2 = p2.Item2 as Tuple<BandBlockCode, DestinationCode, BandCode[]>;

                        return
                            t1.Item1 == t2.Item1
                            && t1.Item2 == t2.Item2
                            && EnumerableUtility.NullableSequenceEqual(t1.Item3, t2.Item3);
                    }
                case ChannelFilteringType.None:
                case ChannelFilteringType.ReceiversBand:
                default:
                    return (int)p1.Item2 == (int)p2.Item2;
            }
        }

        /// <summary>
        /// Builds the payload for a filter type and a row. None carries -1. Band filtering carries
        /// the channel's band code as an int, or -1 when there is no channel. Band-block filtering
        /// carries the receiver's band block, its destination and, in some cases, the channel's
        /// band list. A missing row or receiver under band-block filtering yields an
        /// Unknown/Unknown payload, which CreateChannelFilter turns into an empty filter.
        /// </summary>
        private static Tuple<ChannelFilteringType, object> CreateChannelFilteringParameter(ChannelFilteringType cftype, ReceiverChannelRowItem receiverChannelItem, Location location)
        {
            var param = (object)-1;
            switch (cftype)
            {
                case ChannelFilteringType.ReceiversBandBlock:
                    param = null;

                    if (receiverChannelItem == null)
                    {
                        break;
                    }

                    var receiver = receiverChannelItem.Receiver;
                    if (receiver == null)
                    {
                        break;
                    }

                    var bandBlockCode = receiver.BandBlock().Code;
                    BandCode[] bandCodes = null;
                    // The band list is collected only for band block 255, or for the DWR-R02DN blocks
                    // listed per location. The filter then matches plans by the bands that the
                    // channel's band property offers.
                    if (ChannelFilterShouldBeForUnknownBandBlock(bandBlockCode)
                        || ChannelFilterShouldBeForExtraBandBlock(receiver.Model, bandBlockCode, location))
                    {
                        // The band list is taken from the values the channel's band property
                        // offers, with that property cast to ISelectableDeviceProperty<BandInfo>.
                        bandCodes = (receiverChannelItem.ReceiverChannel.GetProperBand() as ISelectableDeviceProperty<BandInfo>)
                                    .AvailableValues.Select(bandInfo => bandInfo.Code).ToArray();
                    }

                    param = new Tuple<BandBlockCode, DestinationCode, BandCode[]>(bandBlockCode, receiver.Destination().Code, bandCodes);
                    break;
                case ChannelFilteringType.ReceiversBand:
                    if(receiverChannelItem != null)
                    {   var rcvCh = receiverChannelItem.ReceiverChannel;
                        if(rcvCh != null)
                        {   param = (int)(rcvCh.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandCode>).Value;   }
                    }
                    break;
                case ChannelFilteringType.None:
                default:
                    break;
            }

            if (param == null)
            {
                // レシーバー用フィルタが利用できないとき
                // チャネルプラン一覧を空にする
                param = new Tuple<BandBlockCode, DestinationCode, BandCode[]>(BandBlockCode.Unknown, DestinationCode.Unknown, null);
            }

            return new Tuple<ChannelFilteringType, object>(cftype, param);
        }

        /// <summary>
        /// Band-block filtering switches to the band list when the receiver reports
        /// BandBlockCode.Unknown.
        /// </summary>
        private static Boolean ChannelFilterShouldBeForUnknownBandBlock( BandBlockCode bandBlockCode )
        {
            return bandBlockCode == BandBlockCode.Unknown;
        }

        /// <summary>
        /// True only for DWR_R02DN with the block listed for the configured location: Code105 in
        /// Japan, Code23 in Europe, and Code40 or Code44 in America. Every other combination gives
        /// false.
        /// </summary>
        private static Boolean ChannelFilterShouldBeForExtraBandBlock(
            DeviceModel deviceModel,
            BandBlockCode bandBlockCode,
            Location location
        )
            {
            if (deviceModel == DeviceModel.DWR_R02DN)
            {
                switch (location)
                {
                    case Location.Japan:
                        if (bandBlockCode == BandBlockCode.Code105)
                        {
                            return true;
                        }
                        break;
                    case Location.Europe:
                        if (bandBlockCode == BandBlockCode.Code23)
                        {
                            return true;
                        }
                        break;
                    case Location.America:
                        if (bandBlockCode == BandBlockCode.Code40            //Band40
                            || bandBlockCode == BandBlockCode.Code44)        //Band44
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Turns a filter parameter into a predicate over plans. Under band-block filtering, an
        /// Unknown block filters by the band list, or by nothing when the destination is also
        /// Unknown; a known block with a band list uses the extra-block check; a known block
        /// without one matches plans related to that block. Band filtering matches the exact band
        /// code, and -1 gives an empty filter.
        /// </summary>
        private static Predicate<ICPAChannelContext> CreateChannelFilter(Tuple<ChannelFilteringType, object> param, Location location)
        {
            switch (param.Item1)
            {
                case ChannelFilteringType.None:
                    return CreateAllChannelFilter();
                case ChannelFilteringType.ReceiversBandBlock:
                    {
                        var item = param.Item2 as Tuple<BandBlockCode, DestinationCode, BandCode[]>;
                        var bandBlockCode = item.Item1;

                        if (ChannelFilterShouldBeForUnknownBandBlock(bandBlockCode))
                        {
                            if (item.Item2 == DestinationCode.Unknown)
                            {
                                return CreateEmptyChannelFilter();
                            }

                            return CreateChannelFilterUsingBands(item.Item3);
                        }

                        var bandCodes = item.Item3;
                        if (bandCodes != null)
                        {
                            return CreateChannelFilterUsingBandBlock(bandBlockCode, location, bandCodes);
                        }

                        return (channel) => channel.RelatesTo(bandBlockCode);
                    }
                case ChannelFilteringType.ReceiversBand:
                    if ((Int32)param.Item2 != -1)
                    {
                        // The payload is an int holding a byte-sized band code, so it is narrowed
                        // to a byte before the enum cast.
                        var bandCode = (BandCode)(Byte)(Int32)param.Item2;
                        return (channel) => channel.Band.Code == bandCode;
                    }
                    return CreateEmptyChannelFilter();
                default:
                    // Assert.Unreachale
                    return CreateEmptyChannelFilter();
            }
        }

        private Predicate<ICPAChannelContext> CreateChannelFilter(Tuple<ChannelFilteringType, object> param)
        {
            return CreateChannelFilter(param, Configuration.Location);
        }

        private static Predicate<ICPAChannelContext> CreateAllChannelFilter()
        {
            return (x) => true;
        }

        private static Predicate<ICPAChannelContext> CreateEmptyChannelFilter()
        {
            // 「ない組み合わせでチャネルプランをフィルタリングする」
            // という表現方法
            return (x) => false;
        }

        /// <summary>
        /// A plan passes when its band code appears in bandCodes.
        /// </summary>
        private static Predicate<ICPAChannelContext> CreateChannelFilterUsingBands(BandCode[] bandCodes)
        {
            return channel =>
                bandCodes.Exists(bandCode => bandCode == channel.Band.Code);
        }

        /// <summary>
        /// A plan carrying the location's extra band block is judged by the band list; any other
        /// plan by whether it relates to the receiver's band block. Example: in America with
        /// receiver block Code44, a plan listing block 55 passes if its band is in the list, and a
        /// plan without block 55 passes only if it relates to Code44.
        /// </summary>
        private static Predicate<ICPAChannelContext> CreateChannelFilterUsingBandBlock(BandBlockCode bandBlockCode, Location location, BandCode[] bandCodes)
        {
            return channel =>
            {
                if (ContainsExtraBandBlock(channel, bandBlockCode, location))
                {
                    return bandCodes.Exists(bandCode => bandCode == channel.Band.Code);
                }

                return channel.RelatesTo(bandBlockCode);
            };
        }

        /// <summary>
        /// Picks one extra band-block number from the location and, in America, from the receiver's
        /// block. A value of 0 means none applies, and the method returns false. Otherwise it
        /// reports whether any of the plan's band-block contexts carries that number, whatever
        /// their destination.
        /// </summary>
        private static Boolean ContainsExtraBandBlock(
            ICPAChannelContext channel,
            BandBlockCode receiverBandBlockCode,
            Location location
        )
        {
            Byte addlBandBlockCode = 0;

            switch (location)
            {
                case Location.Japan:
                    addlBandBlockCode = 117;                            //Band117-P
                    break;
                case Location.Europe:
                    addlBandBlockCode = 144;                            //Band144-P
                    break;
                case Location.America:
                    if (receiverBandBlockCode == BandBlockCode.Code40)                           //Band40-X
                    {   addlBandBlockCode = 57;      }                  //Band57-P
                    else if (receiverBandBlockCode == BandBlockCode.Code44)                      //Band44-X
                    {   addlBandBlockCode = 55;      }                  //Band55-P
                    break;
                default:
                    break;
            }

            if ( addlBandBlockCode != 0 )
            {
                foreach ( var bbContexts in channel.BandBlockContexts )
                {
                    var bandBlockCode = (Byte)bbContexts.BandBlock.Code;
                    if ( bandBlockCode == addlBandBlockCode )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion channel filtering

        #region Receiver properties changed

        /// <summary>
        /// Runs when the watched receiver's band-block value changes, possibly off the UI thread.
        /// The work is posted to the UI thread, where the sender is compared again with the current
        /// receiver's property, since the selection may have changed in the meantime; only then is
        /// the filter recomputed.
        /// </summary>
        private void BandBlockProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDeviceProperty<int>.Value))
            {
                Action action = () =>
                    {
                        if (sender == SelectedReceiver.GetProperty(RXPropertyIDs.BandBlock))
                        {
                            UpdateChannelFilteringParameter();
                        }
                    };
                DispatcherHelper.CheckBeginInvokeOnUI(action);
            }
        }

        /// <summary>
        /// Same pattern as above for the selected channel's Band value: the work is posted to the
        /// UI thread and the sender is re-checked before the filter is recomputed.
        /// </summary>
        private void BandProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDeviceProperty<int>.Value))
            {
                Action action = () =>
                    {
                        if (sender == SelectedReceiverChannel.GetProperty(RXPropertyIDs.Band))
                        {
                            UpdateChannelFilteringParameter();
                        }
                    };
                DispatcherHelper.CheckBeginInvokeOnUI(action);
            }
        }

        #endregion Receiver properties changed

        #region Graph data properties changed

        /// <summary>
        /// A highlight set on the graph selects the matching plan. A highlight set by this class
        /// from the plan selection also comes back here, finds the same index, and stops at the
        /// setter's equality check. A frequency not in the list, such as double.MinValue, leaves
        /// the selection alone.
        /// </summary>
        private void CPAGraphData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ICPAGraphData.HighlightedChannelFrequency))
            {
                Action action = () =>
                    {
                        var chplanIndex = GetChannelPlanIndexForFrequency(GraphData.HighlightedChannelFrequency);
                        if (chplanIndex != -1)
                        {
                            SelectedChannelPlanIndex = chplanIndex;
                        }
                    };
                DispatcherHelper.CheckBeginInvokeOnUI(action);
            }
        }

        /// <summary>
        /// Returns double.MinValue for an index out of range; callers use that value to clear the
        /// highlight.
        /// </summary>
        private double GetChannelPlanFrequencyAt(int chplanIndex)
        {
            if (0 > chplanIndex || chplanIndex >= ChannelPlanRowItems.Count)
            {
                return double.MinValue;
            }

            return ChannelPlanRowItems[chplanIndex].Frequency;
        }

        /// <summary>
        /// Linear search for the first plan whose float frequency exactly equals the given value;
        /// returns -1 when none does.
        /// </summary>
        private int GetChannelPlanIndexForFrequency(double frequency)
        {
            var checkitems = ChannelPlanRowItems;
            var count = checkitems.Count;
            for (var i = 0; i < count; ++i)
            {
                if (checkitems[i].Frequency == frequency)
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion Graph data properties changed

        #region Send GP/CH setting

        /// <summary>
        /// True only for a result with exactly one error, in the GpChError domain, with code
        /// UnpairedWithTransmitter. Any extra error makes the result count as a failure.
        /// </summary>
        private Boolean IsUnpairedWithTransmitter(ITaskResult taskResult)
        {
            Boolean retVal = false;

            if (1 == taskResult.Errors.Count())
            {
                var errorInfo = taskResult.Errors.First();
                if (errorInfo.Domain == GpChError.Domain)
                {
                    var code = (GpChError.Code)errorInfo.Code;
                    if (GpChError.Code.UnpairedWithTransmitter == code)
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        #endregion Send GP/CH setting
    }
}
