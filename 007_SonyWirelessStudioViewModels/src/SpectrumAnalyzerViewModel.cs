using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.ChannelPlanAdviser;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The spectrum analyzer pane: runs spectrum scans with the analyzer's scan parameter, keeps each finished scan
    /// in the scan list, shows the results selected in the scan list or in the file list (scans loaded from a
    /// project), and shows the channel plan adviser's graph data.
    /// </summary>
    public class SpectrumAnalyzerViewModel : ViewModelBase
    {
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        private IEnumerable<ScanResult> displayedScanResults = Enumerable.Empty<ScanResult>();

        public SpectrumAnalyzerViewModel()
            : this(Context.Instance.ModelLocator.GetInstance<ISpectrumAnalyzerManager>(),
                   Context.Instance.ModelLocator.GetInstance<ISpectrumChannelScanManager>(),
                   Context.Instance.ModelLocator.GetInstance<ISpectrumScanParameterForAnalyzer>(),
                   Context.Instance.ModelLocator.GetInstance<ICPADataManager>())
        {
        }

        public SpectrumAnalyzerViewModel(ISpectrumAnalyzerManager manager, ISpectrumChannelScanManager scanManager, ISpectrumScanParameterForAnalyzer scanParameter, ICPADataManager cpaDataManager)
        {
            this.Manager = manager;
            this.ScanManager = scanManager;
            this.ScanParameter = scanParameter;
            this.CPADataManager = cpaDataManager;
            this.ScanListInfos = new ObservableCollection<ScannedResultInfo>();
            this.FileListInfos = new ObservableCollection<ScannedResultInfo>();
            this.SelectedScanListInfos = new List<ScannedResultInfo>();
            this.SelectedFileListInfos = new List<ScannedResultInfo>();
            this.ScanCommand = new RelayCommand(this.Scan, () => !this.ScanManager.IsExecuting);
            this.ScanParameterCommand = new RelayCommand(() => { new OpenSpectrumAnalyzerScanParameterWindowMessage().Send(); this.SetScanParameterWindowShown(true); }, () => !this.IsScanParameterWindowShown);
            this.DeleteScanResultCommand = new RelayCommand(this.DeleteSelectedScanResults, () => this.SelectedScanListInfos.Count > 0);

            this.Manager.DataCleared += this.Manager_DataChanged;
            this.Manager.DataLoaded += this.Manager_DataChanged;
            Messenger.Default.Register<InitializeSpectrumAnalyzerDataMessage>(this, InitializeSpectrumAnalyzerDataMessage.Token, message => this.UpdateLists());
            Messenger.Default.Register<OnClosedSpectrumAnalyzerScanParameterWindowMessage>(this, OnClosedSpectrumAnalyzerScanParameterWindowMessage.Token, message => this.SetScanParameterWindowShown(false));
            this.UpdateLists();
            this.ApplyCPADataToGraph();
        }

        private ISpectrumAnalyzerManager Manager { get; }

        private ISpectrumChannelScanManager ScanManager { get; }

        private ISpectrumScanParameterForAnalyzer ScanParameter { get; }

        private ICPADataManager CPADataManager { get; }

        /// <summary>
        /// Set when the scan parameter window (modeless) is opened and cleared by its closed message.
        /// </summary>
        private bool IsScanParameterWindowShown { get; set; }

        /// <summary>
        /// The scans run here, newest last.
        /// </summary>
        public ObservableCollection<ScannedResultInfo> ScanListInfos { get; }

        /// <summary>
        /// The scans loaded with the project.
        /// </summary>
        public ObservableCollection<ScannedResultInfo> FileListInfos { get; }

        /// <summary>
        /// Filled by the view from the scan list's selection.
        /// </summary>
        public List<ScannedResultInfo> SelectedScanListInfos { get; }

        /// <summary>
        /// Filled by the view from the file list's selection.
        /// </summary>
        public List<ScannedResultInfo> SelectedFileListInfos { get; }

        /// <summary>
        /// The results that the spectrum viewer draws: those of the scan last selected in either list.
        /// </summary>
        public IEnumerable<ScanResult> DisplayedScanResults
        {
            get { return this.displayedScanResults; }
            private set { this.Set(ref this.displayedScanResults, value); }
        }

        /// <summary>
        /// The channel plan adviser's graph data (occupied channels, thresholds).
        /// </summary>
        public ICPAGraphData GraphData { get; private set; }

        public bool ShouldSleepTransmitterWhileScanning
        {
            get { return this.Manager.ShouldSleepTransmitterWhileScanning; }
            set { this.Manager.ShouldSleepTransmitterWhileScanning = value; }
        }

        public ICommand ScanCommand { get; }

        public ICommand ScanParameterCommand { get; }

        public ICommand DeleteScanResultCommand { get; }

        public override void Cleanup()
        {
            this.Manager.DataCleared -= this.Manager_DataChanged;
            this.Manager.DataLoaded -= this.Manager_DataChanged;
            Messenger.Default.Unregister(this);
            base.Cleanup();
        }

        public void ApplyCPADataToGraph()
        {
            this.GraphData = this.Manager.GetGraphData();
            this.RaisePropertyChanged(nameof(this.GraphData));
        }

        /// <summary>
        /// Checks in the scan parameter the bands that the channel plan adviser targets.
        /// </summary>
        public void ApplyCPADataToScanParameter()
        {
            this.ScanParameter.ReflectCPATargetBandCheckState(this.CPADataManager.GetTargetBands().Select(x => (BandCode)x.BandCode).ToList());
        }

        public void OnScanListSelectionChanged()
        {
            this.ShowFirstOf(this.SelectedScanListInfos);
            (this.DeleteScanResultCommand as RelayCommand).RaiseCanExecuteChanged();
        }

        public void OnFileListSelectionChanged()
        {
            this.ShowFirstOf(this.SelectedFileListInfos);
        }

        /// <summary>
        /// The file list was reloaded: an empty list leaves nothing of it to show.
        /// </summary>
        public void OnFileListCollectionChanged()
        {
            if (this.FileListInfos.Count == 0 && this.SelectedScanListInfos.Count == 0)
            {
                this.DisplayedScanResults = Enumerable.Empty<ScanResult>();
            }
        }

        private void ShowFirstOf(List<ScannedResultInfo> selection)
        {
            if (selection.Count > 0)
            {
                this.DisplayedScanResults = selection[0].Results;
            }
        }

        private void Manager_DataChanged(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(this.UpdateLists);
        }

        private void UpdateLists()
        {
            Fill(this.ScanListInfos, this.Manager.GetScanList(SPAScanListType.Scan));
            Fill(this.FileListInfos, this.Manager.GetScanList(SPAScanListType.File));
            this.DisplayedScanResults = Enumerable.Empty<ScanResult>();
        }

        private static void Fill(ObservableCollection<ScannedResultInfo> infos, ISPAScanList list)
        {
            infos.Clear();
            foreach (var item in list.Items)
            {
                infos.Add(new ScannedResultInfo(item));
            }
        }

        /// <summary>
        /// Runs a scan in the progress window and keeps its result, the strongest level seen at each frequency
        /// over all passes, as a new item of the scan list.
        /// </summary>
        private void Scan()
        {
            LogOP.Info("@OPERATION SpectrumAnalyzer/Scan");
            var task = this.ScanManager.Execute(this.ScanParameter, this.Manager.ShouldSleepTransmitterWhileScanning);
            var status = task?.Status.Detail as IMultipleSpectrumChannelScanStatus;
            if (status == null)
            {
                return;
            }

            // The status keeps one result per band: each group's results are taken as they come.
            var scanResults = new List<ISpectrumChannelScanResult>();
            EventHandler<GenericEventArgs<ISpectrumChannelScanResult>> collect = (sender, e) => { lock (scanResults) { scanResults.Add(e.Content); } };
            status.SingleScanResultAdded += collect;
            status.SingleScanResultUpdated += collect;

            if (task.IsRunning)
            {
                var messageSource = new ScanProgressMessageSource(task.Status, status, this.ScanParameter.RepeatCount).Initialize();
                var aborter = new SpectrumScanAborter(task.Status) { InnerAbortable = task };
                new OpenProgressWindowMessage()
                    .Do(x => x.Title = "Spectrum Scan")
                    .Do(x => x.MessageSource = messageSource)
                    .Do(x => x.Task = task)
                    .Do(x => x.ProgressSource = task.Status)
                    .Do(x => x.Aborter = aborter)
                    .Do(x => x.AbortCaption = "Abort")
                    .Send();
                messageSource.Cleanup();
                aborter.Cleanup();
            }

            status.SingleScanResultAdded -= collect;
            status.SingleScanResultUpdated -= collect;
            var results = scanResults.Concat(status.SingleScanResults)
                .SelectMany(x => x.DetectedItems)
                .GroupBy(x => x.Channel.Frequency.ConvertToKHz())
                .Select(x => new ScanResult { Frequency = x.Key, RFLevel = x.Max(y => y.RFLevel) })
                .OrderBy(x => x.Frequency)
                .ToList();
            if (results.Count == 0)
            {
                return;
            }

            var item = this.Manager.GetScanList(SPAScanListType.Scan).AddItem(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), results);
            this.ScanListInfos.Add(new ScannedResultInfo(item));
            this.DisplayedScanResults = item.Results;
        }

        private void SetScanParameterWindowShown(bool shown)
        {
            this.IsScanParameterWindowShown = shown;
            (this.ScanParameterCommand as RelayCommand).RaiseCanExecuteChanged();
        }

        private void DeleteSelectedScanResults()
        {
            LogOP.Info("@OPERATION SpectrumAnalyzer/Delete");
            var list = this.Manager.GetScanList(SPAScanListType.Scan);
            foreach (var info in this.SelectedScanListInfos.ToList())
            {
                list.RemoveItem(info.Item);
                this.ScanListInfos.Remove(info);
            }

            this.DisplayedScanResults = Enumerable.Empty<ScanResult>();
        }

        /// <summary>
        /// One scan of a list, as the lists show it.
        /// </summary>
        public class ScannedResultInfo
        {
            public ScannedResultInfo(ISPAScanItem item)
            {
                this.Item = item;
            }

            public ISPAScanItem Item { get; }

            public string Name => this.Item.Name;

            public IEnumerable<ScanResult> Results => this.Item.Results;
        }
    }
}
