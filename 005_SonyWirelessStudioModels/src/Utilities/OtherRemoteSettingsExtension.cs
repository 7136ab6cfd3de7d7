namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// Reads the transmitter's second remote settings byte: bits 0-1 the battery display mode,
    /// bit 2 RX search, bit 3 the setting lock.
    /// </summary>
    internal static class OtherRemoteSettingsExtension
    {
        public static BatteryDisplayMode GetBatteryDisplayMode(this byte otherRemoteSettings2)
        {
            return (BatteryDisplayMode)(otherRemoteSettings2 & 0x03);
        }

        public static RXSearch GetRXSearch(this byte otherRemoteSettings2)
        {
            return ((otherRemoteSettings2 & 0x04) != 0) ? RXSearch.Search : RXSearch.NotSearch;
        }

        public static SettingLock GetSettingLock(this byte otherRemoteSettings2)
        {
            return ((otherRemoteSettings2 & 0x08) != 0) ? SettingLock.LockOn : SettingLock.LockOff;
        }

        /// <summary>
        /// A clear, active or spectrum scan is running.
        /// </summary>
        public static bool IsScanning(this ScanMode scanMode)
        {
            return scanMode == ScanMode.ClearScan || scanMode == ScanMode.ActiveScan || scanMode == ScanMode.SpectrumScan;
        }
    }
}
