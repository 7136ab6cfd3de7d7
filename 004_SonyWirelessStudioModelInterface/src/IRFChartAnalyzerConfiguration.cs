namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Directories the chart analyzer uses by default to open and save files.
    /// </summary>
    public interface IRFChartAnalyzerConfiguration
    {
        /// <summary>
        /// The default open directory.
        /// </summary>
        string DefaultOpenDirectory { get; set; }

        /// <summary>
        /// The default output directory.
        /// </summary>
        string DefaultOutputDirectory { get; set; }
    }
}
