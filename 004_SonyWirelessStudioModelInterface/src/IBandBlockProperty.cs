/*
 * Per-band-block predicate, keyed by BandBlockCode, exposed as IsForcibilityCodecMode1.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// バンドブロックのプロパティを表します。
    /// </summary>
    public interface IBandBlockProperty
    {
        bool IsForcibilityCodecMode1(BandBlockCode code);
    }
}
