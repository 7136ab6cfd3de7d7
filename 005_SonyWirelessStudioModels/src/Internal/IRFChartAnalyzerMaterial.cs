/*
 * Analyzer chart material that also exposes the path of its file.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    /// <summary>
    /// RFChart用のデータです。
    /// モニタリングモードのアナライザが持ちます。
    /// </summary>
    internal interface IRFChartAnalyzerMaterial : IRFChartMaterial
    {
        string FilePath { get; }
    }
}
