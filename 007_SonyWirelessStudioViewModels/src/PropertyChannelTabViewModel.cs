/*
 * Presents one channel of a wireless receiver as a bindable tab: the constructor wraps the chosen
 * channel in one data source per setting, and then subscribes to the PropertyChanged notifications
 * of those sources, the receiver, its common status, the channel operations and the shared setting
 * lock. Most public properties are derived flags (IsChangeable*, IsEnabled*) computed on demand
 * from a source's IsEnabled, the shared lock and, for a few, receiver state such as spectrum scan
 * targeting or automatic frequency change. The private handlers turn each upstream change into
 * RaisePropertyChanged for the matching derived flag, so bindings re-read it. Commands log the
 * operation and then either run a channel operation or send a messenger message. Cleanup must be
 * called to undo every subscription and release the sources.
 */
namespace Sony.WirelessStudio.ViewModels
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using log4net;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Toolkit;
    using Sony.WirelessStudio.ViewModels.Commands;
    using Sony.WirelessStudio.ViewModels.DataSources;
    using Sony.WirelessStudio.ViewModels.DataSources.Ex;
    using Sony.WirelessStudio.ViewModels.Messaging;
    using Sony.WirelessStudio.ViewModels.Utilities;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// チャンネルタブのビューモデルです。
    /// </summary>
    public class PropertyChannelTabViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Backing field for IsPBChannelTab; it is set only from the constructor argument or the
        /// public setter and is not used by any enable rule in this class.
        /// </summary>
        private bool isPBChannelTab;
        /// <summary>
        /// Holds the transmitter name as last typed or mirrored from the device. The
        /// TransmitterNameInTextBox getter returns it only while the source's Value is non-empty,
        /// so this field can be stale without being shown.
        /// </summary>
        private String transmitterNameInTextBox;
        /// <summary>
        /// Local copy of the RF remote state that RFRemoteOn and RFRemoteOff read. It is seeded
        /// from RFRemoteSource in the constructor and then kept in step by the RFRemote setter and
        /// the two radio-style setters.
        /// </summary>
        private bool rfRemote;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="receiver">対象の受信機。</param>
        /// <param name="channelIndex">対象のチャンネルインデックス。</param>
        /// <param name="settingLockSource">設定ロック</param>
        /// <param name="settingLockSetting">iniファイルの設定</param>
        /// <param name="isPBChannelTab">PBch画面判定フラグです。</param>
        public PropertyChannelTabViewModel(IReceiver receiver, int channelIndex, SettingLockSource settingLockSource, ISettingLockSetting settingLockSetting, bool isPBChannelTab = false)
            : this(receiver,
                   channelIndex,
                   Context.Instance.ModelLocator,
                   Context.Instance.ViewModelLocator,
                   settingLockSource,
                   settingLockSetting,
                   isPBChannelTab)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="receiver">対象の受信機。</param>
        /// <param name="channelIndex">対象のチャンネルインデックス。</param>
        /// <param name="modelLocator">モデル層のサービスロケータ。</param>
        /// <param name="viewModelLocator">ビューモデル層のサービスロケータ。</param>
        /// <param name="settingLockSource">設定ロック</param>
        /// <param name="settingLockSetting">iniファイルの設定</param>
        /// <param name="isPBChannelTab">PBch画面判定フラグです。</param>
        public PropertyChannelTabViewModel(IReceiver receiver, int channelIndex, IServiceLocator modelLocator, IServiceLocator viewModelLocator, SettingLockSource settingLockSource, ISettingLockSetting settingLockSetting, bool isPBChannelTab)
            : this(receiver,
                   channelIndex,
                   modelLocator.GetInstance<IConfiguration>(),
                   viewModelLocator.GetInstance<IChannelPlanSourceProvider>(),
                   viewModelLocator.GetInstance<IDevicePropertyTitleSourceProvider>(),
                   settingLockSource,
                   settingLockSetting,
                   isPBChannelTab)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="receiver">対象の受信機。</param>
        /// <param name="channelIndex">対象のチャンネルインデックス。</param>
        /// <param name="configuration">設定。</param>
        /// <param name="channelPlanSourceProvider">チャンネルプランのソースプロバイダ。</param>
        /// <param name="titleSourceProvider">タイトルのソースプロバイダ。</param>
        /// <param name="settingLockSource">設定ロック</param>
        /// <param name="settingLockSetting">iniファイルの設定</param>
        /// <param name="isPBChannelTab">PBch画面判定フラグです。</param>
        public PropertyChannelTabViewModel(
            IReceiver receiver,
            int channelIndex,
            IConfiguration configuration,
            IChannelPlanSourceProvider channelPlanSourceProvider,
            IDevicePropertyTitleSourceProvider titleSourceProvider,
            SettingLockSource settingLockSource,
            ISettingLockSetting settingLockSetting,
            bool isPBChannelTab)
        {
            // All argument checks run before any field is assigned or any observer is attached, so
            // a constructor that throws leaves nothing subscribed on the receiver or the lock
            // source.
            if (receiver == null)
            {
                throw new ArgumentNullException("receiver");
            }
            // The index must lie in 0..NumberOfChannels-1. For a receiver reporting 4 channels,
            // indexes 0 to 3 pass, and both -1 and 4 throw ArgumentException before ChannelAt is
            // ever called.
            if (channelIndex < 0 || receiver.NumberOfChannels <= channelIndex)
            {
                throw new ArgumentException("channelIndex is not valid.");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (channelPlanSourceProvider == null)
            {
                throw new ArgumentNullException("channelPlanSourceProvider");
            }
            if (settingLockSource == null)
            {
                throw new ArgumentNullException("settingLockSource");
            }
            if (settingLockSetting == null)
            {
                throw new ArgumentNullException("settingLockSetting");
            }

            // The channel object is resolved once here and kept for the life of the view model.
            // ChannelIndex is stored as well because the status lookup in ReceiverChannelStatus
            // goes through Receiver.Status by index, not through the channel object.
            Receiver = receiver;
            ReceiverChannel = receiver.ChannelAt(channelIndex);
            ChannelIndex = channelIndex;
            this.Configuration = configuration;

            // Goes through the public setter, so a PropertyChanged for IsPBChannelTab is raised
            // during construction, before any view can have bound to this instance.
            IsPBChannelTab = isPBChannelTab;

            // Each setting gets its own source built around the same channel. Band is the one
            // created through a static factory, and the channel plan is obtained from the injected
            // provider rather than constructed here.
            this.BandSource = BandSource.Create(ReceiverChannel);
            this.ChannelPlanSource = channelPlanSourceProvider.Request(ReceiverChannel);
            this.EncryptionSource = new EncryptionSource(ReceiverChannel);
            // CodecModeSource is the only source that also receives the configuration, which is
            // the only use this class makes of Configuration.
            this.CodecModeSource = new CodecModeSource(ReceiverChannel, this.Configuration);
            this.AnalogOutputLevelSource = new AnalogOutputLevelSource(ReceiverChannel);
            this.Output1LevelSource = new Output1LevelSource(ReceiverChannel);
            this.UnbalOutAttSource = new UnbalOutAttSource(ReceiverChannel);
            this.GroundLiftSource = new GroundLiftSource(ReceiverChannel);
            this.AFOutputSource = new AFOutputSource(ReceiverChannel);
            this.RXChannelLabelSource = new RXChannelLabelSource(ReceiverChannel);
            this.TransmitterTypeSource = new TransmitterTypeSource(ReceiverChannel);
            this.TransmitterNameSource = new TransmitterNameSource(ReceiverChannel);
            this.PowerSaveSource = new PowerSaveSource(ReceiverChannel);
            this.RFPowerSource = new RFPowerSource(ReceiverChannel);
            this.InputLevelSource = new InputLevelSource(ReceiverChannel);
            // The attenuation title is a plain string source looked up by transmitter property id.
            // It receives no SettingLock and no observer, because it only supplies a label.
            this.TxAttTitleSource = titleSourceProvider.GetInstance(TXPropertyIDs.AttStatus);
            this.AttSource = new AttSource(ReceiverChannel);
            this.LcfSource = new LcfSource(ReceiverChannel);
            this.PhantomStatusSource = new PhantomStatusSource(ReceiverChannel);
            this.BatteryDisplayModeSource = new BatteryDisplayModeSource(ReceiverChannel);
            this.TimeSource = new TransmitterTimeSource(ReceiverChannel);
            this.InternalSGSource = new InternalSGSource(ReceiverChannel);
            this.TXLockSource = new TXLockSource(ReceiverChannel);
            this.PowerSWStateSource = new PowerSWStateSource(ReceiverChannel);
            this.RFRemoteSource = new RFRemoteSource(ReceiverChannel);
            // The RF remote state is copied before the subscription further down, so the initial
            // value is shown without waiting for a Value change event from the source.
            this.rfRemote = this.RFRemoteSource.Value;
            // One SettingLockSource instance is handed to every setting source and to both scan
            // commands, so a single Locked toggle is seen by all of them. TxAttTitleSource is the
            // only source built above that gets no lock.
            this.SettingLockSource = settingLockSource;
            this.BandSource.SettingLock = settingLockSource;
            this.EncryptionSource.SettingLock = settingLockSource;
            this.CodecModeSource.SettingLock = settingLockSource;
            this.AnalogOutputLevelSource.SettingLock = settingLockSource;
            this.Output1LevelSource.SettingLock = settingLockSource;
            this.UnbalOutAttSource.SettingLock = settingLockSource;
            this.GroundLiftSource.SettingLock = settingLockSource;
            this.AFOutputSource.SettingLock = settingLockSource;
            this.RXChannelLabelSource.SettingLock = settingLockSource;
            this.TransmitterTypeSource.SettingLock = settingLockSource;
            this.TransmitterNameSource.SettingLock = settingLockSource;
            this.PowerSaveSource.SettingLock = settingLockSource;
            this.RFPowerSource.SettingLock = settingLockSource;
            this.InputLevelSource.SettingLock = settingLockSource;
            this.AttSource.SettingLock = settingLockSource;
            this.LcfSource.SettingLock = settingLockSource;
            this.PhantomStatusSource.SettingLock = settingLockSource;
            this.BatteryDisplayModeSource.SettingLock = settingLockSource;
            this.TimeSource.SettingLock = settingLockSource;
            this.InternalSGSource.SettingLock = settingLockSource;
            this.TXLockSource.SettingLock = settingLockSource;
            this.PowerSWStateSource.SettingLock = settingLockSource;
            this.RFRemoteSource.SettingLock = settingLockSource;

            // Both scan commands receive the channel and the shared lock directly. Their own
            // enable state is separate from IsEnabledActiveChannelScan and
            // IsEnabledClearChannelScan, which are computed here.
            this.ActiveChannelScanCommand = new ActiveChannelScanCommand(this.ReceiverChannel, settingLockSource);
            this.ClearChannelScanCommand = new ClearChannelScanCommand(this.ReceiverChannel, settingLockSource);

            // Copies each per-setting lock flag from the ini-backed setting into the shared lock
            // source. Locked is the master switch, and a Checked flag decides whether that switch
            // applies to one setting. Because the instance comes from the caller, these writes
            // land on the object every other holder sees. The copy runs before this class
            // subscribes, and the handler reacts only to "Locked", so none of these assignments
            // raises anything here.
            this.SettingLockSource.CheckedSettingLockBandReceiver = settingLockSetting.IsLockedBandReceiver;
            this.SettingLockSource.CheckedSettingLockGP_CH = settingLockSetting.IsLockedGP_CH;
            this.SettingLockSource.CheckedSettingLockEncryption = settingLockSetting.IsLockedEncryption;
            this.SettingLockSource.CheckedSettingLockCodecmode = settingLockSetting.IsLockedCodecmode;
            this.SettingLockSource.CheckedSettingLockBALOutLevel = settingLockSetting.IsLockedBALOutLevel;
            this.SettingLockSource.CheckedSettingLockMainOutLevel = settingLockSetting.IsLockedMainOutLevel;
            this.SettingLockSource.CheckedSettingLockUNBALOutATT = settingLockSetting.IsLockedUNBALOutATT;
            this.SettingLockSource.CheckedSettingLockGroundLift = settingLockSetting.IsLockedGroundLift;
            this.SettingLockSource.CheckedSettingLockAFOutput = settingLockSetting.IsLockedAFOutput;
            this.SettingLockSource.CheckedSettingLockSearchTX = settingLockSetting.IsLockedSearchTX;
            this.SettingLockSource.CheckedSettingLockChannelLabel = settingLockSetting.IsLockedChannelLabel;
            this.SettingLockSource.CheckedSettingLockTransmitterType = settingLockSetting.IsLockedTransmitterType;
            this.SettingLockSource.CheckedSettingLockTransmitterName = settingLockSetting.IsLockedTransmitterName;
            this.SettingLockSource.CheckedSettingLockPowerSave = settingLockSetting.IsLockedPowerSave;
            this.SettingLockSource.CheckedSettingLockRFPower = settingLockSetting.IsLockedRFPower;
            this.SettingLockSource.CheckedSettingLockInputLevel = settingLockSetting.IsLockedInputLevel;
            this.SettingLockSource.CheckedSettingLockATT = settingLockSetting.IsLockedATT;
            this.SettingLockSource.CheckedSettingLockLCF = settingLockSetting.IsLockedLCF;
            this.SettingLockSource.CheckedSettingLock48V = settingLockSetting.IsLocked48V;
            this.SettingLockSource.CheckedSettingLockBatteryRemain = settingLockSetting.IsLockedBatteryRemain;
            this.SettingLockSource.CheckedSettingLockTime = settingLockSetting.IsLockedTime;
            this.SettingLockSource.CheckedSettingLockInternalSG = settingLockSetting.IsLockedInternalSG;
            this.SettingLockSource.CheckedSettingLockTXLock = settingLockSetting.IsLockedTXLock;
            this.SettingLockSource.CheckedSettingLockRFRemote = settingLockSetting.IsLockedRFRemote;
            this.SettingLockSource.CheckedSettingLockPairing = settingLockSetting.IsLockedPairing;
            this.SettingLockSource.CheckedSettingLockActiveChannelScan = settingLockSetting.IsLockedActiveChannelScan;
            this.SettingLockSource.CheckedSettingLockClearChannelScan = settingLockSetting.IsLockedClearChannelScan;
            // Weak subscriptions are used for the receiver, the status, the operations, the lock
            // and most setting sources. Cleanup must detach each one with the same form it was
            // attached with (UnobserveWeakly for ObserveWeakly, Unobserve for Observe), or the
            // handler stays registered.
            this.Receiver.ObserveWeakly(this.Receiver_PropertyChanged);
            this.Receiver.Status.CommonStatus.ObserveWeakly(this.ReceiverCommonStatus_PropertyChanged);
            this.ChannelPlanSource.ObserveWeakly(this.ChannelPlanSource_PropertyChanged);
            this.RFRemoteSource.ObserveWeakly(this.RFRemoteSource_PropertyChanged);
            this.ReceiverChannel.ResetUptimeOperation.ObserveWeakly(this.ResetUptimeOperation_PropertyChanged);
            this.ReceiverChannel.SearchTXOperation.ObserveWeakly(this.SearchTxOperation_PropertyChanged);
            this.ReceiverChannel.PairingOperation.ObserveWeakly(this.PairingOperation_PropertyChanged);
            this.SettingLockSource.ObserveWeakly(this.SettingLockSource_PropertyChanged);
            this.TransmitterNameSource.ObserveWeakly(this.TransmitterNameSource_PropertyChanged);
            // These eight sources are observed with ordinary, strong subscriptions, so they keep
            // this view model reachable until Cleanup calls the matching Unobserve.
            this.TransmitterTypeSource.Observe(this.TransmitterTypeSource_PropertyChanged);
            this.PowerSaveSource.Observe(this.PowerSaveSource_PropertyChanged);
            this.RFPowerSource.Observe(this.RFPowerSource_PropertyChanged);
            this.InputLevelSource.Observe(this.InputLevelSource_PropertyChanged);
            this.AttSource.Observe(this.AttSource_PropertyChanged);
            this.LcfSource.Observe(this.LcfSource_PropertyChanged);
            this.PhantomStatusSource.Observe(this.PhantomStatusSource_PropertyChanged);
            this.BatteryDisplayModeSource.Observe(this.BatteryDisplayModeSource_PropertyChanged);
            this.InternalSGSource.Observe(this.InternalSGSource_PropertyChanged);
            this.TXLockSource.Observe(this.TXLockSource_PropertyChanged);
            this.BandSource.ObserveWeakly(this.BandSource_PropertyChanged);
            this.EncryptionSource.ObserveWeakly(this.EncryptionSource_PropertyChanged);
            this.CodecModeSource.ObserveWeakly(this.CodecModeSource_PropertyChanged);
            this.AnalogOutputLevelSource.ObserveWeakly(this.AnalogOutputLevelSource_PropertyChanged);
            this.Output1LevelSource.ObserveWeakly(this.Output1LevelSource_PropertyChanged);
            this.UnbalOutAttSource.ObserveWeakly(this.UnbalOutAttSource_PropertyChanged);
            this.GroundLiftSource.ObserveWeakly(this.GroundLiftSource_PropertyChanged);
            this.AFOutputSource.ObserveWeakly(this.AFOutputSource_PropertyChanged);
            this.RXChannelLabelSource.ObserveWeakly(this.RXChannelLabelSource_PropertyChanged);
            // Seeds the edit box. The backing field starts null: a non-empty device name differs
            // from it, so the field is set and a notification is raised, and the write-back check
            // then finds Value already equal and skips it. A null device name equals the field, so
            // nothing happens.
            this.TransmitterNameInTextBox = this.TransmitterNameSource.Value;
        }

        /// <summary>
        /// チャンネルインデックスを取得します。
        /// </summary>
        private int ChannelIndex { get; }

        /// <summary>
        /// 対象のチャンネルを取得します。
        /// </summary>
        private IReceiverChannel ReceiverChannel { get; }

        /// <summary>
        /// 対象のチャンネルのステータスを取得します。
        /// </summary>
        private IReceiverChannelStatus ReceiverChannelStatus
        {
            // No caching: each read asks the receiver status for the entry at ChannelIndex, so it
            // always reflects the receiver's current status object.
            get
            {
                return this.Receiver.Status.ChannelStatusAt(this.ChannelIndex);
            }
        }

        /// <summary>スペクトラムスキャン対象かどうかを取得します</summary>
        private bool IsSpectrumChannelScanning
        {
            // Read live from the receiver. Receiver_PropertyChanged re-raises the two properties
            // that depend on it when IsSpectrumScanTarget changes.
            get { return this.Receiver.IsSpectrumScanTarget; }            
        }

        /// <summary>
        /// 対象の受信機を取得します。
        /// </summary>
        private IReceiver Receiver { get; }

        /// <summary>
        /// Only consumed when CodecModeSource is built in the constructor.
        /// </summary>
        private IConfiguration Configuration { get; }

        /// <summary>
        /// PBch画面かどうかを取得または設定します。
        /// </summary>
        public bool IsPBChannelTab
        {
            get
            {
                return this.isPBChannelTab;
            }

            set
            {
                // The setter does not compare old and new values, so assigning the same value
                // still raises a PropertyChanged notification.
                this.isPBChannelTab = value;
                this.RaisePropertyChanged("IsPBChannelTab");
            }
        }

        /// <summary>ソースのロックを表すソースを取得します。</summary>
        public SettingLockSource SettingLockSource { get; }

        /// <summary>バンドを表すソースを取得します。</summary>
        public BandSource BandSource { get; }

        /// <summary>
        /// バンドの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableBandReceiver
        {
            // Band adds a third condition to the usual rule: the band cannot be changed while this
            // receiver is a spectrum scan target, whatever the lock says.
            get
            {
                if (this.BandSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }

                // Example: IsEnabled true, not scanning, Locked true and
                // CheckedSettingLockBandReceiver false gives true, because the lock does not cover
                // band. With the Checked flag true it gives false. With Locked false, only
                // IsEnabled and the scan state decide.
                return this.BandSource.IsEnabled && (!this.IsSpectrumChannelScanning) && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockBandReceiver));
            }
        }

        /// <summary>
        /// 暗号化の設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableEncryption
        {
            get
            {
                if (this.EncryptionSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Same rule as every IsChangeable* property except band: the source must be
                // enabled, and either the master lock is off or this setting's Checked flag is
                // off.
                return this.EncryptionSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockEncryption));
            }
        }

        /// <summary>
        /// CodecModeの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableCodecMode
        {
            get
            {
                if (this.CodecModeSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Codec mode maps to the lock flag CheckedSettingLockCodecmode, whose spelling
                // differs from the property name.
                return this.CodecModeSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockCodecmode));
            }
        }

        /// <summary>
        /// BALのアナログ出力レベルの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableAnalogOutputLevel
        {
            get
            {
                if (this.AnalogOutputLevelSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Analog output level is gated by the BALOutLevel lock flag, not by a flag named
                // after the property.
                return this.AnalogOutputLevelSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockBALOutLevel));
            }
        }

        /// <summary>
        /// メインのアナログ出力レベルの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableOutput1Level
        {
            get
            {
                if (this.Output1LevelSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Output 1 level is gated by the MainOutLevel lock flag.
                return this.Output1LevelSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockMainOutLevel));
            }
        }

        /// <summary>
        /// アンバランスの減衰が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableUnbalOutAtt
        {
            get
            {
                if (this.UnbalOutAttSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Unbalanced output attenuation is gated by the UNBALOutATT lock flag.
                return this.UnbalOutAttSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockUNBALOutATT));
            }
        }

        /// <summary>
        /// GroundLiftの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableGroundLift
        {
            get
            {
                if (this.GroundLiftSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.GroundLiftSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockGroundLift));
            }
        }

        /// <summary>
        /// AF出力の設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableAFOutput
        {
            get
            {
                if (this.AFOutputSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.AFOutputSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockAFOutput));
            }
        }

        /// <summary>
        /// 受信チャンネルラベルの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableRXChannelLabel
        {
            get
            {
                // Unlike its neighbours, this getter has no null guards and tests IsEnabled first.
                // It relies on the constructor always having created both RXChannelLabelSource and
                // SettingLockSource. The lock flag used is ChannelLabel.
                if (this.RXChannelLabelSource.IsEnabled == true)
                {
                    return ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockChannelLabel));
                }
                else
                {
                    return false;
                }
            }                
        }

        /// <summary>
        /// トランスミッタータイプの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableTransmitterType
        {
            get
            {
                if (this.TransmitterTypeSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.TransmitterTypeSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockTransmitterType));
            }
        }

        /// <summary>
        /// トランスミッターネームの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableTransmitterName
        {
            get
            {
                if (this.TransmitterNameSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.TransmitterNameSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockTransmitterName));
            }
        }

        /// <summary>
        /// パワーセーブの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeablePowerSave
        {
            get
            {
                if (this.PowerSaveSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.PowerSaveSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockPowerSave));
            }
        }

        /// <summary>
        /// RF パワーの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableRFPower
        {
            get
            {
                if (this.RFPowerSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.RFPowerSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockRFPower));
            }
        }

        /// <summary>
        /// 入力レベルの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableInputLevel
        {
            get
            {
                if (this.InputLevelSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.InputLevelSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockInputLevel));
            }
        }

        /// <summary>
        /// 入力減衰の設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableAtt
        {
            get
            {
                if (this.AttSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.AttSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockATT));
            }
        }

        /// <summary>
        /// LCF(Low Cutoff Filter)の設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableLcf
        {
            get
            {
                if (this.LcfSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.LcfSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockLCF));
            }
        }

        /// <summary>
        /// 48Vの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeablePhantomStatus
        {
            get
            {
                if (this.PhantomStatusSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // The phantom status setting is gated by the 48V lock flag.
                return this.PhantomStatusSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLock48V));
            }
        }

        /// <summary>
        /// バッテリー表示の設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableBatteryDisplayMode
        {
            get
            {
                if (this.BatteryDisplayModeSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Battery display mode is gated by the BatteryRemain lock flag.
                return this.BatteryDisplayModeSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockBatteryRemain));
            }
        }

        /// <summary>
        /// InternalSGのボタンが有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableInternalSG
        {
            get
            {
                if (this.InternalSGSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.InternalSGSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockInternalSG));
            }
        }

        /// <summary>
        /// TXLockの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableTXLock
        {
            get
            {
                if (this.TXLockSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.TXLockSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockTXLock));
            }
        }

        /// <summary>
        /// RF リモートコントロールの設定が有効かどうかを取得します。
        /// </summary>
        public bool IsChangeableRFRemoteSource
        {
            get
            {
                if (this.RFRemoteSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // RF remote is gated by the RFRemote lock flag. The RFRemoteOn and RFRemoteOff
                // setters do not check this value themselves, so the view is expected to bind its
                // enable state to it.
                return this.RFRemoteSource.IsEnabled && ((!this.SettingLockSource.Locked) || (!this.SettingLockSource.CheckedSettingLockRFRemote));
            }
        }

        /// <summary>
        /// グループ名とチャンネル名を「グループン名／チャンネル名」形式の文字列を取得します。
        /// </summary>
        public string GroupAndChannel
        {
            get
            {
                // Delegates to the channel plan source. ChannelPlanSource_PropertyChanged
                // re-raises this name whenever the group name, channel name or combined text
                // changes.
                return this.ChannelPlanSource.GroupAndChannel;
            }
        }

        /// <summary>チャンネルプランのソースを表すソースを取得します。</summary>
        public ChannelPlanSource ChannelPlanSource { get; }

        /// <summary>
        /// ユーザ操作で入力したトランスミッターネームを取得、表示するためのプロパティです。
        /// { wait a moment } がパワーオン直後に設定され、編集ボックスの表示に使われるのを防ぎます。
        /// </summary>
        public string TransmitterNameInTextBox
        {
            get
            {
                // While the device reports a null or empty name, the display text from the source
                // is shown instead of anything typed. Example: just after power-on with Value ""
                // and ValueForDisplay "{ wait a moment }", the getter returns "{ wait a moment }"
                // even if the field holds "MIC1".
                if (String.IsNullOrEmpty(this.TransmitterNameSource.Value))
                {
                    return this.TransmitterNameSource.ValueForDisplay;
                }

                return this.transmitterNameInTextBox;
            }

            set
            {
                // Only a real change is processed, which stops the round trip from the
                // TransmitterNameSource handler from looping. A device update that sets the same
                // text finds the field equal and returns.
                if (this.transmitterNameInTextBox != value)
                {
                    this.transmitterNameInTextBox = value;
                    this.RaisePropertyChanged("TransmitterNameInTextBox");
                    // The new text is pushed to the device only when it differs from the source's
                    // Value. When the change originated from the source itself, the values already
                    // match and no write-back happens.
                    if (this.TransmitterNameSource != null && this.TransmitterNameSource.Value != value)
                    {
                        this.TransmitterNameSource.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// GroupAndChannelSettingCommandを取得します。
        /// </summary>
        public ICommand GroupAndChannelSettingCommand
        {
            get
            {
                // A new RelayCommand is created on every read of the property. The command takes
                // the window from its parameter and places it in the message together with the
                // channel.
                return new RelayCommand<Window>(
                    (window) =>
                    {
                        LogOP.Info("@OPERATION PropertyChannelTab/GroupChannel Setting");
                        // The open request goes out through the default messenger under the
                        // message type's token, so only recipients registered with that token
                        // receive it. This class does not open the window itself.
                        Messenger.Default.Send(
                            new OpenGroupAndChannelSettingWindowMessage(this.ReceiverChannel, window),
                            OpenGroupAndChannelSettingWindowMessage.Token);
                    });
            }
        }

        /// <summary>
        /// GroupAndChannelSettingCommandが実行できるかどうかを取得します。
        /// </summary>
        public bool IsEnabledGroupAndChannelSetting
        {
            get
            {
                // The checks run in a fixed order, and the first match disables the button: the
                // lock covering group/channel, then a disabled channel plan, then spectrum scan
                // targeting, then automatic frequency change in Client or Host.
                if (this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockGP_CH)
                {
                    return false;
                }
                else if (!this.ChannelPlanSource.IsEnabled)
                {
                    return false;
                }
                else if (this.IsSpectrumChannelScanning)
                {
                    return false;
                }
                else if (IsAutoFreqChangeHostOrClient()) //不要動作第1.0b修正
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// ActiveChannelScanボタンの有効状態を取得します。
        /// </summary>
        public ActiveChannelScanCommand ActiveChannelScanCommand { get; }

        /// <summary>
        /// ActiveChannelScanボタンが有効かどうかを取得します。
        /// </summary>
        public bool IsEnabledActiveChannelScan
        {
            get
            {
                // Active channel scan is blocked only by its own lock flag or by automatic
                // frequency change. There is no spectrum scan check here.
                if (this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockActiveChannelScan)
                {
                    return false;
                }
                else if (IsAutoFreqChangeHostOrClient()) //不要動作第1.0b修正
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// ClearChannelScanボタンの有効状態を取得します。
        /// </summary>
        public ClearChannelScanCommand ClearChannelScanCommand { get; }

        /// <summary>
        /// ClearChannelScanボタンが有効かどうかを取得します。
        /// </summary>
        public bool IsEnabledClearChannelScan
        {
            get
            {
                // Same two conditions as active channel scan, but with the ClearChannelScan lock
                // flag.
                if (this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockClearChannelScan)
                {
                    return false;
                }
                else if (IsAutoFreqChangeHostOrClient()) //不要動作第1.0b修正
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>暗号化をあらわすソースを取得します。</summary>
        public EncryptionSource EncryptionSource { get; }

        /// <summary>CodecModeをあらわすソースを取得します。</summary>
        public CodecModeSource CodecModeSource { get; }

        /// <summary>アナログ出力レベルをあらわすソースを取得します。</summary>
        public AnalogOutputLevelSource AnalogOutputLevelSource { get; }

        /// <summary>出力１のレベルをあらわすソースを取得します。</summary>
        public Output1LevelSource Output1LevelSource { get; }

        /// <summary>アンバランス(Impedance/Att)をあらわすソースを取得します。</summary>
        public UnbalOutAttSource UnbalOutAttSource { get; }

        /// <summary>GroundLiftをあらわすソースを取得します。</summary>
        public GroundLiftSource GroundLiftSource { get; }

        /// <summary>AF出力をあらわすソースを取得します。</summary>
        public AFOutputSource AFOutputSource { get; }

        /// <summary>
        /// SearchTXに対するコマンドを取得します。
        /// </summary>
        public ICommand SearchTXCommand
        {
            get
            {
                // A new command is built on every read. It logs first and then silently returns if
                // the channel has no SearchTX operation or if Execute hands back no task.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION PropertyChannelTab/SearchTX");
                    var searchTX = this.ReceiverChannel?.SearchTXOperation;
                    if (searchTX == null)
                    {
                        return;
                    }
                    var searchTxTask = searchTX.Execute();
                    if (searchTxTask == null)
                    {
                        return;
                    }
                    // The progress window is requested with the running task and the application's
                    // main window as owner. The task's result is examined only after this message
                    // has been sent.
                    var message = new OpenProgressWindowMessage
                    {
                        OwnerWindow = Application.Current.MainWindow,
                        TitleSource = new StringSource { Value = "Search TX" },
                        MessageSource = new StringSource { Value = "Now searching for a transmitter..." },
                        Task = searchTxTask,
                    };
                    Messenger.Default.Send(message, OpenProgressWindowMessage.Token);

                    // Only an Error result leads any further. Other result codes end the command
                    // without any message.
                    if (searchTxTask.Result.ResultCode == TaskResultCode.Error)
                    {
                        String messageText;
                        // Timeout is tested before remote disconnect, so when the errors contain
                        // both, the user sees only the timeout text.
                        if (ErrorUtility.ErrorsContainTimeout(searchTxTask.Result.Errors) == true)
                        {
                            messageText = "A process for \"Search TX\" was not complete within a time.";
                        }
                        else if (ErrorUtility.ErrorsContain(searchTxTask.Result.Errors, TXCommonError.Domain, (Int32)TXCommonError.Code.RMDisconnect) == true)
                        {
                            messageText = "A remote communication between the receiver and the transmitter is disconnected.";
                        }
                        else
                        {
                            // An error that is neither a timeout nor an RMDisconnect in the TX
                            // common error domain produces no message box; the command just
                            // returns.
                            return;
                        }

                        // The error dialog is requested through the messenger with an OK button
                        // and an error icon, so the view layer shows it.
                        var messageMessage = new OpenMessageBoxMessage(
                            messageText,
                            "Search TX",
                            MessageBoxButton.OK,
                            MessageBoxImage.Error,
                            MessageBoxResult.OK);
                        Messenger.Default.Send(messageMessage, OpenMessageBoxMessage.Token);
                    }
                });
            }
        }

        /// <summary>
        /// SearchTXボタンの有効状態を取得します。
        /// </summary>
        public bool IsEnabledSearchTX
        {
            get
            {
                // A missing SearchTX operation disables the button before the lock is consulted.
                // Otherwise the lock flag wins, and last the operation's own IsEnabled decides.
                if (this.ReceiverChannel.SearchTXOperation == null)
                {
                    return false;
                }
                if (this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockSearchTX)
                {
                    return false;
                }

                return this.ReceiverChannel.SearchTXOperation.IsEnabled;
            }
        }

        /// <summary>受信チャンネルラベルをあらわすソースを取得します。</summary>
        public RXChannelLabelSource RXChannelLabelSource { get; }

        /// <summary>トランスミッターのタイプをあらわすソースを取得します。</summary>
        public TransmitterTypeSource TransmitterTypeSource { get; }

        /// <summary>
        /// トランスミッターネームをあらわすソースを取得します。
        /// </summary>
        public TransmitterNameSource TransmitterNameSource { get; }

        /// <summary>パワーセーブ（トランスミッター）をあらわすソースを取得します。</summary>
        public PowerSaveSource PowerSaveSource { get; }

        /// <summary>RFパワーをあらわすソースを取得します。</summary>
        public RFPowerSource RFPowerSource { get; }

        /// <summary>入力レベルをあらわすソースを取得します。</summary>
        public InputLevelSource InputLevelSource { get; }

        /// <summary>「減衰」タイトルをあらわすソースを取得します。</summary>
        public IStringSource TxAttTitleSource { get; }

        /// <summary>減衰をあらわすソースを取得します。</summary>
        public AttSource AttSource { get; }

        /// <summary>LCFをあらわすソースを取得します。</summary>
        public LcfSource LcfSource { get; }

        /// <summary>48Vをあらわすソースを取得します。</summary>
        public PhantomStatusSource PhantomStatusSource { get; }

        /// <summary>バッテリーをあらわすソースを取得します。</summary>
        public BatteryDisplayModeSource BatteryDisplayModeSource { get; }

        /// <summary>時間をあらわすソースを取得します。</summary>
        public TransmitterTimeSource TimeSource { get; }

        /// <summary>
        /// Time Resetボタンに対するコマンドを取得します。
        /// </summary>
        public ICommand ResetTimeCommand
        {
            get
            {
                // Runs the channel's reset-uptime operation if one exists. The return value of
                // Execute is ignored, so no progress or error dialog follows.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION PropertyChannelTab/ResetTime");
                    ICommonDeviceOperation resetUptimeOperation = this.ReceiverChannel?.ResetUptimeOperation;
                    if (resetUptimeOperation == null)
                    {
                        return;
                    }

                    resetUptimeOperation.Execute();
                });
            }
        }

        /// <summary>
        /// Time Resetボタンの有効状態を取得します。
        /// </summary>
        public bool IsEnabledResetTime
        {
            get
            {
                // Same order as SearchTX: missing operation, then the Time lock flag, then the
                // operation's own IsEnabled.
                if (this.ReceiverChannel.ResetUptimeOperation == null)
                {
                    return false;
                }
                if (this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockTime)
                {
                    return false;
                }

                return this.ReceiverChannel.ResetUptimeOperation.IsEnabled;
            }
        }

        /// <summary>内部信号発生器をあらわすソースを取得します。</summary>
        public InternalSGSource InternalSGSource { get; }

        /// <summary>TxLockをあらわすソースを取得します。</summary>
        public TXLockSource TXLockSource { get; }

        /// <summary>送信機の電源状態をあらわすソースを取得します。</summary>
        public PowerSWStateSource PowerSWStateSource { get; }

        /// <summary>RFリモートをあらわすソースを取得します。</summary>
        public RFRemoteSource RFRemoteSource { get; }

        /// <summary>
        /// RFリモートの ON を取得または設定します。
        /// </summary>
        public bool RFRemoteOn
        {
            get
            {
                return this.rfRemote;
            }

            set
            {
                // Writing false is ignored so that a binding clearing one button of the On/Off
                // pair cannot change the state. Only writing true to the side being selected has
                // an effect.
                if (value == false)
                {
                    return;
                }
                if (this.rfRemote == value)
                {
                    return;
                }
                // The local field and both notifications are updated before the device source is
                // written. When the source then raises "Value", the handler calls RFRemote with
                // the same value, which finds no change and returns.
                this.rfRemote = value;
                this.RaisePropertyChanged("RFRemoteOn");
                this.RaisePropertyChanged("RFRemoteOff");
                this.RFRemoteSource.Value = value;
            }
        }

        /// <summary>
        /// RFリモートの OFF を取得または設定します。
        /// </summary>
        public bool RFRemoteOff
        {
            get
            {
                return !this.rfRemote;
            }

            set
            {
                // Mirror of RFRemoteOn: false is ignored, and true means "switch remote off".
                if (value == false)
                {
                    return;
                }
                // Example: the remote is on (rfRemote true) and RFRemoteOff is set to true, so
                // newValue is false. That differs from the field, so the state becomes false, both
                // names are raised, and the source is written false.
                bool newValue = !value;
                if (this.rfRemote == newValue)
                {
                    return;
                }
                this.rfRemote = newValue;
                this.RaisePropertyChanged("RFRemoteOn");
                this.RaisePropertyChanged("RFRemoteOff");
                this.RFRemoteSource.Value = newValue;
            }
        }

        /// <summary>
        /// RFリモートの ON/OFF を設定します。
        /// </summary>
        public bool RFRemote
        {
            // Write-only entry used by RFRemoteSource_PropertyChanged to mirror the device value.
            // It updates the field and notifications but never writes back to RFRemoteSource,
            // which keeps device-driven changes from echoing back to the device.
            set
            {
                if (this.rfRemote == value)
                {
                    return;
                }

                this.rfRemote = value;
                this.RaisePropertyChanged("RFRemoteOn");
                this.RaisePropertyChanged("RFRemoteOff");
            }
        }

        /// <summary>
        /// PairingボタンのCommandを返します。（ペアリング処理を開始します）
        /// </summary>
        public ICommand PairingCommand
        {
            get
            {
                // Sends a request to open the pairing wizard for this channel via MessageUtility.
                // Unlike SearchTX, the command does not run the pairing operation directly.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION PropertyChannelTab/Pairing");
                    MessageUtility.Send(new OpenPairingWizardMessage() {TargetReceiverChannel = this.ReceiverChannel});
                });
            }
        }

        /// <summary>
        /// Pairingボタンの有効状態を取得します。
        /// </summary>
        public bool IsEnabledPairing
        {
            get
            {
                // Here the lock flag is checked before the operation's presence, the reverse of
                // SearchTX and ResetTime. Either order gives the same result, because every branch
                // returns false except the final IsEnabled.
                if (this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPairing)
                {
                    return false;
                }
                if (this.ReceiverChannel.PairingOperation == null)
                {
                    return false;
                }

                return this.ReceiverChannel.PairingOperation.IsEnabled;
            }
        }

        /// <summary>
        /// 後処理を行います。
        /// </summary>
        public override void Cleanup()
        {
            // Detaches every handler attached in the constructor, each with its matching weak or
            // strong form. This must happen before the sources are cleaned up below, while the
            // objects are still valid.
            this.Receiver.UnobserveWeakly(this.Receiver_PropertyChanged);
            this.Receiver.Status.CommonStatus.UnobserveWeakly(this.ReceiverCommonStatus_PropertyChanged);
            this.ChannelPlanSource.UnobserveWeakly(this.ChannelPlanSource_PropertyChanged);
            this.RFRemoteSource.UnobserveWeakly(this.RFRemoteSource_PropertyChanged);
            this.ReceiverChannel.ResetUptimeOperation.UnobserveWeakly(this.ResetUptimeOperation_PropertyChanged);
            this.ReceiverChannel.SearchTXOperation.UnobserveWeakly(this.SearchTxOperation_PropertyChanged);
            this.ReceiverChannel.PairingOperation.UnobserveWeakly(this.PairingOperation_PropertyChanged);
            this.SettingLockSource.UnobserveWeakly(this.SettingLockSource_PropertyChanged);
            this.TransmitterNameSource.UnobserveWeakly(this.TransmitterNameSource_PropertyChanged);
            this.TransmitterTypeSource.Unobserve(this.TransmitterTypeSource_PropertyChanged);
            this.PowerSaveSource.Unobserve(this.PowerSaveSource_PropertyChanged);
            this.BatteryDisplayModeSource.Unobserve(this.BatteryDisplayModeSource_PropertyChanged);
            this.InputLevelSource.Unobserve(this.InputLevelSource_PropertyChanged);
            this.AttSource.Unobserve(this.AttSource_PropertyChanged);
            this.LcfSource.Unobserve(this.LcfSource_PropertyChanged);
            this.RFPowerSource.Unobserve(this.RFPowerSource_PropertyChanged);
            this.PhantomStatusSource.Unobserve(this.PhantomStatusSource_PropertyChanged);
            this.InternalSGSource.Unobserve(this.InternalSGSource_PropertyChanged);
            this.TXLockSource.Unobserve(this.TXLockSource_PropertyChanged);
            this.BandSource.UnobserveWeakly(this.BandSource_PropertyChanged);
            this.EncryptionSource.UnobserveWeakly(this.EncryptionSource_PropertyChanged);
            this.CodecModeSource.UnobserveWeakly(this.CodecModeSource_PropertyChanged);
            this.AnalogOutputLevelSource.UnobserveWeakly(this.AnalogOutputLevelSource_PropertyChanged);
            this.Output1LevelSource.UnobserveWeakly(this.Output1LevelSource_PropertyChanged);
            this.UnbalOutAttSource.UnobserveWeakly(this.UnbalOutAttSource_PropertyChanged);
            this.GroundLiftSource.UnobserveWeakly(this.GroundLiftSource_PropertyChanged);
            this.AFOutputSource.UnobserveWeakly(this.AFOutputSource_PropertyChanged);
            this.RXChannelLabelSource.UnobserveWeakly(this.RXChannelLabelSource_PropertyChanged);

            // After unsubscribing, each owned source and both scan commands get their own Cleanup.
            // ChannelPlanSource is cleaned up through an ICleanup cast.
            this.BandSource.Cleanup();
            ((ICleanup)this.ChannelPlanSource).Cleanup();
            this.EncryptionSource.Cleanup();
            this.CodecModeSource.Cleanup();
            this.AnalogOutputLevelSource.Cleanup();
            this.UnbalOutAttSource.Cleanup();
            this.GroundLiftSource.Cleanup();
            this.AFOutputSource.Cleanup();
            this.RXChannelLabelSource.Cleanup();
            this.TransmitterTypeSource.Cleanup();
            this.TransmitterNameSource.Cleanup();
            this.PowerSaveSource.Cleanup();
            this.RFPowerSource.Cleanup();
            this.InputLevelSource.Cleanup();
            this.AttSource.Cleanup();
            this.LcfSource.Cleanup();
            this.PhantomStatusSource.Cleanup();
            this.BatteryDisplayModeSource.Cleanup();
            this.TimeSource.Cleanup();
            this.InternalSGSource.Cleanup();
            this.TXLockSource.Cleanup();
            this.PowerSWStateSource.Cleanup();
            this.RFRemoteSource.Cleanup();
            this.ActiveChannelScanCommand.Cleanup();
            this.ClearChannelScanCommand.Cleanup();
            // The base ViewModelBase cleanup runs last, after all of this class's own detaching is
            // done.
            base.Cleanup();
        }

        /// <summary>
        /// チャンネルプランの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void ChannelPlanSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any of the three text properties maps to a single GroupAndChannel notification. The
            // plan's enabled state feeds only the group/channel button rule.
            switch (e.PropertyName)
            {
                case "GroupName":
                case "ChannelName":
                case "GroupAndChannel":
                    this.RaisePropertyChanged("GroupAndChannel");
                    break;
                case "IsEnabled":
                    this.RaisePropertyChanged("IsEnabledGroupAndChannelSetting");
                    break;
            }
        }

        /// <summary>
        /// RFリモートの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void RFRemoteSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A device-side Value change is mirrored through the RFRemote setter, so the two radio
            // properties refresh without writing back to the source.
            switch (e.PropertyName)
            {
                case "Value":
                    this.RFRemote = this.RFRemoteSource.Value;
                    break;
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableRFRemoteSource");
                    break;
            }
        }

        /// <summary>
        /// 受信機の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void Receiver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other receiver property changes are dropped before anything is queued to the UI
            // thread, so only IsSpectrumScanTarget costs a dispatch.
            if (e.PropertyName != "IsSpectrumScanTarget")
            {
                return;
            }

            // CheckBeginInvokeOnUI runs the action at once on the UI thread, or queues it there
            // from any other thread, so notifications for the band and group/channel rules are
            // raised on the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    // スペクトラムスキャン対象かどうかの情報を、反映させる
                    case "IsSpectrumScanTarget": 
                        this.RaisePropertyChanged("IsChangeableBandReceiver");
                        this.RaisePropertyChanged("IsEnabledGroupAndChannelSetting");
                        break;
                }
            });
        }

        /// <summary>
        /// 受信機の CommonStatus の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only AutoFreqChangeSetting matters here. Every other common status change returns at
            // once.
            if (e.PropertyName != "AutoFreqChangeSetting")
            {
                return;
            }

            // Marshalled to the UI thread like the receiver handler. The three names raised are
            // exactly the properties that call IsAutoFreqChangeHostOrClient.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case "AutoFreqChangeSetting":
                        //各ボタンの有効状態が変わる場合は、更新を行う。 //不要動作第1.0b修正
                        this.RaisePropertyChanged("IsEnabledGroupAndChannelSetting");
                        this.RaisePropertyChanged("IsEnabledActiveChannelScan");
                        this.RaisePropertyChanged("IsEnabledClearChannelScan");
                        break;
                }
            });
        }

        /// <summary>
        /// 受信機のチャンネルの ResetUptimeOperation の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void ResetUptimeOperation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The operation's enable state feeds only IsEnabledResetTime, and only that name
                // is re-raised.
                case "IsEnabled":
                    this.RaisePropertyChanged("IsEnabledResetTime");
                    break;
            }
        }

        /// <summary>
        /// 受信機のチャンネルの SearchTxOperation の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void SearchTxOperation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Mirrors the SearchTX operation's enable state into IsEnabledSearchTX.
                case "IsEnabled":
                    this.RaisePropertyChanged("IsEnabledSearchTX");
                    break;
            }
        }

        /// <summary>
        /// 受信機のチャンネルの PairingOperation の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void PairingOperation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Mirrors the pairing operation's enable state into IsEnabledPairing.
                case "IsEnabled":
                    this.RaisePropertyChanged("IsEnabledPairing");
                    break;
            }
        }

        /// <summary>
        /// 編集ロックの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void SettingLockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change of the master Locked flag re-raises every derived enable property that
                // consults the lock. A new lock-gated property has to be added to this list, or
                // its binding will not refresh on lock toggles. Changes to the individual Checked
                // flags alone raise nothing here.
                case "Locked":
                    this.RaisePropertyChanged("IsEnabledResetTime");
                    this.RaisePropertyChanged("IsEnabledGroupAndChannelSetting");
                    this.RaisePropertyChanged("IsEnabledActiveChannelScan");
                    this.RaisePropertyChanged("IsEnabledClearChannelScan");
                    this.RaisePropertyChanged("IsEnabledPairing");
                    this.RaisePropertyChanged("IsChangeableBandReceiver");
                    this.RaisePropertyChanged("IsChangeableEncryption");
                    this.RaisePropertyChanged("IsChangeableCodecMode");
                    this.RaisePropertyChanged("IsChangeableAnalogOutputLevel");
                    this.RaisePropertyChanged("IsChangeableOutput1Level");
                    this.RaisePropertyChanged("IsChangeableUnbalOutAtt");
                    this.RaisePropertyChanged("IsChangeableGroundLift");
                    this.RaisePropertyChanged("IsChangeableAFOutput");
                    this.RaisePropertyChanged("IsEnabledSearchTX");
                    this.RaisePropertyChanged("IsChangeableRXChannelLabel");
                    this.RaisePropertyChanged("IsChangeableTransmitterType");
                    this.RaisePropertyChanged("IsChangeableTransmitterName");
                    this.RaisePropertyChanged("IsChangeablePowerSave");
                    this.RaisePropertyChanged("IsChangeableRFPower");
                    this.RaisePropertyChanged("IsChangeableInputLevel");
                    this.RaisePropertyChanged("IsChangeableAtt");
                    this.RaisePropertyChanged("IsChangeableLcf");
                    this.RaisePropertyChanged("IsChangeablePhantomStatus");
                    this.RaisePropertyChanged("IsChangeableBatteryDisplayMode");
                    this.RaisePropertyChanged("IsChangeableInternalSG");
                    this.RaisePropertyChanged("IsChangeableTXLock");
                    this.RaisePropertyChanged("IsChangeableRFRemoteSource");
                    break;
            }
        }

        /// <summary>
        /// トランスミッターネームの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void TransmitterNameSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Value":
                    // null or emptyにセットされたタイミングで、ValueForDisplayが直前の値となってるので、
                    // UIスレッドで確認してValueForDisplayをsetすることとする
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Routed through the property setter, so the equality check and the
                        // conditional write-back apply. Since the text comes from the source,
                        // Value already matches and no write is sent back.
                        this.TransmitterNameInTextBox = this.TransmitterNameSource.Value;
                    });
                    break;
                // A display-text change only needs the edit box re-read, because the getter picks
                // ValueForDisplay while Value is empty.
                case "ValueForDisplay":
                    this.RaisePropertyChanged("TransmitterNameInTextBox");
                    break;
                // Only the enable rule for the transmitter name depends on the source's IsEnabled.
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableTransmitterName");
                    break;
            }
        }

        /// <summary>
        /// トランスミッタータイプの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void TransmitterTypeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Transmitter type, power save, battery display, input level, LCF, RF power,
                // phantom, internal SG and TX lock all use this same pattern: a source IsEnabled
                // change re-raises its single IsChangeable* property.
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableTransmitterType");
                    break;
            }
        }

        /// <summary>
        /// トランスミッターパワーセーブの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void PowerSaveSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeablePowerSave");
                    break;
            }
        }

        /// <summary>
        /// バッテリーディスプレイ状態の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void BatteryDisplayModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableBatteryDisplayMode");
                    break;
            }
        }

        /// <summary>
        /// 入力レベルの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void InputLevelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableInputLevel");
                    break;
            }
        }

        /// <summary>
        /// 入力減衰の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void AttSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Attenuation also re-raises its enable rule on a Value change. The rule does not
                // read Value, so the getter returns the same result unless something else has
                // changed.
                case "Value":
                    this.RaisePropertyChanged("IsChangeableAtt");
                    break;
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableAtt");
                    break;
            }
        }

        /// <summary>
        /// LCFの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void LcfSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableLcf");
                    break;
            }
        }

        /// <summary>
        /// RF パワーの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void RFPowerSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableRFPower");
                    break;
            }
        }

        /// <summary>
        /// 48Vの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void PhantomStatusSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeablePhantomStatus");
                    break;
            }
        }

        /// <summary>
        /// InternalSGの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void InternalSGSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableInternalSG");
                    break;
            }
        }

        /// <summary>
        /// TxLockの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void TXLockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableTXLock");
                    break;
            }
        }

        /// <summary>
        /// バンドの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void BandSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the source's enabled state is handled here. The spectrum scan part of the
                // band rule is refreshed by Receiver_PropertyChanged, and the lock part by
                // SettingLockSource_PropertyChanged.
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableBandReceiver");
                    break;
            }
        }

        /// <summary>
        /// 暗号化の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void EncryptionSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableEncryption");
                    break;
            }
        }

        /// <summary>
        /// CodecModeの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void CodecModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableCodecMode");
                    break;
            }
        }

        /// <summary>
        /// BALのアナログ出力レベルの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void AnalogOutputLevelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableAnalogOutputLevel");
                    break;
            }
        }

        /// <summary>
        /// メインのアナログ出力レベルの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void Output1LevelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableOutput1Level");
                    break;
            }
        }

        /// <summary>
        /// アンバランス(Impedance/Att)の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void UnbalOutAttSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableUnbalOutAtt");
                    break;
            }
        }

        /// <summary>
        /// GroundLiftの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void GroundLiftSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableGroundLift");
                    break;
            }
        }

        /// <summary>
        /// AF出力の PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void AFOutputSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    this.RaisePropertyChanged("IsChangeableAFOutput");
                    break;
            }
        }

        /// <summary>
        /// 受信チャンネルラベルの PropertyChanged イベントハンドラです。
        /// </summary>
        /// <param name="sender">呼び出し元のオブジェクト。</param>
        /// <param name="e">配送データ。</param>
        private void RXChannelLabelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    // Raises IsChangeableRXChannelLabel, the one getter without null guards; by
                    // the time this handler can run, the constructor has created both objects it
                    // reads.
                    this.RaisePropertyChanged("IsChangeableRXChannelLabel");
                    break;
            }
        }

        #region ---------- メソッド(public) ----------
        /// <summary>
        /// PasswordEncryptionの設定を暗号化し直します。
        /// </summary>
        public void OnSelectedPasswordEncryptionAgain()
        {
            // Hands the request straight to the encryption source, which re-encrypts with its
            // password phrase. No lock or enable check is done here, so callers are expected to
            // gate it.
            this.EncryptionSource.ChangePasswordPhrase();
        }
        #endregion

        #region ---------- メソッド（private） ----------
        /// <summary>
        /// AutoFreqChangeのStatusがHost/Clientを判定するメソッドです。
        /// </summary>
        private bool IsAutoFreqChangeHostOrClient() //不要動作第1.0b修正
        {
            //AutoFreqChange動作中の場合、ボタンが押せないようにする
            bool result = false;
            // Falls back to Off when the receiver, status or common status is missing. The
            // expression's type is nullable, and a lifted comparison with null is false, so a
            // missing status never counts as Client or Host.
            var autoFreqstatus = Receiver?.Status?.CommonStatus != null ? Receiver?.Status?.CommonStatus.AutoFreqChangeSetting : AutoFreqChangeSetting.Off;
            // Relies on the enum ordering: every value from Client through Host, inclusive, counts
            // as automatic frequency change running.
            if (autoFreqstatus >= AutoFreqChangeSetting.Client && autoFreqstatus <= AutoFreqChangeSetting.Host) //不要動作第1.0b修正
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Builds a bracketed tag of the receiver's address and the channel number, for use in text
        /// such as log lines.
        /// </summary>
        public string getReceiverChannelStr()
        {
            // The channel number is shown 1-based: ChannelIndex 2 yields "[<address>][CH-3]". If
            // the channel or its receiver is missing, the null-conditional parts turn into empty
            // text, giving "[][CH-]".
            return "[" + this.ReceiverChannel?.Receiver?.IPAddress?.ToString() + "][CH-" + (this.ReceiverChannel?.ChannelIndex + 1) + "]";
        }
        #endregion
    }
}
