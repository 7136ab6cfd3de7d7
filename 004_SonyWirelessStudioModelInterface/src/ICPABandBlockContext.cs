namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPAの機能ブロックの接続情報にアクセスするためのインターフェースを提供する。
    /// </summary>
    public interface ICPABandBlockContext
    {
        /// <summary>
        /// 仕向け情報を取得します。
        /// </summary>
        DestinationInfo Simuke
        {
            // Typed as DestinationInfo. Together with the band block it identifies one block.
            get;
        }

        /// <summary>
        /// バンドブロック情報を取得します。
        /// </summary>
        BandBlockInfo BandBlock
        {
            get;
        }
    }
}
