/*
 * Connects the view model to an IRFChartMonitor and to the content of its selected material, and
 * exposes the monitor-level commands. The Monitor setter moves the property subscription to the
 * new monitor. OnMonitorChanged then rebuilds material items, resolves the selected content,
 * pushes the monitor's OccurrenceSelection to the graph and list items, and only then subscribes
 * to MaterialsChanged. The SelectedContent setter detaches the old content's events, rebuilds
 * alert, mark and hold state and the graph, then attaches the new content's events. The
 * constructor checks its dependencies, creates the graph view model and the three collections, and
 * seeds the display flags from the settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.Localization;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Commands;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels {
	partial class RFChartMonitorViewModel {

		// ----------------------------------------------------------------
		// Property.

		public IRFChartMonitor Monitor {
			get {
				return monitor;
			}
			set {
				// Assigning the same monitor does nothing; otherwise the handlers leave the old
				// monitor before the field changes.
				if (monitor != value) {

					PropertyChangedEventHelper.Unobserve(monitor, Monitor_PropertyChanged);
					if (monitor != null) {
						monitor.MaterialsChanged -= Monitor_MaterialsChanged;
					}

					monitor = value;

					PropertyChangedEventHelper.Observe(monitor, Monitor_PropertyChanged);

					// MaterialsChanged is attached at the end of OnMonitorChanged, after the
					// material list has been copied from the new monitor.
					OnMonitorChanged();
				}
			}
		}
		
		private void OnMonitorChanged() {
			RemakeMaterialItems();
			SelectedMaterialIndex = Monitor?.SelectedMaterialIndex ?? -1;	// Note: In addition to Monitor.OnSelectedMaterialIndexChanged(), Monitor_MaterialsChanged happens.
			UpdateSelectedContent();
			GraphViewModel.IsMainViewer = IsMainMonitor;	// Note: For when RemakeMaterialItems() does not appropriately update it.
			// The occurrence selection is shared by reference with the graph and every current
			// list item; items created later take it from Monitor.
			GraphViewModel.OccurrenceSelection = Monitor?.OccurrenceSelection;
			foreach (var x in MarkItems) {
				x.OccurrenceSelection = Monitor?.OccurrenceSelection;
			}
			foreach (var x in AlertItems) {
				x.OccurrenceSelection = Monitor?.OccurrenceSelection;
			}

			RaisePropertyChanged(nameof(IsMainMonitor));	// Note: A monitor property of this view model can be set after the monitor is set to child view models.
			RaisePropertyChanged(nameof(IsSubMonitor));
			RaisePropertyChanged(nameof(SelectedMaterialIndex));	// Note: A sub monitor's setter ignores the write above; its combo reads the new material here.

			if (Monitor != null) {
				Monitor.MaterialsChanged += Monitor_MaterialsChanged;
			}
		}
		
		public IRFChartContent SelectedContent {
			get {
				return selectedContent;
			}
			set {
				// A main monitor with DisableMainMonitor set ignores every assignment, null
				// included, so its content stays as it was.
				if (DisableMainMonitor && IsMainMonitor) {
					return;
				}

				if (selectedContent != value) {
					// The old content's handlers are removed while selectedContent still refers to
					// it.
					OnSelectedContentChanging();
					
					selectedContent = value;

					OnSelectedContentChanged();
				}
			}
		}
		
		private void OnSelectedContentChanging() {
			
			if (selectedContent != null) {
				selectedContent.AlertsChanged -= Content_AlertsChanged;
				selectedContent.MarksChanged -= Content_MarksChanged;
				PropertyChangedEventHelper.Unobserve(selectedContent, Content_PropertyChanged);
			}
		}
		
		private void OnSelectedContentChanged() {
		
			// Both lists are always cleared but are rebuilt only for non-null content.
			ClearAlertListItems();
			ClearMarkListItems();
			if (SelectedContent != null) {
				MakeAlertListItems();
				MakeMarkListItems();
			}

			UpdateDiversityMaxHold();
			UpdateDiversityMinHold();

			// Update graph.
			GraphViewModel.Content = SelectedContent;
			// Initialises the graph once after the materials go from empty to non-empty, then
			// disarms the flag, so later content changes only reassign Content.
			if (IsReadyToInitializeGraph) {
				GraphViewModel.InitializeGraph();
				IsReadyToInitializeGraph = false;
			}

			if (selectedContent != null) {
				// The new content's events are attached after the lists have been built from its
				// current state.
				selectedContent.AlertsChanged += Content_AlertsChanged;
				selectedContent.MarksChanged += Content_MarksChanged;
				PropertyChangedEventHelper.Observe(selectedContent, Content_PropertyChanged);
			}

			// Reading MarkCommand creates the command if needed, and the assignment keeps the mark
			// command on the current content.
			MarkCommand.Content = SelectedContent;
		}
		
		// ----------------------------------------------------------------
		// Injection.

		protected IRFChartManager Manager {
			get;
		}

		private IRFChartDisplaySetting RFChartDisplaySetting {
			get;
		}

		private IOtherSetting OtherSetting {
			get; 
		}

		private IRFChartSyncControlsDataManager SyncControlsDataManager {
			get; 
		}

		public RFChartViewerViewModel GraphViewModel {
			get;
		}
		
		// ----------------------------------------------------------------
		// Development.
		
		internal RFChartMonitorViewModel(
			IRFChartManager manager,
			IRFChartDisplaySetting rfChartDisplaySetting,
			IOtherSetting otherSetting,
			IRFChartSyncControlsDataManager syncControlsDataManager,
			bool isForGrapherMonitor
			) {

			// All four dependencies are required. isForGrapherMonitor is passed to the graph view
			// model and gates the DisableMainMonitor check.
			if (manager == null) {
				throw new ArgumentNullException(nameof(manager));
			}
			if (rfChartDisplaySetting == null) {
				throw new ArgumentNullException(nameof(rfChartDisplaySetting));
			}
			if (otherSetting == null) {
				throw new ArgumentNullException(nameof(otherSetting));
			}
			if (syncControlsDataManager == null) {
				throw new ArgumentNullException(nameof(syncControlsDataManager));
			}
			Manager = manager;
			RFChartDisplaySetting = rfChartDisplaySetting;
			OtherSetting = otherSetting;
			SyncControlsDataManager = syncControlsDataManager;

			// The graph view model receives this instance along with the shared dependencies.
			GraphViewModel = new RFChartViewerViewModel(manager, rfChartDisplaySetting, syncControlsDataManager, this, isForGrapherMonitor);
			MaterialItems = new ObservableCollection<object>();
			AlertItems = new ObservableCollection<RFChartAlertListItem>();
			MarkItems = new ObservableCollection<RFChartMarkListItem>();

			rfChartDisplaySetting.GetDwlNc();
			// Seeds each bindable flag from the settings, because the handlers subscribed below
			// react only to later changes.
			OnChangedRFLevelViewMode();
			IsMarkDiversityMaxMinHoldShow = rfChartDisplaySetting.MarkDiversityMaxHoldDiversityMinHold;
			IsLegendShow = rfChartDisplaySetting.GraphLegends;
			IsBuVemfShow = (otherSetting.TheUnitofRFLevelSetting == RFLevelUnit.dBuVemf);
			IsAlertShow = rfChartDisplaySetting.AlertAndAlertListIsOn;
			IsMarkShow = rfChartDisplaySetting.MarkListIsOn;

			PropertyChangedEventHelper.Observe(RFChartDisplaySetting, RFChartDisplaySetting_PropertyChanged);
			PropertyChangedEventHelper.Observe(OtherSetting, OtherSetting_PropertyChanged);

			// The width starts at the floor, replacing the field's default.
			MarkListEventColumnWidth = EVENT_COLUMN_WIDTH_FIX;

			ShouldMakeAlertListEvenIfHidden = true;
			ShouldMakeMarkListEvenIfHidden = true;
			DisableMainMonitor = false;
			// DisableMainMonitor can be set only for a grapher monitor, and only when the
			// developer configuration is enabled and its RFChartGrapher/DisableMainMonitor entry
			// is true; that entry defaults to false.
			if (isForGrapherMonitor) {
				var configuration = Context.Instance.ModelLocator.GetInstance<IDeveloperConfiguration>();
				if (configuration.IsEnabled && (configuration.GetBool("RFChartGrapher", "DisableMainMonitor", false))) {
					DisableMainMonitor = true;
				}
			}
		}
		
		// ----------------------------------------------------------------
		// Development.
		
		private bool IsReadyToInitializeGraph {
			// Set by the material handlers when the list becomes non-empty, and cleared by
			// OnSelectedContentChanged after it initialises the graph.
			get;
			set;
		}

		private bool DisableMainMonitor {
			get;
		}

		// ----------------------------------------------------------------
		// Property.

		public bool IsMainMonitor {
			get {
				// False with no monitor, so a view model without a monitor reports IsSubMonitor as
				// true.
				return (Monitor != null) && Monitor.IsMainMonitor;
			}
		}
		
		public bool IsSubMonitor {
			get {
				return !IsMainMonitor;
			}
		}
		
		/// <summary>
		/// Base defaults for subclasses to override: the lists are hidden, and the item getters
		/// return a new empty array on each read.
		/// </summary>
		public virtual bool ReceiverChannelListVisible {
			get {
				return false;
			}
		}
		public virtual bool FileListVisible {
			get {
				return false;
			}
		}
		public virtual object ReceiverChannelListItems {
			get {
				return new object[] {};
			}
		}
		public virtual object FileListItems {
			get {
				return new object[] {};
			}
		}
		
		public ObservableCollection<object> MaterialItems {
			get;
		}
		
		public int SelectedMaterialIndex {
			get {
				// A sub monitor reports its one material, which the model keeps selected, and
				// ignores writes, so only the main monitor drives material selection.
				return Monitor?.SelectedMaterialIndex ?? -1;
			}
			set {
				if (Monitor == null) {
					return;
				}
				if (IsSubMonitor) {
					return;
				}
				Monitor.SelectedMaterialIndex = value;
			}
		}

		// ----------------------------------------------------------------
		// Command.

		public ICommand AddChartCommand {
			// Each read builds a new RelayCommand whose CanExecute asks the manager. A main
			// monitor first stores its horizontal offset ratio in the sync data, then a monitor is
			// added.
			get {
				return new RelayCommand(
					() => {
						LogOP.Info("@OPERATION RFChartMonitor/AddChart");
						if (IsMainMonitor) {
							GraphViewModel.UpdateHorizontalOffsetRatioInSyncControlData();
						}
						Manager.AddMonitor();
					},
					() => Manager.CanAddMonitor,
					false
				);
			}
		}

		public ICommand DeleteCommand {
			get {
				return new RelayCommand(
					() => {
						LogOP.Info("@OPERATION RFChartMonitor/Delete");
						Manager.RemoveMonitor(Monitor);
					},
					() => Manager.CanRemoveMonitor(Monitor),
					false
				);
			}
		}
		

		public ICommand MoveUpCommand {
			get {
				return new RelayCommand(
					() => {
						LogOP.Info("@OPERATION RFChartMonitor/MoveUp");
						// A monitor that the manager's list does not contain does nothing;
						// otherwise it swaps with the one above it, so index 2 exchanges with 1.
						// Whether index 0 may swap with -1 is left to CanExchangeMonitors.
						var index = Manager.Monitors.FindIndex(x => x == Monitor);
						if (index == -1) {
							return;
						}
						Manager.ExchangeMonitors(index, index - 1);
					},
					() => {
						var index = Manager.Monitors.FindIndex(x => x == Monitor);
						if (index == -1) {
							return false;
						}
						return Manager.CanExchangeMonitors(index, index - 1);
					},
					false
				);
			}
		}
		
		public ICommand MoveDownCommand {
			get {
				return new RelayCommand(
					() => {
						LogOP.Info("@OPERATION RFChartMonitor/MoveDown");
						// Mirrors MoveUp, exchanging index with index + 1.
						var index = Manager.Monitors.FindIndex(x => x == Monitor);
						if (index == -1) {
							return;
						}
						Manager.ExchangeMonitors(index, index + 1);
					},
					() => {
						var index = Manager.Monitors.FindIndex(x => x == Monitor);
						if (index == -1) {
							return false;
						}
						return Manager.CanExchangeMonitors(index, index + 1);
					},
					false
				);
			}
		}

		public RFChartMarkCommand MarkCommand {
			get {
				// Created once and kept, so Cleanup can release it.
				if (markCommand == null) {
					markCommand = new RFChartMarkCommand(Manager);
					markCommand.Executer = () => {
						// No content means no mark is added. At the limit, a warning shows the
						// maximum number of normal marks. Otherwise the edit window's text, when
						// not null, becomes a new mark through the subclass's AddMark.
						if (SelectedContent == null) {
							return;
						}
						if (Manager.MarkCountIsUpToLimit(SelectedContent)) {
							var messageText = string.Format("The maximum number of marks is {0}.\nPlease delete the mark that you registered when\nyou want to add a mark.", Manager.GetMaximumNumberOfMarks(RFChartMarkType.Normal));
							new OpenMessageBoxMessage {
								MessageText = messageText,
								Caption = RFChartMarkUtility.GetEditMarkWindowTitle(RFChartMarkType.Normal),
								Image = System.Windows.MessageBoxImage.Warning
							}.Send();
						} else {
							var message = new OpenRFChartEditMarkWindowMessage {
								Title = RFChartMarkUtility.GetEditMarkWindowTitle(RFChartMarkType.Normal),
							}.Send();
							if (message.Text != null) {
								AddMark(message.Text);
							}
						}
					};
				}
				return markCommand;
			}
		}

		public ObservableCollection<RFChartAlertListItem> AlertItems {
			get;
		}

		public ObservableCollection<RFChartMarkListItem> MarkItems {
			get;
		}

		// ----------------------------------------------------------------
		// Method.

		protected abstract object CreateMaterialItem(IRFChartMaterial material);
		/// <summary>
		/// Called by the mark command with the text entered in the edit window.
		/// </summary>
		protected abstract void AddMark(string description);

		internal abstract void AddMarkAll(string description);
	}
}
