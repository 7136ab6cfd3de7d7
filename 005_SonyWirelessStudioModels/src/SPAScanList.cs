/*
 * Keeps an ordered, thread-safe collection of scan items. Every read and write locks the inner
 * list, readers get array snapshots, and items are created only through AddItem, which checks its
 * arguments and returns the new item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SWSL = Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models {
    internal class SPAScanList : SWSL.ISPAScanList {
        /// <summary>
        /// The list object itself is the lock for all members. Insertion order is kept, and Items
        /// returns items in that order.
        /// </summary>
        private List<SPAScanItem> _items;
        
        public SPAScanList() {
            this._items = new List<SPAScanItem>();
        }

        public int ItemCount
        {
            get
            {
                lock (this._items) {
                    return this._items.Count;
                }
            }
        }

        public IEnumerable<SWSL.ISPAScanItem> Items
        {
            get
            {
                lock (this._items) {
                    // A copy is returned so callers can enumerate after the lock is released, even
                    // while other threads add or remove items.
                    return this._items.ToArray();
                }
            }
        }

        public SWSL.ISPAScanItem AddItem(string name, IEnumerable<ScanResult> results) {
            if (name == null) {
                throw new ArgumentNullException(nameof(name));
            }
            if (results == null) {
                throw new ArgumentNullException(nameof(results));
            }

            lock (this._items) {
                var item = new SPAScanItem(name, results);
                this._items.Add(item);
                return item;
            }
        }

        public bool RemoveItem(SWSL.ISPAScanItem item) {
            lock (this._items) {
                // Matches by reference, so only the exact instance returned by AddItem is removed,
                // and only its first occurrence. A false result means nothing changed.
                var index = this._items.FindIndex(x => x == item);
                if (-1 == index) {
                    return false;
                }
                this._items.RemoveAt(index);
                return true;
            }
        }

        public void Clear() {
            lock (this._items) {
                this._items.Clear();
            }
        }
    }
}
