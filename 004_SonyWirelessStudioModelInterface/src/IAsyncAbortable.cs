namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// コマンドの実行に対し、中止要求を発行できるインターフェースを提供します。
    /// </summary>
    public interface IAsyncAbortable
    {
        /// <summary>
        /// 実コマンドの中止要求を発行します。
        /// </summary>
        void AbortAsync();
    }
}
