namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// インターフェースInitializeを提供することを示す
    /// </summary>
    public interface IInitialize
    {
        /// <summary>
        /// Initializeを実行する。
        /// </summary>
        void Initialize();
    }
}
