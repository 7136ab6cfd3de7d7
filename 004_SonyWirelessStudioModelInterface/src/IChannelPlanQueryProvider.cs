namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプラン情報に対するクエリオブジェクトを提供する API を提供するインターフェースです。
    /// </summary>
    public interface IChannelPlanQueryProvider
    {

        /// <summary>
        /// クエリオブジェクトを表すインスタンスを取得します。
        /// </summary>
        /// <returns>クエリオブジェクトを表すインスタンス</returns>
        IChannelPlanQuery Request();
    }
}
