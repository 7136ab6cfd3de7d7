namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The "Config.dwl" file has various settings of WFC1001.
    /// </summary>
    public interface IDwlNc
    {
        /// <summary>
        /// Gets General settings.
        /// </summary>
        IDwlNcGeneral General { get; }

        /// <summary>
        /// Gets Netwotk settings.
        /// </summary>
        IDwlNcNetwork Network { get; }

        /// <summary>
        /// Gets WindowStatus.
        /// </summary>
        IDwlNcWindowStatus WindowStatus { get; }

        /// <summary>
        /// Gets PropertyListLayout.
        /// </summary>
        IDwlNcPropertyListLayout PropertyListLayout { get; }

        /// <summary>
        /// Save to "Config.dwl" file.
        /// </summary>
        void Save();
    }
}
