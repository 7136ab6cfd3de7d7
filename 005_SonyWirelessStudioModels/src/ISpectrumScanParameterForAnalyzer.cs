/*
 * Adds a Reset operation to the public analyzer scan parameter interface, visible only inside this
 * assembly.
 */
namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// Analyzerの全スキャン対象チャンネルのリスト構成用の設定を管理するインターフェイスです。
    /// </summary>
    internal interface ISpectrumScanParameterForAnalyzer : ModelInterfaces.ISpectrumScanParameterForAnalyzer
    {
        void Reset();
    }
}
