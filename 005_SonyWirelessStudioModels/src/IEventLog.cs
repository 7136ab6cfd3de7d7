/*
 * Declares event-log entries with main and sub source names that take extra sub-messages, and a
 * repository that stores them as message-log items.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;
    using Toolkit;

    internal interface IEventLogItem : IMessageLogItem
    {
        string MainSourceName { get; }
        string SubSourceName { get; }

        void AddSubMessage(string subMessage);
    }

    internal interface IEventLogRepository : IMessageLogSource, IItemsSource<IMessageLogItem>
    {
        void Add(IEventLogItem logItem);
    }
}
