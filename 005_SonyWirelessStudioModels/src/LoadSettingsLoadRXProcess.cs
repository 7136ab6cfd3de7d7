/*
 * Runs the load phase of load settings for one receiver after its preparation step. Execute first
 * skips everything when preparation recorded a connection error. Otherwise it builds one process
 * per property: a fixed list of receiver-wide properties, then one list per channel. It runs them
 * in that order with a short pause between commands and waits for the device status to refresh.
 * Then it verifies every process, copies successful values into the backup settings held by the
 * prepare result, and reports Error if any process failed. Abort can be called from another
 * thread; the flag is checked between commands and before verification.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using IReceiver = Sony.WirelessStudio.Models.Internal.IReceiver;
using IDevice = Sony.WirelessStudio.Models.Internal.IDevice;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ロードセッティングのデバイスロードプロセス処理を提供するクラスです。
    /// </summary>
    internal class LoadSettingsLoadRXProcess : LoadSettingsLoadProcess, IAbortable
    {
        #region Constructor

        /// <summary>
        /// 指定されたパラメータを使って、
        /// <see cref="Sony.WirelessStudio.Models.LoadSettingsLoadRXProcess"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="receiver">ロードセッティングの対象となるレシーバー。</param>
        /// <param name="settings">ロードセッティングの対象となる設定情報。</param>
        /// <param name="prepareResult">
        /// ロードセッティングのセットアップ結果を保持しているオブジェクト。
        /// </param>
        /// <param name="txTargetExistFlags">
        /// 各トランスミッターのロードセッティングプロセスが必要かどうかを保持する配列。
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// receiver が null です。または、
        /// settings が null です。または、
        /// prepareResult が null です。または、
        /// txTargetExistFlags が null です。
        /// </exception>
        internal LoadSettingsLoadRXProcess(
            IReceiver receiver,
            IReceiverSettings settings,
            LoadSettingsRXPrepareResult prepareResult,
            bool[] txTargetExistFlags)
            : base(receiver as IDevice)
        {
            // All four arguments are required; the first null one found, in parameter order,
            // raises the exception.
            if (receiver == null)
            {
                throw new ArgumentNullException("receiver");
            }

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (prepareResult == null)
            {
                throw new ArgumentNullException("prepareResult");
            }

            if (txTargetExistFlags == null)
            {
                throw new ArgumentNullException("txTargetExistFlags");
            }

            this.Receiver = receiver;
            this.Settings = settings;
            this.PrepareResult = prepareResult;
            // Copies the flags into a new array, so changes the caller makes to its own array
            // afterwards do not change which channels get an encryption process.
            this.TXTargetExistFlags = new bool[txTargetExistFlags.Length];
            txTargetExistFlags.CopyTo(this.TXTargetExistFlags, 0);

            // The target name is read once, at construction, and does not follow later renames of
            // the receiver.
            this.TargetName = receiver.Name;

            // Starts empty; MakePropertyProcesses adds one array per channel, in channel-index
            // order, which ReplaceBackupSettingsWithSuceededSettings relies on to pair each array
            // with a backup channel.
            this.ChannelPropertyProcessesList = new List<LoadSettingsLoadPropertyProcess[]>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// 本プロセスの中断要求状況を取得または設定します。
        /// </summary>
        private bool IsAborted
        {
            // Locked because Abort may set the flag from a different thread than the one running
            // Execute.
            get { lock (this) return this.isAborted; }
            set { lock (this) this.isAborted = value; }
        }

        /// <summary>
        /// ロードセッティングの対象となるレシーバーを取得または設定します。
        /// </summary>
        private IReceiver Receiver { get; }

        /// <summary>
        /// ロードセッティングの対象となる設定情報を取得または設定します。
        /// </summary>
        private IReceiverSettings Settings { get; }

        /// <summary>
        /// ロードセッティングのセットアップ結果を取得または設定します。
        /// </summary>
        private LoadSettingsRXPrepareResult PrepareResult { get; }

        /// <summary>
        /// 各トランスミッターのロードセッティングプロセスが必要かどうかを保持する配列を取得または設定します。
        /// </summary>
        private bool[] TXTargetExistFlags { get; }

        /// <summary>
        /// バックアップの設定情報を取得します。
        /// </summary>
        private ReceiverSettings BackupSettings => this.PrepareResult.RXSettingsBackup;

        /// <summary>
        /// 共通プロパティ単位のロードプロセスを取得または設定します。
        /// </summary>
        private LoadSettingsLoadPropertyProcess[] CommonPropertyProcesses { get; set; }

        /// <summary>
        /// チャンネル毎のプロパティ単位のロードプロセスを取得します。
        /// </summary>
        private List<LoadSettingsLoadPropertyProcess[]> ChannelPropertyProcessesList { get; }

        /// <summary>
        /// ロード処理における、コマンド間のインターバルを取得します。
        /// </summary>
        private static int CommandInterval => 10;

        /// <inheritdoc/>
        public override string TargetName { get; }

        #endregion

        #region Methodds

        /// <inheritdoc/>
        public override TaskResultCode Execute()
        {
            // Execute runs these steps in order: build processes, execute, fixed wait, status
            // wait, verify, update backup, compute result.
            Log.InfoFormat("Enter {0}", this.Receiver);

            // A connection error recorded during preparation ends the load here with Complete,
            // before any process is built. A null Errors array does not stop the load.
            if (this.PrepareResult.Errors != null
                && this.PrepareResult.Errors.Is(CommonError.Code.ConnectionError))
            {
                return TaskResultCode.Complete;
            }

            // Processes are always built, even if Abort was already called;
            // ExecutePropertyProcesses is the first step that checks the flag.
            this.MakePropertyProcesses();

            Log.Info("ExecutePropertyProcesses");
            this.ExecutePropertyProcesses();

            Log.Info("WaitStatusPollingTime");
            // A fixed one-second pause before the status wait starts.
            this.WaitForPollingInterval();

            Log.Info("WaitUntilDeviceStatusUpdated");
            // The flag is reset to false just before the wait. A timeout is only logged, and
            // verification still runs on whatever status the device has reported.
            this.DeviceStatusUpdated = false;
            if (!this.WaitUntilDeviceStatusUpdated(20, 50))
            {
                Log.Warn("WaitUntilDeviceStatusUpdated[Timeout]");
            }

            Log.Info("VerifyPropertyProcesses");
            // Verification and the backup update both run even after an abort. The result code is
            // still computed from the process states as they stand.
            this.VerifyPropertyProcesses();

            this.ReplaceBackupSettingsWithSuceededSettings();

            TaskResultCode resultCode = this.GetResultCode();
            Log.InfoFormat("Leave {0}", resultCode);
            return resultCode;
        }

        private void WaitForPollingInterval()
        {
            // The duration is fixed at 1000 ms and is not taken from the device or the settings.
            var msec = 1000;
            Log.InfoFormat("[{0}]ms Waiting..", msec);
            System.Threading.Thread.Sleep(msec);
        }

        /// <inheritdoc/>
        public void Abort()
        {
            // Only raises the flag. Whatever is already running finishes first; the next check
            // between commands stops the loop.
            this.IsAborted = true;
        }

        /// <summary>
        /// プロパティ単位のプロセスを作成します。
        /// </summary>
        private void MakePropertyProcesses()
        {
            // Shared option object for the band and diversity properties below (BandBlock,
            // UtilityBand, DiversitySetting) and for each channel's ReceiverBand; every other
            // property is created without it. The receiver-wide processes run in the order of this
            // array, starting with antenna attenuation.
            var poweOns = new LoadDevicePropertySettingOption(true);

            // 共通設定
            this.CommonPropertyProcesses = new LoadSettingsLoadPropertyProcess[]
            {
                // アンテナアッテネーター
                new LoadSettingsLoadAntAttProcess(this.Receiver, this.Settings),

                // アンテナ出力
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.AntDCOut,
                    this.Settings.AntDCOut.Value),

                // ワードクロック・タイムコード
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.WordSync,
                    this.Settings.WordSync.Value),

                // レシーバー名称
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.ReceiverName,
                    this.Settings.ReceiverName.Value),

                // Delay Adjust
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.DelayAdjust,
                    this.Settings.DelayAdjust.Value),

                // 共通設定（Band）
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.BandBlock,
                    this.Settings.BandBlock.Value.Code,
                    poweOns),

                // 共通設定（Band）
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.UtilityBand,
                    this.Settings.Band.Value.Code,
                    poweOns),

                // Alert Function
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.AlertFunctionSetting,
                    this.Settings.AlertFunctionSetting.Value),

                // QL Sensitivity
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.QLSensitivity,
                    this.Settings.QLSensitivity.Value),

                // Dante ID
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.DanteID,
                    this.Settings.DanteID.Value),

                // Diversity Settings
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.DiversitySetting,
                    this.Settings.DiversitySetting.Value,
                    poweOns),

                // Monitoring Mode
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.MonitoringMode,
                    this.Settings.MonitoringMode.Value),

                // SUBOUT SELECT
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.SuboutSelect,
                    this.Settings.SuboutSelect.Value),

                // Setting Lock
                CreateStandardPropertyProcess(
                    this.Receiver,
                    RXPropertyIDs.RXSettingLock,
                    this.Settings.RXSettingLock.Value),
            };

            // チャンネル毎の設定
            for (int i = 0; i < this.Receiver.NumberOfChannels; ++i)
            {
                // The channel count comes from the receiver, and the same index is used for the
                // settings. This assumes the settings hold at least NumberOfChannels channel
                // entries.
                IReceiverChannel rxChannel = this.Receiver.ChannelAt(i);
                IReceiverChannelSettings rxChannelSettings = this.Settings.ChannelSettingsAt(i);

                var propertyProcesses = new List<LoadSettingsLoadPropertyProcess>();

                // band
                {
                    // Each channel's band is loaded first in its list, so it is applied before the
                    // group and channel process that follows.
                    propertyProcesses.Add(
                        CreateStandardPropertyProcess(
                            rxChannel,
                            RXPropertyIDs.ReceiverBand,
                            rxChannelSettings.Band.Value.Code,
                            poweOns));
                }

                // Group and Channel
                propertyProcesses.Add(
                    new LoadSettingsLoadGroupAndChannelProcess(
                        rxChannel,
                        rxChannelSettings,
                        GetProperBandProperty(this.Settings, i).Value.Code));

                // Codec Mode
                propertyProcesses.Add(
                    CreateStandardPropertyProcess(
                        rxChannel,
                        RXPropertyIDs.CodecMode,
                        rxChannelSettings.CodecMode.Value));

                // Analog Output Level
                propertyProcesses.Add(
                    CreateStandardPropertyProcess(
                        rxChannel,
                        RXPropertyIDs.AnalogOutputLevel,
                        rxChannelSettings.AnalogOutputLevel.Value));

                // 不平衡出力レベル調整
                propertyProcesses.Add(
                    CreateStandardPropertyProcess(
                        rxChannel,
                        RXPropertyIDs.UnbalOutAtt,
                        rxChannelSettings.UnbalOutAtt.Value));

                // アース接続切替
                propertyProcesses.Add(
                    CreateStandardPropertyProcess(
                        rxChannel,
                        RXPropertyIDs.GroundLift,
                        rxChannelSettings.GroundLift.Value));

                // AFOutput
                propertyProcesses.Add(
                    CreateStandardPropertyProcess(
                        rxChannel,
                        RXPropertyIDs.AFOutput,
                        rxChannelSettings.AFOutput.Value));

                // Output 1 Level
                propertyProcesses.Add(
                    CreateStandardPropertyProcess(
                        rxChannel,
                        RXPropertyIDs.Output1Level,
                        rxChannelSettings.Output1Level.Value));

                // Channel Label ( RX Channel)
                propertyProcesses.Add(
                    CreateStandardPropertyProcess(
                        rxChannel,
                        RXPropertyIDs.ChannelLabel,
                        rxChannelSettings.ChannelLabel.Value));

                // RF REMOTE
                propertyProcesses.Add(
                    CreateStandardPropertyProcess(
                        rxChannel,
                        RFRemotePropertyIDs.RFRemote,
                        rxChannelSettings.RMSetting.Value));

                // 暗号化処理のプロセスはTXがないチャンネルで行う
                if (!(((i < this.TXTargetExistFlags.Length) ? this.TXTargetExistFlags[i] : false)))
                {
                    // Reached when the channel has no transmitter flag set, or lies beyond the end
                    // of the flag array. For example, with flags {true, false} on a four-channel
                    // receiver, channels 1, 2 and 3 get an encryption process and channel 0 does
                    // not.
                    propertyProcesses.Add(new LoadSettingsLoadEncryptionProcess(rxChannel, rxChannelSettings));
                }

                // Added even when a channel produces only the ten standard processes, so the list
                // index always equals the channel index.
                this.ChannelPropertyProcessesList.Add(propertyProcesses.ToArray());

                // The power switch state is only logged, for this model alone; it does not change
                // which processes are built.
                if (this.Receiver.Model == DeviceModel.DWR_P01DN)
                {
                    var isPowerSwOn = this.Receiver.Status.CommonStatus.IsPowerSwOn(rxChannel.ChannelIndex) ? "ON" : "OFF";
                    Log.Info($"PowerSwitch=" + isPowerSwOn + ": " + rxChannel.ToIdentifiedString());
                }
            }
        }

        /// <summary>
        /// Infers TValue from the value passed, so each property keeps its own type; additionalInfo
        /// stays null unless an option such as the power-on option is given.
        /// </summary>
        private static LoadSettingsLoadStandardPropertyProcess<TValue> CreateStandardPropertyProcess<TValue>(
            IDevicePropertyBag devicePropertyBag,
            string propertyID,
            TValue value,
            object additionalInfo = null)
        {
            return new LoadSettingsLoadStandardPropertyProcess<TValue>(devicePropertyBag, propertyID, value,
                additionalInfo);
        }

        /// <summary>
        /// プロパティ単位のプロセスを実行します。
        /// </summary>
        private void ExecutePropertyProcesses()
        {
            // An abort before this point skips every command.
            if (this.IsAborted)
            {
                return;
            }

            // A single flag passed by reference through all processes, common ones first and then
            // the channels. A value set by one process is seen by every later one for the rest of
            // the run.
            var waitBlockChannels = false;
            // 共通設定の実行
            foreach (LoadSettingsLoadPropertyProcess commonLoadPropertyProcess in this.CommonPropertyProcesses)
            {
                // Each process is checked for abort only after it finishes, so at most one command
                // is sent after Abort is called.
                commonLoadPropertyProcess.Execute(ref waitBlockChannels);

                if (this.IsAborted)
                {
                    return;
                }

                // A pause of CommandInterval (10 ms) follows each command, including the last one.
                Thread.Sleep(CommandInterval);
            }

            // チャンネル毎の設定の実行
            foreach (LoadSettingsLoadPropertyProcess[] receiverChannelLoadPropertyProcess in
                this.ChannelPropertyProcessesList)
            {
                foreach (LoadSettingsLoadPropertyProcess loadPropertyProcess in receiverChannelLoadPropertyProcess)
                {
                    loadPropertyProcess.Execute(ref waitBlockChannels);

                    if (this.IsAborted)
                    {
                        return;
                    }

                    Thread.Sleep(CommandInterval);
                }
            }
        }

        /// <summary>
        /// プロパティ単位のプロセスを検証します。
        /// </summary>
        private void VerifyPropertyProcesses()
        {
            // After an abort nothing is verified and no error bags are filled. The later backup
            // update and result code then see whatever state the processes reached.
            if (this.IsAborted)
            {
                return;
            }

            // 共通設定の検証
            foreach (LoadSettingsLoadPropertyProcess commonLoadPropertyProcess in this.CommonPropertyProcesses)
            {
                // Every process is verified before any error is written to a bag: two separate
                // passes, in the same common-then-channel order.
                commonLoadPropertyProcess.Verify();
            }

            // チャンネル毎の設定の検証
            foreach (LoadSettingsLoadPropertyProcess[] receiverChannelLoadPropertyProcess in this.ChannelPropertyProcessesList)
            {
                foreach (LoadSettingsLoadPropertyProcess loadPropertyProcess in receiverChannelLoadPropertyProcess)
                {
                    loadPropertyProcess.Verify();
                }
            }

            // 共通設定の表示エラー情報の設定
            foreach (LoadSettingsLoadPropertyProcess commonLoadPropertyProcess in this.CommonPropertyProcesses)
            {
                // The second pass only begins once every Verify call has returned.
                commonLoadPropertyProcess.SetErrorToBagIfNecessary();
            }

            // チャンネル毎の設定の表示エラー情報の設定
            foreach (LoadSettingsLoadPropertyProcess[] receiverChannelLoadPropertyProcess in this.ChannelPropertyProcessesList)
            {
                foreach (LoadSettingsLoadPropertyProcess loadPropertyProcess in receiverChannelLoadPropertyProcess)
                {
                    loadPropertyProcess.SetErrorToBagIfNecessary();
                }
            }
        }

        /// <summary>
        /// 成功している設定編集プロセスから<see cref="Settings"/> を <see cref="BackupSettings"/> に反映します。
        /// </summary>
        private void ReplaceBackupSettingsWithSuceededSettings()
        {
            // Without a backup, nothing is copied, including Destination.
            if (this.BackupSettings == null)
            {
                return;
            }

            // 共通設定の反映
            foreach (LoadSettingsLoadPropertyProcess commonLoadPropertyProcess in this.CommonPropertyProcesses)
            {
                commonLoadPropertyProcess.ReplaceBackupSetting(this.BackupSettings);
            }

            // チャンネル毎の設定の反映
            var channelIndex = 0;
            foreach (LoadSettingsLoadPropertyProcess[] receiverChannelLoadPropertyProcess in this.ChannelPropertyProcessesList)
            {
                // The backup channel index advances with each array in the list, so the list must
                // stay in channel order. The backup must have at least as many channels as the
                // list.
                ReceiverChannelSettings backupRxSettings = this.BackupSettings.ChannelSettingsAt(channelIndex);

                foreach (LoadSettingsLoadPropertyProcess loadPropertyProcess in receiverChannelLoadPropertyProcess)
                {
                    loadPropertyProcess.ReplaceBackupSetting(backupRxSettings);
                }

                ++channelIndex;
            }

            // Destination is copied from the applied settings unconditionally, after all
            // per-property replacements.
            this.BackupSettings.Destination = this.Settings.Destination;
        }

        /// <summary>
        /// 設定編集プロセス結果集合から結果コードを取得します。
        /// </summary>
        /// <returns>
        /// すべての設定編集プロセスが成功していた場合は <see cref="TaskResultCode.Complete"/> 。
        /// 一つでも失敗していた場合は <see cref="TaskResultCode.Error"/> 。
        /// </returns>
        private TaskResultCode GetResultCode()
        {
            // 共通設定の結果
            foreach (LoadSettingsLoadPropertyProcess commonLoadPropertyProcess in this.CommonPropertyProcesses)
            {
                // Common failures are checked first, and the first failing process found ends the
                // scan with Error.
                if (commonLoadPropertyProcess.IsFailure)
                {
                    return TaskResultCode.Error;
                }
            }

            // チャンネル毎の設定の結果
            foreach (LoadSettingsLoadPropertyProcess[] receiverChannelLoadPropertyProcess in this.ChannelPropertyProcessesList)
            {
                foreach (LoadSettingsLoadPropertyProcess loadPropertyProcess in receiverChannelLoadPropertyProcess)
                {
                    if (loadPropertyProcess.IsFailure)
                    {
                        return TaskResultCode.Error;
                    }
                }
            }

            // Reached only when no process reports IsFailure, which also covers a receiver with
            // zero channels.
            return TaskResultCode.Complete;
        }

        /// <summary>
        /// 振り分け後の帯域を取得します。
        /// </summary>
        /// <param name="receiverSettings">
        /// レシーバー設定(設定表示中の設定とするか、装置の設定とするかは、呼び出し元が決める事とする。)
        /// </param>
        /// <param name="channelIndex">
        /// チャンネルインデックス。
        /// </param>
        /// <returns>
        /// 対象チャンネルの帯域が　No Funtionなら UHF 帯域を、
        /// No Function でないならそのチャンネルの帯域を返します。
        /// </returns>
        private static IDeviceProperty<BandInfo>
            GetProperBandProperty(IReceiverSettings receiverSettings, int channelIndex)
        {
            // For example, if channel 2's band is marked No Function, channel 2's group and
            // channel process gets the receiver-wide band code instead of the channel's own.
            IReceiverChannelSettings receiverChannelSettings = receiverSettings.ChannelSettingsAt(channelIndex);
            if (!receiverChannelSettings.Band.IsNoFunction)
            {
                return receiverChannelSettings.Band;
            }

            // The receiver-level Band property is used as the fallback whenever the channel band
            // reports IsNoFunction.
            return receiverSettings.Band;
        }

        #endregion

        #region Fields

        /// <summary>ログのインスタンスを保持するためのフィールド定義です。</summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 本プロセスの中断要求状況を保持するためのフィールド定義です。
        /// </summary>
        private bool isAborted;

        #endregion
    }
}
