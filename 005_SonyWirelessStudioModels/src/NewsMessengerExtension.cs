/*
 * Sends news items stamped with the current local time. Each item is built from free text or from
 * the display name of a message log event type, with an optional source name and sub-source name.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    static class NewsMessengerExtension
    {
        public static void SendNow(this INewsMessenger @this, string content)
        {
            // The timestamp is DateTime.Now, the local clock at the moment of the call.
            @this.Send(new News(DateTime.Now, content));
        }

        public static void SendNow(this INewsMessenger @this, string content, string sourceName)
        {
            @this.Send(new News(DateTime.Now, content, sourceName));
        }

        public static void SendNow(this INewsMessenger @this, string content, string sourceName, string subSourceName)
        {
            @this.Send(new News(DateTime.Now, content, sourceName, subSourceName));
        }

        public static void SendNow(this INewsMessenger @this, MessageLogEventType eventType)
        {
            // ToDisplayName turns the event type into text before sending, so the news carries
            // only that text and not the enum value.
            @this.Send(new News(DateTime.Now, eventType.ToDisplayName()));
        }

        public static void SendNow(this INewsMessenger @this, MessageLogEventType eventType, string sourceName)
        {
            @this.Send(new News(DateTime.Now, eventType.ToDisplayName(), sourceName));
        }

        public static void SendNow(this INewsMessenger @this, MessageLogEventType eventType, string sourceName, string subSourceName)
        {
            @this.Send(new News(DateTime.Now, eventType.ToDisplayName(), sourceName, subSourceName));
        }
    }
}
