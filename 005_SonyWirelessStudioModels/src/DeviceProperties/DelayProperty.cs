/*
 * Computes the read-only delay information for a two-channel receiver and keeps it current.
 * Initialize subscribes to the receiver status, its common status, the delay-adjust property and
 * each channel's status, RxStatus and Metadata, then calculates Value once; every relevant change
 * recalculates the whole value. The result is DelayInfo.Invalid unless the receiver is online and
 * alive. Otherwise, each channel's info is built from its own codec, metadata and measured delays
 * paired with those of the other channel, and DelayUtility combines them. Cleanup removes the same
 * subscriptions, and the property always reports itself as disabled.
 */
using System;
using System.ComponentModel;

using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// 遅延量プロパティ。
    /// </summary>
    internal class DelayProperty
        : ObservableObject
        , IDeviceProperty<DelayInfo>, IInitialize, GalaSoft.MvvmLight.ICleanup
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public DelayProperty(
            IReceiverStatus receiverStatus,
            IDeviceProperty<bool> delayAdjustProperty)
        {
            // Both sources are required; the delay-adjust property supplies the flag passed to
            // every calculation.
            if (receiverStatus == null)
            {
                throw new ArgumentNullException(nameof(receiverStatus));
            }

            if (delayAdjustProperty == null)
            {
                throw new ArgumentNullException(nameof(delayAdjustProperty));
            }

            ReceiverStatus = receiverStatus;
            DelayAdjustProperty = delayAdjustProperty;
        }
        #endregion

        #region プライベートプロパティ
        private IReceiverStatus ReceiverStatus { get; }
        private IDeviceProperty<bool> DelayAdjustProperty { get; }
        #endregion

        #region インターフェース: IInitialize
        /// <inheritdoc/>
        public void Initialize()
        {
            // デバイスステータスの変更を監視する。
            PropertyChangedEventHelper.Observe(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(DelayAdjustProperty, DelayAdjustProperty_PropertyChanged);

            // チャンネルステータスを走査し、監視対象とする。
            var numberOfChannels = ReceiverStatus.NumberOfChannels;
            // Every channel reported by NumberOfChannels is observed, although the calculation
            // itself reads only channels 0 and 1.
            for (int i = 0; i < numberOfChannels; ++i)
            {
                var channelStatus = ReceiverStatus.ChannelStatusAt(i);
                PropertyChangedEventHelper.Observe(channelStatus, ReceiverChannelStatus_PropertyChanged);
                PropertyChangedEventHelper.Observe(channelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged);
                PropertyChangedEventHelper.Observe(channelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged);
            }

            // 遅延量を更新する。
            UpdateValue();
        }
        #endregion

        #region インターフェース: ICleanup
        /// <inheritdoc/>
        public void Cleanup()
        {
            // デバイスステータスの変更を監視しない。
            PropertyChangedEventHelper.Unobserve(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(DelayAdjustProperty, DelayAdjustProperty_PropertyChanged);

            // チャンネルステータスを走査し、監視対象から外す。
            var numberOfChannels = ReceiverStatus.NumberOfChannels;
            // Walks the channels again to remove each handler added in Initialize.
            for (int i = 0; i < numberOfChannels; ++i)
            {
                var channelStatus = ReceiverStatus.ChannelStatusAt(i);
                PropertyChangedEventHelper.Unobserve(channelStatus, ReceiverChannelStatus_PropertyChanged);
                PropertyChangedEventHelper.Unobserve(channelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged);
                PropertyChangedEventHelper.Unobserve(channelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged);
            }
        }
        #endregion

        #region インターフェース: IDeviceProperty
        /// <inheritdoc/>
        public bool IsEnabled => false;

        /// <inheritdoc/>
        public bool IsNoFunction => false;

        /// <inheritdoc/>
        public bool IsNoData => false;
        #endregion

        #region インターフェース: IDeviceProperty<T>
        /// <inheritdoc/>
        public DelayInfo Value
        {
            get
            {
                lock (this)
                {
                    return value;
                }
            }
            // The setter is public, but Initialize and the change handlers replace the value
            // through UpdateValue. A DelayInfo equal by its != operator raises no event, and the
            // event is raised outside the lock.
            set
            {
                var raiseRequired = false;

                lock (this)
                {
                    if (this.value != value)
                    {
                        this.value = value;
                        raiseRequired = true;
                    }
                }

                if (raiseRequired)
                {
                    RaisePropertyChanged(nameof(this.Value));
                }
            }
        }

        /// <summary>
        /// 遅延量プロパティの値を更新する。
        /// </summary>
        private void UpdateValue()
        {
            // Reads RunningMode and DelayAdjustProperty.Value at call time, so the result reflects
            // the state at the moment a watched property changes.
            Value = MakeDelayInfo(
                ReceiverStatus,
                ReceiverStatus.RunningMode == RunningMode.Online,
                DelayAdjustProperty.Value);
        }

        private static DelayInfo MakeDelayInfo(
            IReceiverStatus receiverStatus, bool onlineMode, bool delayAdjust)
        {
            // オフラインモードなら無効な値
            if (onlineMode != true)
            {
                // Offline takes precedence: an offline receiver yields Invalid without checking
                // Alive or any channel.
                return DelayInfo.Invalid;
            }

            if (receiverStatus.Alive == false)
            {
                return DelayInfo.Invalid;
            }

            // Each channel is computed against the other: channel 0 with 1 as its opposite, and
            // channel 1 with 0. The receiver must therefore expose at least two channel statuses.
            return new DelayInfo(
                MakeChannelDelayInfo(receiverStatus, 0, 1, delayAdjust),
                MakeChannelDelayInfo(receiverStatus, 1, 0, delayAdjust));
        }

        private static ChannelDelayInfo MakeChannelDelayInfo(
            IReceiverStatus receiverStatus, int channelIndex, int oppositeChannelIndex, bool delayAdjust)
        {
            var deviceModel = receiverStatus.DeviceModel;
            var common = receiverStatus.CommonStatus;

            // Each channel has two codec inputs, the RX status codec mode (chosen by model) and
            // the metadata CODEC VERSION string, and both go to DelayUtility.
            var chCodecMode = CodecModeFromRXStatus(receiverStatus.ChannelStatusAt(channelIndex).RxStatus, deviceModel);
            var chmetadataCodecVersion = CodecModeFromMetadataCodecVersion(receiverStatus.ChannelStatusAt(channelIndex).Metadata.CodecVersion);
            var chMetaSync = receiverStatus.ChannelStatusAt(channelIndex).Metadata.MetaSync;

            // Delays are taken in whole milliseconds, digital and analog separately.
            var delaySample = receiverStatus.ChannelStatusAt(channelIndex).DelaySample;
            int chDigitalDelay = delaySample.DigitalDelayMilliSecond;
            int chAnalogDelay = delaySample.AnalogDelayMilliSecond;

            // The opposite channel's values are gathered the same way, since the result for one
            // channel depends on the other.
            var oppositeCodecMode = CodecModeFromRXStatus(receiverStatus.ChannelStatusAt(oppositeChannelIndex).RxStatus, deviceModel);
            var oppositemetadataCodecVersion = CodecModeFromMetadataCodecVersion(receiverStatus.ChannelStatusAt(oppositeChannelIndex).Metadata.CodecVersion);
            var oppositeMetaSync = receiverStatus.ChannelStatusAt(oppositeChannelIndex).Metadata.MetaSync;

            var oppositeDelaySample = receiverStatus.ChannelStatusAt(oppositeChannelIndex).DelaySample;
            int oppositeDigitalDelay = oppositeDelaySample.DigitalDelayMilliSecond;
            int oppositeAnalogDelay = oppositeDelaySample.AnalogDelayMilliSecond;

            // DWR_P01DN uses its own calculation, which also receives the power switch state of
            // both channels; every other model ignores the power switches.
            if (receiverStatus.DeviceModel == DeviceModel.DWR_P01DN)
            {
                return DelayUtility.MakeChannelDelayInfo_P01DN(
                    delayAdjust,
                    chMetaSync,
                    chCodecMode,
                    chmetadataCodecVersion,
                    chDigitalDelay,
                    chAnalogDelay,
                    common.IsPowerSwOn(channelIndex),
                    oppositeMetaSync,
                    oppositeCodecMode,
                    oppositemetadataCodecVersion,
                    oppositeDigitalDelay,
                    oppositeAnalogDelay,
                    common.IsPowerSwOn(oppositeChannelIndex));
            }
            else
            {
                return DelayUtility.MakeChannelDelayInfo(
                    delayAdjust,
                    chMetaSync,
                    chCodecMode,
                    chmetadataCodecVersion,
                    chDigitalDelay,
                    chAnalogDelay,
                    oppositeMetaSync,
                    oppositeCodecMode,
                    oppositemetadataCodecVersion,
                    oppositeDigitalDelay,
                    oppositeAnalogDelay);
            }
        }

        /// <summary>
        /// メディアクロック詳細情報を表すチャンネルステータスのメタデータ「CODEC VERSION」から
        /// コーデックモードを取得する。
        /// </summary>
        private static CodecMode CodecModeFromMetadataCodecVersion(string codecVersion)
        {
            // Unknown strings, including null and empty, fall back to Mode1. For example, "0.04"
            // gives Mode2 and "0.07" gives Mode1.
            switch (codecVersion)
            {
                case "0.01":
                case "0.02":
                case "0.03":
                    return CodecMode.Mode1;

                case "0.04":
                    return CodecMode.Mode2;

                case "0.05":
                    return CodecMode.Mode3;

                case "0.06":
                    return CodecMode.Mode4;
            }

            return CodecMode.Mode1;
        }

        private static CodecMode CodecModeFromRXStatus(IReceiverChannelRxStatus rxStatus, DeviceModel deviceModel)
        {
            // DWR_R01D and DWR_R02D always report Mode1 whatever rxStatus holds, and models not
            // listed give NoFunction.
            switch (deviceModel)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                    return CodecMode.Mode1;

                case DeviceModel.DWR_P01DN:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return rxStatus.CodecMode;
            }
            return CodecMode.NoFunction;
        }

        #endregion

        #region イベントハンドラー定義
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // RunningMode and Alive decide validity, and the device model changes how codec
                // modes are read and which calculation runs.
                case nameof(ReceiverStatus.RunningMode):
                case nameof(ReceiverStatus.DeviceModel):
                case nameof(ReceiverStatus.Alive):
                    UpdateValue();
                    break;
            }
        }

        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Power switch changes matter only to the DWR_P01DN calculation but trigger a
                // recalculation for every model.
                case nameof(ReceiverStatus.CommonStatus.IsPowerSwCH1):
                case nameof(ReceiverStatus.CommonStatus.IsPowerSwCH2):
                    UpdateValue();
                    break;
            }
        }

        private void ReceiverChannelStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A delay change on either channel recalculates both channels, because each
                // channel's info also uses the opposite channel's delays.
                case nameof(IReceiverChannelStatus.DelaySample):
                    UpdateValue();
                    break;
            }
        }

        private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A codec mode change on either channel recalculates, although DWR_R01D and
                // DWR_R02D ignore that value.
                case nameof(IReceiverChannelRxStatus.CodecMode):
                    UpdateValue();
                    break;
            }
        }

        private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // MetaSync and CodecVersion both feed the per-channel inputs; other metadata
                // changes are ignored.
                case nameof(IReceiverChannelMetadata.MetaSync):
                case nameof(IReceiverChannelMetadata.CodecVersion):
                    UpdateValue();
                    break;
            }
        }

        private void DelayAdjustProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only a change of the delay-adjust value matters; its other notifications are
                // ignored.
                case nameof(IDeviceProperty<bool>.Value):
                    UpdateValue();
                    break;
            }
        }
        #endregion

        #region プライベートフィールド
        /// <summary>
        /// 値。
        /// </summary>
        DelayInfo value;
        #endregion
    }
}
