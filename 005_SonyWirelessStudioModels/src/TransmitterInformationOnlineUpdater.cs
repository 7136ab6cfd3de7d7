/*
 * In online mode, reads transmitter information from the receiver with get_DWT_INFORMATION for
 * this channel and stores it in the transmitter information bag. The read is not done at once:
 * when the channel's RM setting goes from Off to On, a timer is started with a delay that depends
 * on the device model, and its Elapsed handler stops it and calls Update. Any bag change or change
 * of type or band Value rebuilds TransmitterInformationForFile from the bag and the current codes.
 * RM handling and timer expiry share one lock, and Cleanup detaches every handler, then stops and
 * closes the timer.
 */
using System;
using System.Timers;
using Sony.WirelessStudio.Toolkit;
using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;
using Utilities = Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// 送信機の情報に関するクラス。
    /// </summary>
    internal class TransmitterInformationOnlineUpdater : TransmitterInformationUpdaterImpl
    {
        private static readonly log4net.ILog
            Log = Utilities.LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Guards CurrentRMSetting and starting and stopping the timer, because Elapsed runs on a
        /// thread-pool thread while RM changes arrive from the status object.
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>   コンストラクタ。 </summary>
        /// <param name="transmitterInfoBag">送信機情報</param>
        public TransmitterInformationOnlineUpdater(
            ITransmitterInformationBag transmitterInfoBag,
            ModelInterfaces.IReceiverCommand receiverCommand,
            ModelInterfaces.IReceiverStatus receiverStatus,
            ModelInterfaces.IReceiverChannelStatus receiverChannelStatus,
            ModelInterfaces.IDeviceProperty<ModelInterfaces.TransmitterTypeInfo> transmitterTypeProperty,
            ModelInterfaces.IDeviceProperty<ModelInterfaces.BandInfo> bandProperty)
            : base(transmitterInfoBag, receiverStatus)
        {
            if (receiverCommand == null) { throw new ArgumentNullException("receiverCommand"); }
            if (receiverChannelStatus == null) { throw new ArgumentNullException("receiverChannelStatus"); }
            if (transmitterTypeProperty == null) { throw new ArgumentNullException("transmitterTypeProperty"); }
            if (bandProperty == null) { throw new ArgumentNullException("bandProperty"); }

            ReceiverCommand = receiverCommand;
            ReceiverChannelStatus = receiverChannelStatus;
            TransmitterTypeProperty = transmitterTypeProperty;
            BandProperty = bandProperty;

            // Seeded from the current RM setting, so the first change is compared with the real
            // earlier state rather than a default.
            CurrentRMSetting = receiverChannelStatus.RmStatus.Setting;

            // The timer's Elapsed handler stops it before calling Update, so each start results in
            // a single fetch even though the timer repeats by default.
            UpdateTimer = new Timer();
            UpdateTimer.Elapsed += UpdateTimer_Elapsed;

            PropertyChangedEventHelper.Observe(
                ReceiverChannelStatus.RmStatus,
                ReceiverChannelRmStatus_PropertyChanged);

            PropertyChangedEventHelper.Observe(TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);
            PropertyChangedEventHelper.Observe(BandProperty, BandProperty_PropertyChanged);

            TransmitterInformationBag.TransmitterInformationChanged += TransmitterInformationBag_TransmitterInformationChanged;
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(
                ReceiverChannelStatus.RmStatus,
                ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(BandProperty, BandProperty_PropertyChanged);
            TransmitterInformationBag.TransmitterInformationChanged -= TransmitterInformationBag_TransmitterInformationChanged;

            // The Elapsed handler is removed before Stop and Close, so a late tick does not reach
            // Update.
            UpdateTimer.Elapsed -= UpdateTimer_Elapsed;
            UpdateTimer.Stop();
            UpdateTimer.Close();

            base.Cleanup();
        }

        #region private
        private ModelInterfaces.IReceiverCommand ReceiverCommand { get; }
        private ModelInterfaces.IReceiverChannelStatus ReceiverChannelStatus { get; }

        /// <summary>
        /// The channel index is read from the status on each access, not cached.
        /// </summary>
        private int ReceiverChannelIndex => ReceiverChannelStatus.ChannelIndex;

        private ModelInterfaces.IDeviceProperty<ModelInterfaces.TransmitterTypeInfo> TransmitterTypeProperty { get; }
        private ModelInterfaces.IDeviceProperty<ModelInterfaces.BandInfo> BandProperty { get; }

        /// <summary>
        /// 現在のRM状態の設定値
        /// </summary>
        private RMSetting CurrentRMSetting { get; set; }

        /// <summary>   送信機のユーザー登録情報を取得するタイマー。 </summary>
        private Timer UpdateTimer { get; }

        /// <summary>   待機時間[msec]を取得する。 </summary>
        private double WaitInterval => ReceiverStatus.DeviceModel == DeviceModel.DWR_R01D ? 500d : 1d;


        public override void Update()
        {
            // Offline and every other non-Online mode skip the device query.
            if (ReceiverStatus.RunningMode != ModelInterfaces.RunningMode.Online) { return; }

            // ToIdentifiedString may return null; an empty string is logged then.
            Log.Info(ReceiverChannelStatus.ToIdentifiedString() ?? "");

            // Synchronous query to the receiver for this channel; a null reply leaves the bag
            // unchanged and is logged as a warning.
            var info = ReceiverCommand.get_DWT_INFORMATION(ReceiverChannelIndex);
            if (info == null)
            {
                Log.WarnFormat("get_DWT_INFORMATION: Channel={0}", ReceiverChannelIndex);
                return;
            }

            // The raw reply is converted by TransmitterInformationUtility before it replaces the
            // bag's information.
            TransmitterInformationBag.TransmitterInformation =
                Utilities.TransmitterInformationUtility.Create(info);
        }

        private void UpdateTransmitterInformationForFile()
        {
            // Only online mode rebuilds the file copy; offline mode leaves it to the offline
            // updater.
            if (ReceiverStatus.RunningMode != ModelInterfaces.RunningMode.Online) { return; }

            // Combines the bag's current information with the current type and band codes; type or
            // band changes alone refresh this without querying the device.
            ITransmitterInformation info = Utilities.TransmitterInformationUtility.GetTransmitterInformationForFile(
                TransmitterInformationBag.TransmitterInformation,
                TransmitterTypeProperty.Value.Code,
                BandProperty.Value.Code);

            (ReceiverChannelStatus as Internal.IReceiverChannelStatus).TransmitterInformationForFile = info;
        }

        /// <summary>
        /// 指定した時間が経過するのを待ってから、送信機のユーザー登録情報を更新する。
        /// </summary>
        /// <param name="interval">
        /// 時間[msec]
        /// </param>
        private void UpdateWithTimer(double interval)
        {
            // The interval is logged in milliseconds together with the channel identity.
            Log.Info($"Interval={interval}msec: " + ReceiverChannelStatus.ToIdentifiedString());

            // Stopping a running timer and starting it again restarts the countdown: on DWR_R01D,
            // an Off-to-On change at 0 ms schedules a fetch at 500 ms, and a second one at 300 ms
            // moves it to 800 ms.
            if (UpdateTimer.Enabled)
            {
                UpdateTimer.Stop();
            }

            UpdateTimer.Interval = interval;
            UpdateTimer.Start();
        }

        /// <summary>
        /// 受信機(ChannelIndex)のRM状態が変化した場合の処理
        /// </summary>
        private void OnRMSettingChanged()
        {
            // Shares the lock with UpdateTimer_Elapsed, so a restart cannot interleave with a
            // firing timer.
            lock (_sync)
            {
                // The new setting is stored before the checks, so later changes are compared with
                // it even when nothing is scheduled.
                RMSetting oldRMSetting = CurrentRMSetting;

                RMSetting newRMSetting = ReceiverChannelStatus.RmStatus.Setting;
                CurrentRMSetting = newRMSetting;

                // RMの設定=ONの場合のみ、送信機情報を更新する
                if (newRMSetting != RMSetting.On)
                {
                    // For example On to Off stores Off and returns; the next Off to On then
                    // schedules a fetch.
                    return;
                }

                // Only a change from Off to On schedules a fetch; reaching On from any other
                // setting, or On to On, does not.
                if (oldRMSetting == RMSetting.Off)
                {
                    UpdateWithTimer(WaitInterval);
                }
            }
        }

        private void ReceiverChannelRmStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to the RM Setting are handled; other RM status properties are ignored.
            if (e.PropertyName == "Setting")
            {
                OnRMSettingChanged();
            }
        }

        private void TransmitterInformationBag_TransmitterInformationChanged(object sender, EventArgs e)
        {
            UpdateTransmitterInformationForFile();
        }

        private void TransmitterTypeProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Type changes only refresh the file copy; they never trigger a device query.
                UpdateTransmitterInformationForFile();
            }
        }

        private void BandProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Same as the type handler: band changes refresh only the file copy.
                UpdateTransmitterInformationForFile();
            }
        }

        /// <summary>   送信機ユーザー登録情報更新タイマー 経過時の処理。 </summary>
        /// <remarks>
        /// 既に更新タイマーが停止している場合は更新しない。
        /// </remarks>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Update runs while this lock is held, so RM changes wait until the device query
            // returns.
            lock (_sync)
            {
                // Ignores ticks from any timer other than this instance's.
                if (sender != UpdateTimer) { return; }

                // A tick that arrives after the timer was stopped, for example by Cleanup or by a
                // restart, is skipped; stopping before Update prevents a repeat tick.
                if (UpdateTimer.Enabled)
                {
                    UpdateTimer.Stop();
                    Update();
                }
            }
        }
        #endregion private
    }
}
