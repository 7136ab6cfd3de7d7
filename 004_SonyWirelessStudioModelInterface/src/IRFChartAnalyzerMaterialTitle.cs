namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The title of a RFChart in an Chart-Analyzer.
    /// </summary>
    public interface IRFChartAnalyzerMaterialTitle
    {
        /// <summary>
        /// The file name including no directory string.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// The first part. It is a device name of the recorded material.
        /// </summary>
        string FirstPart { get; }

        /// <summary>
        /// The second part. It is a channel number of the recorded material.
        /// </summary>
        string SecondPart { get; }
    }
}
