/*
 * Extension on int that formats an output level in dBu and labels two values: -12 gives
 * "LINE(-12dBu)", -58 gives "MIC(-58dBu)", and -30 gives "-30dBu".
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class Output1LevelUtility
    {
        public static string ToDisplayString(this int value)
        {
            switch (value)
            {
                case -12:
                    return string.Format("LINE({0}dBu)", value);
                case -58:
                    return string.Format("MIC({0}dBu)", value);
                default:
                    return string.Format("{0}dBu", value);
            }
        }
    }
}
