/*
 * Keeps a log-item view of the device alert catalog. The constructor wraps every existing catalog
 * entry in an AlertLogItem and then subscribes to the catalog's change event. After that, added
 * entries are appended and removed ones are dropped by index, and ItemsChanged is re-raised for
 * each. The internal list is guarded by lock(this), while events are raised outside it. Cleanup
 * detaches from the catalog.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

namespace Sony.WirelessStudio.Models
{
    internal class AlertLogRepository : IMessageLogSource, ICleanup
    {
        public AlertLogRepository(IDeviceAlertCatalog deviceAlertCatalog)
        {
            if (deviceAlertCatalog == null)
                throw new ArgumentNullException(nameof(deviceAlertCatalog));
            this.DeviceAlertCatalog = deviceAlertCatalog;

            this.InternalItems = new List<IMessageLogItem>();
            foreach (var item in this.DeviceAlertCatalog.Items)
                this.InternalItems.Add(new AlertLogItem(item));

            this.DeviceAlertCatalog.ItemsChanged += DeviceAlertCatalog_Items_CollectionChanged;
        }

        #region IMessageLogSource Members

        public event NotifyCollectionChangedEventHandler ItemsChanged;

        #endregion

        public void Cleanup()
        {
            this.DeviceAlertCatalog.ItemsChanged -= this.DeviceAlertCatalog_Items_CollectionChanged;
        }

        #region Properties

        private IDeviceAlertCatalog DeviceAlertCatalog { get; }

        private List<IMessageLogItem> InternalItems { get; }

        /// <summary>
        /// Returns an array copy taken under the lock, so callers can enumerate it while the change
        /// handlers modify the list.
        /// </summary>
        public IEnumerable<IMessageLogItem> Items
        {
            get
            {
                IEnumerable<IMessageLogItem> items = null;
                lock (this)
                    items = this.InternalItems.ToArray();

                return items;
            }
        }

        #endregion

        /// <summary>
        /// Each added entry is wrapped, appended and announced with its own Add event, so adding
        /// three entries raises three events. An entry that is not an IDeviceAlertCatalogItem
        /// reaches the AlertLogItem constructor as null, which throws ArgumentNullException.
        /// </summary>
        private void OnDeviceAlertsAdded(IList addedItems)
        {
            int count = addedItems.Count;
            for (int i = 0; i < count; ++i)
            {
                var alertLogItem = new AlertLogItem(addedItems[i] as IDeviceAlertCatalogItem);
                lock (this)
                    this.InternalItems.Add(alertLogItem);

                ItemsChanged?.Invoke(
                    this,
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add, alertLogItem));
            }
        }

        /// <summary>
        /// Removal is by position, so it depends on this list keeping the catalog's order. An index
        /// at or past the end changes nothing and raises no event. Otherwise the removed item is
        /// cleaned up, which detaches its name listener, before Remove is raised.
        /// </summary>
        private void OnDeviceAlertsRemoved(int removedItemIndex)
        {
            IMessageLogItem removedItem = null;
            lock (this)
            {
                if (this.InternalItems.Count > removedItemIndex)
                {
                    removedItem = this.InternalItems[removedItemIndex];
                    this.InternalItems.RemoveAt(removedItemIndex);

                    CleanupUtility.Cleanup(removedItem as ICleanup);
                }
            }

            if (removedItem != null)
            {
                ItemsChanged?.Invoke(
                    this,
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, removedItem));
            }
        }

        private void DeviceAlertCatalog_Items_CollectionChanged(
                        object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    OnDeviceAlertsAdded(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnDeviceAlertsRemoved(e.OldStartingIndex);
                    break;
                // Only Add and Remove are mirrored; other actions leave the list as it is.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                default:
                    // Nothing to do.
                    break;
            }
        }
    }
}
