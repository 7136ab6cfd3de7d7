namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;
    using Extension;
    /// <summary>
    /// Invoked to run one automatic save.
    /// </summary>
    internal delegate void RFChartGrapherAutoSaveExecutor();
}
