/*
 * Byte-backed choice of which group/channel entries to show: none, all, or recommended only.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// グループ/チャンネルの表示方法を表します。
    /// </summary>
    public enum GpChDisplayType : byte
    {
        None = 0,
        AllGpCh = 1,
        OnlyRecommendedGpCh = 2,
    }
}
