/*
 * Message log columns DateTime, Device and Event take bytes 0 to 2.
 */
namespace Sony.WirelessStudio;

public enum MessageLogColumnType : byte
{
    DateTime,
    Device,
    Event
}
