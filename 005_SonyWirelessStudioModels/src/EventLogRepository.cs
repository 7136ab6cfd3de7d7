/*
 * Keeps an in-memory list of event log entries and, on each Add, notifies ItemsChanged listeners
 * and hands the entry to the engine's message log. The list is guarded by a lock on this instance;
 * readers get a copied array, and the event and engine call run outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal class EventLogRepository : IEventLogRepository
    {
        /// <summary>
        /// Resolves the engine through the service locator when none is passed.
        /// </summary>
        public EventLogRepository()
            : this(ServiceLocator.GetInstance<IEngine>())
        {
        }

        public EventLogRepository(IEngine engine)
        {
            if (engine == null)
                throw new ArgumentNullException("engine");

            Engine = engine;
            InternalItems = new List<IEventLogItem>();
        }

        private IEngine Engine { get; }

        private List<IEventLogItem> InternalItems { get; }

        public IEnumerable<IMessageLogItem> Items
        {
            get
            {
                IEnumerable<IMessageLogItem> items = null;

                lock (this)
                {
                    // Copying under the lock gives callers a snapshot they can enumerate while
                    // other threads call Add or Clear.
                    items = InternalItems.ToArray();
                }

                return items;
            }
        }

        public void Add(IEventLogItem logItem)
        {
            if (logItem == null)
                throw new ArgumentNullException("logItem");

            lock (this)
            {
                InternalItems.Add(logItem);
            }

            // Raised after the lock is released, so handlers run without this lock held.
            ItemsChanged?.Invoke(this,
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add,
                    logItem)              // newItem
                );

            Engine.AddMessageLog(logItem.DateTime,
                                 logItem.MainSourceName,
                                 logItem.SubSourceName,
                                 MessagesToSingleArray(logItem));
        }

        /// <summary>
        /// Only empties the local list; it raises no ItemsChanged event and does not touch the
        /// engine's log.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                InternalItems.Clear();
            }
        }

        public event NotifyCollectionChangedEventHandler ItemsChanged;

        /// <summary>
        /// Flattens an entry into one array with the main message first, e.g. Message A with
        /// sub-messages b and c gives [A, b, c]. It runs after the entry was stored and announced,
        /// so a null Message or SubMessages throws with the entry already in the list.
        /// </summary>
        private string[] MessagesToSingleArray(IEventLogItem logItem)
        {
            if (logItem == null)
                throw new ArgumentNullException("logItem");

            if (logItem.Message == null)
                throw new ArgumentException("logItem.Message is null", "logItem");

            if (logItem.SubMessages == null)
                throw new ArgumentException("logItem.SubMessages is null", "logItem");

            var messages = new string[1 + logItem.SubMessages.Count()];
            messages[0] = logItem.Message;
            int i = 1;
            foreach (var subMessage in logItem.SubMessages)
            {
                messages[i] = subMessage;
                ++i;
            }

            return messages;
        }
    }
}
