/*
 * Lists the string keys that identify application windows. Each value equals its field name, so
 * renaming a field changes its key only where nameof is used.
 */
namespace Sony.WirelessStudio.ViewModels.Constants
{
    /// <summary>
    /// ウインドウの識別名を管理します。
    /// </summary>
    public static class WindowIdentifiers
    {
        #region フィールド

        public static readonly string DeviceInformation = @"DeviceInformation";
        public static readonly string EditIPAddress = @"EditIPAddress";
        /// <summary>
        /// Uses nameof, so renaming this field changes the key as well, unlike the literal entries.
        /// </summary>
        public static readonly string EncryptionPassword = nameof(EncryptionPassword);
        public static readonly string GenericMessageBox = @"GenericMessageBox";
        public static readonly string Progress = @"Progress";
        public static readonly string PropertyPB = @"PropertyPB";
        public static readonly string PropertyDWR = @"PropertyDWR";
        public static readonly string SaveOrLoadSingleSettings = @"SaveOrLoadSingleSettings";
        public static readonly string ViewAdvancedSettings = @"ViewAdvancedSettings";
        public static readonly string RFChartDisplaySetting = @"RFChartDisplaySetting";
        public static readonly string ChannelPlanAdviser = @"ChannelPlanAdviser";

        #endregion
    }
}
