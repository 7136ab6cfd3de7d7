/*
 * String keys that tell the two RF charts, Grapher and Analyzer, apart; each key equals its field
 * name.
 */
namespace Sony.WirelessStudio.ModelInterfaces.Constants
{
    /// <summary>
    /// RF チャートを識別するキーを定義します。
    /// </summary>
    public static class RFChartIdentificationKeys
    {
        public static readonly string Grapher = "Grapher";
        public static readonly string Analyzer = "Analyzer";
    }
}
