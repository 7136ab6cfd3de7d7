using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    public static class TxAttUtility
    {
        /// <summary>
        /// Gain mode only adds a sign in front of the stored magnitude. For example, 6 gives
        /// "-6dB" in Gain mode and "6dB" otherwise.
        /// </summary>
        public static string ToDisplayString(int value, ModelInterfaces.ATTDisplayMode displayMode)
        {
            var minus = string.Empty;
            // Zero never gets a sign, so it shows as "0dB" in every mode.
            if (value != 0 && displayMode == ModelInterfaces.ATTDisplayMode.Gain)
            {
                minus = "-";
            }
            return $"{minus}{value}dB";
        }
    }
}
