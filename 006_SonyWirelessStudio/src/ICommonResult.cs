namespace Sony.WirelessStudio
{
    /// <summary>
    /// 処理結果に関する一般的プロパティを持つことを示す
    /// </summary>
    public interface ICommonResult
    {
        #region プロパティ

        /// <summary>
        /// 処理結果の状態コード
        /// </summary>
        CommonResultCode Code { get; }

        #endregion
    }
}
