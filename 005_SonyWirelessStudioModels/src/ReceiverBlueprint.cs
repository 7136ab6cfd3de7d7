/*
 * Builds DWR receiver devices. The constructors store whether the receiver is mountable, a channel
 * plan provider, and a receiver configuration provider taken from the service locator. Listing the
 * available models is delegated to the configuration provider extension. Device creation builds
 * per-channel status objects and gathers them into one ReceiverStatus that every channel shares.
 * It refreshes that status from the core device when one is attached, then creates and initializes
 * the receiver and its channels.
 */
namespace Sony.WirelessStudio.Models {
    using Sony.WirelessStudio.ModelInterfaces;
    using System;
    using System.Collections.Generic;

    internal class ReceiverBlueprint : DeviceBlueprint {
        /// <summary>
        /// レシーバー情報を作成するコンストラクタでです。
        /// </summary>
        public ReceiverBlueprint(bool isMountable)
            : this(isMountable, ServiceLocator.GetInstance<IChannelPlanDataProvider>()) {
        }

        /// <summary>
        /// レシーバー情報を作成するコンストラクタです。
        /// </summary>
        /// <param name="channelPlanDataProvider">チャンネルプランデータプロバイダ。</param>
        public ReceiverBlueprint(bool isMountable, IChannelPlanDataProvider channelPlanDataProvider)
            : base(DeviceType.DWR) {
            // The channel plan provider is checked before anything is stored, so a failed
            // construction leaves no partial state.
            if (channelPlanDataProvider == null) {
                throw new ArgumentNullException("channelPlanDataProvider");
            }

            // This provider is always resolved from the service locator, even when the second
            // constructor is used, so callers injecting a channel plan provider still need the
            // locator registration.
            var receiverConfigurationProvider = ServiceLocator.GetInstance<IReceiverConfigurationProvider>();
            if (receiverConfigurationProvider == null) {
                // The reported parameter name refers to this local, not to a constructor argument.
                throw new ArgumentNullException("receiverConfigurationProvider");
            }

            this.ReceiverConfigurationProvider = receiverConfigurationProvider;
            this.IsMountable = isMountable;
            this.ChannelPlanDataProvider = channelPlanDataProvider;
        }

        /// <summary>
        /// レシーバー設定を取得します。
        /// </summary>
        private IReceiverConfigurationProvider ReceiverConfigurationProvider {
            get;
        }

        /// <summary>
        /// レシーバーが取り付け可能かどうかを取得します。
        /// </summary>
        private bool IsMountable {
            get;
        }

        /// <summary>
        /// チャンネルプランデータプロバイダを取得します。
        /// </summary>
        private IChannelPlanDataProvider ChannelPlanDataProvider {
            get;
        }

        /// <summary>
        /// 利用可能な製品モデルの情報を作成します。
        /// </summary>
        protected override IDeviceModelInfo[] CreateAvailableDeviceModelInfos() {
            return ReceiverConfigurationProviderExtension.CreateAvailableDeviceModelInfos(this.ReceiverConfigurationProvider, this.IsMountable);
        }

        /// <summary>
        /// レシーバーを作成します。
        /// </summary>
        /// <returns>デバイス。</returns>
        protected override IDevice CreateDeviceInternal() {
            // Locking on the blueprint serializes concurrent device creation from the same
            // instance.
            lock (this) {
                // レシーバーの チャンネル数 取得（固定値）
                int numberOfChannels = Receiver.NumberOfChannels;

                var channelStatuses = new List<IReceiverChannelStatus>();
                // Each status is built with its loop index, so entry i of the list belongs to
                // channel i.
                for (int channelIndex = 0; channelIndex < numberOfChannels; channelIndex++) {
                    // レシーバーが持つ各チャンネルの状態情報を作成
                    channelStatuses.Add(new ReceiverChannelStatus(
                        channelIndex, new ReceiverChannelRxStatus(), new ReceiverChannelRmStatus(), new ReceiverChannelMetadata(), new DeviceAlertStatus()));
                }

                var receiverStatus = new ReceiverStatus(new ReceiverCommonStatus(), channelStatuses, new DeviceAlertStatus());

                // レシーバーが持つ各のチャンネルを作成
                var channels = new List<ReceiverChannel>();
                for (int channelIndex = 0; channelIndex < numberOfChannels; channelIndex++) {
                    // All channels receive the same receiverStatus instance and the blueprint's
                    // Configuration, so a status update is visible to every channel.
                    channels.Add(new ReceiverChannel(channelIndex, receiverStatus, this.Configuration, this.ChannelPlanDataProvider));
                }

                // With no core device, the status keeps its freshly constructed defaults.
                if (this.CoreDevice != null) {
                    // レシーバーの状態を更新する。
                    Sony.WirelessStudio.Models.Utilities.ReceiverStatusUtility.UpdateReceiverStatus(receiverStatus, this.CoreDevice as GalsaVo.WseDeviceDWR);
                }

                Receiver receiver = new Receiver(this.IPAddress, channels, receiverStatus, this.IsMountable, this.Engine, this.Configuration, this.ChannelPlanDataProvider);
                // The receiver is initialized before its handle and model are assigned, and its
                // channels are initialized afterwards.
                receiver.Initialize();
                receiver.CoreDeviceHandle = this.CoreDeviceHandle;
                ((IDevice)receiver).Model = this.DeviceModel;
                foreach (var channel in channels) {
                    channel.Initialize();
                }

                return receiver;
            }
        }
    }
}
