namespace Sony.WirelessStudio
{
    public static class DeviceModelDisplayNameExtension
    {
        /// <summary>
        /// The model name as the device shows it: DWR_R01D gives "DWR-R01D".
        /// </summary>
        public static string ToDisplayName(this DeviceModel @this)
        {
            return @this == DeviceModel.Unknown ? string.Empty : @this.ToString().Replace('_', '-');
        }
    }
}
