/*
 * Supplies IMessageLogItem values through the Toolkit items source and adds a collection-changed
 * notification.
 */
using System.Collections.Specialized;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IMessageLogSource : Sony.WirelessStudio.Toolkit.IItemsSource<IMessageLogItem>
    {
        event NotifyCollectionChangedEventHandler ItemsChanged;
    }
}
