/*
 * Describes one receiver as a settings-load target. It holds the receiver settings to load into,
 * the receiver's device info, the paired PB device info when one exists, and one flag per channel
 * recording whether that channel has a TX target. Callers set those flags through SetTXTargetExist
 * before calling CreateLoadProcess, which hands the flags, the settings and the receiver's prepare
 * result to a receiver load process. GetDependentDeviceInfos lists the devices whose info reflects
 * the loaded result.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;
    using Sony.WirelessStudio.ModelInterfaces;
    using IReceiver = Sony.WirelessStudio.Models.Internal.IReceiver;

    /// <summary>
    /// 機器情報更新用(子機) クラス
    /// </summary>
    internal class LoadSettingsRXTarget : LoadSettingsTarget
    {
        /// <summary>
        /// コンストラクタ。ペアリング無し。
        /// </summary>
        /// <param name="settings">読み込み先の設定値。</param>
        /// <param name="rxDeviceInfo">RX側の機器情報。</param>
        public LoadSettingsRXTarget(
            IReceiverSettings settings,
            LoadSettingsDeviceInfo rxDeviceInfo)
            : this(settings, rxDeviceInfo, null)
        {
        }

        /// <summary>
        /// コンストラクタ。ペアリングあり。
        /// </summary>
        /// <param name="settings">読み込み先の設定値。</param>
        /// <param name="rxDeviceInfo">RX側の機器情報。</param>
        /// <param name="pbDeviceInfo">PB側の機器情報。ペアリングがなければnull。</param>
        public LoadSettingsRXTarget(
            IReceiverSettings settings,
            LoadSettingsDeviceInfo rxDeviceInfo,
            LoadSettingsDeviceInfo pbDeviceInfo)
            : base(LoadSettingsTargetType.RX)
        {
            // Settings must be present because the channel count used to size the flag array is
            // read from it.
            if (null == settings)
            {
                throw new ArgumentNullException("settings");
            }

            if (null == rxDeviceInfo)
            {
                throw new ArgumentNullException("rxDeviceInfo");
            }

            this.Settings = settings;
            this.RXDeviceInfo = rxDeviceInfo;
            this.PBDeviceInfo = pbDeviceInfo;

            // The flag array has one entry per channel setting. For example, 4 channels give
            // indices 0 to 3, while 0 channels give an empty array, meaning no TX targets.
            int numberOfChannels = settings.NumberOfChannelSettings;
            // Every channel starts with no TX target until SetTXTargetExist marks it.
            this.TXTargetExistFlags = new bool[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                this.TXTargetExistFlags[i] = false;
            }
        }

        /// <summary>
        /// 読み込み先の機器設定。
        /// </summary>
        private IReceiverSettings Settings { get; }

        /// <summary>
        /// RX側の機器情報。
        /// </summary>
        private LoadSettingsDeviceInfo RXDeviceInfo { get; }

        /// <summary>
        /// PB側の機器情報。nullなら未ペア。
        /// </summary>
        private LoadSettingsDeviceInfo PBDeviceInfo { get; }

        /// <summary>
        /// 各チャンネルのTXターゲットが存在するかのフラグ群。先頭のインデックスはチャンネル番号。
        /// Length=0ならば、TXの対象がない。
        /// </summary>
        private bool[] TXTargetExistFlags { get; }

        /// <summary>
        /// パラメータのロードに使用する更新対象TXの有無を設定する。
        /// </summary>
        /// <param name="channelIndex">チャンネルインデックス。0オリジン。</param>
        /// <param name="txTargetExist">更新対象TXが存在するならtrue。</param>
        public void SetTXTargetExist(int channelIndex, bool txTargetExist)
        {
            // Rejects indices outside the array. With 4 channels, index 4 fails because Length <=
            // 4, and on an empty array every index fails.
            if (channelIndex < 0 || this.TXTargetExistFlags.Length <= channelIndex)
            {
                throw new ArgumentOutOfRangeException("channelIndex");
            }

            this.TXTargetExistFlags[channelIndex] = txTargetExist;
        }

        /// <summary>
        /// ロードする際に読み込んだ結果を反映する機器情報一覧を取得する。
        /// </summary>
        /// <returns>本指定の機器情報一覧。</returns>
        internal override IEnumerable<LoadSettingsDeviceInfo> GetDependentDeviceInfos()
        {
            List<LoadSettingsDeviceInfo> ret = new List<LoadSettingsDeviceInfo>();
            // The RX info always comes first and the PB info is appended only when paired, so the
            // list holds one or two entries.
            ret.Add(this.RXDeviceInfo);
            if (null != this.PBDeviceInfo)
            {
                ret.Add(this.PBDeviceInfo);
            }

            return ret;
        }

        /// <summary>
        /// 機器設定のロードを行う子機のロードプロセスを生成する。
        /// </summary>
        /// <returns>子機のロードプロセス。</returns>
        internal override ILoadSettingsLoadProcess CreateLoadProcess()
        {
            // The flag array itself is passed rather than a copy, so flags must be set before this
            // call. The as-casts yield null if the device or prepare result has another type.
            return new LoadSettingsLoadRXProcess(
                    this.RXDeviceInfo.Device as IReceiver,
                    this.Settings,
                    this.RXDeviceInfo.PrepareResult as LoadSettingsRXPrepareResult,
                    this.TXTargetExistFlags);
        }
    }
}
