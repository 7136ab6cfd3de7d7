namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// サービスロケータのインターフェイスの規約
    /// </summary>
    public interface IServiceLocator
    {
        /// <summary>
        /// サービスインスタンスを取得する
        /// </summary>
        /// <typeparam name="T">サービスの型</typeparam>
        T GetInstance<T>() where T : class;

        /// <summary>
        /// サービスインスタンスを取得する
        /// </summary>
        /// <typeparam name="T">サービスの型</typeparam>
        T GetInstance<T>(string key) where T : class;
    }
}
