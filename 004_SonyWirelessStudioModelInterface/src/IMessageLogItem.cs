/*
 * One read-only log entry: timestamp, source name, main message and any number of sub-messages.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IMessageLogItem
    {
        DateTime DateTime { get; }
        String SourceName { get; }
        String Message { get; }
        IEnumerable<String> SubMessages { get; }
    }
}
