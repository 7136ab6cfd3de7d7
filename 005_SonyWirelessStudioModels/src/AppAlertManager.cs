/*
 * Represents alerts raised by the application itself as a single DeviceAlertInformation. Its
 * device name is the fixed source name and its slot or channel text is empty. TurnOn, TurnOff and
 * Remove all forward to that one instance, and AlertInformation exposes it to consumers of device
 * alert information.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// アプリケーションアラートを取り扱うクラスです。
    /// </summary>
    internal class AppAlertManager : IAppAlertInformationProvider, IDeviceAlertInformationProvider, IAppAlertEditor
    {
        #region Field
        private readonly DeviceAlertInformation _alertInfo;
        #endregion

        #region Constructor

        /// <summary>
        /// シングルトンインスタンスを初期化する。
        /// </summary>
        public AppAlertManager()
        {
            // The null display name makes FixedDeviceNameProperty fall back to the value, so the
            // alert shows SourceName as its device name.
            _alertInfo = new DeviceAlertInformation(new FixedDeviceNameProperty(SourceName, null), string.Empty);
        }

        #endregion

        #region IDeviceAlertInformationProvider Members

        /// <summary>
        /// デバイスアラート情報を取得する。
        /// </summary>
        public IDeviceAlertInformation AlertInformation
        {
            get { return _alertInfo; }
        }

        #endregion

        #region IAppAlertEditor Members

        /// <summary>
        /// デバイスアラートが発生した状態にする。
        /// </summary>
        /// <param name="alertType">デバイスアラートの種類</param>
        public void TurnOn(DeviceAlertType alertType)
        {
            _alertInfo.TurnOn(alertType);
        }

        /// <summary>
        /// デバイスアラートが発生していない状態にする。
        /// </summary>
        /// <param name="alertType">デバイスアラートの種類</param>
        public void TurnOff(DeviceAlertType alertType)
        {
            _alertInfo.TurnOff(alertType);
        }

        /// <summary>
        /// デバイスアラートが発生していない状態にする。
        /// </summary>
        /// <param name="alertType">デバイスアラートの種類</param>
        public void Remove(DeviceAlertType alertType)
        {
            // Forwards to TurnOff, so Remove has the same effect as TurnOff here.
            _alertInfo.TurnOff(alertType);
        }

        #endregion

        #region Properties

        /// <summary>
        /// アプリケーションアラートのソース名を取得する。
        /// </summary>
        public static string SourceName
        {
            get { return "WirelessStudio"; }
        }
        #endregion
    }
}
