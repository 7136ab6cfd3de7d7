namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// Default means skip, Dirty means rescan, Updated means already set.
    /// </summary>
    internal enum ValueState
    {
        Default,   // No update. Ignore.
        Dirty,     // Not set. Do a scan and update.
        Updated,   // Value is already set. Do nothing.
    }
}
