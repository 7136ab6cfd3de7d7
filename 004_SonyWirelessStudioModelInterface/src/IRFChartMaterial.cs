namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Title and content of a RF Chart material.
    /// </summary>
    public interface IRFChartMaterial
    {
        /// <summary>
        /// Title of the RF Chart. The type of title is different according to the type of monitor.
        /// </summary>
        object Title { get; }

        /// <summary>
        /// Contents of RF Chart.
        /// </summary>
        IRFChartContent Content { get; }

        /// <summary>
        /// A flag indicating whether the content is dirty or not.
        /// </summary>
        bool IsDirty { get; }
    }
}
