namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 中断操作を提供することを示す。
    /// </summary>
    /// <remarks>
    /// IForegroundTask実装クラスは実装してほしい。
    /// またフォアグランドタスク画面以外でも実行可能中断操作がある場合などは実装してください。
    /// </remarks>
    public interface IAbortable
    {
        /// <summary>
        /// 処理を実行中の場合、処理を中断する。
        /// </summary>
        void Abort();
    }
}
