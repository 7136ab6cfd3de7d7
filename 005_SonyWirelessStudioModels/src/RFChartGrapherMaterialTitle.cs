/*
 * Produces the title values that a chart shows for one receiver channel. These are the channel
 * number, a "receiver name[CH-n]" string and a transmitter label or name string built from display
 * settings. Assigning ReceiverChannel moves the change subscription from the old channel to the
 * new one. It then re-resolves the receiver's device-name property and the transmitter-name
 * property, and recomputes all three values. After that, events from the channel, the two name
 * properties and the display settings each recompute only the value they affect. The public values
 * are read and written under lock(this), and change notifications are raised after the lock is
 * released. Cleanup detaches all four subscriptions, including the display-settings one made in
 * the constructor.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RFGrapherチャート用マテリアルタイトルクラス
    /// </summary>
    internal class RFChartGrapherMaterialTitle : ObservableObject, IRFChartGrapherMaterialTitle, ICleanup
    {
        /// <summary>
        /// 対象レシーバのChannelを取得する。
        /// </summary>
        private IReceiverChannel receiverChannel;

        /// <summary>
        /// 対象レシーバDeviceNamePropertyを取得する。
        /// </summary>
        private IDeviceNameProperty receiverNameProperty;

        /// <summary>
        /// 対象Tx NamePropertyを取得する。
        /// </summary>
        private ITransmitterNameProperty transmitterNameProperty;

        /// <summary>
        /// 対象レシーバのChannelNumberを取得する。
        /// </summary>
        private int sequenceNumber = -1;

        /// <summary>
        /// 対象レシーバ名を含んだChannelName
        /// </summary>
        private string receiverChannelName = string.Empty;

        /// <summary>
        /// 対象Tx NamePropertyの値
        /// </summary>
        private string transmitterName = string.Empty;

        /// <summary>
        /// RFChartGrapherMaterialTitleオブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        internal RFChartGrapherMaterialTitle()
            : this(ServiceLocator.GetInstance<IDisplaySettings>())
        {
        }

        /// <summary>
        /// RFChartGrapherMaterialTitleオブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="displaySettings">表示に関する設定情報</param>
        /// <exception cref="System.ArgumentNullException">引数に null が指定された</exception>
        internal RFChartGrapherMaterialTitle(IDisplaySettings displaySettings)
        {
            if (displaySettings == null)
            {
                throw new ArgumentNullException(nameof(displaySettings));
            }

            this.DisplaySettings = displaySettings;
            // The subscription lasts for the object's lifetime and is removed only in Cleanup. It
            // lets a change to either label setting rebuild TransmitterName.
            this.DisplaySettings.Observe(this.DisplaySettings_PropertyChanged);
        }

        /// <summary>
        /// 表示に関する設定情報
        /// </summary>
        private IDisplaySettings DisplaySettings { get; }

        /// <summary>
        /// オブジェクトをクリーンアップします。
        /// </summary>
        public void Cleanup()
        {
            this.ReceiverChannel.Unobserve(this.ReceiverChannel_PropertyChanged);
            this.ReceiverNameProperty.Unobserve(this.ReceiverNameProperty_PropertyChanged);
            this.TransmitterNameProperty.Unobserve(this.TransmitterNameProperty_PropertyChanged);
            this.DisplaySettings.Unobserve(this.DisplaySettings_PropertyChanged);
        }

        /// <summary>
        /// Gets or sets 対象レシーバのChannel
        /// </summary>
        internal IReceiverChannel ReceiverChannel
        {
            get
            {
                lock (this)
                {
                    return this.receiverChannel;
                }
            }

            set
            {
                // The same lock (this) guards every public field here; OnReceiverChannelChanged
                // runs outside it, so listeners do not run while holding this object's lock.
                var changed = false;
                // The equality check and the swap of subscriptions happen under one lock, so two
                // threads setting the channel cannot both detach from the same old value.
                lock (this)
                {
                    if (this.receiverChannel != value)
                    {
                        this.receiverChannel.Unobserve(this.ReceiverChannel_PropertyChanged);
                        this.receiverChannel = value;
                        this.receiverChannel.Observe(this.ReceiverChannel_PropertyChanged);
                        changed = true;
                    }
                }

                if (changed)
                {
                    // Runs only when the channel reference actually changed. Assigning the same
                    // channel again does not re-resolve the name properties.
                    this.OnReceiverChannelChanged();
                }
            }
        }

        /// <summary>
        /// 対象レシーバのChannelが変更された時の処理を行います。
        /// </summary>
        private void OnReceiverChannelChanged()
        {
            // The null-conditionals and the 'as' cast yield null when there is no channel or
            // receiver, or when the DeviceName property is not an IDeviceNameProperty.
            this.ReceiverNameProperty = receiverChannel?.Receiver?.GetProperty(DevicePropertyIDs.DeviceName) as IDeviceNameProperty;
            this.TransmitterNameProperty = receiverChannel?.TransmitterNameProperty;
            // The name properties are set before the recomputations because
            // UpdateReceiverChannelName reads ReceiverNameProperty.
            this.UpdateSequenceNumber();
            this.UpdateReceiverChannelName();
            this.UpdateTransmitterName();
        }

        /// <summary>
        /// Gets or sets 対象レシーバDeviceNamePropertyを取得する。
        /// </summary>
        private IDeviceNameProperty ReceiverNameProperty
        {
            get
            {
                return this.receiverNameProperty;
            }

            set
            {
                // This setter has no lock and is reached only through OnReceiverChannelChanged.
                // The comparison is by reference, so re-resolving the same property object keeps
                // the existing subscription.
                if (this.receiverNameProperty != value)
                {
                    this.receiverNameProperty.Unobserve(this.ReceiverNameProperty_PropertyChanged);
                    this.receiverNameProperty = value;
                    this.receiverNameProperty.Observe(this.ReceiverNameProperty_PropertyChanged);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets 対象Tx NamePropertyを取得する。
        /// </summary>
        private ITransmitterNameProperty TransmitterNameProperty
        {
            get
            {
                return this.transmitterNameProperty;
            }

            set
            {
                if (this.transmitterNameProperty != value)
                {
                    this.transmitterNameProperty.Unobserve(this.TransmitterNameProperty_PropertyChanged);
                    this.transmitterNameProperty = value;
                    this.transmitterNameProperty.Observe(this.TransmitterNameProperty_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets 対象レシーバのChannelNumberを取得する。
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                lock (this)
                {
                    return this.sequenceNumber;
                }
            }

            set
            {
                var changed = false;
                lock (this)
                {
                    // The compare and store happen under the lock, and the event is raised
                    // afterwards only if the value differed. Assigning 3 when the value is already
                    // 3 raises nothing.
                    if (this.sequenceNumber != value)
                    {
                        this.sequenceNumber = value;
                        changed = true;
                    }
                }

                if (changed)
                {
                    this.RaisePropertyChanged(nameof(this.SequenceNumber));
                }
            }
        }

        /// <summary>
        /// Gets or sets 対象レシーバ名を含んだChannelName
        /// </summary>
        public string ReceiverChannelName
        {
            get
            {
                lock (this)
                {
                    return this.receiverChannelName;
                }
            }

            set
            {
                var changed = false;
                lock (this)
                {
                    if (this.receiverChannelName != value)
                    {
                        this.receiverChannelName = value;
                        changed = true;
                    }
                }

                if (changed)
                {
                    this.RaisePropertyChanged(nameof(this.ReceiverChannelName));
                }
            }
        }

        /// <summary>
        /// Gets or sets 対象Tx NamePropertyの値が格納されている文字列を取得または設定します。
        /// </summary>
        public string TransmitterName
        {
            get
            {
                lock (this)
                {
                    return this.transmitterName;
                }
            }

            set
            {
                var changed = false;

                lock (this)
                {
                    if (this.transmitterName != value)
                    {
                        this.transmitterName = value;
                        changed = true;
                    }
                }

                if (changed)
                {
                    this.RaisePropertyChanged(nameof(this.TransmitterName));
                }
            }
        }

        /// <summary>
        /// 対象レシーバのChannelNumberを取得する。
        /// </summary>
        private void UpdateSequenceNumber()
        {
            // With no channel the number falls back to -1, which matches the field's initial
            // value.
            if (this.ReceiverChannel != null)
            {
                this.SequenceNumber = this.ReceiverChannel.Number;
            }
            else
            {
                this.SequenceNumber = -1;
            }
        }

        /// <summary>
        /// 対象レシーバ名を含んだChannelName
        /// </summary>
        private void UpdateReceiverChannelName()
        {
            // Both the channel and its device-name property are needed; without either the name
            // becomes empty.
            if (this.ReceiverChannel != null && this.ReceiverNameProperty != null)
            {
                this.ReceiverChannelName = MakeReceiverChannelName(this.ReceiverNameProperty, this.ReceiverChannel.ChannelIndex);
            }
            else
            {
                this.ReceiverChannelName = string.Empty;
            }
        }

        /// <summary>
        /// 対象Tx NamePropertyの値が格納されている文字列を取得します。
        /// </summary>
        private void UpdateTransmitterName()
        {
            if (this.ReceiverChannel != null)
            {
                // The two display settings are read on every recompute, so a settings change only
                // needs to call this method again.
                this.TransmitterName = MakeTransmitterName(
                                            this.ReceiverChannel,
                                            this.DisplaySettings.RFChartGrapherLabel,
                                            this.DisplaySettings.RFChartGrapherTxName);
            }
            else
            {
                this.TransmitterName = string.Empty;
            }
        }

        /// <summary>
        /// ReceiverChannelのプロパティ変更イベントを受け取るメソッド
        /// </summary>
        /// <param name="sender">イベントの発生元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ReceiverChannel.Number):
                    // Only this value depends on Number, so it is copied directly instead of
                    // rerunning every update.
                    this.SequenceNumber = this.ReceiverChannel.Number;
                    break;

                case nameof(ReceiverChannel.LabelName):
                    // LabelName feeds the label part of TransmitterName. Channel property names
                    // other than these two are ignored.
                    this.UpdateTransmitterName();
                    break;
            }
        }

        /// <summary>
        /// ReceiverNamePropertyのプロパティ変更イベントを受け取るメソッド
        /// </summary>
        /// <param name="sender">イベントの発生元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void ReceiverNameProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DisplayName feeds ReceiverChannelName. The channel index is read from the
            // channel at the time of recompute.
            if (e.PropertyName == nameof(ReceiverNameProperty.DisplayName))
            {
                this.UpdateReceiverChannelName();
            }
        }

        /// <summary>
        /// TransmitterNamePropertyのプロパティ変更イベントを受け取るメソッド
        /// </summary>
        /// <param name="sender">イベントの発生元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void TransmitterNameProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TransmitterNameProperty.DisplayValue))
            {
                this.UpdateTransmitterName();
            }
        }

        /// <summary>
        /// DisplaySettingsのプロパティ変更イベントを受け取るメソッド
        /// </summary>
        /// <param name="sender">イベントの発生元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both settings are flags passed to MakeTransmitterName, so either one changing
            // rebuilds the transmitter text.
            switch (e.PropertyName)
            {
                case nameof(IDisplaySettings.RFChartGrapherLabel):
                case nameof(IDisplaySettings.RFChartGrapherTxName):
                    this.UpdateTransmitterName();
                    break;
            }
        }

        /// <summary>
        /// 対象レシーバ名を含んだChannelNameを取得します。
        /// </summary>
        /// <param name="receiverNameProperty">対象レシーバDeviceNamePropertyが格納されている変数</param>
        /// <param name="channelIndex">ChannelIndex</param>
        /// <returns>ChannelName</returns>
        private static string MakeReceiverChannelName(IDeviceNameProperty receiverNameProperty, int channelIndex)
        {
            var receiverName = receiverNameProperty?.DisplayName;
            if (receiverName != null)
            {
                // ChannelIndex is zero-based, and the text shows it one-based. A display name
                // "RX1" with index 0 gives "RX1[CH-1]".
                return string.Format("{0}[CH-{1}]", receiverName, channelIndex + 1);
            }
            else
            {
                // A null display name gives an empty string, the same result as having no name
                // property.
                return string.Empty;
            }
        }

        /// <summary>
        /// 対象Txの名前を取得します。
        /// </summary>
        /// <param name="receiverChannel">対象レシーバのChannel</param>
        /// <param name="withLabel">Txのラベルを含める場合は true</param>
        /// <param name="withTransmitterName">Txの名前を含める場合は true</param>
        /// <returns>Txの名前</returns>
        private static string MakeTransmitterName(IReceiverChannel receiverChannel, bool withLabel, bool withTransmitterName)
        {
            // The transmitter name property is dereferenced only when its flag is set. With the
            // flag off, neither part is read.
            string labelString = withLabel ? receiverChannel.LabelName : string.Empty;
            string transmitterNameString = withTransmitterName ? receiverChannel.TransmitterNameProperty.DisplayValue : string.Empty;
            // Label "L" and name "T" give "L : T" when both flags are on, "L" when only the label
            // flag is on, "T" when only the name flag is on, and an empty string when neither is
            // on.
            if (withLabel && withTransmitterName)
            {
                return string.Format("{0} : {1}", labelString, transmitterNameString);
            }
            else if (withLabel)
            {
                return labelString;
            }
            else if (withTransmitterName)
            {
                return transmitterNameString;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
