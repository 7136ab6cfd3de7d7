/*
 * Wraps one chart occurrence for binding and passes on its DateTime, Description and IsSelected
 * changes as its own notifications on the UI thread. IsSelected is derived from whether the
 * occurrence is in a shared occurrence selection, and setting it adds the occurrence there or
 * removes it. Setting OccurrenceSelection moves the CollectionChanged subscription and raises
 * IsSelected. Cleanup first detaches the selection and then stops observing the occurrence, which
 * the constructor started.
 */
using System;
using System.Collections.Specialized;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class RFChartOccurrenceDataSource<TOccurrence> : ObservableObject, ICleanup where TOccurrence : IRFChartOccurrence
    {
        #region Construction/destruction

        /// <summary>
        /// Rejects a null occurrence before subscribing to its changes; the subscription lasts
        /// until Cleanup.
        /// </summary>
        internal RFChartOccurrenceDataSource(TOccurrence occurrence)
        {
            if (occurrence == null)
            {
                throw new ArgumentNullException("occurrence");
            }

            this.Occurrence = occurrence;
            this.Occurrence.Observe(this.Occurrence_PropertyChanged);
        }

        #endregion

        #region ICleanup implementation

        /// <summary>
        /// Detaching the selection first unsubscribes from its collection and raises IsSelected,
        /// which now reads false; the occurrence handler is removed afterwards.
        /// </summary>
        public virtual void Cleanup()
        {
            this.OccurrenceSelection = null;

            this.Occurrence.Unobserve(this.Occurrence_PropertyChanged);
        }

        #endregion

        #region Properties

        internal TOccurrence Occurrence { get; }

        #endregion

        #region Event handling

        private void Occurrence_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    // Property names other than these three are ignored.
                    switch (e.PropertyName)
                    {
                        case "DateTime":
                            this.RaisePropertyChanged("DateTime");
                            break;
                        case "Description":
                            this.RaisePropertyChanged("Description");
                            break;
                        case "IsSelected":
                            this.RaisePropertyChanged("IsSelected");
                            break;
                    }
                });
        }

        #endregion

        #region Properties

        public string DateTime
        {
            // Formats with DateTime.ToString and therefore the current culture; DateTimeValue
            // gives the unformatted value.
            get { return this.Occurrence.DateTime.ToString(); }
        }

        public string Description
        {
            get { return this.Occurrence.Description; }
        }

        public DateTime DateTimeValue
        {
            get { return this.Occurrence.DateTime; }
        }

        public bool IsSelected
        {
            get
            {
                var selection = this.OccurrenceSelection;
                var occurrence = this.Occurrence;
                // Reads false when no selection is attached.
                return (selection == null) ? false : selection.Contains(occurrence);
            }
            set
            {
                var selection = this.OccurrenceSelection;
                var occurrence = this.Occurrence;
                // With no selection attached the write does nothing. No notification is raised
                // here, because the selection's collection event reports the change.
                if (value)
                {
                    selection?.Add(occurrence);
                }
                else
                {
                    selection?.Remove(occurrence);
                }
            }
        }

        public IRFChartOccurrenceSelection OccurrenceSelection
        {
            get { return this.occurrenceSelection; }
            set
            {
                if (this.occurrenceSelection != value)
                {
                    this.MyOccurrenceSelectionChanging();
                    this.occurrenceSelection = value;
                    this.MyOccurrenceSelectionChanged();
                }
            }
        }

        #endregion

        #region Event Handlers

        private void MyOccurrenceSelectionChanging()
        {
            if (this.OccurrenceSelection != null)
            {
                this.OccurrenceSelection.CollectionChanged -= this.OccurrenceSelection_CollectionChanged;
            }
        }

        private void MyOccurrenceSelectionChanged()
        {
            if (this.OccurrenceSelection != null)
            {
                this.OccurrenceSelection.CollectionChanged += this.OccurrenceSelection_CollectionChanged;
            }

            // Raised even when the value may be unchanged, since membership in the new collection
            // can differ from the old one.
            this.RaisePropertyChanged("IsSelected");
        }

        private void OccurrenceSelection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace and Move actions are ignored, and Reset always raises, since any membership
            // may have changed.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first added item is compared; the interface casts make == a
                    // reference comparison with this occurrence.
                    if ((e.NewItems[0] as IRFChartOccurrence) == (IRFChartOccurrence)this.Occurrence)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() => this.RaisePropertyChanged("IsSelected"));
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems[0] as IRFChartOccurrence) == (IRFChartOccurrence)this.Occurrence)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() => this.RaisePropertyChanged("IsSelected"));
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    DispatcherHelper.CheckBeginInvokeOnUI(() => this.RaisePropertyChanged("IsSelected"));
                    break;
            }
        }

        #endregion

        private IRFChartOccurrenceSelection occurrenceSelection;
    }
}
