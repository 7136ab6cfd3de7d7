/*
 * Holds the bindable display state of the monitor view: the formatted diversity hold values with
 * their low and high flags, the RF level view mode and unit choices, and the legend, alert and
 * mark visibility. Each setter stores the value and raises PropertyChanged only when it differs.
 * Setters that feed a derived property (IsBmShow, IsAlertOrMarkShow) raise that name too. The
 * values are written by the constructor and by the settings and content handlers.
 */
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.ViewModels {

	partial class RFChartMonitorViewModel {

		// ----------------------------------------------------------------
		// Variable (State).

		private string diversityMaxHoldValue = string.Empty;
		private string diversityMinHoldValue = string.Empty;

		private bool diversityMaxHoldLow;
		private bool diversityMaxHoldHigh;
		private bool diversityMinHoldLow;
		private bool diversityMinHoldHigh;

		private bool isMarkDiversityMaxMinHoldShow;
		private bool isOverviewRFLevelSelected;
		private bool isDetailMaxRFLevelSelected;
		private bool isDetailMinRFLevelSelected;
		/// <summary>
		/// Starts true, so IsBmShow reads false until the constructor copies the unit setting.
		/// </summary>
		private bool isBuVemfShow = true;

		private bool isLegendShow;

		private bool isAlertShow;
		private bool isMarkShow;

		// ----------------------------------------------------------------
		// Property.

		public bool IsMarkDiversityMaxMinHoldShow {
			get {
				return isMarkDiversityMaxMinHoldShow;
			}
			set {
				if (isMarkDiversityMaxMinHoldShow != value) {
					isMarkDiversityMaxMinHoldShow = value;
					RaisePropertyChanged(nameof(IsMarkDiversityMaxMinHoldShow));
				}
			}
		}

		/// <summary>
		/// Holds the hold level as text, already converted into the selected RF level unit.
		/// </summary>
		public string DiversityMaxHoldValue {
			get {
				return diversityMaxHoldValue;
			}
			set {
				if (diversityMaxHoldValue != value) {
					diversityMaxHoldValue = value;
					RaisePropertyChanged(nameof(DiversityMaxHoldValue));
				}
			}
		}

		public string DiversityMinHoldValue {
			get {
				return diversityMinHoldValue;
			}
			set {
				if (diversityMinHoldValue != value) {
					diversityMinHoldValue = value;
					RaisePropertyChanged(nameof(DiversityMinHoldValue));
				}
			}
		}

		public bool DiversityMaxHoldLow {
			get {
				return diversityMaxHoldLow;
			}
			set {
				if (diversityMaxHoldLow != value) {
					diversityMaxHoldLow = value;
					RaisePropertyChanged(nameof(DiversityMaxHoldLow));
				}
			}
		}

		public bool DiversityMaxHoldHigh {
			get {
				return diversityMaxHoldHigh;
			}
			set {
				if (diversityMaxHoldHigh != value) {
					diversityMaxHoldHigh = value;
					RaisePropertyChanged(nameof(DiversityMaxHoldHigh));
				}
			}
		}

		public bool DiversityMinHoldLow {
			get {
				return diversityMinHoldLow;
			}
			set {
				if (diversityMinHoldLow != value) {
					diversityMinHoldLow = value;
					RaisePropertyChanged(nameof(DiversityMinHoldLow));
				}
			}
		}

		public bool DiversityMinHoldHigh {
			get {
				return diversityMinHoldHigh;
			}
			set {
				if (diversityMinHoldHigh != value) {
					diversityMinHoldHigh = value;
					RaisePropertyChanged(nameof(DiversityMinHoldHigh));
				}
			}
		}

		public bool IsLegendShow {
			get {
				return isLegendShow;
			}
			set {
				if (isLegendShow != value) {
					isLegendShow = value;
					RaisePropertyChanged(nameof(IsLegendShow));
				}
			}
		}

		/// <summary>
		/// Together with the two detail flags, mirrors RFChartDisplaySetting.RFLevelViewMode;
		/// OnChangedRFLevelViewMode keeps at most one of the three true.
		/// </summary>
		public bool IsOverviewRFLevelSelected {
			get {
				return isOverviewRFLevelSelected;
			}
			set {
				if (isOverviewRFLevelSelected != value) {
					isOverviewRFLevelSelected = value;
					RaisePropertyChanged(nameof(IsOverviewRFLevelSelected));
				}
			}
		}

		public bool IsDetailMaxRFLevelSelected {
			get {
				return isDetailMaxRFLevelSelected;
			}
			set {
				if (isDetailMaxRFLevelSelected != value) {
					isDetailMaxRFLevelSelected = value;
					RaisePropertyChanged(nameof(IsDetailMaxRFLevelSelected));
				}
			}
		}

		public bool IsDetailMinRFLevelSelected {
			get {
				return isDetailMinRFLevelSelected;
			}
			set {
				if (isDetailMinRFLevelSelected != value) {
					isDetailMinRFLevelSelected = value;
					RaisePropertyChanged(nameof(IsDetailMinRFLevelSelected));
				}
			}
		}

		/// <summary>
		/// IsBmShow is computed from this field, so its change is raised as well.
		/// </summary>
		public bool IsBuVemfShow {
			get {
				return isBuVemfShow;
			}
			set {
				if (isBuVemfShow != value) {
					isBuVemfShow = value;
					RaisePropertyChanged(nameof(IsBuVemfShow));
					RaisePropertyChanged(nameof(IsBmShow));
				}
			}
		}

		/// <summary>
		/// Always the opposite of IsBuVemfShow; it has no setter of its own.
		/// </summary>
		public bool IsBmShow {
			get {
				return !isBuVemfShow;
			}
		}

		/// <summary>
		/// Also raises IsAlertOrMarkShow, which is true when either alert or mark display is on.
		/// </summary>
		public bool IsAlertShow {
			get {
				return isAlertShow;
			}
			set {
				if (isAlertShow != value) {
					isAlertShow = value;
					RaisePropertyChanged(nameof(IsAlertShow));
					RaisePropertyChanged(nameof(IsAlertOrMarkShow));
				}
			}
		}

		public bool IsMarkShow {
			get {
				return isMarkShow;
			}
			set {
				if (isMarkShow != value) {
					isMarkShow = value;
					RaisePropertyChanged(nameof(IsMarkShow));
					RaisePropertyChanged(nameof(IsAlertOrMarkShow));
				}
			}
		}

		public bool IsAlertOrMarkShow {
			get {
				return isAlertShow || isMarkShow;
			}
		}

		/// <summary>
		/// Base default of false, which subclasses can override.
		/// </summary>
		public virtual bool IsAutoScrollShow {
			get {
				return false;
			}
		}

		public double MarkListEventColumnWidth {
			get {
				return markListEventColumnWidth;
			}
			// Raises PropertyChanged on every assignment, even when the value is unchanged.
			set {
				markListEventColumnWidth = value;
				RaisePropertyChanged(nameof(MarkListEventColumnWidth));
			}
		}
    }
}
