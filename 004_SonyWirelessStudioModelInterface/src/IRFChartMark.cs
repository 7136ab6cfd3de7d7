namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A mark placed on chart content, either on one content or on all contents.
    /// </summary>
    public interface IRFChartMark : IRFChartOccurrence
    {
        /// <summary>
        /// Mark type. There are two type, IndividualMark and AllContentMark.
        /// </summary>
        RFChartMarkType Type { get; }
    }
}
