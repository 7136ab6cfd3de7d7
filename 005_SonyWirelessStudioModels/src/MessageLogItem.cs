/*
 * Read-only shape of a message log entry: time, source name, main message and sub-messages.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    public class MessageLogItem : ModelInterfaces.IMessageLogItem
    {
        public System.DateTime   DateTime { get; }

        public string            SourceName { get; }

        public string            Message { get; }

        public IEnumerable<string> SubMessages { get; }
    }
}
