/*
 * Defines token equality for every timer lookup as object.Equals, so equal boxed values match.
 */
namespace Sony.WirelessStudio.Models.DeviceAlertTimer
{
    internal static class TimerUtility
    {
        public static bool TokensEqual(object t1, object t2)
        {
            return object.Equals(t1, t2);
        }
    }
}
