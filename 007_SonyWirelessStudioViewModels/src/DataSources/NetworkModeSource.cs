using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// 転送モードソース。
    /// </summary>
    public class NetworkModeSource : DevicePropertySourceBase<IDeviceProperty<NetworkMode>>
    {
        #region コンストラクタ

        /// <summary>
        /// 指定した <see cref="IReceiver"/> から、このソースが利用する
        /// デバイスプロパティを取得し、初期化する。
        /// </summary>
        /// <param name="receiver">
        /// このクラスが利用する <see cref="IReceiver.GetProperty(string)"/>
        /// で得られるデバイスプロパティを持つ <see cref="IReceiver"/>。
        /// </param>
        public NetworkModeSource( IReceiver receiver ) :
            base( receiver.GetProperty( DevicePropertyIDs.NetworkMode ) as IDeviceProperty<NetworkMode> )
        {
        }

        /// <summary>
        /// 表示文字列
        /// </summary>
        public string StringValue
        {
            get {
                // Read-only display; no-data is not checked, so the current value's display name
                // is shown then.
                if (DeviceProperty.IsNoFunction) {
                    return CommonConstants.NoFunction;
                }
                return DeviceProperty.Value.ToDisplayName();
            }
        }

        #endregion
    }
}
