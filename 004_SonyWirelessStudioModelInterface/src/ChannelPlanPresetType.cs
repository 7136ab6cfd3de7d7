/*
 * Byte-backed preset kind of a channel plan entry: Original or Custom.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプランのプリセットの種類を表します。
    /// </summary>
    public enum ChannelPlanPresetType : byte
    {
        Original = 0,
        Custom = 1,
    }
}
