using GalsaVo;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// Reads and stamps the version block that project and single-device settings files carry.
    /// </summary>
    internal static class VersionInfoUtility
    {
        /// <summary>
        /// Stamps Major and Minor of the application's version ("Major.Minor.Build.Revision") into
        /// the block. False, and the block unchanged, when the version cannot be read.
        /// </summary>
        public static bool SetApplicationVersionTo(VersionInfo versionInfo)
        {
            var parts = (ServiceLocator.GetInstance<IApplicationInformation>().Version ?? string.Empty).Split('.');
            byte major, minor;
            if (versionInfo == null || parts.Length < 2 || !byte.TryParse(parts[0], out major) || !byte.TryParse(parts[1], out minor))
            {
                return false;
            }

            versionInfo.MajorVersion = major;
            versionInfo.MinorVersion = minor;
            return true;
        }

        /// <summary>
        /// Major.Minor as a number, the minor taking two digits: major 5 and minor 22 give 5.22.
        /// </summary>
        public static float GetBasicVersionAsFloat(VersionInfo versionInfo)
        {
            return versionInfo.MajorVersion + versionInfo.MinorVersion / 100f;
        }
    }
}
