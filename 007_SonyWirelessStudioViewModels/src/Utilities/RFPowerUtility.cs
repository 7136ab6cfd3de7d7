/*
 * Formats an RF power mode and a milliwatt value as text, e.g. Mid with 25 gives "Mid 25mW". Modes
 * other than Low, Mid and High give an empty string whatever the value. The RFPowerInfo extension
 * forwards its Mode and Value.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using Sony.WirelessStudio.ModelInterfaces;

    internal static class RFPowerUtility
    {
        public static string ToDisplayString(RFPower rfPowerMode, ushort rfPowerValue)
        {
            string valuePart = null;
            switch (rfPowerMode)
            {
                case RFPower.Low:
                    valuePart = "Low";
                    break;

                case RFPower.Mid:
                    valuePart = "Mid";
                    break;

                case RFPower.High:
                    valuePart = "High";
                    break;
            }

            if (valuePart == null)
            {
                return string.Empty;
            }

            return string.Format("{0} {1}mW", valuePart, rfPowerValue);
        }

        public static string ToDisplayString(this RFPowerInfo rfPowerInfo)
        {
            return ToDisplayString(rfPowerInfo.Mode, rfPowerInfo.Value);
        }
    }
}
