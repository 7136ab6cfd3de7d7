namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプランのデータを表すインターフェースです。
    /// </summary>
    public interface IChannelPlanData
    {
        /// <summary>
        /// 名称を取得します。
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// 推奨されているかどうかを取得します。
        /// </summary>
        bool IsRecommended
        {
            // AdditionalInfo takes an untyped key and returns object, so callers must cast the
            // result themselves.
            get;
        }

        /// <summary>
        /// 指定したキーの追加情報を取得します。
        /// </summary>
        /// <param name="key">追加情報のキー</param>
        /// <returns>追加情報</returns>
        object AdditionalInfo(object key);
    }
}
