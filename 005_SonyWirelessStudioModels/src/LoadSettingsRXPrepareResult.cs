/*
 * Collects the preparation results for one receiver and keeps one transmitter result for each
 * channel. Assigning the receiver backup also passes each channel's transmitter settings to the
 * matching transmitter result, so both levels refer to the same backup data.
 */
namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ロードセッティングのセットアップタスク処理結果を提供するクラスです。
    /// </summary>
    internal class LoadSettingsRXPrepareResult : LoadSettingsPrepareResult
    {
        #region Constructors

        /// <summary>
        /// <see cref="LoadSettingsRXPrepareResult"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        internal LoadSettingsRXPrepareResult()
        {
            // The array length comes from Receiver.NumberOfChannels, not from any device instance,
            // so every result has the same number of transmitter entries.
            var numberOfChannels = Receiver.NumberOfChannels;

            this.TXPrepareResults = new LoadSettingsTXPrepareResult[numberOfChannels];
            for (var i = 0; i < numberOfChannels; ++i)
            {
                // Every slot is filled here, so TXPrepareResults never holds null entries.
                this.TXPrepareResults[i] = new LoadSettingsTXPrepareResult();
            }
        }

        #endregion

        #region RX Properties

        /// <summary>
        /// EU/U_EU チェック結果を取得または設定します。
        /// </summary>
        internal bool? DestinationCheck { get; set; }

        /// <summary>
        /// RX機体構成チェック結果を取得または設定します。
        /// </summary>
        internal bool? RXStructCheck { get; set; }

        /// <summary>
        /// 各トランスミッターのセットアップタスク結果を取得または設定します。
        /// </summary>
        internal LoadSettingsTXPrepareResult[] TXPrepareResults { get; }

        /// <summary>
        /// PBスロットの情報を取得または設定します。
        /// </summary>
        internal PBSlotInfo PBSlotInfo { get; set; }

        private ReceiverSettings rxSettingsBackup;

        /// <summary>
        /// 対象レシーバーの設定情報を取得または設定します。
        /// </summary>
        internal ReceiverSettings RXSettingsBackup
        {
            get { return this.rxSettingsBackup; }
            set
            {
                // Assigning the same reference again is a no-op and does not redistribute the
                // transmitter backups.
                if (this.rxSettingsBackup == value)
                {
                    return;
                }
                this.rxSettingsBackup = value;

                // Requires the new backup to have a channel entry for each transmitter result. Its
                // TransmitterSettings replace that result's SettingsBackup.
                for (var i = 0; i < this.TXPrepareResults.Length; ++i)
                {
                    this.TXPrepareResults[i].SettingsBackup =
                        this.rxSettingsBackup.ChannelSettingsAt(i).TransmitterSettings;
                }
            }
        }

        #endregion

        #region TX Properties

        /// <summary>
        /// 対象レシーバーの設定情報を取得します。
        /// </summary>
        internal override DeviceSettings SettingsBackup => this.RXSettingsBackup;

        #endregion
    }
}
