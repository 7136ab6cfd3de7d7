using System.Collections.Generic;
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ロードセッティングの対象機器の初期情報を提供するクラスです。
    /// </summary>
    internal class LoadSettingsRXDeviceProfile : LoadSettingsDeviceProfile
    {
        #region Constructor

        /// <summary>
        /// 指定されたパラメータを使って、
        /// <see cref="Sony.WirelessStudio.Models.LoadSettingsRXDeviceProfile"/>クラスの新しいインスタンスを
        /// 初期化します。
        /// </summary>
        /// <param name="ipAddress">
        /// ロードセッティングの対象機器の IP アドレス。
        /// </param>
        /// <param name="deviceModel">
        /// ロードセッティングの対象機器のデバイスモデル。
        /// </param>
        /// <param name="destination">
        /// ロードセッティングの対象機器の Destination 切り替え情報。
        /// </param>
        public LoadSettingsRXDeviceProfile(IPAddress ipAddress, DeviceModel deviceModel, DestinationCode destination)
            : base(ipAddress, deviceModel)
        {
            this.Destination = destination;
            // The dictionary starts empty. Transmitter profiles are added per channel through
            // SetTXProfile.
            this.TXProfileDictionary = new Dictionary<int, LoadSettingsTXProfile>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// ロードセッティングの対象機器の Destination 切り替え情報を取得します。
        /// </summary>
        public DestinationCode Destination { get; }

        /// <summary>
        /// 対象機器のTXプロファイル情報を保持するためのインスタンスを取得します。
        /// </summary>
        private Dictionary<int, LoadSettingsTXProfile> TXProfileDictionary { get; }

        #endregion

        #region Methods

        /// <summary>
        /// 指定したチャンネルインデックスの TXプロファイル情報を取得します。
        /// </summary>
        /// <param name="channelIndex">チャンネルインデックス。</param>
        /// <returns>TXプロファイル情報。</returns>
        public LoadSettingsTXProfile TXProfileAt(int channelIndex)
        {
            lock (this)
            {
                // A channel with no stored profile returns null rather than throwing. Callers skip
                // that channel.
                if (!this.TXProfileDictionary.ContainsKey(channelIndex))
                {
                    return null;
                }
                return this.TXProfileDictionary[channelIndex];
            }
        }

        /// <summary>
        /// 指定したチャンネルインデックスの TXプロファイル情報を設定します。
        /// </summary>
        /// <param name="channelIndex">チャンネルインデックス。</param>
        /// <param name="txProfile">TXプロファイル情報。</param>
        public void SetTXProfile(int channelIndex, LoadSettingsTXProfile txProfile)
        {
            lock (this)
            {
                // Setting a channel again replaces its previous profile.
                this.TXProfileDictionary[channelIndex] = txProfile;
            }
        }

        #endregion
    }
}
