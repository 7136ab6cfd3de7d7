/*
 * Keeps a list of device alert catalog items and reports each addition or removal through
 * ItemsChanged. Reads and changes of the list hold the instance lock, while the event is raised
 * only after the lock is released, so handlers run without it.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IDeviceAlertCatalog"/>の具象クラスです。
    /// </summary>
    internal class DeviceAlertCatalog : IDeviceAlertCatalog
    {
        /// <summary>
        /// <see cref="IItemsSource{T}"/>のアイテムが変更されたときに発生します。
        /// </summary>
        public event NotifyCollectionChangedEventHandler ItemsChanged;

        /// <summary>
        /// <see cref="DeviceAlertCatalog"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DeviceAlertCatalog()
        {
            // Created once; this list is touched only under the instance lock.
            this.InternalItems = new List<IDeviceAlertCatalogItem>();
        }

        /// <summary>
        /// 内部コレクションを取得します。
        /// </summary>
        private List<IDeviceAlertCatalogItem> InternalItems { get; }

        #region IDeviceAlertCatalog members

        /// <summary>
        /// アイテムを取得します。
        /// </summary>
        public IEnumerable<IDeviceAlertCatalogItem> Items
        {
            get
            {
                IEnumerable<IDeviceAlertCatalogItem> result = null;
                lock (this)
                {
                    // The array copy is taken under the lock, so callers can enumerate it while
                    // other threads add or remove items.
                    result = this.InternalItems.ToArray();
                }
                return result;
            }
        }

        /// <summary>
        /// アイテムを追加します。
        /// </summary>
        /// <param name="item"><see cref="IDeviceAlertCatalogItem"/>。</param>
        public void Add(IDeviceAlertCatalogItem item)
        {
            lock (this)
            {
                // The list performs no checks, so duplicate and null items are accepted.
                this.InternalItems.Add(item);
            }
            // The event fires outside the lock, so by the time a handler runs another thread may
            // already have changed the list.
            this.ItemsChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        /// <summary>
        /// アイテムを削除します。
        /// </summary>
        /// <param name="item"><see cref="IDeviceAlertCatalogItem"/>。</param>
        /// <returns>
        /// 指定された要素がカタログ内に見つかり、そこから正常に削除された場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// 指定された要素がカタログ内に見つからなかった場合も、この方法は<c>false</c>を返します。
        /// </returns>
        public bool Remove(IDeviceAlertCatalogItem item)
        {
            bool result = false;
            int index = -1;
            lock (this)
            {
                // The index is read before removal because the Remove event needs the position the
                // item held. IndexOf and Remove both act on the first match, so they agree even
                // when the item appears twice.
                index = this.InternalItems.IndexOf(item);
                result = this.InternalItems.Remove(item);
            }

            // No event is raised when the item was absent, which is the case where the index is -1
            // and the result is false.
            if (result)
            {
                this.ItemsChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }
            return result;
        }

        #endregion IDeviceAlertCatalog members
    }
}
