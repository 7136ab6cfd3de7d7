/*
 * Controls the message log view: display mode, separate EventLogSortRule and
 * UnsolevedProblemSortRule values, an alert flag, and a RowDataCollectionChanged event for row
 * changes.
 */
using System;
using System.Collections.Specialized;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IMessageLogManager
    {
        void ClearEventLog();
        void OnSortRuleChanged();
        MessageLogDisplayModeType CurrentDisplayMode { get; set; }
        MessageLogSortRule EventLogSortRule { get; set; }
        MessageLogSortRule UnsolevedProblemSortRule { get; set; }
        Boolean AlertExists { get; set; }

        event NotifyCollectionChangedEventHandler RowDataCollectionChanged;
    }
}
