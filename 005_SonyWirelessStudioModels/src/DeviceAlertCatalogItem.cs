/*
 * Bundles a device alert with its device name property and channel description as one catalog
 * entry whose references are fixed at construction.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IDeviceAlertCatalogItem"/>の具象クラスです。
    /// </summary>
    internal class DeviceAlertCatalogItem : object, IDeviceAlertCatalogItem
    {
        /// <summary>
        /// <see cref="DeviceAlertCatalogItem"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="deviceAlert"><see cref="IDeviceAlert"/>。</param>
        /// <param name="deviceNameProperty"><see cref="IDeviceNameProperty"/>。</param>
        /// <param name="channelDescription">チャンネルの説明文字列。</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="deviceAlert"/>、<paramref name="deviceNameProperty"/>、
        /// <paramref name="channelDescription"/>のいずれかに<c>null</c>を指定した場合にスローされる例外です。
        /// </exception>
        public DeviceAlertCatalogItem(IDeviceAlert deviceAlert, IDeviceNameProperty deviceNameProperty, string channelDescription)
        {
            // The arguments are checked in order, so when several are null the exception names the
            // first of deviceAlert, deviceNameProperty and channelDescription.
            if (deviceAlert == null)
            {
                throw new ArgumentNullException("deviceAlert");
            }
            if (deviceNameProperty == null)
            {
                throw new ArgumentNullException("deviceNameProperty");
            }
            // Only null is refused, so an empty description is accepted.
            if (channelDescription == null)
            {
                throw new ArgumentNullException("channelDescription");
            }

            // The values are set only here, and the properties have no setters, so an item keeps
            // the same three references for its whole lifetime.
            this.DeviceAlert = deviceAlert;
            this.DeviceNameProperty = deviceNameProperty;
            this.ChannelDescription = channelDescription;
        }

        #region ModelInterfaces IDeviceAlertCatalogItem members

        /// <summary>
        /// デバイスアラートを取得します。
        /// </summary>
        public IDeviceAlert DeviceAlert { get; }

        /// <summary>
        /// デバイス名プロパティを取得します。
        /// </summary>
        public IDeviceNameProperty DeviceNameProperty { get; }

        /// <summary>
        /// チャンネル説明文字列を取得します。
        /// </summary>
        public string ChannelDescription { get; }

        #endregion ModelInterfaces IDeviceAlertCatalogItem members
    }
}
