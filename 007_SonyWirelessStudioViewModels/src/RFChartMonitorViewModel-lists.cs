/*
 * Keeps the view-model lists of one RF chart monitor in step with its model. Material items follow
 * the monitor's MaterialsChanged events, and alert and mark items follow the selected content's
 * AlertsChanged and MarksChanged events. Model events are marshalled to the UI thread through
 * DispatcherHelper and then applied as index-based inserts, removals or moves, or as full
 * rebuilds. Choosing a material index resolves SelectedContent, whose setter clears and rebuilds
 * the alert and mark lists and the diversity hold values. Display and unit settings are copied
 * into the bindable flags, and Cleanup detaches everything before the base cleanup runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;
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
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.ViewModels {
	public abstract partial class RFChartMonitorViewModel : ViewModelBase {

		// ----------------------------------------------------------------
		// Constants.

		private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
		private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Mark list event column width used while the list has no items; the constructor starts
		/// instead at EVENT_COLUMN_WIDTH_FIX.
		/// </summary>
		private static readonly double DEFAULT_EVENT_COLUMN_WIDTH = 500;
		/// <summary>
		/// Floor for the measured column width: once any mark item exists,
		/// AdjustMarkListEventColumnWidth returns no less than this.
		/// </summary>
		private static readonly double EVENT_COLUMN_WIDTH_FIX = 150;
		
		// ----------------------------------------------------------------
		// Configurations.
		
		private bool ShouldMakeAlertListEvenIfHidden { get; set; } = true;
		/// <summary>
		/// When true, lists are built and updated even while their views are hidden. The
		/// constructor sets both flags true, so the visibility checks below only take effect when a
		/// flag is false.
		/// </summary>
		private bool ShouldMakeMarkListEvenIfHidden { get; set; } = true;

		// ----------------------------------------------------------------
		// Variables.

		private IRFChartMonitor monitor;
		/// <summary>
		/// Content of the selected material; while it is set, its alert and mark events feed
		/// AlertItems and MarkItems.
		/// </summary>
		private IRFChartContent selectedContent;

		/// <summary>
		/// Created lazily by the MarkCommand getter, which is why Cleanup uses a null-conditional
		/// call.
		/// </summary>
		private RFChartMarkCommand markCommand;

		private double markListEventColumnWidth = DEFAULT_EVENT_COLUMN_WIDTH;

		// Note:
		// NEVER call LoadableListViewWithButtons.IsVisible() (bool LoadableListViewWithButtons.IsVisible()) in the same way as other UI controls.
		// It always returns false even if the view is shown as expected.
		// Please use LoadableListViewWithButtons.Visibility if you want to get the visible state correctly.

		private bool alertListViewVisible_ = true;

		private bool markListViewVisible_ = true;

		// ----------------------------------------------------------------
		// Development.

		// The method must call base.Cleanup()!
		public override void Cleanup() {
			// Clearing SelectedContent first detaches the content's alert, mark and property
			// handlers and empties both lists. Clearing Monitor then detaches MaterialsChanged and
			// the monitor's property handler and empties MaterialItems.
			SelectedContent = null;
			Monitor = null;
			// The two settings subscriptions made in the constructor are released here.
			PropertyChangedEventHelper.Unobserve(RFChartDisplaySetting, RFChartDisplaySetting_PropertyChanged);
			PropertyChangedEventHelper.Unobserve(OtherSetting, OtherSetting_PropertyChanged);
			PropertyChangedEventHelper.Unobserve(Monitor, Monitor_PropertyChanged);

			GraphViewModel.Cleanup();

			markCommand?.Cleanup();

			base.Cleanup();
		}
		
		// ----------------------------------------------------------------
		// Monitor.

		private void RemakeMaterialItems() {
			// Cleans up every existing item before clearing, then creates one item per model
			// material through the subclass's CreateMaterialItem. With no monitor the list stays
			// empty.
			CleanupUtility.Cleanup(MaterialItems);
			MaterialItems.Clear();
			if (Monitor == null) {
				return;
			}
			foreach (var material in Monitor.Materials) {
				MaterialItems.Add(CreateMaterialItem(material));
			}

			// Arms a one-time graph initialisation, which OnSelectedContentChanged performs on the
			// next content change; an empty list leaves the flag as it was.
			if (MaterialItems.Count > 0) {
				IsReadyToInitializeGraph = true;
			}
		}

		/// <summary>
		/// Removes at the same index count times, because each removal shifts later items down. For
		/// example, index 2 with count 3 removes what were items 2, 3 and 4.
		/// </summary>
		private void RemoveMaterialItems(int index, int count) {
			for (int i = 0; i < count; i++) {
				CleanupUtility.Cleanup(MaterialItems[index]);
				MaterialItems.RemoveAt(index);
			}
		}
		
		/// <summary>
		/// Mirrors an Add event: new item i goes to startingIndex + i, and is appended when that
		/// index is at or past the end.
		/// </summary>
		private void OnMonitorMaterialsAdded(IList newMaterials, int startingIndex) {

			var orignalLength = MaterialItems.Count;

			// Insert item
			for (int i = 0, length = newMaterials.Count; i < length; i++) {
				var newMaterial = newMaterials[i] as IRFChartMaterial;
				var newViewModel = CreateMaterialItem(newMaterial);

				var index = startingIndex + i;
				if (MaterialItems.Count <= index) {
					MaterialItems.Add(newViewModel);
				} else {
					MaterialItems.Insert(index, newViewModel);
				}
			}

			// Only a change from empty to non-empty arms graph initialisation; adding to a list
			// that already has items does not.
			if ((orignalLength == 0) && (MaterialItems.Count > 0)) {
				IsReadyToInitializeGraph = true;
			}
		}
		
		private void OnMonitorMaterialsRemoved(IList removedMaterials, int startingIndex) {
			// Remove item
			RemoveMaterialItems(startingIndex, removedMaterials.Count);
		}
		
		/// <summary>
		/// Takes count items out at oldIndex, then reinserts them from newIndex in their original
		/// order. Example: [A,B,C,D] with oldIndex 1, newIndex 2 and count 2; removal leaves [A,D],
		/// then B is appended at 2 and C at 3, giving [A,D,B,C].
		/// </summary>
		private void OnMonitorMaterialsMoved(IList movedMaterials, int oldIndex, int newIndex) {
			
			// Get a moving materials.
			var count = movedMaterials.Count;
			var temporaryMaterialItems = new List<object>();
			for (int i = 0; i < count; i++) {
				temporaryMaterialItems.Add(MaterialItems[oldIndex]);
				MaterialItems.RemoveAt(oldIndex);
			}

			// Move a material.
			for (int i = 0; i < count; i++) {
				var index = newIndex + i;
				if (MaterialItems.Count <= index) {
					MaterialItems.Add(temporaryMaterialItems[i]);
				} else {
					MaterialItems.Insert(index, temporaryMaterialItems[i]);
				}
			}
		}
		
		/// <summary>
		/// A Reset empties the list without reading Monitor.Materials again.
		/// </summary>
		private void OnMonitorMaterialsReset() {
			RemoveMaterialItems(0, MaterialItems.Count);
		}
		
		private void OnSelectedMaterialIndexChanged() {
			UpdateSelectedContent();
		}
		
		/// <summary>
		/// Looks up the content of the monitor's selected material. With no monitor the index is
		/// -1, and an index outside 0..Count-1 or a null material gives null content. The
		/// SelectedContent setter then rebuilds the lists and the graph if the content changed.
		/// </summary>
		private void UpdateSelectedContent() {
			IRFChartContent content = null;
			var materials = Monitor?.Materials;
			var index = Monitor?.SelectedMaterialIndex ?? -1;
			if ((materials != null) && (0 <= index) && (index < materials.Count())) {
				content = materials.ElementAt(index)?.Content;
			}
			SelectedContent = content;
		}
		
		// ----------------------------------------------------------------
		// Content.
		
		private void MakeAlertListItems() {
			// Returns without adding only when the view is hidden and building while hidden is
			// off. It adds without clearing first, so callers clear the list beforehand or items
			// are duplicated.
			if ((AlertListViewVisible == false) && (ShouldMakeAlertListEvenIfHidden == false)) {
				return;
			}
			if (SelectedContent != null) {
				foreach (var x in SelectedContent.Alerts) {
					AlertItems.Add(new RFChartAlertListItem(x, Monitor.OccurrenceSelection));
				}
			}
		}
		
		/// <summary>
		/// Cleans up each item before the collection is emptied.
		/// </summary>
		private void ClearAlertListItems() {
			CleanupUtility.Cleanup(AlertItems);
			AlertItems.Clear();
		}
		
		/// <summary>
		/// Places alert i of an Add event at startingIndex + i, appending when that index is at or
		/// past the end.
		/// </summary>
		private void OnContentAlertsAdded(IList newAlerts, int startingIndex) {
			try {
				for (int i = 0, length = newAlerts.Count; i < length; i++) {
					var newAlert = newAlerts[i] as IRFChartAlert;

					var index = startingIndex + i;
					var newViewModel = new RFChartAlertListItem(newAlert, Monitor.OccurrenceSelection);

					if (AlertItems.Count <= index) {
						AlertItems.Add(newViewModel);
					} else {
						AlertItems.Insert(index, newViewModel);
					}
				}
			} catch (ArgumentException ex) {
				// For Debug
				Log.WarnFormat("Exception={0}", ex.ToString());
				
				// If exception occurs, model and view model layer are inconsistent.
				// The following is a tentative measure. 
				ClearAlertListItems();
				// The rebuild reads SelectedContent.Alerts afresh, so the list matches the model
				// again whatever was inserted before the failure.
				MakeAlertListItems();
			}
		}
		
		/// <summary>
		/// Matches each removed model alert to the first item whose Occurrence == it, so positions
		/// do not matter; alerts with no matching item are skipped.
		/// </summary>
		private void OnContentAlertsRemoved(IList removedItems) {
			foreach (var removedItem in removedItems) {
				var itemToRemove = AlertItems.Find(x => x.Occurrence == removedItem);
				if (itemToRemove != null) {
					CleanupUtility.Cleanup(itemToRemove);
					AlertItems.Remove(itemToRemove);
				}
			}
		}
		
		private void OnContentAlertsReset() {
			ClearAlertListItems();
		}

		/// <summary>
		/// Setting the same value does nothing; a real change calls OnAlertListViewVisibleChanged.
		/// </summary>
		public bool AlertListViewVisible {
			get { return alertListViewVisible_; }
			set {
				if (alertListViewVisible_ != value) {
					alertListViewVisible_ = value;
					OnAlertListViewVisibleChanged();
				}
			}
		}
		
		/// <summary>
		/// With building while hidden on, the list is already current and nothing is redone.
		/// Otherwise the list is cleared and, if the view is now visible, rebuilt;
		/// MakeAlertListItems returns early while the view is hidden.
		/// </summary>
		private void OnAlertListViewVisibleChanged() {
			if (ShouldMakeAlertListEvenIfHidden == false) {
				ClearAlertListItems();
				MakeAlertListItems();
			}
		}
		
		/// <summary>
		/// Mark items are built in ascending DateTime order of the content's marks, not in model
		/// order.
		/// </summary>
		private void MakeMarkListItems() {
			if ((MarkListViewVisible == false) && (ShouldMakeMarkListEvenIfHidden == false)) {
				return;
			}
			if (SelectedContent != null) {
				foreach (var x in SelectedContent.Marks.OrderBy(mark => mark.DateTime).ToList()) {
					MarkItems.Add(new RFChartMarkListItem(x, Monitor.OccurrenceSelection));
				}
			}
		}
		
		private void ClearMarkListItems() {
			
			CleanupUtility.Cleanup(MarkItems);
			MarkItems.Clear();
		}
		
		/// <summary>
		/// Inserts at the model's indices, so after an Add the list follows model order until
		/// OnContentMarksOrderChanged rebuilds it by DateTime.
		/// </summary>
		private void OnContentMarksAdded(IList newMarks, int startingIndex) {
			for (int i = 0, length = newMarks.Count; i < length; i++) {
				var newMark = newMarks[i] as IRFChartMark;
				var index = startingIndex + i;
				var newViewModel = new RFChartMarkListItem(newMark, Monitor.OccurrenceSelection);

				if (MarkItems.Count <= index) {
					MarkItems.Add(newViewModel);
				} else {
					MarkItems.Insert(index, newViewModel);
				}
			}
		}
		
		/// <summary>
		/// Removes count items at one position, so MarkItems positions are taken to match the
		/// model's.
		/// </summary>
		private void OnContentMarksRemoved(int index, int count) {
			for (int i = 0; i < count; i++) {			
				MarkItems.RemoveAt(index);
			}
		}
		
		/// <summary>
		/// Rebuilds the whole list sorted by DateTime. SelectedContent must be non-null, which both
		/// callers check before calling.
		/// </summary>
		private void OnContentMarksOrderChanged() {
			ClearMarkListItems();
			foreach (var x in SelectedContent.Marks.OrderBy(mark => mark.DateTime).ToList()) {
				MarkItems.Add(new RFChartMarkListItem(x, Monitor.OccurrenceSelection));
			}
		}
		
		private void OnContentMarksReset() {
			ClearMarkListItems();
		}

		public bool MarkListViewVisible {
			get { return markListViewVisible_; }
			set {
				if (markListViewVisible_ != value) {
					markListViewVisible_ = value;
					OnMarkListViewVisibleChanged();
				}
			}
		}
		
		/// <summary>
		/// Same rule as the alert list: the list is rebuilt only when building while hidden is off.
		/// </summary>
		private void OnMarkListViewVisibleChanged() {
			if (ShouldMakeMarkListEvenIfHidden == false) {
				ClearMarkListItems();
				MakeMarkListItems();
			}
		}
		
		// ----------------------------------------------------------------
		// Setting.
		
		private void UpdateDiversityMaxHold() {
			// DiversityMaxHold is nullable. A value is formatted in the RF level unit chosen in
			// OtherSetting, while the low and high flags test the raw value. No content or no
			// value gives an empty string and both flags false.
			var value = SelectedContent?.DiversityMaxHold;
			if (value != null) {
				var unit = OtherSetting.TheUnitofRFLevelSetting;
				DiversityMaxHoldValue = RFLevelUtility.GetRFLevel(value.Value, unit).ToString();
				DiversityMaxHoldLow = DiversityHoldIsLow(value.Value);
				DiversityMaxHoldHigh = DiversityHoldIsHigh(value.Value);
			} else {
				DiversityMaxHoldValue = string.Empty;
				DiversityMaxHoldLow = false;
				DiversityMaxHoldHigh = false;
			}
		}
		
		/// <summary>
		/// Same conversion as UpdateDiversityMaxHold, applied to DiversityMinHold.
		/// </summary>
		private void UpdateDiversityMinHold() {
			var value = SelectedContent?.DiversityMinHold;
			if (value != null) {
				var unit = OtherSetting.TheUnitofRFLevelSetting;
				DiversityMinHoldValue = RFLevelUtility.GetRFLevel(value.Value, unit).ToString();
				DiversityMinHoldLow = DiversityHoldIsLow(value.Value);
				DiversityMinHoldHigh = DiversityHoldIsHigh(value.Value);
			} else {
				DiversityMinHoldValue = string.Empty;
				DiversityMinHoldLow = false;
				DiversityMinHoldHigh = false;
			}
		}
		
		/// <summary>
		/// Inclusive bounds on the raw value: 20 and below is low, 21 to 79 is neither, and 80 and
		/// above is high. For example, 15 sets Low only and 85 sets High only.
		/// </summary>
		private static bool DiversityHoldIsLow(byte value) {
			return (value <= 20);
		}
		
		private static bool DiversityHoldIsHigh(byte value) {
			return (value >= 80);
		}

		// --------

		internal RFChartViewerMiscData ViewerMiscData {
			// Forwards to the graph view model; no copy is kept here.
			get {
				return GraphViewModel.ViewerMiscData;
			}
			set {
				GraphViewModel.ViewerMiscData = value;
			}
		}

		// ----------------------------------------------------------------
		// Event.

		private void Monitor_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Marshals to the UI thread. Of the monitor's properties only SelectedMaterialIndex is
			// acted on: bindings are told to re-read it, then SelectedContent is refreshed.
			DispatcherHelper.CheckBeginInvokeOnUI(
				() => {
					if (e.PropertyName == nameof(IRFChartMonitor.SelectedMaterialIndex)) {
						RaisePropertyChanged(nameof(SelectedMaterialIndex));
						OnSelectedMaterialIndexChanged();
					}
				}
			);
		}

		/// <summary>
		/// Only Add, Remove, Move and Reset are mapped, and for Move the item count comes from
		/// NewItems.
		/// </summary>
		private void Monitor_MaterialsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			DispatcherHelper.CheckBeginInvokeOnUI(
				() => {
					switch (e.Action) {
					case NotifyCollectionChangedAction.Add:
						OnMonitorMaterialsAdded(e.NewItems, e.NewStartingIndex);
						break;
					case NotifyCollectionChangedAction.Remove:
						OnMonitorMaterialsRemoved(e.OldItems, e.OldStartingIndex);
						break;
					case NotifyCollectionChangedAction.Move:
						OnMonitorMaterialsMoved(e.NewItems, e.OldStartingIndex, e.NewStartingIndex);
						break;
					case NotifyCollectionChangedAction.Reset:
						OnMonitorMaterialsReset();
						break;
					}
				}
			);
		}

		/// <summary>
		/// Ignores events when no monitor or content is set, and when the view is hidden with
		/// building while hidden off. Those changes are picked up by the rebuild that follows a
		/// visibility or content change.
		/// </summary>
		private void Content_AlertsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			DispatcherHelper.CheckBeginInvokeOnUI(
				() => {
					if ((Monitor == null) || (SelectedContent == null)) {
						return;
					}
					if ((AlertListViewVisible == false) && (ShouldMakeAlertListEvenIfHidden == false)) {
						return;
					}

					// Only Add, Remove and Reset change the alert list.
					switch (e.Action) {
					case NotifyCollectionChangedAction.Add:
						OnContentAlertsAdded(e.NewItems, e.NewStartingIndex);
						break;
						
					case NotifyCollectionChangedAction.Remove:
						OnContentAlertsRemoved(e.OldItems);
						break;
						
					case NotifyCollectionChangedAction.Reset:
						OnContentAlertsReset();
						break;
					}
				}
			);
		}
		
		private void Content_MarksChanged(object sender, NotifyCollectionChangedEventArgs e) {
			DispatcherHelper.CheckBeginInvokeOnUI(
				() => {
					if ((Monitor == null) || (SelectedContent == null)) {
						return;
					}
					if ((MarkListViewVisible == false) && (ShouldMakeMarkListEvenIfHidden == false)) {
						return;
					}

					// Move is answered with a full DateTime-sorted rebuild rather than by moving
					// items.
					switch (e.Action) {
					case NotifyCollectionChangedAction.Add:
						OnContentMarksAdded(e.NewItems, e.NewStartingIndex);
						break;
						
					case NotifyCollectionChangedAction.Remove:
						// Removal is positional, using the event's starting index and item count.
						OnContentMarksRemoved(e.OldStartingIndex, e.OldItems.Count);
						break;
						
					case NotifyCollectionChangedAction.Move:
						OnContentMarksOrderChanged();
						break;

					case NotifyCollectionChangedAction.Reset:
						OnContentMarksReset();
						break;
					}
				}
			);
		}
		
		/// <summary>
		/// Marshals to the UI thread. A true SortedAllMarksPropertyRaisedFlag triggers the sorted
		/// mark rebuild; a false one does nothing.
		/// </summary>
		private void Content_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			DispatcherHelper.CheckBeginInvokeOnUI(
				() => {
					switch (e.PropertyName) {
					case (nameof(IRFChartContent.DiversityMaxHold)):
						UpdateDiversityMaxHold();
						break;
						
					case (nameof(IRFChartContent.DiversityMinHold)):
						UpdateDiversityMinHold();
						break;
						
					case (nameof(IRFChartContent.SortedAllMarksPropertyRaisedFlag)):
						if (SelectedContent?.SortedAllMarksPropertyRaisedFlag == true) {
							OnContentMarksOrderChanged();
						}
						break;
					}
				}
			);
		}

		/// <summary>
		/// Runs on whichever thread raises the change, without dispatching, and copies each display
		/// setting into its bindable flag.
		/// </summary>
		private void RFChartDisplaySetting_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			switch (e.PropertyName) {
			case nameof(IRFChartDisplaySetting.RFLevelViewMode):
				OnChangedRFLevelViewMode();
				break;
			case nameof(IRFChartDisplaySetting.MarkDiversityMaxHoldDiversityMinHold):
				IsMarkDiversityMaxMinHoldShow = RFChartDisplaySetting.MarkDiversityMaxHoldDiversityMinHold;
				break;
			case nameof(IRFChartDisplaySetting.GraphLegends):
				IsLegendShow = RFChartDisplaySetting.GraphLegends;
				break;
			case nameof(IRFChartDisplaySetting.AlertAndAlertListIsOn):
				IsAlertShow = RFChartDisplaySetting.AlertAndAlertListIsOn;
				break;
			case nameof(IRFChartDisplaySetting.MarkListIsOn):
				IsMarkShow = RFChartDisplaySetting.MarkListIsOn;
				break;
			}
		}
		
		/// <summary>
		/// A unit change reformats both hold strings, because they are converted into the chosen
		/// unit.
		/// </summary>
		private void OtherSetting_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			DispatcherHelper.CheckBeginInvokeOnUI(
				() => {
					if (e.PropertyName == nameof(IOtherSetting.TheUnitofRFLevelSetting)) {
						IsBuVemfShow = (OtherSetting.TheUnitofRFLevelSetting == RFLevelUnit.dBuVemf);
						UpdateDiversityMaxHold();
						UpdateDiversityMinHold();
					}
				}
			);
		}
		
		private void MarkItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
		}
		
		private void MarkItem_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		}

		/// <summary>
		/// All three flags are cleared before one is set, so at most one is true; a mode outside
		/// the three cases leaves all three false.
		/// </summary>
		private void OnChangedRFLevelViewMode() {
			IsOverviewRFLevelSelected = false;
			IsDetailMaxRFLevelSelected = false;
			IsDetailMinRFLevelSelected = false;
			switch (RFChartDisplaySetting.RFLevelViewMode) {
			case RFChartRFLevelViewMode.Overview:
				IsOverviewRFLevelSelected = true;
				break;
			case RFChartRFLevelViewMode.DetailIndividualMax:
				IsDetailMaxRFLevelSelected = true;
				break;
			case RFChartRFLevelViewMode.DetailIndividualMin:
				IsDetailMinRFLevelSelected = true;
				break;
			}
		}

		// ----------------------------------------------------------------
		// Development.
		
		private void AdjustMarkListEventColumnWidth() {
			// All items have not been added yet.
			if (MarkItems.Count == 0) {
				MarkListEventColumnWidth = DEFAULT_EVENT_COLUMN_WIDTH;
				return;
			}

			// Starts from EVENT_COLUMN_WIDTH_FIX and keeps the widest measured description.
			// Example: descriptions measuring 100 and 200 become 105 and 210 with the margin, so
			// the width is 210; if every measure is under 150, the width stays 150.
			var maxLength = EVENT_COLUMN_WIDTH_FIX;
			foreach (var x in MarkItems) {
				var length = MeasureTextLength(x.Description);
				if (length > maxLength) {
					maxLength = length;
				}
			}
			MarkListEventColumnWidth = maxLength;
		}

		/// <summary>
		/// Null or empty text measures 0, which never beats the floor in
		/// AdjustMarkListEventColumnWidth; any other text returns the width of its laid-out form.
		/// </summary>
		private double MeasureTextLength(string text) {
			if (string.IsNullOrEmpty(text)) {
				return 0;
			}

			// Set parameters estimated to be equal to the mark list view.
			var x = new FormattedText(
				text,
				CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				new Typeface("Meiryo"),
				12,
				Brushes.White
				);

			// Add 5% of a margin to the estimate length.
			return x.Width * 1.05;
		}
	}
}
