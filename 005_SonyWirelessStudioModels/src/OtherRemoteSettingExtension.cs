/*
 * Feature checks that compare a FlgVersionType by enum order: power switch lock needs any value
 * above NonSupport, setting lock needs Support2 or higher.
 */
namespace Sony.WirelessStudio.Models
{
    internal static class OtherRemoteSettingExtension
    {
        public static bool SupportsPowerSWLock(this OtherRemoteSetting.FlgVersionType @this)
        {
            return @this > OtherRemoteSetting.FlgVersionType.NonSupport;
        }

        public static bool SupportsSettingLock(this OtherRemoteSetting.FlgVersionType @this)
        {
            return (int)@this >= (int)OtherRemoteSetting.FlgVersionType.Support2;
        }
    }
}
