namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// The transmitter battery status byte, which counts down in 5% steps: 0 is 100%, 20 is 0%.
    /// </summary>
    internal static class BatteryStatus
    {
        private static readonly int PercentPerStep = 5;
        private static readonly byte MaxValidValue = 20;

        /// <summary>
        /// Returns the remaining battery in percent, or -1 when the status is unknown.
        /// </summary>
        public static int GetPercent(byte batteryStatus)
        {
            if (batteryStatus > MaxValidValue)
            {
                return -1;
            }

            return 100 - batteryStatus * PercentPerStep;
        }
    }
}
