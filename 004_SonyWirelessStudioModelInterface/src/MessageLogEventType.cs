/*
 * Lists the events the application logs on its own and turns each one into the English text shown
 * in the message log. The extension method is the only place that maps an event to text. Any event
 * without a case in its switch gets an empty string.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Events the application itself writes into the message log.
    /// </summary>
    public enum MessageLogEventType
    {
        /// <summary>
        /// Other is 0 and so the default value of the type. ToDisplayName has no case for it, so it
        /// returns an empty string.
        /// </summary>
        Other,
        Connect,
        SearchedDevices,
        ChangedToOffline,
        EntryChangeToOnlineCompleted,
        EntryChangeToOperatingModeIncompleteDueToRegion,
        NotifyConnectedSuccess,
        DeviceIPAddressConflict,
        DeviceRegionError_AboutReceiver,
        DeviceUnsupportedVersion_AboutDevice,
        PB_ConfigurationChanged,
        DanteNoDVS,
        DanteTransmitterSettingEnabledChangedToOn,
        DanteTransmitterMonitoringChannelChangedToSpecifiedChannelMonitoringError,
    }

    /// <summary>
    /// Provides extension methods for <see cref="MessageLogEventType"/>.
    /// </summary>
    public static class MessageLogEventTypeExtension
    {
        /// <summary>
        /// The text written into the message log for the event.
        /// </summary>
        public static string ToDisplayName(this MessageLogEventType @this)
        {
            // A new event added to the enum also needs a case here, or its entries are logged with
            // empty text. Any integer cast to the enum outside the listed values also falls
            // through to default.
            switch (@this)
            {
                case MessageLogEventType.Connect: return "Connected.";
                case MessageLogEventType.SearchedDevices: return "Device search completed.";
                case MessageLogEventType.ChangedToOffline: return "Changed to offline.";
                case MessageLogEventType.EntryChangeToOnlineCompleted: return "Changed to online.";
                case MessageLogEventType.EntryChangeToOperatingModeIncompleteDueToRegion: return "Some devices were not connected because their region differs.";
                case MessageLogEventType.NotifyConnectedSuccess: return "Connected successfully.";
                case MessageLogEventType.DeviceIPAddressConflict: return "IP address conflicts with another device.";
                case MessageLogEventType.DeviceRegionError_AboutReceiver: return "Receiver region differs from the application region.";
                case MessageLogEventType.DeviceUnsupportedVersion_AboutDevice: return "Device version is not supported.";
                case MessageLogEventType.PB_ConfigurationChanged: return "Portable base unit configuration changed.";
                case MessageLogEventType.DanteNoDVS: return "Dante Virtual Soundcard is not available.";
                case MessageLogEventType.DanteTransmitterSettingEnabledChangedToOn: return "Dante transmitter setting was turned on.";
                case MessageLogEventType.DanteTransmitterMonitoringChannelChangedToSpecifiedChannelMonitoringError: return "Dante monitoring channel could not be changed.";
                default: return string.Empty;
            }
        }
    }
}
