using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.DataSources;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// RFChart alert or mark generic data source view that only provides elements needed to characterize a list of RFChart occurrences for a LONGSCROLL RFChart.
    /// </summary>
    /// <see cref="Sony.WirelessStudio.ViewModels.RFChartAlertListItem"/>
    public class RFChartOccurrenceListItem<TOccurrence> : RFChartOccurrenceDataSource<TOccurrence>
        where TOccurrence : IRFChartOccurrence
    {
        /// <summary>
        /// Initialize a data source based on given RFChart alert or mark.
        /// </summary>
        /// <param name="occurrence">RFChart alert or mark</param>
        /// <param name="occurrenceSelection">Alert (non-selectable) or Mark (selectable) selection</param>
        internal RFChartOccurrenceListItem(TOccurrence occurrence, IRFChartOccurrenceSelection occurrenceSelection) : base(occurrence)
        {
            // A null selection handler is rejected here, so every list item is built with one and
            // members that use OccurrenceSelection need no null check.
            if (occurrenceSelection == null)
            {
                throw new ArgumentNullException(nameof(occurrenceSelection));
            }

            // Stored only after the check above, so a failed construction leaves no item with a
            // missing handler.
            OccurrenceSelection = occurrenceSelection;
        }

        /// <summary>
        /// The base data source raises its selection changes as IsSelected; a list item's list reads them as
        /// IsListItemSelected, so both are raised.
        /// </summary>
        public override void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.RaisePropertyChanged(propertyName);
            if (propertyName == nameof(IsSelected))
            {
                base.RaisePropertyChanged("IsListItemSelected");
            }
        }
    }

    /// <summary>
    /// RFChart alert data source view that only provides elements needed to characterize an alert item Listbox for a LONGSCROLL RFChart.
    /// </summary>
    /// <see cref="Sony.WirelessStudio.ViewModels.RFChartOccurrenceListItem"/>
    public class RFChartAlertListItem : RFChartOccurrenceListItem<IRFChartAlert>
    {
        internal RFChartAlertListItem(IRFChartAlert alert, IRFChartOccurrenceSelection occurrenceSelection) :
            base(alert, occurrenceSelection)
        { }

        /// <summary>
        /// Whether ListBox item is selected. Base data source IsSelected is used when the item is selected by a mark.
        /// Do NOT use IsSelected.
        /// </summary>
        public bool IsListItemSelected
        {
            // Read-only on purpose: alerts are not selectable from the list, so this only reports
            // the selection state held by the base data source.
            get => IsSelected;
        }
    }

    /// <summary>
    /// RFChart mark data source view that only provides elements needed to characterize a mark item Listbox for a LONGSCROLL RFChart
    /// </summary>
    /// <see cref="Sony.WirelessStudio.ViewModels.RFChartOccurrenceListItem"/>
    public class RFChartMarkListItem : RFChartOccurrenceListItem<IRFChartMark>
    {
        internal RFChartMarkListItem(IRFChartMark mark, IRFChartOccurrenceSelection occurrenceSelection) :
            base(mark, occurrenceSelection)
        { }

        /// <summary>
        /// Whether ListBox item is selected. Base data source IsSelected is used when the item is selected by a mark.
        /// Do NOT use IsSelected.
        /// </summary>
        public bool IsListItemSelected
        {
            get => IsSelected;
            // Only mark entries have a setter, so a list box can select a mark but can only show
            // whether an alert is selected; the value goes straight to the base data source's
            // IsSelected.
            set => IsSelected = value;
        }
    }
}
