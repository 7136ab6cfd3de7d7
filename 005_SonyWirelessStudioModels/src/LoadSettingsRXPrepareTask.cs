/*
 * Runs the preparation checks for one receiver before settings are loaded. It first confirms that
 * a mounted receiver's slot information matches the profile's IP address. Then it connects and
 * records the connection errors in the shared prepare result. If the connection succeeds, it
 * checks the device model, the destination, and the transmitter information of each channel
 * flagged through SetCheckDWTInfoFlag. Each check writes its outcome into the prepare result, and
 * most add errors to device properties. LoadSettingsLoadRXProcess reads those outcomes later.
 * CompareTransmitterInformations decides whether stored transmitter data still fits the
 * transmitter actually found.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using IReceiver = Sony.WirelessStudio.Models.Internal.IReceiver;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ロードセッティングRX Prepareタスクを提供するクラスです。
    /// </summary>
    internal class LoadSettingsRXPrepareTask : LoadSettingsPrepareTask
    {
        /// <summary>
        /// 指定されたパラメータを使って、
        /// <see cref="Sony.WirelessStudio.Models.LoadSettingsRXPrepareTask"/>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="deviceInfo">対象デバイスのデバイス情報。</param>
        /// <param name="originalRunningMode">操作開始前のデバイスの RunningMode 情報。</param>
        public LoadSettingsRXPrepareTask(LoadSettingsDeviceInfo deviceInfo, RunningMode originalRunningMode)
            : base(deviceInfo, originalRunningMode)
        {
            // One flag per receiver channel, all false until SetCheckDWTInfoFlag is called; an
            // index outside the channel count throws.
            this.CheckDWTInfoFlags = new bool[this.Receiver.NumberOfChannels];
            (deviceInfo as LoadSettingsRXDeviceInfo).ShouldConnectToReceiver = true;
        }

        /// <summary>
        ///  対象デバイスを取得します。
        /// </summary>
        private IReceiver Receiver => this.DeviceInfo.Device as IReceiver;

        /// <summary>
        /// プロファイル情報を取得します。
        /// </summary>
        private LoadSettingsRXDeviceProfile RXProfile
        {
            get { return this.DeviceInfo.DeviceProfile as LoadSettingsRXDeviceProfile; }
        }

        /// <summary>
        /// ロードセッティングのセットアップ結果を取得します。
        /// </summary>
        private LoadSettingsRXPrepareResult RXPrepareResult
        {
            get { return this.DeviceInfo.PrepareResult as LoadSettingsRXPrepareResult; }
        }

        /// <summary>
        /// チャンネル毎の DWT情報チェック必要性フラグを取得します。
        /// </summary>
        private bool[] CheckDWTInfoFlags { get; }

        /// <summary>
        /// 指定したチャンネルの DWT情報チェック必要性フラグを設定します。
        /// </summary>
        /// <param name="channelIndex">チャンネルインデックス。</param>
        /// <param name="flag">DWT情報チェック必要性フラグ。</param>
        public void SetCheckDWTInfoFlag(int channelIndex, bool flag)
        {
            // Locked because the flags can be set from another thread while the task runs.
            lock (this)
            {
                this.CheckDWTInfoFlags[channelIndex] = flag;
            }
        }

        /// <inheritdoc />
        protected override void InternalExecute()
        {
            // Runs first: a failed structure check returns before any connection attempt.
            if (!this.CheckRXStructure())
            {
                return;
            }

            // The connection errors are stored even when the connection fails, so the load phase
            // can skip this receiver.
            ITaskResult result = this.ConnectToDevice();

            this.RXPrepareResult.Errors = result.Errors.ToArray();
            // A connection error marks DeviceCheck as true; the failed result then returns below,
            // before the device model check runs.
            if (this.RXPrepareResult.Errors.Is(CommonError.Code.ConnectionError))
            {
                this.RXPrepareResult.DeviceCheck = true;
            }

            // The device model, destination and transmitter checks run only after a successful
            // connection.
            if (!result.IsSuccess())
            {
                return;
            }

            // デバイスチェック
            this.CheckDeviceModel();

            // Destination チェック
            this.CheckDestination();

            // DWT情報チェック
            this.CheckDWTInformations();
        }

        private bool CheckRXStructure()
        {
            // 装着されていなかったら何もせず終わる
            if (!this.Receiver.IsMounted)
            {
                // An unmounted receiver passes without setting RXStructCheck or adding any error.
                return true;
            }

            var result = false;

            // レシーバー取得情報
            PBSlotInfo loadedIPAddressInfo = this.RXPrepareResult.PBSlotInfo;

            // A missing PBSlotInfo leaves the result false.
            if (loadedIPAddressInfo != null)
            {
                IPAddress loadedIPAddress;
                if (IPAddress.TryParse(loadedIPAddressInfo.IPAddress, out loadedIPAddress))
                {
                    // Passes only if the slot is enabled and its IP address equals the profile's.
                    // For example, a slot with the matching IP address but Enabled false still
                    // fails.
                    result = loadedIPAddressInfo.Enabled && loadedIPAddress.Equals(this.RXProfile.IPAddress);
                }
                else
                {
                    Log.ErrorFormat("Parsing IP address failed. [{0}]", loadedIPAddressInfo.IPAddress);
                }
            }

            // Set on every mounted path, so false covers a missing slot, an unparsable address, a
            // disabled slot and a different address alike.
            this.RXPrepareResult.RXStructCheck = result;

            if (!result)
            {
                // A failure is reported as an error on the IP address property, not on the
                // receiver as a whole.
                this.DeviceInfo.Device.AddErrorToProperty(
                    DevicePropertyIDs.IPAddress,
                    Constants.ErrorConstants.UnspecifiedError);
            }

            return result;
        }

        private void CheckDestination()
        {
            // プロファイルに保持している Destination
            DestinationCode before
                = this.RXProfile.Destination;

            // レシーバーのDestination（各チャンネルのTXがEUかどうかでEUにクランプされている）
            DestinationCode after
                = this.Receiver.Status.DestinationCode;

            // Compares the destination saved in the profile with the receiver's current status
            // destination.
            var isSame = before == after;

            this.RXPrepareResult.DestinationCheck = isSame;

            if (!isSame)
            {
                // The error is added only if the property exposes an error bag; otherwise only
                // DestinationCheck records the mismatch.
                var destinationProperty = this.DeviceInfo.Device.GetProperty(RXPropertyIDs.Destination);
                var propertyErrorBag = (destinationProperty as IGetErrorBag)?.GetErrorBag();
                propertyErrorBag?.AddError(Constants.ErrorConstants.UndefinedError);
            }
        }

        private void CheckDWTInformations()
        {
            // Only channels whose flag was set are checked; the others keep their earlier
            // DwtInformationCheck value.
            for (int i = 0, n = this.CheckDWTInfoFlags.Length; i < n; ++i)
            {
                if (this.CheckDWTInfoFlags[i])
                {
                    this.CheckDWTInformation(i);
                }
            }
        }

        private void CheckDWTInformation(int channelIndex)
        {
            // Each missing input (profile, transmitter profile, or stored transmitter information)
            // returns without changing DwtInformationCheck.
            if (this.RXProfile == null)
            {
                return;
            }

            LoadSettingsTXProfile txProfile = this.RXProfile.TXProfileAt(channelIndex);
            if (txProfile == null)
            {
                return;
            }

            ITransmitterInformation localDWTInformation = txProfile.TransmitterInformation;
            if (localDWTInformation == null)
            {
                return;
            }

            // Refreshes the transmitter information from the device before reading it, so the
            // comparison uses current data.
            var rxChannel = this.Receiver.ChannelAt(channelIndex);

            // レシーバー/トランスミッターから最新のDWT情報情報を取得する
            if (rxChannel.UpdateTransmitterInformationsForOnline(true).Is(CommonError.Code.UndefinedError))
            {
                // A failed refresh is recorded in DeviceCheck as false; this channel's
                // DwtInformationCheck stays unchanged.
                this.DeviceInfo.PrepareResult.DeviceCheck = false;
                return;
            }

            ITransmitterInformation realDWTInformation = rxChannel.GetTransmitterInformation();

            // Only the flagged channel's transmitter result is written.
            this.RXPrepareResult.TXPrepareResults[channelIndex].DwtInformationCheck
                = CompareTransmitterInformations(localDWTInformation, realDWTInformation);
        }

        /// <summary>
        /// Returns false at the first mismatch, checking in this order: RF power, input level,
        /// attenuation step, attenuation maximum and minimum, LCF table, then phantom table.
        /// </summary>
        public static bool CompareTransmitterInformations(
            ITransmitterInformation localDwtInfo,
            ITransmitterInformation realDwtInfo)
        {
            // The stored RF power table may be longer than the real one, but not shorter; only the
            // real table's length is compared. For example, local {1,2,3} against real {1,2}
            // passes this step.
            if (localDwtInfo.RFPowerTable.Length < realDwtInfo.RFPowerTable.Length)
            {
                return false;
            }

            var rfPowerLength = realDwtInfo.RFPowerTable.Length;
            for (int i = 0; i < rfPowerLength; i++)
            {
                if (localDwtInfo.RFPowerTable[i] != realDwtInfo.RFPowerTable[i])
                {
                    return false;
                }
            }

            // Compared with != on the declared type.
            if (localDwtInfo.InputLevelTable != realDwtInfo.InputLevelTable)
            {
                return false;
            }

            if (localDwtInfo.AttStep != realDwtInfo.AttStep)
            {
                return false;
            }

            if (localDwtInfo.AttMax != realDwtInfo.AttMax)
            {
                return false;
            }

            if (localDwtInfo.AttMin != realDwtInfo.AttMin)
            {
                return false;
            }

            // Unlike the RF power table, the LCF tables must have exactly the same length.
            if (localDwtInfo.LcfTable.Length != realDwtInfo.LcfTable.Length)
            {
                return false;
            }

            var lcfLength = localDwtInfo.LcfTable.Length;
            for (int i = 0; i < lcfLength; i++)
            {
                if (localDwtInfo.LcfTable[i] != realDwtInfo.LcfTable[i])
                {
                    return false;
                }
            }

            // Only six local/real pairs fail: WHITE1–WHITE6, WHITE1–BLACK1, WHITE5–WHITE6,
            // WHITE5–BLACK1, WHITE6–WHITE5 and BLACK1–WHITE5. The rule is not symmetric: local
            // WHITE1 with real WHITE5 passes, but local WHITE6 with real WHITE5 fails.
            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE1
                && realDwtInfo.PhantomTable == (int)PHANTOM.WHITE5)
            {
                return true;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE1
                && realDwtInfo.PhantomTable == (int)PHANTOM.WHITE6)
            {
                return false;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE1
                && realDwtInfo.PhantomTable == (int)PHANTOM.BLACK1)
            {
                return false;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE5
                && realDwtInfo.PhantomTable == (int)PHANTOM.WHITE5)
            {
                return true;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE5
                && realDwtInfo.PhantomTable == (int)PHANTOM.WHITE6)
            {
                return false;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE5
                && realDwtInfo.PhantomTable == (int)PHANTOM.BLACK1)
            {
                return false;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE6
                && realDwtInfo.PhantomTable == (int)PHANTOM.WHITE5)
            {
                return false;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE6
                && realDwtInfo.PhantomTable == (int)PHANTOM.WHITE6)
            {
                return true;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.WHITE6
                && realDwtInfo.PhantomTable == (int)PHANTOM.BLACK1)
            {
                return true;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.BLACK1
                && realDwtInfo.PhantomTable == (int)PHANTOM.WHITE5)
            {
                return false;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.BLACK1
                && realDwtInfo.PhantomTable == (int)PHANTOM.WHITE6)
            {
                return true;
            }

            if (localDwtInfo.PhantomTable == (int)PHANTOM.BLACK1
                && realDwtInfo.PhantomTable == (int)PHANTOM.BLACK1)
            {
                return true;
            }

            // Every pair not listed above passes, including WHITE1 with WHITE1, local WHITE5 with
            // real WHITE1, and values outside the enum.
            return true;
        }

        /// <summary>
        /// Creates the backup only once. Through the RXSettingsBackup setter, this also gives each
        /// transmitter result its channel's transmitter settings.
        /// </summary>
        protected override void BackupSettings()
        {
            if (this.RXPrepareResult.RXSettingsBackup == null)
            {
                this.RXPrepareResult.RXSettingsBackup = this.Receiver.CreateSettings(true);
            }
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Phantom power tables of the transmitter types (PHANTOM_TABLE of the device-config files).
    /// </summary>
    internal enum PHANTOM
    {
        WHITE1 = 0,
        WHITE5 = 1,
        WHITE6 = 2,
        BLACK1 = 3,
    }
}
