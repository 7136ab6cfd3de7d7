namespace Sony.WirelessStudio.ViewModels
{
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.ViewModels.Utilities;

    /// <summary>
    /// Defines the source for RF chart debugging.
    /// </summary>
    internal interface IRFChartDebugSetting
    {
        /// <summary>
        /// Gets or sets a value whether Graph reduce mode.
        /// </summary>
        bool GraphReduceModeEnabled { get; set; }
    }
}
