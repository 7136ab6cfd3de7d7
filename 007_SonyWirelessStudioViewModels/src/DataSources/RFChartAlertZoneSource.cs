/*
 * Represents one zone on an RF chart that groups alerts and keeps its IsSelected flag in step with
 * a shared occurrence selection. The zone counts as selected when any of its alerts is in that
 * selection, and setting IsSelected adds all of its alerts to the selection or removes them.
 * Setting OccurrenceSelection moves the CollectionChanged subscription to the new collection and
 * recomputes the flag. Changes made to the selection elsewhere update the flag on the UI thread
 * without writing back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class RFChartAlertZoneSource : ObservableObject, IRFChartZoneDataContext, ICleanup
    {
        #region Construction/destruction

        internal RFChartAlertZoneSource(RFChartZoneType zoneType)
        {
            this.ZoneType = zoneType;
            this.Alerts = new List<IRFChartAlert>();
        }

        #endregion

        #region ICleanup implementation

        /// <summary>
        /// Alerts are removed while the selection is still attached. Clearing it afterwards drops
        /// the subscription and forces IsSelected to false without touching any collection.
        /// </summary>
        public virtual void Cleanup()
        {
            foreach (var alert in this.Alerts)
            {
                this.OccurrenceSelection?.Remove(alert);
            }
            this.OccurrenceSelection = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Kept in insertion order; duplicates are allowed, and RemoveAlert drops only the first
        /// match.
        /// </summary>
        private List<IRFChartAlert> Alerts { get; }

        internal int NumberOfAlerts
        {
            get { return this.Alerts.Count; }
        }

        #endregion

        #region Methods

        internal bool ContainsAlert(IRFChartAlert alert)
        {
            return this.Alerts.Contains(alert);
        }

        internal void AddAlert(IRFChartAlert alert)
        {
            if (alert == null)
            {
                throw new ArgumentNullException(nameof(alert));
            }

            this.Alerts.Add(alert);
            // Goes through the IsSelected setter, so a change writes back. If the zone was
            // unselected and the new alert is already in the selection, the zone turns selected
            // and all its other alerts are added to the selection as well.
            this.UpdateIsSelected();
        }

        internal void RemoveAlert(IRFChartAlert alert)
        {
            if (alert == null)
            {
                throw new ArgumentNullException(nameof(alert));
            }

            this.Alerts.Remove(alert);
            // Likewise, removing the only selected alert turns the zone unselected, which removes
            // the remaining alerts from the selection.
            this.UpdateIsSelected();
        }

        #endregion

        #region Internal implementation

        /// <summary>
        /// Internal layout data; unlike Offset and Width, these raise no change notifications.
        /// </summary>
        internal double OffsetInPlotArea { get; set; }

        internal DateTime StartTime { get; set; }

        internal DateTime TypicalTime { get; set; }
        #endregion

        #region IRFChartZone members

        public RFChartZoneType ZoneType { get; }
        
        public double Offset
        {
            get { return this.offset; }
            set
            {
                if (this.offset != value)
                {
                    this.offset = value;
                    this.RaisePropertyChanged("Offset");
                }
            }
        }

        public double Width
        {
            get { return this.width; }
            set
            {
                if (this.width != value)
                {
                    this.width = value;
                    this.RaisePropertyChanged("Width");
                }
            }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    // The selection is updated before IsSelected is announced, so listeners find
                    // the collection already changed.
                    this.This_IsSelectedChanged();
                    this.RaisePropertyChanged("IsSelected");
                }
            }
        }

        private void UpdateIsSelected()
        {
            this.IsSelected = this.GetSelected();
        }

        /// <summary>
        /// Returns false when no selection is attached or there are no alerts, and returns true as
        /// soon as any alert is found in the selection.
        /// </summary>
        private bool GetSelected()
        {
            if (this.OccurrenceSelection == null)
            {
                return false;
            }

            foreach (var alert in this.Alerts)
            {
                if (this.OccurrenceSelection.Contains(alert))
                {
                    return true;
                }
            }

            return false;
        }

        private void This_IsSelectedChanged()
        {
            if (this.OccurrenceSelection == null)
            {
                return;
            }

            if (this.IsSelected)
            {
                foreach (var alert in this.Alerts)
                {
                    this.OccurrenceSelection.Add(alert);
                }
            }
            else
            {
                foreach (var alert in this.Alerts)
                {
                    this.OccurrenceSelection.Remove(alert);
                }
            }
        }

        /// <summary>
        /// Fixed values: zones have no description, cannot be edited and sit at z-index 0.
        /// </summary>
        public string Description
        {
            get { return null; }
        }

        public bool IsEditable
        {
            get { return false; }
        }

        public int ZIndex
        {
            get { return 0; }
        }

        public IRFChartOccurrenceSelection OccurrenceSelection
        {
            get { return this.occurrenceSelection; }
            set
            {
                if (this.occurrenceSelection != value)
                {
                    this.This_OccurrenceSelectionChanging();
                    this.occurrenceSelection = value;
                    this.This_OccurrenceSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Unsubscribing from the old collection before the field changes keeps a replaced
        /// selection from still updating this zone.
        /// </summary>
        private void This_OccurrenceSelectionChanging()
        {
            if (this.OccurrenceSelection != null)
            {
                this.OccurrenceSelection.CollectionChanged -= this.OccurrenceSelection_Changed;
            }
        }

        private void This_OccurrenceSelectionChanged()
        {
            if (this.OccurrenceSelection != null)
            {
                this.OccurrenceSelection.CollectionChanged += this.OccurrenceSelection_Changed;
            }

            this.UpdateIsSelected();
        }

        private void OccurrenceSelection_Changed(object sender, EventArgs e)
        {
            // Moves the update to the UI thread, where the IsSelected notification is raised.
            DispatcherHelper.CheckBeginInvokeOnUI(() => this.UpdateIsSelectedByOccurrenceSelection());
        }

        /// <summary>
        /// Writes the backing field instead of using the IsSelected setter, so a change made
        /// elsewhere does not in turn add or remove this zone's alerts.
        /// </summary>
        private void UpdateIsSelectedByOccurrenceSelection()
        {
            var isSelected = this.GetSelected();
            if (this.isSelected != isSelected)
            {
                this.isSelected = isSelected;
                this.RaisePropertyChanged("IsSelected");
            }
        }

        #endregion

        private IRFChartOccurrenceSelection occurrenceSelection;
        private double offset;
        private double width;
        private bool isSelected;
    }
}
