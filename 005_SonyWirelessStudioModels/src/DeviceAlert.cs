using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IDeviceAlert"/>の具象クラスです。
    /// </summary>
    internal class DeviceAlert : object, IDeviceAlert
    {
        /// <summary>
        /// <see cref="DeviceAlert"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="dateTime">日時。</param>
        /// <param name="type">デバイスアラートタイプ。</param>
        public DeviceAlert(DateTime dateTime, DeviceAlertType type)
        {
            // The timestamp and type are set only here and cannot change afterwards.
            this.DateTime = dateTime;
            this.Type = type;
        }

        #region IDeviceAlert members

        /// <summary>
        /// 日時を取得します。
        /// </summary>
        public DateTime DateTime { get; }

        /// <summary>
        /// デバイスアラートタイプを取得します。
        /// </summary>
        public DeviceAlertType Type { get; }

        #endregion IDeviceAlert members
    }
}
