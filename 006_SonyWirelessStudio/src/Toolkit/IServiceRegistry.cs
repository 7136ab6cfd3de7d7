namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// サービスロケータのサービス登録インターフェイスの規約
    /// </summary>
    public interface IServiceRegistry : IServiceLocator
    {
        /// <summary>
        /// サービスが登録されているか
        /// </summary>
        /// <typeparam name="T">サービスの型</typeparam>
        bool IsRegistered<T>();

        /// <summary>
        /// サービスが登録されているか
        /// </summary>
        bool IsRegistered<T>(string key);

        /// <summary>
        /// リソースを生成するファクトリを登録する
        /// </summary>
        /// <typeparam name="T">サービスの型</typeparam>
        void Register<T>(System.Func<T> factory) where T : class;

        /// <summary>
        /// リソースを生成するファクトリを登録する
        /// </summary>
        /// <typeparam name="T">サービスの型</typeparam>
        /// <param name="key">サービスに対するユニークなキー</param>
        void Register<T>(System.Func<T> factory, string key) where T : class;
    }
}
