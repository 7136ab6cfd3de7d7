/*
 * Hands out title string sources keyed by property ID from a private SimpleIoc container, so its
 * registrations stay apart from the default container. The constructor registers the factories;
 * GetInstance then creates one instance per key on the first request and returns that same cached
 * instance afterwards.
 */
using GalaSoft.MvvmLight.Ioc;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// タイトル用のデータソースプロバイダー
    /// </summary>
    public class DevicePropertyTitleSourceProvider : IDevicePropertyTitleSourceProvider
    {
        private readonly SimpleIoc _ioc;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public DevicePropertyTitleSourceProvider()
        {
            _ioc = new SimpleIoc();

            CreateTitleSourceRegistration();
        }

        /// <summary>
        /// インスタンスを取得有るいは生成、生成したインスタンスはキャッシュされる
        /// </summary>
        /// <param name="propertyId">プロパティのID</param>
        /// <returns>インスタンス</returns>
        public IStringSource GetInstance(string propertyId)
        {
            return _ioc.GetInstance<IStringSource>(propertyId);
        }

        /// <summary>
        /// タイトル用のインスタンス生成メソッドを登録
        /// </summary>
        private void CreateTitleSourceRegistration()
        {
            // Only the AttStatus ID is registered in this container.
            _ioc.Register<IStringSource>(() => new TxAttTitleSource(), TXPropertyIDs.AttStatus);
        }
    }
}
