/*
 * Checks once, at construction, whether the INI file exists and caches the result as
 * DebugFeaturesEnabled. Later creating or deleting the file does not change it. When the flag is
 * false, every getter returns the caller's default without touching the file. When it is true,
 * each call reads the file again through IniFileHelper. The typed General section is built only
 * when the file exists.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using ModelInterfaces;
    using Toolkit;
    /// <summary>
    /// Gives access to optional debug settings from an INI file (Developer.ini). The file existing
    /// at construction is what enables debug features.
    /// </summary>
    public class DeveloperConfiguration : IDeveloperConfiguration, IDebugConfiguration
    {
        public DeveloperConfiguration(string iniFilePath)
        {
            IniFilePath = iniFilePath;
            DebugFeaturesEnabled = System.IO.File.Exists(iniFilePath);
            if (DebugFeaturesEnabled)
            {
                _General = new DebugConfigurationGeneral(iniFilePath);
            }
        }

        private string IniFilePath { get; }

        /// <summary>
        /// Stays null when the file was missing at construction.
        /// </summary>
        private DebugConfigurationGeneral _General { get; }

        public bool DebugFeaturesEnabled { get; }

        public bool IsEnabled
        {
            get { return DebugFeaturesEnabled; }
        }

        /// <summary>
        /// Returns null when the file was absent, so callers should check IsEnabled before using
        /// it.
        /// </summary>
        public IDebugConfigurationGeneral General
        {
            get { return _General; }
        }

        public string GetString(string category, string name, string defaultValue = null)
        {
            if (!DebugFeaturesEnabled)
            {
                return defaultValue;
            }

            // Nothing is cached, so each call goes back to the file and picks up edits made after
            // construction.
            return IniFileHelper.GetString(IniFilePath, category, name, defaultValue);
        }

        public int GetInt(string category, string name, int defaultValue = 0)
        {
            if (!DebugFeaturesEnabled)
            {
                return defaultValue;
            }

            return IniFileHelper.GetInt(IniFilePath, category, name, defaultValue);
        }

        public bool GetBool(string category, string name, bool defaultValue = false)
        {
            if (!DebugFeaturesEnabled)
            {
                return defaultValue;
            }

            var none = string.Empty;
            var value = IniFileHelper.GetString(IniFilePath, category, name, none);
            value = value.Trim();
            if (value == null)
            {
                return defaultValue;
            }

            // Only these exact spellings are accepted, so "TRUE" or "yes" falls through to
            // defaultValue.
            if (value == "true" || value == "True" || value == "1")
            {
                return true;
            }

            if (value == "false" || value == "False" || value == "0")
            {
                return false;
            }

            // Any other text in the file also yields defaultValue rather than an error.
            return defaultValue;
        }
    }
}
