/*
 * Writes entries to an event-log repository from two inputs: news published through NewsMessenger,
 * and alert log items added to an alert log source. The constructor subscribes to both and Cleanup
 * detaches from both, so an instance keeps logging until Cleanup is called. A news item becomes an
 * EventLogItem whose display source name is built from its main and sub source names, and its
 * sub-contents are attached as sub-messages. Each added alert item is converted field by field.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using GalaSoft.MvvmLight;
using System.Collections.Specialized;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections;

namespace Sony.WirelessStudio.Models
{
    class EventLogCollector : ICleanup
    {
        public EventLogCollector(IEventLogRepository eventLogRepository, IMessageLogSource alertLogSource)
        {
            if (eventLogRepository == null) throw new ArgumentNullException("eventLogRepository");
            if (alertLogSource == null) throw new ArgumentNullException("alertLogSource");

            this.EventLogRepository = eventLogRepository;
            AlertLogSource = alertLogSource;
            AlertLogSource.ItemsChanged += new NotifyCollectionChangedEventHandler(AlertLogSource_Items_CollectionChanged);
            NewsMessenger.Default.Register(this, (Action<News>)OnNewsReceived);
        }

        public void Cleanup()
        {
            // A new delegate for the same instance and method compares equal to the one added in
            // the constructor, so this line removes that subscription.
            AlertLogSource.ItemsChanged -= new NotifyCollectionChangedEventHandler(AlertLogSource_Items_CollectionChanged);
            NewsMessenger.Default.Unregister(this);
        }

        private IEventLogRepository EventLogRepository { get; }
        private IMessageLogSource AlertLogSource { get; }

        private void OnNewsReceived(News news)
        {
            // ライアス変更を行うと検索動作にかかわらずRFチャート警告が発生する。
            // イベントログ上では不要なイベントのため記録を行わない。
            if (news.Content == RFChartAlertType.SearchingExecuted.ToDescription())
            {
                return;
            }

            // Fallback used when the news has a null or empty main source name.
            string mainSourceName = "WirelessStudio";
            if (!string.IsNullOrEmpty(news.MainSourceName))
            {
                mainSourceName = news.MainSourceName;
            }

            string sourceNameForDisplay = mainSourceName;
            if (!string.IsNullOrEmpty(news.SubSourceName))
            {
                // For example, main name "WirelessStudio" and sub name "CH1" give
                // "WirelessStudio[CH1]". With no sub name, the display name is the main name
                // alone.
                sourceNameForDisplay = String.Format("{0}[{1}]", mainSourceName, news.SubSourceName);
            }

            // SubSourceName is passed through unchanged, and the EventLogItem constructor throws
            // ArgumentNullException when it is null.
            EventLogItem logItem = new EventLogItem(
                news.DateTime,
                sourceNameForDisplay,
                mainSourceName,
                news.SubSourceName,
                news.Content);
            foreach (string subMessage in news.SubContents)
            {
                logItem.AddSubMessage(subMessage);
            }

            this.EventLogRepository.Add(logItem);
        }

        private void OnDeviceAlertsAdded(int startingIndex, IList addedItems)
        {
            int count = addedItems.Count;
            for (int i = 0; i < count; i++)
            {
                var alertLogItem = addedItems[i] as IAlertLogItem;
                this.EventLogRepository.Add(CreateEventLogItem(alertLogItem));
            }
        }

        private void AlertLogSource_Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are logged; removals, replacements, moves and resets of the alert
            // source leave the repository untouched.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                OnDeviceAlertsAdded(e.NewStartingIndex, e.NewItems);
            }
        }

        static IEventLogItem CreateEventLogItem(IAlertLogItem alertLogItem)
        {
            return new EventLogItem(alertLogItem.DateTime, alertLogItem.SourceName, alertLogItem.DeviceName, alertLogItem.ChannelName, alertLogItem.Message);
        }
    }
}
