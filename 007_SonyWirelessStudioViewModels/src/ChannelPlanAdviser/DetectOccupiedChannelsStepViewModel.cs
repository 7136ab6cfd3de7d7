/*
 * Drives the occupied-channel detection step of a channel plan: it builds one row per scan band
 * listing the live receivers able to scan that band, keeps the scan settings in step with the
 * shared data manager, runs a spectrum scan and shows the detections on a shared graph. Scan
 * settings live in local fields and are written back to the data manager through
 * OnChangedScanCondition whenever a bound property really changes. Either a fresh scan or a stored
 * spectrum-analyzer result list becomes the data manager's scan results, and RestoreScanResults
 * copies those results into the graph data. While a scan runs, a dispatcher timer and the task's
 * Finished event both call UpdateScanResults, which merges per-band detections and keeps the
 * strongest level per frequency. Device repository events and receiver Alive changes rebuild the
 * per-band receiver lists on the UI thread and keep earlier selections of receivers that are still
 * alive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using log4net.Core;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Subscribes to the device repository in its constructor, so Cleanup must run to detach those
    /// handlers and to drop the weak observers on receiver status.
    /// </summary>
    public class DetectOccupiedChannelsStepViewModel : StepViewModel
    {
        /// <summary>
        /// Both loggers are resolved for the declaring type when the type is initialized; LogOP
        /// records the user operations issued by the commands below.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Scan result name class to display on combo UI.
        /// </summary>
        public class ScanResultItem
        {
            /// <summary>
            /// Used as Name, and so as the ToString text, when the constructor gets a null name, so
            /// a default item still has a visible label in the combo box.
            /// </summary>
            private const string DefaultItemName = "not selected";

            /// <summary>
            ///  Initializes a new instance of the <see cref="ScanResultItem" /> class.
            /// </summary>
            /// <param name="scanResults">Scan results.</param>
            /// <param name="name">Name.</param>
            public ScanResultItem(IEnumerable<ScanResult> scanResults = null, string name = null)
            {
                this.Name = name != null ? name : DefaultItemName;
                // ToList copies the incoming sequence, so later changes to the source do not reach
                // this item, and a null sequence yields an empty list rather than a null
                // ScanResults.
                this.ScanResults = scanResults != null ? scanResults.ToList() : new List<ScanResult>();
            }

            /// <summary>
            /// Gets the name.
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Gets the scan results.
            /// </summary>
            public List<ScanResult> ScanResults { get; }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return this.Name;
            }


            /// <summary>
            /// Adds the scan results to the scanned result list.
            /// </summary>
            /// <param name="scanResults">Scan results.</param>
            public void AddScanResults(IEnumerable<ScanResult> scanResults)
            {
                // Appends without checking for repeated frequencies; callers that want a fresh
                // copy clear ScanResults first, as StartScanCommand and OnLoadedCPAFile do. A null
                // argument fails in the foreach.
                foreach (var scanResult in scanResults)
                {
                    this.ScanResults.Add(scanResult);
                }
            }
        }

        /// <summary>
        /// Per-receiver tally used only by OnFirstSelected: AssignedCount counts the bands given to
        /// the receiver so far in one pass, and Priority comes from GetReceiverModelPriority, where
        /// a lower value is preferred.
        /// </summary>
        private class AssignInfo
        {
            public IReceiver Receiver { get; set; }
            public int AssignedCount { get; set; } = 0;
            public int Priority { get; set; } = 0;

            public AssignInfo()
            {

            }

            public AssignInfo(IReceiver receiver, int priority)
            {
                this.Receiver = receiver;
                this.AssignedCount = 0;
                this.Priority = priority;
            }
        }


        /// <summary>
        /// Period of the graph refresh while a scan runs: 3.0 times 1000 gives 3000 ms, which the
        /// constructor passes as the millisecond part of the TimeSpan.
        /// </summary>
        private static int ScanningTimerInterval = (int)(3.0 * 1000);  // ms

        /// <summary>
        /// Guards OnFirstSelected so the automatic receiver assignment runs once per selection
        /// cycle; it is cleared when Complete turns false and when a file is loaded.
        /// </summary>
        private bool _receiverSelectionInitialized = false;

        private bool sleepTransmittersWhileScanningChecked = false;
        /// <summary>
        /// The -1 and 0 starting values are overwritten from the stored scan condition in the
        /// constructor before any binding reads them.
        /// </summary>
        private int repeatCount = -1;
        private int selectedIntervalIndex = -1;
        private byte innerDetectThresholdLevel = 0;
        private int _scanResultSelectedIndex = -1;
        private bool isScanChecked = false;
        private bool isScanDataFromSpectrumAnalyzerChecked = false;

        /// <summary>
        /// Backs IsEnabledStartScan, which follows the scan-source choice; whether StartScanCommand
        /// can run is decided separately by EnabledStartScan.
        /// </summary>
        private bool isEnabledStartScan = true;

        /// <summary>
        /// Order matters here: the interval list must be filled before selectedIntervalIndex is
        /// used to index it, Receivers must be set before the band rows are built from them, and
        /// the scan-source flags are set last because the IsCheckedScan setter pushes
        /// CPAScanResultItem into the data manager. Settings go into backing fields rather than
        /// through the properties, so construction does not write the condition straight back
        /// through OnChangedScanCondition.
        /// </summary>
        public DetectOccupiedChannelsStepViewModel(CPACommonData data, ITargetBandDatabase targetBandDatabase, IDeviceRepository deviceRepository, ICPADataManager cpaDataManager, ICPAGraphData cpaGraphData)
            : base(data, cpaDataManager)
        {
            if (targetBandDatabase == null)
            {
                throw new ArgumentNullException("targetBandDatabase");
            }

            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }

            this.TargetBandDatabase = targetBandDatabase;
            this.DeviceRepository = deviceRepository;

            // These subscriptions keep this instance reachable from the repository until Cleanup
            // removes them.
            deviceRepository.RootDeviceAdded += this.DeviceRepository_RootDeviceAdded;
            deviceRepository.DeviceRemoved += this.DeviceRepository_DeviceRemoved;
            deviceRepository.DeviceReplaced += this.DeviceRepository_DeviceReplaced;

            this.IsSelectable = true;
            this.BandAndReceiversItems = new ObservableCollection<BandAndReceiversItemSource>();
            this.FrequencyIntervals = new ObservableCollection<int>();
            this.ScanResultsDictionary = new Dictionary<BandCode, List<ScanResult>>();

            ScanCondition scanCondition = this.CPADataManager.GetScanCondition();

            // Backing fields are set directly and change notifications are raised by name, which
            // updates bindings without running the setters' side effects.
            this.sleepTransmittersWhileScanningChecked = scanCondition.SleepEnable;
            this.RaisePropertyChanged("SleepTransmittersWhileScanningChecked");

            this.repeatCount = scanCondition.RepeatCount;
            this.RaisePropertyChanged("RepeatCount");

            this.FrequencyIntervals.Add(25);
            this.FrequencyIntervals.Add(125);

            // Maps the stored interval to its position in FrequencyIntervals: 25 gives 0, 125
            // gives 1, and any other stored value falls back to index 0, that is 25.
            switch (scanCondition.FrequencyInterval)
            {
                case 25:
                    this.selectedIntervalIndex = 0;
                    break;
                case 125:
                    this.selectedIntervalIndex = 1;
                    break;
                default:
                    this.selectedIntervalIndex = 0;
                    break;
            }

            this.RaisePropertyChanged("SelectedIntervalIndex");

            // The stored level is kept in raw form and narrowed to byte; DetectThresholdLevel
            // converts it for display in the chosen unit.
            this.innerDetectThresholdLevel = (byte)scanCondition.DetectThresholdLevel;
            this.RaisePropertyChanged("DetectThresholdLevel");

            this.CPAGraphData = cpaGraphData;

            // All band entries for the configured location are cached once; band rows and the
            // scannable-receiver filter both look up destination codes in this list.
            IEnumerable<ITargetBandItem> itemsEnumerable = this.TargetBandDatabase.Lookup(this.CPACommonData.Configuration.Location);
            this.AllTargetBandItems = itemsEnumerable.ToList();

            this.UpdateReceivers();
            this.InitializeBandAndReceiverList();
            this.SelectFirstScannableReceiver();

            // dBuVemf stays in use when no IOtherSetting instance is available; otherwise the
            // user's RF level unit setting wins, and DetectThresholdLevel converts through it.
            this.RFLevelUnit = RFLevelUnit.dBuVemf;
            this.RFUnitString = this.RFLevelUnit.ToString();
            var setting = Context.Instance.ModelLocator.GetInstance<IOtherSetting>();
            if (setting != null)
            {
                this.RFLevelUnit = setting.TheUnitofRFLevelSetting;
                this.RFUnitString = this.RFLevelUnit.ToString();
            }

            // Restore the scanned results before moving next steps
            this.RestoreScanResults();

            // Initializes the timer to run next command on ticking without thread conflicting.
            this.TickOnScanningTimer = new DispatcherTimer();
            // The TimeSpan constructor takes days, hours, minutes, seconds and milliseconds, so
            // only the 3000 ms part is non-zero. A DispatcherTimer raises Tick on the dispatcher
            // thread, so the graph updates in the handler run on the UI thread.
            this.TickOnScanningTimer.Interval = new TimeSpan(0, 0, 0, 0, DetectOccupiedChannelsStepViewModel.ScanningTimerInterval);
            this.TickOnScanningTimer.Tick += new EventHandler(this.ScanningTimer_Tick);

            this.ScanResultItems = new ObservableCollection<ScanResultItem>();
            // To keep a CPA result item value.
            this.CPAScanResultItem = new ScanResultItem(this.CPADataManager.GetScanResults());

            // Make scan result items for display, the same are retained in the spectrum analyzer project.
            var spectrumAnalyzerManager = Context.Instance.ModelLocator.GetInstance<ISpectrumAnalyzerManager>();
            // One list holds results captured by scanning and the other results loaded from files;
            // both become combo entries, scan entries first.
            ISPAScanList scanListSpectrumAnalyzer = spectrumAnalyzerManager.GetScanList(SPAScanListType.Scan);
            ISPAScanList scanListDataExchange = spectrumAnalyzerManager.GetScanList(SPAScanListType.File);
            List<ISPAScanItem> spectrumAnalyzerScanItems = scanListSpectrumAnalyzer.Items.ToList();
            List<ISPAScanItem> dataExchangeScanItems = scanListDataExchange.Items.ToList();
            // Items named exactly "CPA spectrum data" are skipped by an ordinal, case-sensitive
            // comparison, while every item of the file list is added.
            foreach (var spItem in spectrumAnalyzerScanItems)
            {
                // CPA scan result were not required to display.
                if (spItem.Name != "CPA spectrum data")
                { 
                    ScanResultItem newSRItem = new ScanResultItem(spItem.Results, spItem.Name);
                    ScanResultItems.Add(newSRItem);
                }
            }
            foreach (var deItem in dataExchangeScanItems)
            {
                ScanResultItem newSRItem = new ScanResultItem(deItem.Results, deItem.Name);
                ScanResultItems.Add(newSRItem);
            }

            // isScanChecked starts false, so this assignment runs the setter's branch: the CPA
            // snapshot becomes the data manager's scan results, the graph is refreshed and
            // available channels are flagged for recalculation. The next line changes nothing
            // because its field is already false.
            this.IsCheckedScan = true; // Default option.
            this.IsCheckedScanDataFromSpectrumAnalyzer = false;
        }

        /// <summary>
        /// Rebuilds receivers and band rows after the target bands change;
        /// SelectFirstScannableReceiver then resets every row to its first receiver, discarding
        /// earlier choices.
        /// </summary>
        public void OnTargetBandChanged()
        {
            this.UpdateReceivers();
            this.InitializeBandAndReceiverList();
            this.SelectFirstScannableReceiver();
        }

        public override void Cleanup()
        {
            // Assigning an empty array runs the Receivers setter, which drops the weak status
            // observer of every current receiver; if the array is already empty, SequenceEqual
            // makes the setter return early with nothing to drop.
            this.Receivers = new IReceiver[] { };

            this.DeviceRepository.RootDeviceAdded -= this.DeviceRepository_RootDeviceAdded;
            this.DeviceRepository.DeviceRemoved -= this.DeviceRepository_DeviceRemoved;
            this.DeviceRepository.DeviceReplaced -= this.DeviceRepository_DeviceReplaced;

            base.Cleanup();
        }

        public RFLevelUnit RFLevelUnit { get; }
        /// <summary>
        /// Decides StartScanCommand's CanExecute in online mode;
        /// BandAndReceiversItem_PropertyChanged sets it true when at least one band row has a
        /// receiver index above 0.
        /// </summary>
        private bool EnabledStartScan { get; set; }
        /// <summary>
        /// Task and status detail of the last started scan; UpdateScanResults reads
        /// RunningScanStatus, so the timer must only run after StartScanCommand has set it.
        /// </summary>
        private IAbortableTask<ITaskResult> RunningScanTask { get; set; }
        private IMultipleSpectrumChannelScanStatus RunningScanStatus { get; set; }
        private ITargetBandDatabase TargetBandDatabase { get; }
        private IDeviceRepository DeviceRepository { get; }
        private IReceiver[] _receivers = { };
        /// <summary>
        /// Setter rules: null is ignored, an array holding the same receivers in the same order
        /// keeps the current subscriptions, and otherwise each old receiver's status is unobserved
        /// before the new receivers are observed, so the observers follow the array contents.
        /// </summary>
        private IReceiver[] Receivers
        {
            get
            {
                return this._receivers;
            }

            set
            {
                if (value == null)
                {
                    return;
                }

                // SequenceEqual compares element by element in order, so the same receivers in a
                // different order still count as a change and are subscribed again.
                if (this._receivers == value || this._receivers.SequenceEqual(value))
                {
                    // If the sequence is not changed, does nothing.
                    return;
                }

                // Unregisters current receivers.
                foreach (var r in this._receivers)
                {
                    r.Status.UnobserveWeakly(this.ReceiverStatus_PropertyChanged);
                }

                // Sets new one and registers new receivers.
                this._receivers = value;
                foreach (var r in this._receivers)
                {
                    r.Status.ObserveWeakly(this.ReceiverStatus_PropertyChanged);
                }
            }
        }

        private List<ITargetBandItem> AllTargetBandItems { get; }

        /// <summary>
        /// Per-band accumulation during a scan, holding one ScanResult per frequency with the
        /// strongest RF level seen so far. It is cleared when a scan starts and flattened into the
        /// graph on every timer tick and on completion.
        /// </summary>
        private Dictionary<BandCode, List<ScanResult>> ScanResultsDictionary { get; }

        private DispatcherTimer TickOnScanningTimer { get; }

        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // OnFirstSelected runs only on a transition to selected and only while
                // _receiverSelectionInitialized is false, so selecting the step again keeps the
                // user's receiver choices.
                bool old = base.IsSelected;
                base.IsSelected = value;
                if (old != base.IsSelected
                    && this.IsSelected
                    && !this._receiverSelectionInitialized)
                {
                    this.OnFirstSelected();
                    this._receiverSelectionInitialized = true;
                }
            }
        }

        public ObservableCollection<BandAndReceiversItemSource> BandAndReceiversItems { get; }

        public override bool Complete
        {
            get
            {
                return base.Complete;
            }
            set
            {
                // The flag is written to the shared data and the data manager before the base
                // value changes, so both see every assignment, even one that repeats the current
                // value. Turning Complete from true to false re-arms the automatic receiver
                // assignment for the next selection.
                this.CPACommonData.DetectOccupiedChannelsStepComplete = value;
                this.CPADataManager.SetProgressStatusStep5(value);
                bool old = base.Complete;
                base.Complete = value;
                if (old != base.Complete && !base.Complete)
                {
                    this._receiverSelectionInitialized = false;
                }
            }
        }

        public bool SleepTransmittersWhileScanningChecked
        {
            get
            {
                return this.sleepTransmittersWhileScanningChecked;
            }
            set
            {
                // Only a real change persists the condition, so binding the same value again
                // causes no write to the data manager.
                if (this.sleepTransmittersWhileScanningChecked != value)
                {
                    this.sleepTransmittersWhileScanningChecked = value;
                    this.RaisePropertyChanged("SleepTransmittersWhileScanningChecked");

                    this.OnChangedScanCondition();
                }

            }
        }

        public int RepeatCount
        {
            get
            {
                return this.repeatCount;
            }
            set
            {
                // RepeatCount is kept as int here but is narrowed to byte when the scan parameter
                // is built.
                if (this.repeatCount != value)
                {
                    this.repeatCount = value;
                    this.RaisePropertyChanged("RepeatCount");

                    this.OnChangedScanCondition();
                }
            }
        }

        public ObservableCollection<int> FrequencyIntervals { get; }

        public int SelectedIntervalIndex
        {
            get
            {
                return this.selectedIntervalIndex;
            }
            set
            {
                // The index must stay 0 or 1, because OnChangedScanCondition reads
                // FrequencyIntervals at this position and any other value makes that lookup throw.
                if (this.selectedIntervalIndex != value)
                {
                    this.selectedIntervalIndex = value;
                    this.RaisePropertyChanged("SelectedIntervalIndex");

                    this.OnChangedScanCondition();
                }
            }
        }

        /// <summary>
        /// Raw threshold in the unit used by the scan condition and the graph; a change is
        /// persisted and also marks available channels for recalculation.
        /// </summary>
        private byte InnerDetectThresholdLevel
        {
            get
            {
                return this.innerDetectThresholdLevel;
            }
            set
            {
                if (this.innerDetectThresholdLevel != value)
                {
                    this.innerDetectThresholdLevel = value;

                    this.OnChangedScanCondition();
                    this.CPACommonData.ShouldAffectAvailableChannels = true;
                }
            }
        }

        /// <summary>
        /// View-facing threshold: in dBm mode the raw value minus FixedValue.RFLeveldBmCoefficient
        /// is shown, otherwise the raw value itself. With a coefficient C, a raw 20 displays as 20
        /// - C, and entering v in dBm stores v + C.
        /// </summary>
        public int DetectThresholdLevel
        {
            get
            {
                // Sets the value for view as which rf level unit the user chooses.
                if (this.RFLevelUnit == RFLevelUnit.dBm)
                {
                    return this.InnerDetectThresholdLevel - FixedValue.RFLeveldBmCoefficient;
                }
                else
                {
                    return this.InnerDetectThresholdLevel;
                }
            }
            set
            {
                // Sets the value as raw data from view as which rf level unit the user chooses.
                if (this.RFLevelUnit == RFLevelUnit.dBm)
                {
                    // Narrowing to byte keeps only the low eight bits in an unchecked context, so
                    // the converted value must lie in 0..255 to be stored as entered.
                    this.InnerDetectThresholdLevel = (byte)(value + FixedValue.RFLeveldBmCoefficient);
                }
                else
                {
                    this.InnerDetectThresholdLevel = (byte)value;
                }
                // The notification is raised on every assignment, even when the raw value did not
                // change.
                this.RaisePropertyChanged("DetectThresholdLevel");

                // Only raw levels from 5 to 30 inclusive move the graph's threshold line; outside
                // that range the stored condition still changes, but the line keeps its previous
                // position. Only element 0 of the graph's DetectThresholdLevel is written.
                if (this.InnerDetectThresholdLevel >= 5 && this.InnerDetectThresholdLevel <= 30)
                {
                    // show target line on graphview here
                    // dBuV/m
                    this.CPAGraphData.DetectThresholdLevel[0] = this.InnerDetectThresholdLevel;
                }
            }
        }
        private ICPAGraphData CPAGraphData { get; }

        public string RFUnitString { get; }

        /// <summary>
        /// Combo entries built from the spectrum analyzer lists in the constructor;
        /// ScanResultSelectedIndex indexes into this collection.
        /// </summary>
        public ObservableCollection<ScanResultItem> ScanResultItems { get; }

        public ScanResultItem CPAScanResultItem { get; }



        /// <summary>
        /// Gets or sets the index of the scan result selected.
        /// </summary>
        public int ScanResultSelectedIndex
        {
            get 
            {
                return this._scanResultSelectedIndex;
            }
            set
            {
                // Event can only be generated when combobox changes
                if (this._scanResultSelectedIndex != value)
                {
                    this._scanResultSelectedIndex = value;
                    this.RaisePropertyChanged("ScanResultSelectedIndex");

                    // -1 means nothing is chosen and empties the data manager's results; any other
                    // value must be a valid index into ScanResultItems and hands that item's list
                    // over. Either way the graph is then reloaded from the data manager and
                    // available channels are marked for recalculation.
                    if(this._scanResultSelectedIndex == -1)
                    {
                        this.CPADataManager.SetScanResults(new List<ScanResult>());
                    }
                    else
                    {
                        this.CPADataManager.SetScanResults(this.ScanResultItems[this._scanResultSelectedIndex].ScanResults);
                    }

                    this.RestoreScanResults();
                    this.CPACommonData.ShouldAffectAvailableChannels = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked by "Scan" button.
        /// </summary>
        public bool IsCheckedScan
        {
            get
            {
                return this.isScanChecked;
            }
            set
            {
                if (this.isScanChecked != value)
                {
                    this.isScanChecked = value;
                    this.RaisePropertyChanged("IsCheckedScan");

                    // Only switching to the Scan option acts; unchecking leaves the results as
                    // they are.
                    if (value == true)
                    {
                        this.CPADataManager.SetScanResults(this.CPAScanResultItem.ScanResults);
                        this.RestoreScanResults();
                        this.CPACommonData.ShouldAffectAvailableChannels = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether scan data from the spectrum analyzer is used.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checked scan data from spectrum analyzer; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckedScanDataFromSpectrumAnalyzer
        {
            get
            {
                return this.isScanDataFromSpectrumAnalyzerChecked;
            }
            set
            {
                if (this.isScanDataFromSpectrumAnalyzerChecked != value)
                {
                    this.isScanDataFromSpectrumAnalyzerChecked = value;
                    this.RaisePropertyChanged("IsCheckedScanDataFromSpectrumAnalyzer");

                    if (value == true)
                    {
                       
                        // Both branches end with empty results in the data manager and a refreshed
                        // graph. A selected index is reset through ScanResultSelectedIndex, whose
                        // setter does this work; when nothing is selected that setter would not
                        // fire, so the same three steps run directly.
                        if (this.ScanResultSelectedIndex != -1)
                        {
                            this.ScanResultSelectedIndex = -1;
                        }
                        else
                        {
                            this.CPADataManager.SetScanResults(new List<ScanResult>());
                            this.RestoreScanResults();
                            this.CPACommonData.ShouldAffectAvailableChannels = true;
                        }

                        // Can't start CPA scan when the start scanning button is selected in not Scanning button in CPA.
                        this.IsEnabledStartScan = false;
                    }
                    else
                    {
                        // Leaving analyzer mode only restores IsEnabledStartScan; CanExecute of
                        // StartScanCommand still depends on EnabledStartScan and online mode.
                        this.IsEnabledStartScan = true;
                    }
                }
            }
        }

        public bool IsEnabledStartScan
        {
            get
            {
                return this.isEnabledStartScan;
            }
            set
            {
                if(this.isEnabledStartScan != value)
                {
                    this.isEnabledStartScan = value;
                    this.RaisePropertyChanged("IsEnabledStartScan");
                }
            }
        }

        /// <summary>
        /// A new RelayCommand is created on each read of the property; its CanExecute allows a scan
        /// only in online mode and only when EnabledStartScan is true.
        /// </summary>
        public ICommand StartScanCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION ChannelPlanAdviser/DetectOccupiedChannelsStep/StartScan");
                        var message = new OpenMessageBoxMessage(
                                        "Scan result would be cleared. Are you sure?",
                                        "Channel plan adviser",
                                        MessageBoxButton.YesNo,
                                        System.Windows.MessageBoxImage.Question,
                                        System.Windows.MessageBoxResult.No);
                        Messenger.Default.Send(message, OpenMessageBoxMessage.Token);
                        // Any answer but Yes, including the default No, leaves all results
                        // untouched.
                        if (message.Result != System.Windows.MessageBoxResult.Yes)
                            return;

                        // Clearing the graph and the per-band dictionary before the scan makes the
                        // timer's merges start from nothing; this clearing has already happened if
                        // the inactive-receiver check below aborts.
                        this.CPAGraphData.DetectedScanResults.Clear();
                        this.CPAGraphData.OnDetectedScanResultsChanged();

                        this.ScanResultsDictionary.Clear();

             
                        ISpectrumChannelScanManager scanManager = Context.Instance.ModelLocator.GetInstance<ISpectrumChannelScanManager>();
                        // Builds receiver and band pairs from the current rows; a paired receiver
                        // that is no longer alive aborts with an error message before anything is
                        // executed.
                        ISpectrumScanParameter parameter = this.MakeScanParameterFromScanCondtion();
                        if (this.IsExistsInactiveReceiver(parameter))
                        {
                            // This error happens scan parameter was not only created but also revalidate.
                            var scanErrorMessage = new OpenMessageBoxMessage()
                                                            .Do(x => x.MessageText = "Scan is aborted because Wireless Studio\ncannot communicate with your selected receivers.")
                                                            .Do(x => x.Caption = "Channel Plan Adviser")
                                                            .Do(x => x.Image = System.Windows.MessageBoxImage.Error);
                            scanErrorMessage.Send();

                            return;
                        }

                        // The sleep option is passed to Execute directly, because the parameter
                        // carries only repeat count, interval and the pairs.
                        var scanTask = scanManager.Execute(parameter, this.SleepTransmittersWhileScanningChecked);

                        // When the task is not running after Execute, no timer, handler or
                        // progress window is set up, and the code goes straight to refreshing the
                        // CPA snapshot.
                        if (scanTask.IsRunning)
                        {
                            // Execute task.
                            this.RunningScanTask = scanTask;
                            // The status detail is cast with as; UpdateScanResults dereferences
                            // RunningScanStatus, so it relies on the detail being a multiple-scan
                            // status.
                            this.RunningScanStatus = this.RunningScanTask.Status.Detail as IMultipleSpectrumChannelScanStatus;
                            var messageSource = new ScanProgressMessageSource(this.RunningScanTask.Status, this.RunningScanStatus, this.RepeatCount).Initialize();
                            var aborter = new SpectrumScanAborter(this.RunningScanTask.Status) { InnerAbortable = scanTask };

                            // Start update CPA graph on scanning.
                            this.TickOnScanningTimer.Start();
                            
                            // Finished is hooked before the progress window is opened;
                            // ScanTask_Finished stops the timer and saves the merged results.
                            scanTask.Finished += this.ScanTask_Finished;
                            new OpenProgressWindowMessage()
                                                .Do(x => x.Title = "Spectrum Scan")
                                                .Do(x => x.MessageSource = messageSource)
                                                .Do(x => x.Task = scanTask)
                                                    .Do(x => x.ProgressSource = scanTask.Status)
                                                    .Do(x => x.Aborter = aborter)
                                                    .Do(x => x.AbortCaption = "Abort")
                                                .Send();

                            // The message source and the aborter are cleaned up once Send returns.
                            messageSource.Cleanup();
                            aborter.Cleanup();
                        }

                        // Update CPA View scan result and database
                        this.CPAScanResultItem.ScanResults.Clear();
                        // The snapshot is replaced, not merged: it is cleared and refilled with
                        // whatever the data manager holds at this point.
                        List<ScanResult> scanResults = this.CPADataManager.GetScanResults();
                        this.CPAScanResultItem.AddScanResults(scanResults);

                    },
                    () => this.CPACommonData.Configuration.OnlineMode == true ? EnabledStartScan : false);
            }
        }

        /// <summary>
        /// Clearing depends on the active source: in Scan mode it asks for confirmation, then
        /// empties the graph, the data manager's results and the CPA snapshot; in analyzer mode it
        /// deselects the combo entry, which empties the results through ScanResultSelectedIndex;
        /// with neither option checked nothing happens. ScanResultsDictionary is left as is until
        /// the next scan starts.
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return new RelayCommand(
                    () => 
                    {
                        LogOP.Info("@OPERATION ChannelPlanAdviser/DetectOccupiedChannelsStep/Clear");

                        // Shows confilm message for clearing in the case that scanned results are checked.
                        if (this.IsCheckedScan == true)
                        {
                            var message
                                = new OpenMessageBoxMessage(
                                    "Scan result would be cleared. Are you sure?",
                                    "Channel plan adviser",
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Question,
                                    MessageBoxResult.No);

                            Messenger.Default.Send(message, OpenMessageBoxMessage.Token);

                            if (message.Result == MessageBoxResult.Yes)
                            {
                                this.CPAGraphData.DetectedScanResults.Clear();
                                this.CPAGraphData.OnDetectedScanResultsChanged();
                                this.CPADataManager.SetScanResults(new List<ScanResult>()); 
                                this.CPACommonData.ShouldAffectAvailableChannels = true;

                                this.CPAScanResultItem.ScanResults.Clear();
                            }
                        }
                        else if (this.IsCheckedScanDataFromSpectrumAnalyzer == true)
                        {
                            this.ScanResultSelectedIndex = -1;
                        }
                    },
                    () => true);
            }
        }

        /// <summary>
        /// Persists the full condition from the current fields on any single change;
        /// selectedIntervalIndex must be 0 or 1 here, and the threshold is stored in raw form.
        /// </summary>
        private void OnChangedScanCondition()
        {
            ScanCondition scanCondition = new ScanCondition() {
                RepeatCount = this.repeatCount,
                FrequencyInterval = this.FrequencyIntervals[this.selectedIntervalIndex],
                DetectThresholdLevel = this.InnerDetectThresholdLevel,
                SleepEnable = this.SleepTransmittersWhileScanningChecked
            };

            this.CPADataManager.SetScanCondition(scanCondition);
        }

        private IEnumerable<IReceiver> EnumerateReceivers()
        {
            // Receivers are DWR-type devices ordered by the text form of their address, so an
            // address ending in .10 sorts before one ending in .9; the as cast yields null for a
            // device that is not an IReceiver, and OnFirstSelected skips such entries.
            return this.DeviceRepository.FindDevices(x => x.Type == DeviceType.DWR).OrderBy(x => x.IPAddress.ToString()).Select(x => x as IReceiver);
        }

        private void UpdateReceivers()
        {
            this.Receivers = this.EnumerateReceivers().ToArray();
        }

        /// <summary>
        /// Rebuilds the band rows from scratch: it picks the list of bands, then for each band
        /// collects the live receivers whose destination code matches that band, and adds one row
        /// for each band that has a matching band entry.
        /// </summary>
        private void InitializeBandAndReceiverList()
        {
            this.BandAndReceiversItems.Clear();

            IReceiver[] scannableReceivers = this.Receivers;

            List<TargetBand> scanBandList = null;

            // Sorts with band index as the order to be displayed.
            if (this.CPACommonData.SelectTargetBandsStepComplete)
            {
                // After the target band step is done, the chosen bands are used in the data
                // manager's order without sorting again.
                scanBandList = this.CPADataManager.GetTargetBands();
            }
            else
            {
                scanBandList = new List<TargetBand>();
                // With no receivers every distinct BandIndex is offered, taking the first band
                // entry seen for each index.
                if (scannableReceivers.Count() == 0)
                {
                    List<byte> bandIndexes = new List<byte>();
                    foreach (ITargetBandItem bandItem in this.AllTargetBandItems)
                    {
                        if (!bandIndexes.Contains(bandItem.BandIndex))
                        {
                            TargetBand scanBand = new TargetBand()
                            {
                                LocationCode = bandItem.LocationCode,
                                BandCode = bandItem.BandCode,
                                SimukeCode = bandItem.SimukeCode,
                                BandIndex = bandItem.BandIndex
                            };

                            scanBandList.Add(scanBand);
                            bandIndexes.Add(scanBand.BandIndex);
                        }
                    }
                }
                else
                {
                    // With receivers, only bands whose SimukeCode matches some receiver's
                    // destination code are offered, again one per BandIndex. Example: receivers
                    // with codes A and B and band entries (index 1, A), (index 1, B), (index 2, C)
                    // give one band for index 1, built from the (index 1, A) entry, and none for
                    // index 2.
                    List<DestinationCode> destinationCodeList = new List<DestinationCode>();
                    foreach (IReceiver receiver in scannableReceivers)
                    {
                        DestinationInfo receiverDestinationInfo = receiver.Destination();
                        destinationCodeList.Add(receiverDestinationInfo.Code);
                    }
                    IEnumerable<DestinationCode> distinctCodeList = destinationCodeList.Distinct();

                    List<byte> bandIndexList = new List<byte>();
                    foreach (ITargetBandItem targetBandItem in this.AllTargetBandItems)
                    {
                        if (distinctCodeList.Contains((DestinationCode)targetBandItem.SimukeCode) && !bandIndexList.Contains(targetBandItem.BandIndex))
                        {
                            TargetBand scanBand = new TargetBand()
                            {
                                LocationCode = targetBandItem.LocationCode,
                                BandCode = targetBandItem.BandCode,
                                SimukeCode = targetBandItem.SimukeCode,
                                BandIndex = targetBandItem.BandIndex
                            };

                            scanBandList.Add(scanBand);
                            bandIndexList.Add(targetBandItem.BandIndex);
                        }
                    }
                } 
                // Orders by ascending BandIndex; equal indexes cannot occur here because each
                // index was added only once.
                scanBandList.Sort((x, y) =>
                {
                    if (x.BandIndex < y.BandIndex)
                    {
                        return -1;
                    }
                    else if (x.BandIndex == y.BandIndex)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                });
            }

            // Makes item source suited for Band Band&Receiver Pair view.
            foreach (var scanBand in scanBandList)
            {
                // Destination codes come from every band entry sharing this BandIndex, so a
                // receiver matching any of them can scan the band.
                List<DestinationCode> destinationCodes = new List<DestinationCode>();
                foreach (ITargetBandItem p in this.AllTargetBandItems)
                {
                    if (scanBand.BandIndex == p.BandIndex)
                    {
                        destinationCodes.Add((DestinationCode)p.SimukeCode);
                    }
                }

                if (destinationCodes.Count == 0)
                {
                    // simuke code is not match with destination code
                    continue;
                }

                List<IReceiver> scannableReceiversByLocationAndBand = new List<IReceiver>();
                // Offline mode leaves the receiver list empty, so each row is built with no
                // scannable receivers.
                if (this.CPACommonData.Configuration.OnlineMode)
                {
                    int count = 1;
                    foreach (IReceiver r in scannableReceivers)
                    {
                        // receiver is alive
                        if (r.Alive)
                        {
                            // check to match with location
                            DestinationInfo rd = r.Destination();
                            foreach (DestinationCode d in destinationCodes)
                            {
                                if (rd.Code == d)
                                {
                                    scannableReceiversByLocationAndBand.Add(r);
                                    break;
                                }
                            }
                        }
                        count++;
                    }

                    // Receivers are sorted again by the numeric value of their address, which
                    // differs from the text order used by EnumerateReceivers.
                    scannableReceiversByLocationAndBand.Sort((x, y) =>
                    {
                        // first, IP priority
                        if (x.IPAddress.ConvertToUINT() < y.IPAddress.ConvertToUINT())
                        {
                            return -1;
                        }
                        else if (x.IPAddress.ConvertToUINT() == y.IPAddress.ConvertToUINT())
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    });
                }

                // offline or some receivers are online
                IEnumerable<ITargetBandItem> bandItemCollection = this.AllTargetBandItems.Where(t => t.BandCode == scanBand.BandCode && t.SimukeCode == scanBand.SimukeCode);
                // The row is keyed on the first band entry with the same BandCode and SimukeCode;
                // a band without such an entry gets no row.
                if (bandItemCollection.Count() > 0)
                {
                    BandAndReceiversItemSource item = new BandAndReceiversItemSource(bandItemCollection.ElementAt(0), scannableReceiversByLocationAndBand);
                    this.BandAndReceiversItems.Add(item);
                    // The handler is attached before SelectedReceiverIndex is set, so if the row
                    // raises a change for it, EnabledStartScan is recomputed right away.
                    item.PropertyChanged += this.BandAndReceiversItem_PropertyChanged;
                    item.SelectedReceiverIndex = 0;
                }
            }
        }

        /// <summary>
        /// Index 1 is the first receiver in a row's list, so each row with any receiver starts on
        /// its lowest-address receiver, and a row without receivers gets 0.
        /// </summary>
        private void SelectFirstScannableReceiver()
        {
            foreach (BandAndReceiversItemSource item in this.BandAndReceiversItems)
            {
                item.SelectedReceiverIndex = item.ScannableReceivers.Count > 0 ? 1 : 0;
            }
        }

        /// <summary>
        /// Refreshes only the receiver lists of the existing rows from the current Receivers; it
        /// neither adds nor drops rows.
        /// </summary>
        private void UpdateScannableReceiversOfAllBands()
        {
            IReceiver[] readableReceiver = this.Receivers;

            foreach (BandAndReceiversItemSource item in this.BandAndReceiversItems)
            {
                item.UpdateScannableReceivers(this.EnumerateScannableReceivers(item.TargetBandItem, readableReceiver));
            }
        }

        /// <summary>
        /// Same filter as the per-band step of InitializeBandAndReceiverList: alive receivers whose
        /// destination code matches any band entry with this BandIndex, in numeric address order.
        /// Offline mode returns an empty list, and a band with no entries returns an empty array.
        /// </summary>
        private IEnumerable<IReceiver> EnumerateScannableReceivers(ITargetBandItem bandItem, IEnumerable<IReceiver> receivers)
        {
            List<DestinationCode> destinationCodes = new List<DestinationCode>();
            foreach (ITargetBandItem p in this.AllTargetBandItems)
            {
                if (bandItem.BandIndex == p.BandIndex)
                {
                    destinationCodes.Add((DestinationCode)p.SimukeCode);
                }
            }

            if (destinationCodes.Count == 0)
            {
                // simuke code is not match with destination code
                return new IReceiver[0];
            }

            List<IReceiver> scannableReceiversByLocationAndBand = new List<IReceiver>();
            if (this.CPACommonData.Configuration.OnlineMode)
            {
                int count = 1;
                foreach (IReceiver r in receivers)
                {
                    // receiver is alive
                    if (r.Alive)
                    {
                        // check to match with location
                        DestinationInfo rd = r.Destination();
                        foreach (DestinationCode d in destinationCodes)
                        {
                            if (rd.Code == d)
                            {
                                scannableReceiversByLocationAndBand.Add(r);
                                break;
                            }
                        }
                    }
                    count++;
                }

                scannableReceiversByLocationAndBand.Sort((x, y) =>
                {
                    // first, IP priority
                    if (x.IPAddress.ConvertToUINT() < y.IPAddress.ConvertToUINT())
                    {
                        return -1;
                    }
                    else if (x.IPAddress.ConvertToUINT() == y.IPAddress.ConvertToUINT())
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                });
            }

            return scannableReceiversByLocationAndBand;
        }

        private void UpdateScannableReceiversAndRestoreSelection()
        {
            // Current selections are captured as BandCode and receiver pairs before the lists are
            // replaced.
            Tuple<byte, IReceiver>[] selected = this.BandAndReceiversItems
                .Where(x => x.SelectedScannableReceiver != null)
                .Select(x => new Tuple<byte, IReceiver>(x.TargetBandItem.BandCode, x.SelectedScannableReceiver))
                .ToArray();

            this.UpdateScannableReceiversOfAllBands();

            // Each captured receiver is applied again to its band only while it is still alive; a
            // band whose old receiver is gone keeps whatever selection the list update left.
            foreach (var sel in selected)
            {
                var bandCode = sel.Item1;
                var r = sel.Item2;
                var item = this.BandAndReceiversItems.Find(x => x.TargetBandItem.BandCode == bandCode);
                if (item != null && r.Alive)
                {
                    item.SelectReceiver(r);
                }
            }
        }

        /// <summary>
        /// Takes a parameter object from the model locator and fills it from the data manager's
        /// stored condition, which OnChangedScanCondition keeps in step with this view model. Pairs
        /// are rebuilt from the rows; a row whose GetReceiverToScan returns null adds no pair, so
        /// the parameter can end up with no pairs at all.
        /// </summary>
        private ISpectrumScanParameter MakeScanParameterFromScanCondtion()
        {
            ISpectrumScanParameter scanParameter = Context.Instance.ModelLocator.GetInstance<ISpectrumScanParameter>();
            ScanCondition scanCondition = this.CPADataManager.GetScanCondition();

            // Repeat count and interval are narrowed to byte; the intervals 25 and 125 both fit.
            scanParameter.RepeatCount = (byte)scanCondition.RepeatCount;
            scanParameter.FrequencyInterval = (byte)scanCondition.FrequencyInterval;

            scanParameter.ScanReceiverAndBandPairs.Clear();
            foreach (var item in this.BandAndReceiversItems)
            {
                IReceiver receiver = item.GetReceiverToScan();
                if (receiver != null)
                {
                    Tuple<IReceiver, BandCode> newPair = new Tuple<IReceiver, BandCode>(receiver, (BandCode)item.TargetBandItem.BandCode);
                    scanParameter.ScanReceiverAndBandPairs.Add(newPair);
                }
            }

            return scanParameter;
        }

        /// <summary>
        /// Adds the scan result from task.
        /// </summary>
        /// <param name="taskScanResult">The task scan result.</param>
        private void AddScanResultFromTask(ISpectrumChannelScanResult taskScanResult)
        {
            // Appends every detected item as a frequency in kHz with its RF level, without merging
            // repeated frequencies, then signals a single change.
            foreach (var detectedItem in taskScanResult.DetectedItems)
            {
                int freq = detectedItem.Channel.Frequency.ConvertToKHz();
                this.CPAGraphData.DetectedScanResults.Add(new ScanResult { Frequency = freq, RFLevel = detectedItem.RFLevel });
            }

            this.CPAGraphData.OnDetectedScanResultsChanged();
        }

        /// <summary>
        /// Updates the scan result from task.
        /// </summary>
        /// <param name="taskScanResult">The task scan result.</param>
        private void UpdateScanResultFromTask(ISpectrumChannelScanResult taskScanResult)
        {
     
            // Merges into the graph list and keeps the strongest level per frequency: a new
            // frequency is appended, and a stronger reading replaces the old entry at the same
            // position.
            foreach (var detectedItem in taskScanResult.DetectedItems)
            {
                int frequency = detectedItem.Channel.Frequency.ConvertToKHz();
                var sameFrequencyResult = this.CPAGraphData.DetectedScanResults.Where(sr => sr.Frequency == frequency).FirstOrDefault();

                // FirstOrDefault yields a result with Frequency 0 when no entry matches, which is
                // taken to mean the frequency is new.
                if (sameFrequencyResult.Frequency == 0)
                {
                    // Adds this scan in case that there are no same frequency resuts
                    this.CPAGraphData.DetectedScanResults.Add(new ScanResult { Frequency = frequency, RFLevel = detectedItem.RFLevel }); 
                }
                else
                {            
                    // Replaces if the scanned rf level is greater than the one already scanned.
                    int index = this.CPAGraphData.DetectedScanResults.IndexOf(sameFrequencyResult);
                    if (index >= 0 && detectedItem.RFLevel > sameFrequencyResult.RFLevel)
                    {
                        this.CPAGraphData.DetectedScanResults.RemoveAt(index);
                        this.CPAGraphData.DetectedScanResults.Insert(index, new ScanResult { Frequency = frequency, RFLevel = detectedItem.RFLevel });
                    }
                }
            }

            this.CPAGraphData.OnDetectedScanResultsChanged();
        }

        /// <summary>
        /// Handles the Tick event of the ScanningTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ScanningTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 3000 ms on the dispatcher while a scan is in progress.
            this.UpdateScanResults();
        }

        /// <summary>
        /// Updates the scan results background in the scanning event.
        /// </summary>
        private void UpdateScanResults()
        {
            // Rebuilds the graph list on every call: new single-scan results are merged into
            // ScanResultsDictionary per band, and the dictionary is then flattened into the graph.
            // Example: a band holding 500000 kHz at level 20 that sees the same frequency at 25
            // replaces it, while a reading at 15 is ignored. Because the dictionary keeps the
            // maximum, merging the same single results again on a later tick changes nothing.
            lock (this)
            {
                this.CPAGraphData.DetectedScanResults.Clear();
                // ToList copies the current single results before the loop runs over them.
                foreach (ISpectrumChannelScanResult item in this.RunningScanStatus.SingleScanResults.ToList())
                {
                    if (!this.ScanResultsDictionary.ContainsKey(item.Band))
                    {
                        List<ScanResult> newDetectedScanResult = new List<ScanResult>();
                        foreach (var detectedItem in item.DetectedItems)
                        {
                            int freq = detectedItem.Channel.Frequency.ConvertToKHz();
                            newDetectedScanResult.Add(new ScanResult { Frequency = freq, RFLevel = detectedItem.RFLevel });
                        }

                        this.ScanResultsDictionary.Add(item.Band, newDetectedScanResult);
                    }
                    else
                    {
                        List<ScanResult> sameBandScanResult = this.ScanResultsDictionary[item.Band];

                        foreach (var detectedItem in item.DetectedItems)
                        {
                            // Gets redundant scan result of same frequencies, adds this scan result if cannot find.
                            int frequency = detectedItem.Channel.Frequency.ConvertToKHz();
                            var sameFrequencyResult = sameBandScanResult.Where(sr => sr.Frequency == frequency).FirstOrDefault();

                            // A Frequency of 0 means no earlier result exists at this frequency in
                            // the band.
                            if (sameFrequencyResult.Frequency == 0)
                            {
                                // Adds this scan in case that there are no same frequency results already scanned.
                                sameBandScanResult.Add(new ScanResult { Frequency = frequency, RFLevel = detectedItem.RFLevel }); 
                            }
                            else if (detectedItem.RFLevel > sameFrequencyResult.RFLevel)
                            {
                                // Replaces if the scanned rf level is greater than the one already scanned.
                                sameBandScanResult.Remove(sameFrequencyResult);
                                // Remove followed by Add moves the updated entry to the end of the
                                // band's list.
                                sameBandScanResult.Add(new ScanResult { Frequency = frequency, RFLevel = detectedItem.RFLevel });
                            }
                        }
                    }
                }

                foreach (var dictionaryItem in this.ScanResultsDictionary)
                {
                    // Band lists are appended one after another; each band holds any frequency
                    // once, but frequencies are not deduplicated across bands.
                    this.CPAGraphData.DetectedScanResults.AddRange(dictionaryItem.Value);
                }

                this.CPAGraphData.OnDetectedScanResultsChanged();
            }
        }

        // ---------------
        // For error handling
        private bool IsExistsInactiveReceiver(ISpectrumScanParameter scanParameter)
        {
            // Returns true as soon as one paired receiver is not alive; an empty pair list gives
            // false.
            bool result = false;
            foreach (var pair in scanParameter.ScanReceiverAndBandPairs)
            {
                if (!pair.Item1.Alive)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        // ---------------


        


        private void OnFirstSelected()
        {
            // In online mode, spreads bands over receivers: each row with several candidates gets
            // the candidate with the fewest bands so far, ties broken by model priority and then
            // by list order. Rows with a single candidate only count that receiver as used and
            // keep their current selection. Example: receivers A (priority 0) and B (priority 2)
            // and two bands both offering A and B: the first band takes A, since both counts are 0
            // and A's priority is lower, and the second takes B, whose count 0 is now below A's 1.
            if (!this.CPACommonData.Configuration.OnlineMode)
            {
                // does nothing if only on offline mode.
                return;
            }

            IReceiver[] rs = this.Receivers;
            // One tally per non-null receiver, built fresh on each call so all counts start at
            // zero.
            List<AssignInfo> assignList = new List<AssignInfo>();
            foreach (var r in rs)
            {
                if (r != null)
                {
                    AssignInfo a = new AssignInfo(r, this.GetReceiverModelPriority(r));
                    assignList.Add(a);
                }
            }

            foreach (var band in this.BandAndReceiversItems)
            {
                List<IReceiver> readableReceivers = band.ScannableReceivers;

                if (readableReceivers.Count != 0)
                {
                    
                    if (readableReceivers.Count == 1)
                    {
                        IReceiver receiver = readableReceivers[0];
                        for (int i = 0; i < assignList.Count; i++)
                        {
                            AssignInfo a = assignList[i];
                            if (a.Receiver == receiver)
                            {
                                a.AssignedCount++;
                            }
                        }
                    }

                    else
                    {
                        List<AssignInfo> assignInfosToSort = new List<AssignInfo>();
                        // Candidates are matched to tallies by reference; a candidate without a
                        // tally is left out of the choice.
                        foreach (IReceiver r in readableReceivers)
                        {
                            foreach (var a in assignList)
                            {
                                if (r == a.Receiver)
                                {
                                    assignInfosToSort.Add(a);
                                    break;
                                }
                            }
                        }

                        // look for the minimum assigned count
                        int minimumAssignedCount = Int32.MaxValue;
                        foreach (var a in assignInfosToSort)
                        {
                            if (a.AssignedCount < minimumAssignedCount)
                            {
                                minimumAssignedCount = a.AssignedCount;
                            }
                        }

                        // only on the minimum assigned count
                        List<AssignInfo> minimumAssignData = new List<AssignInfo>();
                        foreach (var a in assignInfosToSort)
                        {
                            if (a.AssignedCount == minimumAssignedCount)
                            {
                                minimumAssignData.Add(a);
                            }
                        }

                        // look for highest priority model
                        int highestPriority = Int32.MaxValue;
                        IReceiver targetReceiver = null;
                        AssignInfo selectedAssignData = null;
                        // Strict less-than keeps the first of equally ranked candidates, so ties
                        // go to the receiver earliest in the row's numeric address order.
                        foreach (var a in minimumAssignData)
                        {
                            if (a.Priority < highestPriority)
                            {
                                highestPriority = a.Priority;
                                targetReceiver = a.Receiver;
                                selectedAssignData = a;
                            }
                        }

                        if (targetReceiver != null)
                        {
                            // the index is control item index, -1 is "Not Select" of ComboBox, 0 is "Not Simuling" of ComboBox, 1+ is receiver index.
                            band.SelectedReceiverIndex = readableReceivers.IndexOf(targetReceiver) + 1;
                            // Counting the choice right away makes later rows prefer receivers
                            // that have fewer bands so far.
                            selectedAssignData.AssignedCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lower numbers mark preferred models in OnFirstSelected; any model not listed gets 5, the
        /// least preferred value.
        /// </summary>
        private int GetReceiverModelPriority(IReceiver receiver)
        {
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

        /// <summary>
        /// Reloads the step from a file's data: Complete first, then rows and default selections,
        /// then the condition through the public setters, which write it back via
        /// OnChangedScanCondition whenever a value differs.
        /// </summary>
        public override void OnLoadedCPAFile()
        {
            this.Complete = this.CPADataManager.GetProgressStatusStep5();

            this.UpdateReceivers();
            this.InitializeBandAndReceiverList();
            this.SelectFirstScannableReceiver();

            ScanCondition scanCondition = this.CPADataManager.GetScanCondition();

            this.SleepTransmittersWhileScanningChecked = scanCondition.SleepEnable;
            this.RepeatCount = scanCondition.RepeatCount;
            // Any stored interval other than 25 maps to index 1, the 125 entry.
            this.SelectedIntervalIndex = scanCondition.FrequencyInterval == 25 ? 0 : 1;
            if (this.RFLevelUnit == RFLevelUnit.dBm)
            {
                // The threshold is converted to the view unit first, because the
                // DetectThresholdLevel setter converts it back to raw form.
                this.DetectThresholdLevel = scanCondition.DetectThresholdLevel - FixedValue.RFLeveldBmCoefficient;
            }
            else
            {
                this.DetectThresholdLevel = scanCondition.DetectThresholdLevel;
            }

            this.CPAScanResultItem.ScanResults.Clear();
            List<ScanResult> scanResults = this.CPADataManager.GetScanResults();
            this.CPAScanResultItem.AddScanResults(scanResults);

            // Analyzer mode is switched back to Scan mode by writing backing fields, so no change
            // notifications are raised and none of the setters' result handling runs; the graph is
            // then refilled by RestoreScanResults.
            if (this.IsCheckedScanDataFromSpectrumAnalyzer == true)
            {
                this.isScanDataFromSpectrumAnalyzerChecked = false;
                this.isScanChecked = true;
                this.isEnabledStartScan = true;
            }

            this.RestoreScanResults();

            // Re-arms OnFirstSelected for the next transition to selected.
            this._receiverSelectionInitialized = false;
        }

        /// <summary>
        /// Restores the scan condition from the data manager after an edit is reverted, with the
        /// same mapping as OnLoadedCPAFile, but leaves rows, results and the graph alone.
        /// </summary>
        public override void RevertEdit()
        {
            base.RevertEdit();

            ScanCondition scanCondition = this.CPADataManager.GetScanCondition();

            this.SleepTransmittersWhileScanningChecked = scanCondition.SleepEnable;
            this.RepeatCount = scanCondition.RepeatCount;
            this.SelectedIntervalIndex = scanCondition.FrequencyInterval == 25 ? 0 : 1;
            if (this.RFLevelUnit == RFLevelUnit.dBm)
            {
                this.DetectThresholdLevel = scanCondition.DetectThresholdLevel - FixedValue.RFLeveldBmCoefficient;
            }
            else
            {
                this.DetectThresholdLevel = scanCondition.DetectThresholdLevel;
            }

            if(this.IsCheckedScanDataFromSpectrumAnalyzer == true)
            {
                this.isScanDataFromSpectrumAnalyzerChecked = false;
                this.isScanChecked = true;
                this.isEnabledStartScan = true;
            }
        }

        /// <summary>
        /// Copies the data manager's results into the graph list; a null list leaves the graph as
        /// it is, but the change is signalled either way.
        /// </summary>
        private void RestoreScanResults()
        {
            List<ScanResult> scanResult = this.CPADataManager.GetScanResults();
            if (scanResult != null)
            {
                this.CPAGraphData.DetectedScanResults.Clear();
                foreach (var item in scanResult)
                {
                    this.CPAGraphData.DetectedScanResults.Add(item);
                }
            }
            this.CPAGraphData.OnDetectedScanResultsChanged();
        }


        /// <summary>
        /// Sets EnabledStartScan true when any row has a receiver index above 0 and false
        /// otherwise: the loop writes false for each row until it finds one above 0, then writes
        /// true and stops. With no rows the value is left unchanged.
        /// </summary>
        private void BandAndReceiversItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedReceiverIndex")
            {
                // Checks whether scan starts or not.
                // If any scannable receivers don't be selected, can't start scanning.
                foreach (BandAndReceiversItemSource item in this.BandAndReceiversItems)
                {
                    if (item != null && item.SelectedReceiverIndex > 0)
                    {
                        this.EnabledStartScan = true;
                        break;
                    }
                    else
                    {
                        this.EnabledStartScan = false;
                    }
                }
            }
        }

        private void ScanTask_Finished(object sender, EventArgs e)
        {
            // CheckBeginInvokeOnUI runs the work directly on the UI thread or queues it there from
            // another thread. The final merge runs before the timer stops and before the merged
            // graph list is saved, so the last single results are part of what the data manager
            // keeps.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                this.UpdateScanResults();

                this.TickOnScanningTimer.Stop();

                // Saves scan results when the task is finished.
                this.CPADataManager.SetScanResults(this.CPAGraphData.DetectedScanResults.ToList<ScanResult>());
                this.CPACommonData.ShouldAffectAvailableChannels = true;
            });
        }

        private void DeviceRepository_RootDeviceAdded(object sender, DeviceRelatedEventArgs e)
        {
            // Any change to the device set rebuilds Receivers and refreshes the existing rows on
            // the UI thread, selecting each band's previous receiver again if it is still alive.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                this.UpdateReceivers();
                this.UpdateScannableReceiversAndRestoreSelection();
            });
        }

        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            // Same refresh as for an added device.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                this.UpdateReceivers();
                this.UpdateScannableReceiversAndRestoreSelection();
            });
        }

        private void DeviceRepository_DeviceReplaced(object sender, DeviceReplacedEventArgs e)
        {
            // Same refresh as for an added device.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                this.UpdateReceivers();
                this.UpdateScannableReceiversAndRestoreSelection();
            });
        }

        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Alive changes matter here; the receiver set itself is unchanged, so the rows'
            // lists are refreshed without reading the repository again.
            if (e.PropertyName == "Alive")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.UpdateScannableReceiversAndRestoreSelection();
                });
            }
        }
    }
}
