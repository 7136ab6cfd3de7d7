/*
 * Holds one event-log entry with fixed fields (time, display source name, main and sub source
 * names, message) plus a growable list of sub-messages. All four strings must be non-null at
 * construction. After that, only the sub-message list changes, through AddSubMessage.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    class EventLogItem : IEventLogItem, IMessageLogItem
    {
        public EventLogItem(DateTime dateTime, string sourceNameForDisplay, string mainSourceName, string subSourceName, string message)
        {
            if (sourceNameForDisplay == null) throw new ArgumentNullException("sourceNameForDisplay");
            if (mainSourceName == null) throw new ArgumentNullException("mainSourceName");
            if (subSourceName == null) throw new ArgumentNullException("subSourceName");
            if (message == null) throw new ArgumentNullException("message");

            DateTime = dateTime;
            SourceName = sourceNameForDisplay;
            Message = message;
            InternalSubMessages = new List<string>();
            MainSourceName = mainSourceName;
            SubSourceName = subSourceName;
        }

        public DateTime DateTime { get; }
        public string SourceName { get; }
        public string Message { get; }
        /// <summary>
        /// Returns the list itself rather than a copy, so sub-messages added later appear through a
        /// reference taken earlier.
        /// </summary>
        public IEnumerable<string> SubMessages { get { return InternalSubMessages; } }
        private List<string> InternalSubMessages { get; }
        public string MainSourceName { get; }
        public string SubSourceName { get; }
        public void AddSubMessage(string subMessage)
        {
            // Serializes concurrent AddSubMessage calls on the same item, since List<string> does
            // not support simultaneous writes from several threads.
            lock (this)
            {
                InternalSubMessages.Add(subMessage);
            }
        }
    }
}
