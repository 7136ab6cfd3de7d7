/*
 * Builds one row of the property list for a receiver channel, with an optional portable base unit
 * (PB). The four-argument constructor wraps every device setting in a source object. The
 * parameterless constructor makes a blank row that holds no device objects. Handlers on the
 * sources, on the receiver, on the channel and on the global lock setting turn device changes into
 * PropertyChanged notifications for cached strings and for the IsChangeable flags; a few of these
 * handlers first move to the UI thread. Each IsChangeable getter combines a source's IsEnabled
 * with this row's SettingLockSource, which UpdateSettingLockList fills and RaiseSettingLockList
 * announces. DataSourceFor and MakeStringDataForSettingList expose the same sources column by
 * column, and Cleanup detaches the handlers and releases every source.
 */
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.DataSources.Ex;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// propertyList表示する値のソースインスタンスを提供するクラスです。
    /// </summary>
    public class PropertyListSourceItem : ViewModelBase
    {
        /// <summary>
        /// Logger named after the declaring type. It records the null-argument failures for
        /// receiver, receiverChannel and the channel plan provider just before the constructor
        /// throws.
        /// </summary>
        private static readonly ILog Log = Utilities.LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Backing field for IsLockedItem. In this class only IsChangeableResetTime reads it, and a
        /// true value forces that flag to false whatever the lock settings are.
        /// </summary>
        private bool isLockedItem;
        /// <summary>
        /// Backing field for IsBlankRowItem. Within this class only the parameterless constructor
        /// sets it to true, which marks a placeholder row with no receiver, channel or sources.
        /// </summary>
        private bool isBlankRowItem;
        /// <summary>
        /// Backing field for IsInvisibleRowItem, written by the constructor and by
        /// DiversitySettingProperty_PropertyChanged. Neither of them ever hides the row of the
        /// channel with index 0.
        /// </summary>
        private bool isInvisibleRowItem;
        /// <summary>
        /// Holds the last GPCH text. The GPCHString getter overwrites it from ChannelPlanSource on
        /// every read, so a value stored through the setter only survives while ChannelPlanSource
        /// is null, as on a blank row.
        /// </summary>
        private string gpchString;

        /// <summary>
        /// BlankRowItemのインスタンスを宣言します
        /// </summary>
        public PropertyListSourceItem()
            : base()
        {
            // A blank row gets no device objects, so every source property stays null.
            // ClearColumnsIndications then returns at once, and each IsChangeable getter returns
            // false at its first null check.
            IsChannelAssigned = false;
            IsBlankRowItem = true;
        }

        /// <summary>
        /// <see cref="PropertyListSourceItem"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="pbUnit">Modelが参照しているPortableBaseUnitインスタンス</param>
        /// <param name="receiver">Modelが参照しているReceiverインスタンス</param>
        /// <param name="receiverChannel">Modelが参照しているReceiverChannelインスタンス</param>
        /// <param name="IsPrivateLocked">ロックアイテムかどうかのフラグ</param>
        public PropertyListSourceItem(IPortableBaseUnit pbUnit, IReceiver receiver, IReceiverChannel receiverChannel, bool IsPrivateLocked)
            : base()
        {
            // receiver and receiverChannel are required and pbUnit may be null. The checks run in
            // this order, and each one logs before it throws, so the first missing argument is the
            // one reported.
            if (receiver == null)
            {
                Log.Error("receiver is null");
                throw new ArgumentNullException("receiver");
            }

            if (receiverChannel == null)
            {
                Log.Error("receiverChannel is null");
                throw new ArgumentNullException("receiverChannel");
            }

            // The lock configuration comes from Context.Instance.ModelLocator rather than from a
            // parameter. If it cannot be resolved, the constructor throws ArgumentNullException
            // without writing to the log.
            var settingLockSetting = Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>();
            if (settingLockSetting == null)
            {
                throw new ArgumentNullException("SettingLockSetting");
            }

            // The device references are stored before the channel plan provider check below. That
            // check still runs before any handler is attached, so a throw there leaves no
            // subscription pointing at this half-built object.
            PBUnit = pbUnit;
            Receiver = receiver;
            ReceiverChannel = receiverChannel;
            IsChannelAssigned = true;

            // Resolved from the view-model locator and used once, to request ChannelPlanSource for
            // this channel. The provider itself is not kept in any property.
            IChannelPlanSourceProvider channelPlanSourceProvider = Context.Instance.ViewModelLocator.GetInstance<IChannelPlanSourceProvider>();
            if (channelPlanSourceProvider == null)
            {
                Log.Error("channelPlanSourceProvider is null");
                throw new ArgumentNullException("channelPlanSourceProvider");
            }

            // The handler attached here refreshes flags when the receiver's IsSpectrumScanTarget,
            // Alive or Model changes. Cleanup removes it with UnobserveWeakly, the call that
            // matches ObserveWeakly.
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(Receiver, Receiver_PropertyChanged);

            // At construction, the row of the second channel (index 1) is hidden when the receiver
            // runs in 1ch 4-diversity. DiversitySettingProperty_PropertyChanged applies the same rule
            // later, while the receiver is running.
            if (ReceiverChannel.ChannelIndex == 1 && Receiver.DiversitySettingProperty?.Value == DiversitySetting._1Ch4Diver)
            {
                IsInvisibleRowItem = true;
            }

            // The channel number and label are cached as plain strings. Their auto-properties
            // raise nothing, so ReceiverChannel_PropertyChanged rewrites them on the UI thread and
            // raises their names itself.
            ChannelNumberString = ReceiverChannel.Number.ToString();
            Toolkit.PropertyChangedEventHelper.Observe(ReceiverChannel, ReceiverChannel_PropertyChanged);

            LabelString = ReceiverChannel.LabelName;

            // The receiver IP source is always backed by the device. For every PB property that
            // follows, a null pbUnit selects the parameterless constructor. Each PB property
            // therefore still holds an object that bindings and MakeStringDataForSettingList can
            // dereference without a null check.
            RxIPAddressSource = new IPAddressSource(Receiver, DevicePropertyIDs.IPAddress);

            if (pbUnit != null)
            {
                PBIPAddressSource = new IPAddressSource(pbUnit, DevicePropertyIDs.IPAddress);
            }
            else
            {
                PBIPAddressSource = new IPAddressSource();
            }

            if (pbUnit != null)
            {
                PBTypeSource = new PropertyDeviceModelSource(pbUnit);
            }
            else
            {
                PBTypeSource = new PropertyDeviceModelSource();
            }

            if (pbUnit != null)
            {
                PBNameSource = new PBNameSource(pbUnit);
            }
            else
            {
                PBNameSource = new PBNameSource();
            }

            // The PB-side handlers only relay IsEnabled changes. The IsChangeablePB getters they
            // re-raise read the matching sources inside PBConfiguration, not these objects.
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBNameSource, PBNameSource_PropertyChanged);

            if (pbUnit != null)
            {
                PBAntAttASource = new AntAttSource(AntAttBranch.A, pbUnit);
            }
            else
            {
                PBAntAttASource = new AntAttSource();
            }

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBAntAttASource, PBAntAttASource_PropertyChanged);

            if (pbUnit != null)
            {
                PBAntAttBSource = new AntAttSource(AntAttBranch.B, pbUnit);
            }
            else
            {
                PBAntAttBSource = new AntAttSource();
            }

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBAntAttBSource, PBAntAttBSource_PropertyChanged);

            if (pbUnit != null)
            {
                PBAntDCOutSource = new AntDCOutSource(pbUnit);
            }
            else
            {
                PBAntDCOutSource = new AntDCOutSource();
            }

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBAntDCOutSource, PBAntDCOutSource_PropertyChanged);

            if (pbUnit != null)
            {
                PBAnalogOutputLevelSource = new AnalogOutputLevelSource(pbUnit);
            }
            else
            {
                PBAnalogOutputLevelSource = new AnalogOutputLevelSource();
            }

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBAnalogOutputLevelSource, PBAnalogOutputLevelSource_PropertyChanged);

            if (pbUnit != null)
            {
                PBAesEbuLvlSource = new AesEbuLvlSource(pbUnit);
            }
            else
            {
                PBAesEbuLvlSource = new AesEbuLvlSource();
            }

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBAesEbuLvlSource, PBAesEbuLvlSource_PropertyChanged);

            if (pbUnit != null)
            {
                PBWordSyncSource = new WordSyncItemsSource(pbUnit);
            }
            else
            {
                PBWordSyncSource = new WordSyncItemsSource();
            }

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBWordSyncSource, PBWordSyncSource_PropertyChanged);

            if (pbUnit != null)
            {
                PBHPMonitorModeSource = new HPMonitorModeSource(pbUnit);
            }
            else
            {
                PBHPMonitorModeSource = new HPMonitorModeSource();
            }

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBHPMonitorModeSource, PBHPMonitorModeSource_PropertyChanged);

            // The alert function belongs to the PB when one is attached: only then is the PB
            // source backed by the device and observed. The initial label chooses between ALL ON
            // and Custom. The IsDeviceEmpty case, which yields NoFunction, is handled only later
            // by PBAlertFunctionSettingSource_PropertyChanged.
            if (pbUnit != null)
            {
                PBAlertFunctionSettingSource = new AlertFunctionSettingSource(pbUnit);
                PBAlertFunctionString = PBAlertFunctionSettingSource.IsAllOn ? "ALL ON" : "Custom";

                Toolkit.PropertyChangedEventHelper.Observe(PBAlertFunctionSettingSource, PBAlertFunctionSettingSource_PropertyChanged);
            }
            else
            {
                PBAlertFunctionSettingSource = new AlertFunctionSettingSource();
                PBAlertFunctionString = CommonConstants.NoFunction;
            }

            if (pbUnit != null)
            {
                PBQLSensitivitySource = new QLSensitivitySource(pbUnit);
            }
            else
            {
                PBQLSensitivitySource = new QLSensitivitySource();
            }

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(PBQLSensitivitySource, PBQLSensitivitySource_PropertyChanged);
            // ReceiverTypeSource and ReceiverModelSource, built further down, are separate
            // PropertyDeviceModelSource instances on the same receiver. The first feeds the
            // ReceiverType column and slot 20 of the setting list; the second is read only by
            // IsChangeableReceiverModel.
            ReceiverTypeSource = new PropertyDeviceModelSource(Receiver);
            // DestinationSource and both band sources come from Create factories rather than
            // constructors. DataSourceFor serves DestinationSource for the ReceiverModel column,
            // not ReceiverModelSource.
            DestinationSource = Ex.DestinationSource.Create(Receiver);

            ReceiverNameSource = new ReceiverNameSource(Receiver);

            DanteIDModeSource = new DanteIDModeSource(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(DanteIDModeSource, DanteIDModeSource_PropertyChanged);

            DanteIDSource = new DanteIDSource(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(DanteIDSource, DanteIDSource_PropertyChanged);

            BandBlockSource = Ex.BandBlockSourceForPropertyList.Create(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(BandBlockSource, BandBlockSource_PropertyChanged);

            UtilityBandSource = Ex.BandSourceForPropertyList.Create(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(UtilityBandSource, UtilityBandSource_PropertyChanged);

            // Antenna attenuation sources A to D all read the receiver. A and B are attached with
            // ObserveWeakly and C and D with Observe, and Cleanup undoes each with the matching
            // variant; keep that pairing when moving a source between the two.
            AntAttASource = new AntAttSource(AntAttBranch.A, Receiver);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(AntAttASource, AntAttASource_PropertyChanged);

            AntAttBSource = new AntAttSource(AntAttBranch.B, Receiver);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(AntAttBSource, AntAttBSource_PropertyChanged);

            AntAttCSource = new AntAttSource(AntAttBranch.C, Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(AntAttCSource, AntAttCSource_PropertyChanged);

            AntAttDSource = new AntAttSource(AntAttBranch.D, Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(AntAttDSource, AntAttDSource_PropertyChanged);

            RxAntDCOutSource = new AntDCOutSource(Receiver);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(RxAntDCOutSource, RXAntDCOutSource_PropertyChanged);

            // DiversitySettingSource supplies IsEnabled for the editable column. The receiver's
            // raw DiversitySettingProperty is kept in a property of its own so that Cleanup
            // detaches from the same instance, and its Value drives row hiding.
            DiversitySettingSource = new DiversitySettingSource(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(DiversitySettingSource, DiversitySettingSource_PropertyChanged);

            DiversitySettingProperty = Receiver.DiversitySettingProperty;
            Toolkit.PropertyChangedEventHelper.Observe(DiversitySettingProperty, DiversitySettingProperty_PropertyChanged);

            MonitoringModeSource = new MonitoringModeSource(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(MonitoringModeSource, MonitoringModeSource_PropertyChanged);

            RxWordSyncSource = new WordSyncItemsSource(Receiver);
            
            DelayAdjustSource = new DelayAdjustSource(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(DelayAdjustSource, DelayAdjustSource_PropertyChanged);

            SuboutSelectSource = new SuboutSelectSource(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(SuboutSelectSource, SuboutSelectSource_PropertyChanged);

            // The receiver alert function mirrors the PB one. It is backed by the receiver and
            // observed only when no PB is attached; with a PB it is an empty source labelled
            // NoFunction. MakeStringDataForSettingList applies the same split to slots 37 to 44.
            if (pbUnit == null)
            {
                RxAlertFunctionSettingSource = new AlertFunctionSettingSource(Receiver);
                RxAlertFunctionString = RxAlertFunctionSettingSource.IsAllOn ? "ALL ON" : "Custom";
                Toolkit.PropertyChangedEventHelper.Observe(RxAlertFunctionSettingSource, RxAlertFunctionSettingSource_PropertyChanged);
            }
            else
            {
                RxAlertFunctionSettingSource = new AlertFunctionSettingSource();
                RxAlertFunctionString = CommonConstants.NoFunction;
            }

            RxQLSensitivitySource = new QLSensitivitySource(Receiver);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(RxQLSensitivitySource, RxQLSensitivitySource_PropertyChanged);

            RXSettingLockSource = new RXSettingLockSource(Receiver);
            Toolkit.PropertyChangedEventHelper.Observe(RXSettingLockSource, RXSettingLockSource_PropertyChanged);

            ////Receiver Channel
            AntDCOutSource = new AntDCOutSource(Receiver);
            // WordSyncSource, AlertFunctionSettingSource and QLSensitivitySource here, like
            // AntDCOutSource just above, are new objects built from the same receiver. They are
            // distinct from the Rx-prefixed ones served to the columns. IsChangeableAntDCOut,
            // IsChangeableWordSync, IsChangeableAlertFunctionSetting and IsChangeableQLSensitivity
            // read these instances.
            WordSyncSource = new WordSyncItemsSource(Receiver);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(WordSyncSource, WordSyncSource_PropertyChanged);
            AlertFunctionSettingSource = new AlertFunctionSettingSource(Receiver);
            QLSensitivitySource = new QLSensitivitySource(Receiver);

            // ReceiverBandSource is built from the channel, while UtilityBandSource above is built
            // from the receiver. Both come from BandSourceForPropertyList.Create.
            ReceiverBandSource = Ex.BandSourceForPropertyList.Create(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(ReceiverBandSource, ReceiverBandSource_PropertyChanged);
            // The channel plan source supplies group, channel and frequency. FrequencyString is
            // seeded here and afterwards refreshed only by ChannelPlanSource_PropertyChanged,
            // whereas GPCHString is rebuilt on every read.
            ChannelPlanSource = channelPlanSourceProvider.Request(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(ChannelPlanSource, ChannelPlanSource_PropertyChanged);
            FrequencyString = ChannelPlanSource.Frequency;

            // The sources from here to RFRemoteSource are built from the receiver channel rather
            // than the receiver, so their values and IsEnabled states follow this row's channel.
            EncryptionSource = new EncryptionSourceForPropertyList(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(EncryptionSource, EncryptionSource_PropertyChanged);
            CodecModeSource = new CodecModeSourceForPropertyList(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(CodecModeSource, CodecModeSource_PropertyChanged);
            AnalogOutputLevelSource = new AnalogOutputLevelSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(AnalogOutputLevelSource, AnalogOutputLevelSource_PropertyChanged);
            Output1LevelSource = new Output1LevelSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(Output1LevelSource, Output1LevelSource_PropertyChanged);
            UnbalOutAttSource = new UnbalOutAttSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(UnbalOutAttSource, UnbalOutAttSource_PropertyChanged);
            GroundLiftSource = new GroundLiftSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(GroundLiftSource, GroundLiftSource_PropertyChanged);
            AFOutputSource = new AFOutputSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(AFOutputSource, AFOutputSource_PropertyChanged);
            RXChannelLabelSource = new RXChannelLabelSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(RXChannelLabelSource, RXChannelLabelSource_PropertyChanged);

            // Kept only for IsChangeableReceiverModel. No handler watches it, so that flag changes
            // in the view only through the Model or lock list raises.
            ReceiverModelSource = new PropertyDeviceModelSource(Receiver);
            TransmitterTypeSource = new TransmitterTypeSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(TransmitterTypeSource, TransmitterTypeSource_PropertyChanged);
            TransmitterNameSource = new TransmitterNameSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(TransmitterNameSource, TransmitterNameSource_PropertyChanged);
            PowerSaveSource = new PowerSaveSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(PowerSaveSource, PowerSaveSource_PropertyChanged);
            RFPowerSource = new RFPowerSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(RFPowerSource, RFPowerSource_PropertyChanged);
            InputLevelSource = new InputLevelSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(InputLevelSource, InputLevelSource_PropertyChanged);
            AttSource = new AttSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(AttSource, AttSource_PropertyChanged);
            LcfSource = new LcfSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(LcfSource, LcfSource_PropertyChanged);
            PhantomStatusSource = new PhantomStatusSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(PhantomStatusSource, PhantomStatusSource_PropertyChanged);
            BatteryDisplayModeSource = new BatteryDisplayModeSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(BatteryDisplayModeSource, BatteryDisplayModeSource_PropertyChanged);
            TimeSource = new TransmitterTimeSource(ReceiverChannel);
            // The reset-time flag depends on the channel's ResetUptimeOperation rather than on
            // TimeSource, so that operation object is what gets observed. ResetTimeCommand
            // executes the same object.
            Toolkit.PropertyChangedEventHelper.Observe(ReceiverChannel.ResetUptimeOperation, ResetUptimeOperation_PropertyChanged);
            InternalSGSource = new InternalSGSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(InternalSGSource, InternalSGSource_PropertyChanged);
            TXLockSource = new TXLockSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.Observe(TXLockSource, TXLockSource_PropertyChanged);
            PowerSWStateSource = new PowerSWStateSource(ReceiverChannel);
            RFRemoteSource = new RFRemoteSource(ReceiverChannel);
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(RFRemoteSource, RFRemoteSource_PropertyChanged);

            SettingLockSetting = settingLockSetting;
            // Each row gets its own SettingLockSource. It must exist before PBConfiguration, which
            // receives it, and before UpdateSettingLockList fills its per-column checks.
            SettingLockSource = new SettingLockSource();

            // The row starts locked only when both the global lock and this row's IsPrivateLocked
            // flag are true. The & operator on two bools evaluates both sides and gives the same
            // result as &&. For example, IsLocked true with IsPrivateLocked false leaves Locked
            // false.
            if (SettingLockSetting.IsLocked & IsPrivateLocked)
            {
                SettingLockSource.Locked = true;
            }
            else
            {
                SettingLockSource.Locked = false;
            }

            // PBConfiguration exists only when a PB is attached. Every IsChangeablePB getter
            // returns false while it is null.
            if (PBUnit != null)
            {
                PBConfiguration = new PropertyPBConfigurationViewModel(PBUnit, SettingLockSource);
            }

            // The Locked handler is attached only after the initial Locked value has been set, so
            // that assignment does not trigger RaiseSettingLockList during construction.
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(SettingLockSource, SettingLockSource_PropertyChanged);

            // Two channels keep the row in step with the global lock. IsLocked changes are copied
            // into SettingLockSource.Locked. The Committed event, attached through the WPF
            // WeakEventManager so the setting does not keep the row alive, re-copies the
            // per-column checks.
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(SettingLockSetting, SettingLockSetting_PropertyChanged);
            WeakEventManager<ISettingLockSetting, EventArgs>.AddHandler(SettingLockSetting, nameof(SettingLockSetting.Committed), SettingLockSetting_Committed);

            // Copies the per-column lock checks once now. Afterwards only
            // SettingLockSetting_Committed repeats the copy.
            UpdateSettingLockList();
        }

        /// <summary>
        /// ロックアイテムかどうかを取得、設定します。
        /// </summary>
        public bool IsLockedItem
        {
            get
            {
                return this.isLockedItem;
            }

            set
            {
                // Raises only IsLockedItem, and only when the value flips. IsChangeableResetTime,
                // which reads this flag, is re-read only when something raises its own name, such
                // as RaiseSettingLockList or the reset operation's handler.
                if (this.isLockedItem != value)
                {
                    this.isLockedItem = value;
                    RaisePropertyChanged(nameof(IsLockedItem));
                }
            }
        }

        /// <summary>
        /// 空行アイテムかどうかを取得、設定します。
        /// </summary>
        public bool IsBlankRowItem
        {
            get
            {
                return this.isBlankRowItem;
            }

            set
            {
                if (this.isBlankRowItem != value)
                {
                    this.isBlankRowItem = value;
                    RaisePropertyChanged(nameof(IsBlankRowItem));
                }
            }
        }

        /// <summary>
        /// 非表示行アイテムかどうかを取得、設定します。
        /// </summary>
        public bool IsInvisibleRowItem
        {
            get
            {
                return this.isInvisibleRowItem;
            }

            set
            {
                // Notifies only on a real flip. Repeated 1ch 4-diversity events therefore set true
                // again without raising IsInvisibleRowItem each time.
                if (this.isInvisibleRowItem != value)
                {
                    this.isInvisibleRowItem = value;
                    RaisePropertyChanged(nameof(IsInvisibleRowItem));
                }
            }
        }

        /// <summary>
        /// propertyListが参照しているPBUnitを提供します。
        /// </summary>
        public IPortableBaseUnit PBUnit { get; }

        /// <summary>
        /// propertyListが参照しているReceiverを提供します。
        /// </summary>
        public IReceiver Receiver { get; }

        /// <summary>
        /// propertyListが参照しているReceiverChannelを提供します。
        /// </summary>
        public IReceiverChannel ReceiverChannel { get; }

        /// <summary>
        /// 割り当て対象のReceiveChannelがあるならtrue、ないならfalse
        /// </summary>
        public bool IsChannelAssigned { get; set; }

        /// <summary>
        /// The receiver's diversity property as read in the constructor. Keeping the reference lets
        /// Cleanup unobserve exactly the instance that was observed.
        /// </summary>
        private ISelectableDeviceProperty<DiversitySetting> DiversitySettingProperty { get; }

        /// <summary>
        /// ReceiverChannnelが表すチャンネル番号の文字列を提供します。
        /// </summary>
        public string ChannelNumberString { get; set; }

        /// <summary>
        /// ReceiverChannnelの表示名の文字列を提供します。
        /// </summary>
        public string LabelString { get; set; }

        /// <summary>
        /// ReceiverのIPAddressのインスタンスを提供します。
        /// </summary>
        public IPAddressSource RxIPAddressSource { get; set; }

        /// <summary>
        /// PBのIPAddressのインスタンスを提供します。
        /// </summary>
        public IPAddressSource PBIPAddressSource { get; set; }

        /// <summary>
        /// PortableBaseUnitの品番を提供します。
        /// </summary>
        public PropertyDeviceModelSource PBTypeSource { get; set; }

        /// <summary>
        /// PBNameのインスタンスを提供します。
        /// </summary>
        public PBNameSource PBNameSource { get; set; }

        /// <summary>
        /// PBのANT ATT Aのインスタンスを提供します。
        /// </summary>
        public AntAttSource PBAntAttASource { get; set; }

        /// <summary>
        /// PBのANT ATT Bのインスタンスを提供します。
        /// </summary>
        public AntAttSource PBAntAttBSource { get; set; }

        /// <summary>
        /// PBのANT DC Outのインスタンスを提供します。
        /// </summary>
        public AntDCOutSource PBAntDCOutSource { get; set; }

        /// <summary>
        /// PBのAnalog Output Levelのインスタンスを提供します。
        /// </summary>
        public AnalogOutputLevelSource PBAnalogOutputLevelSource { get; set; }

        /// <summary>
        /// PBのAESEBU Levelのインスタンスを提供します。
        /// </summary>
        public AesEbuLvlSource PBAesEbuLvlSource { get; set; }

        /// <summary>
        /// PBのWord Syncのインスタンスを提供します。
        /// </summary>
        public WordSyncItemsSource PBWordSyncSource { get; set; }

        /// <summary>
        /// PBのHPMonitorModeのインスタンスを提供します。
        /// </summary>
        public HPMonitorModeSource PBHPMonitorModeSource { get; set; }

        /// <summary>
        /// PBのAlert functionのインスタンスを提供します。
        /// </summary>
        public AlertFunctionSettingSource PBAlertFunctionSettingSource { get; set; }

        /// <summary>
        /// PBのQL alertのインスタンスを提供します。
        /// </summary>
        public QLSensitivitySource PBQLSensitivitySource { get; set; }

        /// <summary>
        /// PBのAlert functionの表示文言を提供します。
        /// </summary>
        public string PBAlertFunctionString { get; set; }

        /// <summary>
        /// Receiverの表す品番を提供します。
        /// </summary>
        public PropertyDeviceModelSource ReceiverTypeSource { get; set; }

        /// <summary>
        /// Receiverの表す仕向けと品番を提供します。
        /// </summary>
        public DestinationSource DestinationSource { get; set; }

        /// <summary>
        /// ReceiverのNameのインスタンスを提供します。
        /// </summary>
        public ReceiverNameSource ReceiverNameSource { get; set; }

        /// <summary>
        /// ReceiverのDanteIDModeのインスタンスを提供します。
        /// </summary>
        public DanteIDModeSource DanteIDModeSource { get; set; }

        /// <summary>
        /// ReceiverのDanteIDのインスタンスを提供します。
        /// </summary>
        public DanteIDSource DanteIDSource { get; set; }

        /// <summary>
        /// ReceiverのBandBlockのインスタンスを提供します。
        /// </summary>
        public BandBlockSourceForPropertyList BandBlockSource { get; set; }

        /// <summary>
        /// UtilityBandのインスタンスを提供します。
        /// </summary>
        public BandSourceForPropertyList UtilityBandSource { get; set; }

        /// <summary>
        /// ANTA ATTのインスタンスを提供します。
        /// </summary>
        public AntAttSource AntAttASource { get; set; }

        /// <summary>
        /// ANTB ATTのインスタンスを提供します。
        /// </summary>
        public AntAttSource AntAttBSource { get; set; }

        /// <summary>
        /// ANTC ATTのインスタンスを提供します。
        /// </summary>
        public AntAttSource AntAttCSource { get; set; }

        /// <summary>
        /// ANTD ATTのインスタンスを提供します。
        /// </summary>
        public AntAttSource AntAttDSource { get; set; }

        /// <summary>
        /// Receiverが表すANT DC Outのインスタンスを提供します。
        /// </summary>
        public AntDCOutSource RxAntDCOutSource { get; set; }

        /// <summary>
        /// Diversity Settingのインスタンスを提供します。
        /// </summary>
        public DiversitySettingSource DiversitySettingSource { get; set; }

        /// <summary>
        /// MonitoringModeのインスタンスを提供します。
        /// </summary>
        public MonitoringModeSource MonitoringModeSource { get; set; }

        /// <summary>
        /// Word Syncのインスタンスを提供します。
        /// </summary>
        public WordSyncItemsSource RxWordSyncSource { get; set; }

        /// <summary>
        /// Delay Adjustのインスタンスを提供します。
        /// </summary>
        public DelayAdjustSource DelayAdjustSource { get; set; }

        /// <summary>
        /// Suboutの出力選択を提供します。
        /// </summary>
        public SuboutSelectSource SuboutSelectSource { get; set; }

        /// <summary>
        /// Alert Function Settingのインスタンスを提供します。
        /// </summary>
        public AlertFunctionSettingSource RxAlertFunctionSettingSource { get; set; }

        /// <summary>
        /// Alert Function settingの表示文言を提供します。
        /// </summary>
        public string RxAlertFunctionString { get; set; }

        /// <summary>
        /// QL Alert Sensitivityのインスタンスを提供します。
        /// </summary>
        public QLSensitivitySource RxQLSensitivitySource { get; set; }

        /// <summary>
        /// Receiverのフロントパネルロックのインスタンスを提供します。
        /// </summary>
        public RXSettingLockSource RXSettingLockSource { get; set; }

        /// <summary>
        /// Receiverの動作周波数帯のインスタンスを提供します。
        /// </summary>
        public BandSourceForPropertyList ReceiverBandSource { get; set; }

        /// <summary>
        /// GPCH（GroupChannelPairing）のインスタンスを提供します。
        /// </summary>
        public ChannelPlanSource ChannelPlanSource { get; set; }

        /// <summary>
        /// PropertyList上の表示用にGPCH（グループ名/チャンネル名）を取得、設定します。
        /// </summary>
        public string GPCHString
        {
            get
            {
                // The text is rebuilt on every read as group name, slash, channel name. For
                // example, GroupName G03 and ChannelName 12 give G03/12. A null name concatenates
                // as empty text, so a null group name gives /12.
                if (this.ChannelPlanSource != null)
                {
                    this.gpchString = this.ChannelPlanSource.GroupName + "/" + this.ChannelPlanSource.ChannelName;
                }

                return this.gpchString;
            }

            set
            {
                this.gpchString = value;
            }
        }

        /// <summary>
        /// 送信機の周波数の文字列を取得します。
        /// </summary>
        public string FrequencyString { get; set; }

        /// <summary>
        /// 暗号化のインスタンスを提供します。
        /// </summary>
        public EncryptionSourceForPropertyList EncryptionSource { get; set; }

        /// <summary>
        /// Codec Modeのインスタンスを提供します。
        /// </summary>
        public CodecModeSourceForPropertyList CodecModeSource { get; set; }

        /// <summary>
        /// Analog Output Levelのインスタンスを提供します。
        /// </summary>
        public AnalogOutputLevelSource AnalogOutputLevelSource { get; set; }

        /// <summary>
        /// Output 1 Levelのインスタンスを提供します。
        /// </summary>
        public Output1LevelSource Output1LevelSource { get; set; }

        /// <summary>
        /// Unbal Output ATTのインスタンスを提供します。
        /// </summary>
        public UnbalOutAttSource UnbalOutAttSource { get; set; }

        /// <summary>
        /// Ground Liftのインスタンスを提供します。
        /// </summary>
        public GroundLiftSource GroundLiftSource { get; set; }

        /// <summary>
        /// AF Outputのインスタンスを提供します。
        /// </summary>
        public AFOutputSource AFOutputSource { get; set; }

        /// <summary>
        /// RX Channel Labelのインスタンスを提供します。
        /// </summary>
        public RXChannelLabelSource RXChannelLabelSource { get; set; }

        /// <summary>
        /// Transmitter Typeのインスタンスを提供します。
        /// </summary>
        public TransmitterTypeSource TransmitterTypeSource { get; set; }

        /// <summary>
        /// Transmitter Nameのインスタンスを提供します。
        /// </summary>
        public TransmitterNameSource TransmitterNameSource { get; set; }

        /// <summary>
        /// Power Saveのインスタンスを提供します。
        /// </summary>
        public PowerSaveSource PowerSaveSource { get; set; }

        /// <summary>
        /// RF Powerのインスタンスを提供します。
        /// </summary>
        public RFPowerSource RFPowerSource { get; set; }

        /// <summary>
        /// Input Levelのインスタンスを提供します。
        /// </summary>
        public InputLevelSource InputLevelSource { get; set; }

        /// <summary>
        /// Att のインスタンスを提供します。
        /// </summary>
        public AttSource AttSource { get; set; }

        /// <summary>
        /// Lcf のインスタンスを提供します。
        /// </summary>
        public LcfSource LcfSource { get; set; }

        /// <summary>
        /// Phantomのインスタンスを提供します。
        /// </summary>
        public PhantomStatusSource PhantomStatusSource { get; set; }

        /// <summary>
        /// Battery Display Modeのインスタンスを提供します。
        /// </summary>
        public BatteryDisplayModeSource BatteryDisplayModeSource { get; set; }

        /// <summary>
        /// Time(Transmitterの稼働時間)のインスタンスを提供します。
        /// </summary>
        public TransmitterTimeSource TimeSource { get; set; }

        /// <summary>
        /// Internal SGのインスタンスを提供します。
        /// </summary>
        public InternalSGSource InternalSGSource { get; set; }

        /// <summary>
        /// TX Lockのインスタンスを提供します。
        /// </summary>
        public TXLockSource TXLockSource { get; set; }

        /// <summary>
        /// Power SWのインスタンスを提供します。
        /// </summary>
        public PowerSWStateSource PowerSWStateSource { get; set; }

        /// <summary>
        /// RF Remote Sourceのインスタンスを提供します。
        /// </summary>
        public RFRemoteSource RFRemoteSource { get; set; }

        /// <summary>
        /// Setting lockの選択情報のインスタンスを提供します。
        /// </summary>
        public SettingLockSource SettingLockSource { get; set; }

        /// <summary>
        /// The global lock configuration resolved in the constructor. It feeds both the Locked
        /// value and the per-column checks held in SettingLockSource, and Cleanup detaches the
        /// Committed handler from it.
        /// </summary>
        ISettingLockSetting SettingLockSetting { get; set; }

        /// <summary>
        /// PBのPBConfigurationのインスタンスを提供します。
        /// </summary>
        public PropertyPBConfigurationViewModel PBConfiguration { get; set; }

        /// <summary>
        /// ReceiverModelのインスタンスを提供します。
        /// </summary>
        public PropertyDeviceModelSource ReceiverModelSource { get; set; }

        /// <summary>
        /// Receiverの表すANT DC Outのインスタンスを提供します。
        /// </summary>
        public AntDCOutSource AntDCOutSource { get; set; }

        /// <summary>
        /// ReceiverのWord Sync Modeのインスタンスを提供します。
        /// </summary>
        public WordSyncItemsSource WordSyncSource { get; set; }

        /// <summary>
        /// Receiverの Alert Function Setting のインスタンスを提供します。
        /// </summary>
        public AlertFunctionSettingSource AlertFunctionSettingSource { get; set; }

        /// <summary>
        /// ReceiverのQL Alert Sensitivityのインスタンスを提供します。
        /// </summary>
        public QLSensitivitySource QLSensitivitySource { get; set; }

        /// <summary>
        /// Translates channel plan changes. A group or channel name change raises GPCHString, whose
        /// getter rebuilds the text. A Frequency change must first copy the value into
        /// FrequencyString, because that property is a stored copy. IsEnabled maps to
        /// IsChangeableGPCH.
        /// </summary>
        private void ChannelPlanSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.ChannelPlanSource.GroupName):
                case nameof(this.ChannelPlanSource.ChannelName):
                    RaisePropertyChanged(nameof(this.GPCHString));
                    break;

                case nameof(this.ChannelPlanSource.Frequency):
                    FrequencyString = ChannelPlanSource.Frequency;
                    RaisePropertyChanged(nameof(this.FrequencyString));
                    break;

                case nameof(this.ChannelPlanSource.IsEnabled):
                    RaisePropertyChanged("IsChangeableGPCH");
                    break;
            }
        }

        /// <summary>
        /// A Value change raises DelayAdjustSource itself, so bindings to the source object re-read
        /// it. An IsEnabled change maps to IsChangeableDelayAdjust. Any other property name is
        /// ignored.
        /// </summary>
        private void DelayAdjustSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                RaisePropertyChanged(nameof(DelayAdjustSource));
            }

            if (e.PropertyName == "IsEnabled")
            {
                RaisePropertyChanged("IsChangeableDelayAdjust");
            }
        }

        /// <summary>
        /// Attached only for rows without a PB. A Setting change rebuilds the label from IsAllOn:
        /// every alert on gives ALL ON, and any other mix gives Custom. IsEnabled maps to
        /// IsChangeableAlertFunctionSetting, whose getter reads AlertFunctionSettingSource.
        /// </summary>
        private void RxAlertFunctionSettingSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Setting":
                    if (RxAlertFunctionSettingSource.IsAllOn)
                    {
                        RxAlertFunctionString = "ALL ON";
                    }
                    else
                    {
                        RxAlertFunctionString = "Custom";
                    }

                    RaisePropertyChanged(nameof(RxAlertFunctionString));
                    break;

                case "IsEnabled":
                    RaisePropertyChanged("IsChangeableAlertFunctionSetting");
                    break;
            }
        }

        /// <summary>
        /// The label has three outcomes, checked in order: IsAllOn gives ALL ON, otherwise a
        /// non-empty device gives Custom, otherwise NoFunction. For example, IsAllOn false with
        /// IsDeviceEmpty true yields NoFunction. This handler is attached only when a PB exists.
        /// </summary>
        private void PBAlertFunctionSettingSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Setting")
            {
                if (PBAlertFunctionSettingSource.IsAllOn)
                {
                    PBAlertFunctionString = "ALL ON";
                }
                else if (!PBAlertFunctionSettingSource.IsDeviceEmpty)
                {
                    PBAlertFunctionString = "Custom";
                }
                else
                {
                    PBAlertFunctionString = CommonConstants.NoFunction;
                }

                RaisePropertyChanged(nameof(PBAlertFunctionString));
            }

            if (e.PropertyName == "IsEnabled")
            {
                RaisePropertyChanged("IsChangeablePBAlertFunction");
            }
        }

        /// <summary>
        /// Three receiver properties matter. IsSpectrumScanTarget is handled through
        /// DispatcherHelper.CheckBeginInvokeOnUI, which runs the action at once on the UI thread
        /// and otherwise queues it there. Alive and Model raise their notifications on the thread
        /// that raised the event.
        /// </summary>
        private void Receiver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IReceiver.IsSpectrumScanTarget):
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // The five flags raised here are the getters that test
                        // !Receiver.IsSpectrumScanTarget. A change of scan target can therefore
                        // switch them without any change to IsEnabled.
                        if (e.PropertyName == nameof(IReceiver.IsSpectrumScanTarget))
                        {
                            this.RaisePropertyChanged(nameof(IsChangeableBandBlock));
                            this.RaisePropertyChanged(nameof(IsChangeableUtilityBand));
                            this.RaisePropertyChanged(nameof(IsChangeableDiversitySetting));
                            this.RaisePropertyChanged(nameof(IsChangeableReceiverBand));
                            this.RaisePropertyChanged(nameof(IsChangeableGPCH));
                        }
                    });
                    break;
                case nameof(IReceiver.Alive):
                    // A change in Alive re-raises every IsChangeable flag through
                    // RaiseSettingLockList, so the view re-reads all of them when the receiver's
                    // Alive state flips.
                    RaiseSettingLockList();
                    break;
                case nameof(IReceiver.Model):
                    // A model change re-raises the receiver-level flags. PB and channel flags are
                    // left to their own source handlers and to RaiseSettingLockList.
                    this.RaisePropertyChanged(nameof(IsChangeableReceiverModel));
                    this.RaisePropertyChanged(nameof(IsChangeableDestination));
                    this.RaisePropertyChanged(nameof(IsChangeableReceiverName));
                    this.RaisePropertyChanged(nameof(IsChangeableDanteIDMode));
                    this.RaisePropertyChanged(nameof(IsChangeableDanteID));
                    this.RaisePropertyChanged(nameof(IsChangeableBandBlock));
                    this.RaisePropertyChanged(nameof(IsChangeableUtilityBand));
                    this.RaisePropertyChanged(nameof(IsChangeableAntAttA));
                    this.RaisePropertyChanged(nameof(IsChangeableAntAttB));
                    this.RaisePropertyChanged(nameof(IsChangeableAntAttC));
                    this.RaisePropertyChanged(nameof(IsChangeableAntAttD));
                    this.RaisePropertyChanged(nameof(IsChangeableAntDCOut));
                    this.RaisePropertyChanged(nameof(IsChangeableDiversitySetting));
                    this.RaisePropertyChanged(nameof(IsChangeableMonitoringMode));
                    this.RaisePropertyChanged(nameof(IsChangeableWordSync));
                    this.RaisePropertyChanged(nameof(IsChangeableDelayAdjust));
                    this.RaisePropertyChanged(nameof(IsChangeableSuboutSelect));
                    this.RaisePropertyChanged(nameof(IsChangeableAlertFunctionSetting));
                    this.RaisePropertyChanged(nameof(IsChangeableQLSensitivity));
                    this.RaisePropertyChanged(nameof(IsChangeableRXSettingLock));
                    break;
            }
        }

        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The whole switch runs on the UI thread. Number and LabelName refresh their cached
            // strings before raising them, so a binding always reads the new text; other property
            // names are ignored.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case nameof(IReceiverChannel.Number):
                        ChannelNumberString = ReceiverChannel.Number.ToString();
                        RaisePropertyChanged(nameof(ChannelNumberString));
                        break;

                    case nameof(IReceiverChannel.LabelName):
                        LabelString = ReceiverChannel.LabelName;
                        RaisePropertyChanged(nameof(LabelString));
                        break;

                    default:
                        break;
                }
            });
        }

        private void DiversitySettingProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Only rows for channel indexes other than 0 react, so the first channel's row
                // stays visible in every diversity mode. Values other than the two handled leave
                // IsInvisibleRowItem as it was.
                if (ReceiverChannel.ChannelIndex == 0)
                {
                    return;
                }

                if (e.PropertyName == "Value")
                {
                    switch (DiversitySettingProperty.Value)
                    {
                        // In 1ch 4-diversity the second channel's row is hidden, and the C and D
                        // antenna flags are re-raised. Switching to 2ch 2-diversity shows the row
                        // again, but does not re-raise C and D.
                        case DiversitySetting._1Ch4Diver:
                            IsInvisibleRowItem = true;
                            RaisePropertyChanged(nameof(IsChangeableAntAttC));
                            RaisePropertyChanged(nameof(IsChangeableAntAttD));
                            break;

                        case DiversitySetting._2Ch2Diver:
                            IsInvisibleRowItem = false;
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Runs on the UI thread. An IsEnabled change on the reset operation re-raises
        /// IsChangeableResetTime, which also depends on IsLockedItem and the Time lock check.
        /// </summary>
        private void ResetUptimeOperation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (e.PropertyName == "IsEnabled")
                {
                    RaisePropertyChanged("IsChangeableResetTime");
                }
            });
        }

        /// <summary>
        /// Like the other IsEnabled relays below, this raises the IsChangeable name as a string
        /// literal, which must match the property name exactly for bindings to refresh.
        /// IsChangeableBandBlock also tests the lock before IsEnabled, and then the spectrum scan
        /// state.
        /// </summary>
        private void BandBlockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.BandBlockSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableBandBlock");
            }
        }

        /// <summary>
        /// IsChangeableReceiverBand uses the BandReceiver lock check plus the spectrum-scan test.
        /// This relay and Receiver_PropertyChanged are its two source-driven triggers.
        /// </summary>
        private void ReceiverBandSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.ReceiverBandSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableReceiverBand");
            }
        }

        /// <summary>
        /// IsChangeableUtilityBand returns false when the row is locked with UtilityBand checked.
        /// Otherwise it needs IsEnabled and a receiver that is not a spectrum scan target.
        /// </summary>
        private void UtilityBandSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.UtilityBandSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableUtilityBand");
            }
        }

        /// <summary>
        /// IsChangeableDiversitySetting follows the same lock-first rule with the Diversity check.
        /// It is also raised when the receiver's scan target state changes.
        /// </summary>
        private void DiversitySettingSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.DiversitySettingSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableDiversitySetting");
            }
        }

        /// <summary>
        /// Relays IsEnabled to IsChangeablePowerSave, which pairs it with
        /// CheckedSettingLockPowerSave. Other changes on the power save source are ignored.
        /// </summary>
        private void PowerSaveSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PowerSaveSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePowerSave");
            }
        }

        private void AttSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This handler reacts to IsEnabled, so IsChangeableAtt is re-raised whenever the
            // attenuation source's enabled state changes.
            if (e.PropertyName == nameof(this.AttSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAtt");
            }
        }

        /// <summary>
        /// IsChangeableDanteIDMode depends on IsEnabled alone, with no lock check. Apart from the
        /// Model and lock list raises, this relay is what refreshes it.
        /// </summary>
        private void DanteIDModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.DanteIDModeSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableDanteIDMode");
            }
        }

        /// <summary>
        /// IsChangeableDanteID combines IsEnabled with the DanteID lock check, unlike the mode flag
        /// relayed just above.
        /// </summary>
        private void DanteIDSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.DanteIDSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableDanteID");
            }
        }

        /// <summary>
        /// Besides this relay, DiversitySettingProperty_PropertyChanged raises IsChangeableAntAttC
        /// when the receiver switches into 1ch 4-diversity.
        /// </summary>
        private void AntAttCSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.AntAttCSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAntAttC");
            }
        }

        /// <summary>
        /// Same as the C relay: the D flag is raised both here and on the switch into 1ch
        /// 4-diversity, and it is checked against RxANTATTd.
        /// </summary>
        private void AntAttDSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.AntAttDSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAntAttD");
            }
        }

        /// <summary>
        /// IsChangeableMonitoringMode pairs IsEnabled with the MonitorMode lock check.
        /// </summary>
        private void MonitoringModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.MonitoringModeSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableMonitoringMode");
            }
        }

        private void SuboutSelectSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.SuboutSelectSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableSuboutSelect");
            }
        }

        /// <summary>
        /// IsChangeableRXSettingLock is checked against the RxLock column of the lock settings.
        /// </summary>
        private void RXSettingLockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.RXSettingLockSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableRXSettingLock");
            }
        }

        /// <summary>
        /// IsChangeableUnbalOutAtt pairs IsEnabled with the UNBALOutATT lock check.
        /// </summary>
        private void UnbalOutAttSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.UnbalOutAttSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableUnbalOutAtt");
            }
        }

        private void TransmitterTypeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.TransmitterTypeSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableTransmitterType");
            }
        }

        /// <summary>
        /// IsChangeableBatteryDisplayMode reads the BatteryRemain lock check, the column the lock
        /// settings use for the battery display.
        /// </summary>
        private void BatteryDisplayModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.BatteryDisplayModeSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableBatteryDisplayMode");
            }
        }

        private void TransmitterNameSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.TransmitterNameSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableTransmitterName");
            }
        }

        /// <summary>
        /// IsChangeableRFPower pairs this source's IsEnabled with the RFPower lock check.
        /// </summary>
        private void RFPowerSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.RFPowerSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableRFPower");
            }
        }

        private void InputLevelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.InputLevelSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableInputLevel");
            }
        }

        private void LcfSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.LcfSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableLcf");
            }
        }

        /// <summary>
        /// IsChangeablePhantomStatus is checked against the 48V lock column.
        /// </summary>
        private void PhantomStatusSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PhantomStatusSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePhantomStatus");
            }
        }

        private void InternalSGSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.InternalSGSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableInternalSG");
            }
        }

        private void TXLockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.TXLockSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableTXLock");
            }
        }

        /// <summary>
        /// When this row's Locked value changes, every IsChangeable flag is re-raised at once.
        /// Every flag except IsChangeableDanteIDMode combines Locked with a per-column check.
        /// </summary>
        private void SettingLockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Utilities.SettingLockSource.Locked))
            {
                RaiseSettingLockList();
            }
        }

        /// <summary>
        /// Copies the global IsLocked into this row's Locked; the per-row IsPrivateLocked flag used
        /// by the constructor plays no part here. Example: a row built with IsLocked true and
        /// IsPrivateLocked false starts unlocked; if IsLocked later goes to false and back to true,
        /// the row ends up locked.
        /// </summary>
        private void SettingLockSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISettingLockSetting.IsLocked))
            {
                SettingLockSource.Locked = SettingLockSetting.IsLocked;
            }
        }

        /// <summary>
        /// Order matters: the checks are copied first, so the getters re-read after
        /// RaiseSettingLockList see the committed values. The event carries plain EventArgs, so
        /// both steps run on every commit.
        /// </summary>
        private void SettingLockSetting_Committed(object sender, EventArgs e)
        {
            UpdateSettingLockList();
            RaiseSettingLockList();
        }

        /// <summary>
        /// IsChangeableAntAttA reads AntAttASource with the RxANTATTa check. This source is
        /// attached weakly and released with UnobserveWeakly.
        /// </summary>
        private void AntAttASource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.AntAttASource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAntAttA");
            }
        }

        private void AntAttBSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.AntAttBSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAntAttB");
            }
        }

        /// <summary>
        /// Watches RxAntDCOutSource, while the IsChangeableAntDCOut getter it raises reads the
        /// separate AntDCOutSource together with the RxANTDCOutput check.
        /// </summary>
        private void RXAntDCOutSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.RxAntDCOutSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAntDCOut");
            }
        }

        /// <summary>
        /// Watches WordSyncSource, the same instance that IsChangeableWordSync reads.
        /// RxWordSyncSource, which serves the RxSyncSource column, has no handler in this class.
        /// </summary>
        private void WordSyncSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.WordSyncSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableWordSync");
            }
        }

        /// <summary>
        /// Raises IsChangeableQLSensitivity, whose getter reads QLSensitivitySource rather than the
        /// RxQLSensitivitySource watched here.
        /// </summary>
        private void RxQLSensitivitySource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.RxQLSensitivitySource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableQLSensitivity");
            }
        }

        private void EncryptionSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.EncryptionSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableEncryption");
            }
        }

        private void CodecModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.CodecModeSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableCodecMode");
            }
        }

        /// <summary>
        /// This is the channel's balanced output level: IsChangeableAnalogOutputLevel uses the
        /// BALOutLevel check. It is distinct from the PB flag IsChangeableAnalogOUTLevel.
        /// </summary>
        private void AnalogOutputLevelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.AnalogOutputLevelSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAnalogOutputLevel");
            }
        }

        /// <summary>
        /// IsChangeableOutput1Level is checked against the MainOutLevel lock column.
        /// </summary>
        private void Output1LevelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.Output1LevelSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableOutput1Level");
            }
        }

        private void GroundLiftSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.GroundLiftSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableGroundLift");
            }
        }

        private void AFOutputSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.AFOutputSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAFOutput");
            }
        }

        /// <summary>
        /// IsChangeableRXChannelLabel is checked against the ChannelLabel lock column.
        /// </summary>
        private void RXChannelLabelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.RXChannelLabelSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableRXChannelLabel");
            }
        }

        /// <summary>
        /// IsChangeablePBName reads PBConfiguration.PBNameSource, so on a row without a PB it stays
        /// false however this source changes.
        /// </summary>
        private void PBNameSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBNameSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePBName");
            }
        }

        private void PBAntAttASource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBAntAttASource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePBANTATTa");
            }
        }

        private void PBAntAttBSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBAntAttBSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePBANTATTb");
            }
        }

        private void PBAntDCOutSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBAntDCOutSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePBANTDCOutput");
            }
        }

        /// <summary>
        /// Raises the PB analog level flag IsChangeableAnalogOUTLevel, which is distinct from
        /// IsChangeableAnalogOutputLevel used for the channel's output.
        /// </summary>
        private void PBAnalogOutputLevelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBAnalogOutputLevelSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAnalogOUTLevel");
            }
        }

        private void PBAesEbuLvlSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBAesEbuLvlSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableAesEbuLevel");
            }
        }

        private void PBWordSyncSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBWordSyncSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePBSyncSource");
            }
        }

        /// <summary>
        /// The PB headphone monitor source maps to the IsChangeablePhonesOutput flag and the
        /// PhonesOutput lock column.
        /// </summary>
        private void PBHPMonitorModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBHPMonitorModeSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePhonesOutput");
            }
        }

        /// <summary>
        /// IsChangeablePBQLAlertSENS reads PBConfiguration.QLSensitivitySource; this row's PB QL
        /// source only triggers the re-read.
        /// </summary>
        private void PBQLSensitivitySource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.PBQLSensitivitySource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeablePBQLAlertSENS");
            }
        }

        private void RFRemoteSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.RFRemoteSource.IsEnabled))
            {
                RaisePropertyChanged("IsChangeableRFRemoteSource");
            }
        }

        /// <summary>
        /// 終了時に明示的に呼んでください
        /// </summary>
        public override void Cleanup()
        {
            // Teardown runs in stages. First, handlers are detached from the receiver, the channel
            // and the observed sources. Next, the Committed handler is removed. Only then is
            // Cleanup called on each source and on PBConfiguration, before the base class. Because
            // handlers go first, any change a source raises while cleaning up no longer reaches
            // this row.
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(Receiver, Receiver_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(ReceiverChannel, ReceiverChannel_PropertyChanged);

            Toolkit.PropertyChangedEventHelper.Unobserve(PBAlertFunctionSettingSource, PBAlertFunctionSettingSource_PropertyChanged);

            Toolkit.PropertyChangedEventHelper.Unobserve(BandBlockSource, BandBlockSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(UtilityBandSource, UtilityBandSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(DiversitySettingSource, DiversitySettingSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(DiversitySettingProperty, DiversitySettingProperty_PropertyChanged);

            Toolkit.PropertyChangedEventHelper.Unobserve(DelayAdjustSource, DelayAdjustSource_PropertyChanged);

            Toolkit.PropertyChangedEventHelper.Unobserve(RxAlertFunctionSettingSource, RxAlertFunctionSettingSource_PropertyChanged);

            Toolkit.PropertyChangedEventHelper.Unobserve(ReceiverBandSource, ReceiverBandSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(ChannelPlanSource, ChannelPlanSource_PropertyChanged);

            // The ?. covers a row whose ReceiverChannel is null, the blank row, on which the reset
            // operation was never observed.
            Toolkit.PropertyChangedEventHelper.Unobserve(ReceiverChannel?.ResetUptimeOperation, ResetUptimeOperation_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(PowerSaveSource, PowerSaveSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(DanteIDModeSource, DanteIDModeSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(DanteIDSource, DanteIDSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(AntAttCSource, AntAttCSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(AntAttDSource, AntAttDSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(MonitoringModeSource, MonitoringModeSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(SuboutSelectSource, SuboutSelectSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(RXSettingLockSource, RXSettingLockSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(UnbalOutAttSource, UnbalOutAttSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(TransmitterTypeSource, TransmitterTypeSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(BatteryDisplayModeSource, BatteryDisplayModeSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(TransmitterNameSource, TransmitterNameSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(InputLevelSource, InputLevelSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(AttSource, AttSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(LcfSource, LcfSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(RFPowerSource, RFPowerSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(PhantomStatusSource, PhantomStatusSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(InternalSGSource, InternalSGSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.Unobserve(TXLockSource, TXLockSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(SettingLockSource, SettingLockSource_PropertyChanged);

            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(AntAttASource, AntAttASource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(AntAttBSource, AntAttBSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(RxAntDCOutSource, RXAntDCOutSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(WordSyncSource, WordSyncSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(RxQLSensitivitySource, RxQLSensitivitySource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(EncryptionSource, EncryptionSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(CodecModeSource, CodecModeSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(AnalogOutputLevelSource, AnalogOutputLevelSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(Output1LevelSource, Output1LevelSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(GroundLiftSource, GroundLiftSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(AFOutputSource, AFOutputSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBNameSource, PBNameSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBAntAttASource, PBAntAttASource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBAntAttBSource, PBAntAttBSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBAntDCOutSource, PBAntDCOutSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBAnalogOutputLevelSource, PBAnalogOutputLevelSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBAesEbuLvlSource, PBAesEbuLvlSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBWordSyncSource, PBWordSyncSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBHPMonitorModeSource, PBHPMonitorModeSource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(PBQLSensitivitySource, PBQLSensitivitySource_PropertyChanged);
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(RFRemoteSource, RFRemoteSource_PropertyChanged);

            // Removal mirrors the WeakEventManager.AddHandler call in the constructor. It must
            // name the same source, event name and handler to find that registration.
            WeakEventManager<ISettingLockSetting, EventArgs>.RemoveHandler(SettingLockSetting, nameof(SettingLockSetting.Committed), SettingLockSetting_Committed);
            
            // Each source is cleaned through ?., so a blank row, whose sources are all null,
            // passes straight through. PBConfiguration is non-null only when a PB was attached.
            RxIPAddressSource?.Cleanup();
            PBIPAddressSource?.Cleanup();
            PBTypeSource?.Cleanup();
            PBNameSource?.Cleanup();
            PBAntAttASource?.Cleanup();
            PBAntAttBSource?.Cleanup();
            PBAntDCOutSource?.Cleanup();
            PBAnalogOutputLevelSource?.Cleanup();
            PBAesEbuLvlSource?.Cleanup();
            PBWordSyncSource?.Cleanup();
            PBHPMonitorModeSource?.Cleanup();
            PBAlertFunctionSettingSource?.Cleanup();
            PBQLSensitivitySource?.Cleanup();
            ReceiverTypeSource?.Cleanup();
            DestinationSource?.Cleanup();
            ReceiverNameSource?.Cleanup();
            DanteIDModeSource?.Cleanup();
            DanteIDSource?.Cleanup();
            BandBlockSource?.Cleanup();
            UtilityBandSource?.Cleanup();
            AntAttASource?.Cleanup();
            AntAttBSource?.Cleanup();
            AntAttCSource?.Cleanup();
            AntAttDSource?.Cleanup();
            RxAntDCOutSource?.Cleanup();
            DiversitySettingSource?.Cleanup();
            MonitoringModeSource?.Cleanup();
            RxWordSyncSource?.Cleanup();
            DelayAdjustSource?.Cleanup();
            SuboutSelectSource?.Cleanup();
            RxAlertFunctionSettingSource?.Cleanup();
            RxQLSensitivitySource?.Cleanup();
            RXSettingLockSource?.Cleanup();
            ReceiverBandSource?.Cleanup();
            ChannelPlanSource?.Cleanup();
            EncryptionSource?.Cleanup();
            CodecModeSource?.Cleanup();
            AnalogOutputLevelSource?.Cleanup();
            Output1LevelSource?.Cleanup();
            UnbalOutAttSource?.Cleanup();
            GroundLiftSource?.Cleanup();
            AFOutputSource?.Cleanup();
            RXChannelLabelSource?.Cleanup();
            TransmitterTypeSource?.Cleanup();
            TransmitterNameSource?.Cleanup();
            PowerSaveSource?.Cleanup();
            RFPowerSource?.Cleanup();
            InputLevelSource?.Cleanup();
            AttSource?.Cleanup();
            LcfSource?.Cleanup();
            PhantomStatusSource?.Cleanup();
            BatteryDisplayModeSource?.Cleanup();
            TimeSource?.Cleanup();
            InternalSGSource?.Cleanup();
            TXLockSource?.Cleanup();
            PowerSWStateSource?.Cleanup();
            RFRemoteSource?.Cleanup();
            PBConfiguration?.Cleanup();
            ReceiverModelSource?.Cleanup();
            AntDCOutSource?.Cleanup();
            WordSyncSource?.Cleanup();
            AlertFunctionSettingSource?.Cleanup();
            QLSensitivitySource?.Cleanup();
            base.Cleanup();
        }

        /// <summary>
        /// Columns Source 参照クラスのインスタンスのエラー通知フラグ群を消去します。
        /// propertyListのVisibilityは本メソッド内では無視します。
        /// Channelが無い場合はなにも行いません。
        /// </summary>
        public void ClearColumnsIndications()
        {
            // A blank row has no sources, so it returns before touching any. On a channel row each
            // source's error indications are cleared, and the ?. calls tolerate any null source.
            if (!IsChannelAssigned)
            {
                return;
            }

            RxIPAddressSource?.ClearErrors();
            PBIPAddressSource?.ClearErrors();
            PBTypeSource?.ClearErrors();
            PBNameSource?.ClearErrors();
            PBAntAttASource?.ClearErrors();
            PBAntAttBSource?.ClearErrors();
            PBAntDCOutSource?.ClearErrors();
            PBAnalogOutputLevelSource?.ClearErrors();
            PBAesEbuLvlSource?.ClearErrors();
            PBWordSyncSource?.ClearErrors();
            PBHPMonitorModeSource?.ClearErrors();
            PBAlertFunctionSettingSource?.ClearErrors();
            PBQLSensitivitySource?.ClearErrors();
            ReceiverTypeSource?.ClearErrors();
            DestinationSource?.ClearErrors();
            ReceiverNameSource?.ClearErrors();
            DanteIDModeSource?.ClearErrors();
            DanteIDSource?.ClearErrors();
            BandBlockSource?.ClearErrors();
            UtilityBandSource?.ClearErrors();
            AntAttASource?.ClearErrors();
            AntAttBSource?.ClearErrors();
            AntAttCSource?.ClearErrors();
            AntAttDSource?.ClearErrors();
            RxAntDCOutSource?.ClearErrors();
            DiversitySettingSource?.ClearErrors();
            MonitoringModeSource?.ClearErrors();
            RxWordSyncSource?.ClearErrors();
            DelayAdjustSource?.ClearErrors();
            SuboutSelectSource?.ClearErrors();
            RxAlertFunctionSettingSource?.ClearErrors();
            RxQLSensitivitySource?.ClearErrors();
            RXSettingLockSource?.ClearErrors();
            ReceiverBandSource?.ClearErrors();
            ChannelPlanSource?.ClearErrors();
            EncryptionSource?.ClearErrors();
            CodecModeSource?.ClearErrors();
            AnalogOutputLevelSource?.ClearErrors();
            Output1LevelSource?.ClearErrors();
            UnbalOutAttSource?.ClearErrors();
            GroundLiftSource?.ClearErrors();
            AFOutputSource?.ClearErrors();
            RXChannelLabelSource?.ClearErrors();
            TransmitterTypeSource?.ClearErrors();
            TransmitterNameSource?.ClearErrors();
            PowerSaveSource?.ClearErrors();
            RFPowerSource?.ClearErrors();
            InputLevelSource?.ClearErrors();
            AttSource?.ClearErrors();
            LcfSource?.ClearErrors();
            PhantomStatusSource?.ClearErrors();
            BatteryDisplayModeSource?.ClearErrors();
            TimeSource?.ClearErrors();
            InternalSGSource?.ClearErrors();
            TXLockSource?.ClearErrors();
            PowerSWStateSource?.ClearErrors();
            RFRemoteSource?.ClearErrors();
            ReceiverModelSource?.ClearErrors();
            AntDCOutSource?.ClearErrors();
            WordSyncSource?.ClearErrors();
            AlertFunctionSettingSource?.ClearErrors();
            QLSensitivitySource?.ClearErrors();
        }

        /// <summary>
        /// 表示しているラインの文字列表現を得ます
        /// </summary>
        /// <returns></returns>
        public string[] MakeStringDataForSettingList()
        {
            // Fills a fixed 72-slot array. Its order follows DataSourceFor after the ChannelNumber
            // and Label columns, with each alert function column widened to eight slots. Sources
            // are dereferenced without null checks, so the row must come from the four-argument
            // constructor. A source with no selection yields a null slot through SelectedItem?.
            string[] dataForSettingList = new string[72];

            dataForSettingList[0] = this.RxIPAddressSource.StringValue;
            dataForSettingList[1] = this.PBIPAddressSource.StringValue;
            dataForSettingList[2] = this.PBTypeSource.SelectedItem?.StringValue;
            dataForSettingList[3] = this.PBNameSource.ValueForDisplay;
            dataForSettingList[4] = this.PBAntAttASource.SelectedItem?.StringValue;
            dataForSettingList[5] = this.PBAntAttBSource.SelectedItem?.StringValue;
            dataForSettingList[6] = this.PBAntDCOutSource.SelectedItem?.StringValue;
            dataForSettingList[7] = this.PBAnalogOutputLevelSource.SelectedItem?.StringValue;
            dataForSettingList[8] = this.PBAesEbuLvlSource.SelectedItem?.StringValue;
            dataForSettingList[9] = this.PBWordSyncSource.SelectedItem?.StringValue;
            dataForSettingList[10] = this.PBHPMonitorModeSource.SelectedItem?.StringValue;
            // Slots 11 to 18 hold the eight PB alert settings only when a PB is attached. Without
            // one they are all NoFunction, matching the NoFunction label the constructor gives
            // PBAlertFunctionString.
            if (PBUnit == null)
            {
                dataForSettingList[11] = CommonConstants.NoFunction;
                dataForSettingList[12] = CommonConstants.NoFunction;
                dataForSettingList[13] = CommonConstants.NoFunction;
                dataForSettingList[14] = CommonConstants.NoFunction;
                dataForSettingList[15] = CommonConstants.NoFunction;
                dataForSettingList[16] = CommonConstants.NoFunction;
                dataForSettingList[17] = CommonConstants.NoFunction;
                dataForSettingList[18] = CommonConstants.NoFunction;
            }
            else
            {
                dataForSettingList[11] = PBAlertFunctionSettingSource.RFLowString;
                dataForSettingList[12] = PBAlertFunctionSettingSource.RFOverString;
                dataForSettingList[13] = PBAlertFunctionSettingSource.QLLowString;
                dataForSettingList[14] = PBAlertFunctionSettingSource.AFPeakString;
                dataForSettingList[15] = PBAlertFunctionSettingSource.TransmitterBatteryLowString;
                dataForSettingList[16] = PBAlertFunctionSettingSource.EncryptionUnmatchString;
                dataForSettingList[17] = PBAlertFunctionSettingSource.ExternalWordSyncString;
                dataForSettingList[18] = PBAlertFunctionSettingSource.CodecModeUnmatchString;
            }

            dataForSettingList[19] = this.PBQLSensitivitySource.SelectedItem?.StringValue;
            dataForSettingList[20] = this.ReceiverTypeSource.SelectedItem?.StringValue;
            dataForSettingList[21] = this.DestinationSource.Value?.StringValue;
            dataForSettingList[22] = this.ReceiverNameSource.ValueForDisplay;
            dataForSettingList[23] = this.DanteIDModeSource.SelectedItem?.StringValue;
            dataForSettingList[24] = this.DanteIDSource.Value;
            dataForSettingList[25] = this.BandBlockSource.Value?.StringValue;
            dataForSettingList[26] = this.UtilityBandSource.Value?.StringValue;
            dataForSettingList[27] = this.AntAttASource.SelectedItem?.StringValue;
            dataForSettingList[28] = this.AntAttBSource.SelectedItem?.StringValue;
            dataForSettingList[29] = this.AntAttCSource.SelectedItem?.StringValue;
            dataForSettingList[30] = this.AntAttDSource.SelectedItem?.StringValue;
            dataForSettingList[31] = this.RxAntDCOutSource.SelectedItem?.StringValue;
            dataForSettingList[32] = this.DiversitySettingSource.SelectedItem?.StringValue;
            dataForSettingList[33] = this.MonitoringModeSource.SelectedItem?.StringValue;
            dataForSettingList[34] = this.RxWordSyncSource.SelectedItem?.StringValue;
            // DelayAdjustSource here, and RFRemoteSource in the last slot, put SelectedItem itself
            // into the array rather than a StringValue taken from it.
            dataForSettingList[35] = this.DelayAdjustSource.SelectedItem;
            dataForSettingList[36] = this.SuboutSelectSource.SelectedItem?.StringValue;
            // The receiver alert slots 37 to 44 are the inverse of slots 11 to 18: they are filled
            // from the receiver only when no PB is attached. With a PB, slots 11 to 18 carry PB
            // values and 37 to 44 are all NoFunction.
            if (PBUnit == null)
            {
                dataForSettingList[37] = this.RxAlertFunctionSettingSource.RFLowString;
                dataForSettingList[38] = this.RxAlertFunctionSettingSource.RFOverString;
                dataForSettingList[39] = this.RxAlertFunctionSettingSource.QLLowString;
                dataForSettingList[40] = this.RxAlertFunctionSettingSource.AFPeakString;
                dataForSettingList[41] = this.RxAlertFunctionSettingSource.TransmitterBatteryLowString;
                dataForSettingList[42] = this.RxAlertFunctionSettingSource.EncryptionUnmatchString;
                dataForSettingList[43] = this.RxAlertFunctionSettingSource.ExternalWordSyncString;
                dataForSettingList[44] = this.RxAlertFunctionSettingSource.CodecModeUnmatchString;
            }
            else
            {
                dataForSettingList[37] = CommonConstants.NoFunction;
                dataForSettingList[38] = CommonConstants.NoFunction;
                dataForSettingList[39] = CommonConstants.NoFunction;
                dataForSettingList[40] = CommonConstants.NoFunction;
                dataForSettingList[41] = CommonConstants.NoFunction;
                dataForSettingList[42] = CommonConstants.NoFunction;
                dataForSettingList[43] = CommonConstants.NoFunction;
                dataForSettingList[44] = CommonConstants.NoFunction;
            }

            dataForSettingList[45] = this.RxQLSensitivitySource.SelectedItem?.StringValue;
            dataForSettingList[46] = this.RXSettingLockSource.SelectedItem?.StringValue;
            dataForSettingList[47] = ReceiverBandSource.Value?.StringValue;
            // GPCHString is read through its getter, so slot 48 is rebuilt from the channel plan
            // at this moment. Slot 49 uses the stored FrequencyString.
            dataForSettingList[48] = GPCHString;
            dataForSettingList[49] = FrequencyString;
            dataForSettingList[50] = this.EncryptionSource.SelectedItem?.StringValue;
            dataForSettingList[51] = this.CodecModeSource.SelectedItem?.StringValue;
            dataForSettingList[52] = this.AnalogOutputLevelSource.SelectedItem?.StringValue;
            dataForSettingList[53] = this.Output1LevelSource.SelectedItem?.StringValue;
            dataForSettingList[54] = this.UnbalOutAttSource.SelectedItem?.StringValue;
            dataForSettingList[55] = this.GroundLiftSource.SelectedItem?.StringValue;
            dataForSettingList[56] = this.AFOutputSource.SelectedItem?.StringValue;
            dataForSettingList[57] = this.RXChannelLabelSource.Value;
            dataForSettingList[58] = this.TransmitterTypeSource.SelectedItem?.StringValue;
            dataForSettingList[59] = this.TransmitterNameSource.ValueForDisplay;
            dataForSettingList[60] = this.PowerSaveSource.SelectedItem?.StringValue;
            dataForSettingList[61] = this.RFPowerSource.SelectedItem?.StringValue;
            dataForSettingList[62] = this.InputLevelSource.SelectedItem?.StringValue;
            dataForSettingList[63] = this.AttSource.SelectedItem?.StringValue;
            dataForSettingList[64] = this.LcfSource.SelectedItem?.StringValue;
            dataForSettingList[65] = this.PhantomStatusSource.SelectedItem?.StringValue;
            dataForSettingList[66] = this.BatteryDisplayModeSource.SelectedItem?.StringValue;
            dataForSettingList[67] = this.TimeSource.Value;
            dataForSettingList[68] = this.InternalSGSource.SelectedItem?.StringValue;
            dataForSettingList[69] = this.TXLockSource.SelectedItem?.StringValue;
            dataForSettingList[70] = this.PowerSWStateSource.Value;
            dataForSettingList[71] = this.RFRemoteSource.SelectedItem;

            return dataForSettingList;
        }

        /// <summary>
        /// Returns what a column binds to: plain strings for ChannelNumber, Label and Frequency, a
        /// source object for every other listed column, and null for any other type. Some columns
        /// map to differently named properties: ReceiverModel to DestinationSource, BALOutLevel to
        /// AnalogOutputLevelSource, Plus48V to PhantomStatusSource and PowerSWLock to TXLockSource.
        /// GPCH returns ChannelPlanSource, not GPCHString.
        /// </summary>
        public object DataSourceFor(PropertyListColumnType columnType)
        {
            switch (columnType)
            {
                case PropertyListColumnType.ChannelNumber:
                    return ChannelNumberString;
                case PropertyListColumnType.Label:
                    return LabelString;
                case PropertyListColumnType.RxIPAddress:
                    return RxIPAddressSource;
                case PropertyListColumnType.PBIPAddress:
                    return PBIPAddressSource;
                case PropertyListColumnType.BaseUnitType:
                    return PBTypeSource;
                case PropertyListColumnType.PBName:
                    return PBNameSource;
                case PropertyListColumnType.PBANTATT_a:
                    return PBAntAttASource;
                case PropertyListColumnType.PBANTATT_b:
                    return PBAntAttBSource;
                case PropertyListColumnType.PBANTDCOutput:
                    return PBAntDCOutSource;
                case PropertyListColumnType.AnalogOUTLevel:
                    return PBAnalogOutputLevelSource;
                case PropertyListColumnType.AESEBULVL:
                    return PBAesEbuLvlSource;
                case PropertyListColumnType.PBSyncSource:
                    return PBWordSyncSource;
                case PropertyListColumnType.PhonesOutput:
                    return PBHPMonitorModeSource;
                case PropertyListColumnType.PBAlertfunction:
                    return PBAlertFunctionSettingSource;
                case PropertyListColumnType.PBQLAlertSENS:
                    return PBQLSensitivitySource;
                case PropertyListColumnType.ReceiverType:
                    return ReceiverTypeSource;
                case PropertyListColumnType.ReceiverModel:
                    return DestinationSource;
                case PropertyListColumnType.ReceiverName:
                    return ReceiverNameSource;
                case PropertyListColumnType.DanteIDMode:
                    return DanteIDModeSource;
                case PropertyListColumnType.DanteID:
                    return DanteIDSource;
                case PropertyListColumnType.BandBlock:
                    return BandBlockSource;
                case PropertyListColumnType.UtilityBand:
                    return UtilityBandSource;
                case PropertyListColumnType.RxANTATT_a:
                    return AntAttASource;
                case PropertyListColumnType.RxANTATT_b:
                    return AntAttBSource;
                case PropertyListColumnType.RxANTATT_c:
                    return AntAttCSource;
                case PropertyListColumnType.RxANTATT_d:
                    return AntAttDSource;
                case PropertyListColumnType.RxANTDCOutput:
                    return RxAntDCOutSource;
                case PropertyListColumnType.DiversitySetting:
                    return DiversitySettingSource;
                case PropertyListColumnType.MonitoringMode:
                    return MonitoringModeSource;
                case PropertyListColumnType.RxSyncSource:
                    return RxWordSyncSource;
                case PropertyListColumnType.DelayAdjust:
                    return DelayAdjustSource;
                case PropertyListColumnType.SuboutSelect:
                    return SuboutSelectSource;
                case PropertyListColumnType.RxAlertfunction:
                    return RxAlertFunctionSettingSource;
                case PropertyListColumnType.RxQLAlertSENS:
                    return RxQLSensitivitySource;
                case PropertyListColumnType.RxLock:
                    return RXSettingLockSource;
                case PropertyListColumnType.ReceiverBand:
                    return ReceiverBandSource;
                case PropertyListColumnType.GPCH:
                    return ChannelPlanSource;
                case PropertyListColumnType.Frequency:
                    return this.FrequencyString;
                case PropertyListColumnType.Encryption:
                    return EncryptionSource;
                case PropertyListColumnType.Codecmode:
                    return CodecModeSource;
                case PropertyListColumnType.BALOutLevel:
                    return AnalogOutputLevelSource;
                case PropertyListColumnType.Output1Level:
                    return Output1LevelSource;
                case PropertyListColumnType.UNBALOutATT:
                    return UnbalOutAttSource;
                case PropertyListColumnType.GroundLift:
                    return GroundLiftSource;
                case PropertyListColumnType.AFOutput:
                    return AFOutputSource;
                case PropertyListColumnType.RXChannelLabel:
                    return RXChannelLabelSource;
                case PropertyListColumnType.TransmitterType:
                    return TransmitterTypeSource;
                case PropertyListColumnType.TransmitterName:
                    return TransmitterNameSource;
                case PropertyListColumnType.PowerSave:
                    return PowerSaveSource;
                case PropertyListColumnType.RFPower:
                    return RFPowerSource;
                case PropertyListColumnType.InputLevel:
                    return InputLevelSource;
                case PropertyListColumnType.ATT:
                    return AttSource;
                case PropertyListColumnType.LCF:
                    return LcfSource;
                case PropertyListColumnType.Plus48V:
                    return PhantomStatusSource;
                case PropertyListColumnType.BatteryDisplay:
                    return BatteryDisplayModeSource;
                case PropertyListColumnType.Time:
                    return TimeSource;
                case PropertyListColumnType.InternalSG:
                    return InternalSGSource;
                case PropertyListColumnType.PowerSWLock:
                    return TXLockSource;
                case PropertyListColumnType.PowerSWState:
                    return PowerSWStateSource;
                case PropertyListColumnType.RFRemote:
                    return RFRemoteSource;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Copies each per-column lock check from the global setting into this row's
        /// SettingLockSource. The method raises nothing on this row, so
        /// SettingLockSetting_Committed follows it with RaiseSettingLockList. Several checks are
        /// read under other names: ReceiverType by IsChangeableReceiverModel, ReceiverModel by
        /// IsChangeableDestination, MainOutLevel by IsChangeableOutput1Level, BatteryRemain by
        /// IsChangeableBatteryDisplayMode and Time by IsChangeableResetTime.
        /// </summary>
        public void UpdateSettingLockList()
        {
            SettingLockSource.CheckedSettingLockBaseUnitType = SettingLockSetting.IsLockedBaseUnitType;
            SettingLockSource.CheckedSettingLockPBName = SettingLockSetting.IsLockedPBName;
            SettingLockSource.CheckedSettingLockPBANTATTa = SettingLockSetting.IsLockedPBANTATTa;
            SettingLockSource.CheckedSettingLockPBANTATTb = SettingLockSetting.IsLockedPBANTATTb;
            SettingLockSource.CheckedSettingLockPBANTDCOutput = SettingLockSetting.IsLockedPBANTDCOutput;
            SettingLockSource.CheckedSettingLockAnalogOUTLevel = SettingLockSetting.IsLockedAnalogOUTLevel;
            SettingLockSource.CheckedSettingLockAesEbuLevel = SettingLockSetting.IsLockedAesEbuLevel;
            SettingLockSource.CheckedSettingLockPBSyncSource = SettingLockSetting.IsLockedPBSyncSource;
            SettingLockSource.CheckedSettingLockPhonesOutput = SettingLockSetting.IsLockedPhonesOutput;
            SettingLockSource.CheckedSettingLockPBAlertFunction = SettingLockSetting.IsLockedPBAlertFunction;
            SettingLockSource.CheckedSettingLockPBQLAlertSENS = SettingLockSetting.IsLockedPBQLAlertSENS;
            SettingLockSource.CheckedSettingLockReceiverType = SettingLockSetting.IsLockedReceiverType;
            SettingLockSource.CheckedSettingLockReceiverModel = SettingLockSetting.IsLockedReceiverModel;
            SettingLockSource.CheckedSettingLockReceiverName = SettingLockSetting.IsLockedReceiverName;
            SettingLockSource.CheckedSettingLockDanteID = SettingLockSetting.IsLockedDanteID;
            SettingLockSource.CheckedSettingLockBandBlock = SettingLockSetting.IsLockedBandBlock;
            SettingLockSource.CheckedSettingLockUtilityBand = SettingLockSetting.IsLockedUtilityBand;
            SettingLockSource.CheckedSettingLockRxANTATTa = SettingLockSetting.IsLockedRxANTATTa;
            SettingLockSource.CheckedSettingLockRxANTATTb = SettingLockSetting.IsLockedRxANTATTb;
            SettingLockSource.CheckedSettingLockRxANTATTc = SettingLockSetting.IsLockedRxANTATTc;
            SettingLockSource.CheckedSettingLockRxANTATTd = SettingLockSetting.IsLockedRxANTATTd;
            SettingLockSource.CheckedSettingLockRxANTDCOutput = SettingLockSetting.IsLockedRxANTDCOutput;
            SettingLockSource.CheckedSettingLockDiversity = SettingLockSetting.IsLockedDiversity;
            SettingLockSource.CheckedSettingLockMonitorMode = SettingLockSetting.IsLockedMonitorMode;
            SettingLockSource.CheckedSettingLockRxSyncSource = SettingLockSetting.IsLockedRxSyncSource;
            SettingLockSource.CheckedSettingLockDelayAdjust = SettingLockSetting.IsLockedDelayAdjust;
            SettingLockSource.CheckedSettingLockSuboutSelect = SettingLockSetting.IsLockedSuboutSelect;
            SettingLockSource.CheckedSettingLockRxAlertfunction = SettingLockSetting.IsLockedRxAlertfunction;
            SettingLockSource.CheckedSettingLockRxQLAlertSENS = SettingLockSetting.IsLockedRxQLAlertSENS;
            SettingLockSource.CheckedSettingLockRxLock = SettingLockSetting.IsLockedRxLock;
            SettingLockSource.CheckedSettingLockBandReceiver = SettingLockSetting.IsLockedBandReceiver;
            SettingLockSource.CheckedSettingLockGP_CH = SettingLockSetting.IsLockedGP_CH;
            SettingLockSource.CheckedSettingLockEncryption = SettingLockSetting.IsLockedEncryption;
            SettingLockSource.CheckedSettingLockCodecmode = SettingLockSetting.IsLockedCodecmode;
            SettingLockSource.CheckedSettingLockBALOutLevel = SettingLockSetting.IsLockedBALOutLevel;
            SettingLockSource.CheckedSettingLockMainOutLevel = SettingLockSetting.IsLockedMainOutLevel;
            SettingLockSource.CheckedSettingLockUNBALOutATT = SettingLockSetting.IsLockedUNBALOutATT;
            SettingLockSource.CheckedSettingLockGroundLift = SettingLockSetting.IsLockedGroundLift;
            SettingLockSource.CheckedSettingLockAFOutput = SettingLockSetting.IsLockedAFOutput;
            SettingLockSource.CheckedSettingLockSearchTX = SettingLockSetting.IsLockedSearchTX;
            SettingLockSource.CheckedSettingLockChannelLabel = SettingLockSetting.IsLockedChannelLabel;
            SettingLockSource.CheckedSettingLockTransmitterType = SettingLockSetting.IsLockedTransmitterType;
            SettingLockSource.CheckedSettingLockTransmitterName = SettingLockSetting.IsLockedTransmitterName;
            SettingLockSource.CheckedSettingLockPowerSave = SettingLockSetting.IsLockedPowerSave;
            SettingLockSource.CheckedSettingLockRFPower = SettingLockSetting.IsLockedRFPower;
            SettingLockSource.CheckedSettingLockInputLevel = SettingLockSetting.IsLockedInputLevel;
            SettingLockSource.CheckedSettingLockATT = SettingLockSetting.IsLockedATT;
            SettingLockSource.CheckedSettingLockLCF = SettingLockSetting.IsLockedLCF;
            SettingLockSource.CheckedSettingLock48V = SettingLockSetting.IsLocked48V;
            SettingLockSource.CheckedSettingLockBatteryRemain = SettingLockSetting.IsLockedBatteryRemain;
            SettingLockSource.CheckedSettingLockTime = SettingLockSetting.IsLockedTime;
            SettingLockSource.CheckedSettingLockInternalSG = SettingLockSetting.IsLockedInternalSG;
            SettingLockSource.CheckedSettingLockTXLock = SettingLockSetting.IsLockedTXLock;
            SettingLockSource.CheckedSettingLockRFRemote = SettingLockSetting.IsLockedRFRemote;
        }

        /// <summary>
        /// Raises every IsChangeable property of this class, so bindings re-read all of them after
        /// a change to Locked, Alive or the committed checks. It runs on the caller's thread with
        /// no dispatcher hop. A new IsChangeable property belongs here as well as in any relay for
        /// its own source.
        /// </summary>
        public void RaiseSettingLockList()
        {
            this.RaisePropertyChanged(nameof(IsChangeableBaseUnitType));
            this.RaisePropertyChanged(nameof(IsChangeablePBName));
            this.RaisePropertyChanged(nameof(IsChangeablePBANTATTa));
            this.RaisePropertyChanged(nameof(IsChangeablePBANTATTb));
            this.RaisePropertyChanged(nameof(IsChangeablePBANTDCOutput));
            this.RaisePropertyChanged(nameof(IsChangeableAnalogOUTLevel));
            this.RaisePropertyChanged(nameof(IsChangeableAesEbuLevel));
            this.RaisePropertyChanged(nameof(IsChangeablePBSyncSource));
            this.RaisePropertyChanged(nameof(IsChangeablePhonesOutput));
            this.RaisePropertyChanged(nameof(IsChangeablePBAlertFunction));
            this.RaisePropertyChanged(nameof(IsChangeablePBQLAlertSENS));
            this.RaisePropertyChanged(nameof(IsChangeableReceiverModel));
            this.RaisePropertyChanged(nameof(IsChangeableReceiverName));
            this.RaisePropertyChanged(nameof(IsChangeableDanteIDMode));
            this.RaisePropertyChanged(nameof(IsChangeableDanteID));
            this.RaisePropertyChanged(nameof(IsChangeableDestination));
            this.RaisePropertyChanged(nameof(IsChangeableAntAttA));
            this.RaisePropertyChanged(nameof(IsChangeableAntAttB));
            this.RaisePropertyChanged(nameof(IsChangeableAntAttC));
            this.RaisePropertyChanged(nameof(IsChangeableAntAttD));
            this.RaisePropertyChanged(nameof(IsChangeableAntDCOut));
            this.RaisePropertyChanged(nameof(IsChangeableMonitoringMode));
            this.RaisePropertyChanged(nameof(IsChangeableWordSync));
            this.RaisePropertyChanged(nameof(IsChangeableDelayAdjust));
            this.RaisePropertyChanged(nameof(IsChangeableSuboutSelect));
            this.RaisePropertyChanged(nameof(IsChangeableAlertFunctionSetting));
            this.RaisePropertyChanged(nameof(IsChangeableQLSensitivity));
            this.RaisePropertyChanged(nameof(IsChangeableRXSettingLock));
            this.RaisePropertyChanged(nameof(IsChangeableBandBlock));
            this.RaisePropertyChanged(nameof(IsChangeableUtilityBand));
            this.RaisePropertyChanged(nameof(IsChangeableDiversitySetting));
            this.RaisePropertyChanged(nameof(IsChangeableReceiverBand));
            this.RaisePropertyChanged(nameof(IsChangeableGPCH));
            this.RaisePropertyChanged(nameof(IsChangeableEncryption));
            this.RaisePropertyChanged(nameof(IsChangeableCodecMode));
            this.RaisePropertyChanged(nameof(IsChangeableAnalogOutputLevel));
            this.RaisePropertyChanged(nameof(IsChangeableOutput1Level));
            this.RaisePropertyChanged(nameof(IsChangeableUnbalOutAtt));
            this.RaisePropertyChanged(nameof(IsChangeableGroundLift));
            this.RaisePropertyChanged(nameof(IsChangeableAFOutput));
            this.RaisePropertyChanged(nameof(IsChangeableRXChannelLabel));
            this.RaisePropertyChanged(nameof(IsChangeableTransmitterType));
            this.RaisePropertyChanged(nameof(IsChangeableTransmitterName));
            this.RaisePropertyChanged(nameof(IsChangeablePowerSave));
            this.RaisePropertyChanged(nameof(IsChangeableRFPower));
            this.RaisePropertyChanged(nameof(IsChangeableInputLevel));
            this.RaisePropertyChanged(nameof(IsChangeableAtt));
            this.RaisePropertyChanged(nameof(IsChangeableLcf));
            this.RaisePropertyChanged(nameof(IsChangeablePhantomStatus));
            this.RaisePropertyChanged(nameof(IsChangeableBatteryDisplayMode));
            this.RaisePropertyChanged(nameof(IsChangeableResetTime));
            this.RaisePropertyChanged(nameof(IsChangeableInternalSG));
            this.RaisePropertyChanged(nameof(IsChangeableTXLock));
            this.RaisePropertyChanged(nameof(IsChangeableRFRemoteSource));
        }

        #region Reset Time
        /// <summary>
        /// Reset時間のコマンドプロパティ
        /// </summary>
        public ICommand ResetTimeCommand
        {
            get
            {
                // Each read of this property builds a new RelayCommand with no CanExecute
                // predicate, so the command is always executable and does not consult
                // IsChangeableResetTime. On a blank row ReceiverChannel is null and executing it
                // does nothing.
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    ICommonDeviceOperation operation = ReceiverChannel?.ResetUptimeOperation;
                    operation?.Execute();
                });
            }
        }
        #endregion

        #region IsChangeable[XXX]
        /// <summary>
        /// PBのBaseUnit Typeが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableBaseUnitType
        {
            // The pattern most flags below share: false when the backing source or
            // SettingLockSource is null, otherwise IsEnabled and (not Locked or this column
            // unchecked). Locked false leaves IsEnabled to decide, Locked true with the column
            // checked gives false, and Locked true with it unchecked again leaves IsEnabled to
            // decide. PB flags read sources inside PBConfiguration, so without a PB they are
            // false.
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((PBConfiguration.PBModelSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockBaseUnitType == false));
            }
        }

        /// <summary>
        /// PBのPBNameが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePBName
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((PBConfiguration.PBNameSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPBName == false));
            }
        }

        /// <summary>
        /// PBのANTATT Aが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePBANTATTa
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((PBConfiguration.PBAntAttASource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPBANTATTa == false));
            }
        }

        /// <summary>
        /// PBのANTATT Bが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePBANTATTb
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((PBConfiguration.PBAntAttBSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPBANTATTb == false));
            }
        }

        /// <summary>
        /// PBのANT DC Outputが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePBANTDCOutput
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((PBConfiguration.PBAntDCOutSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPBANTDCOutput == false));
            }
        }

        /// <summary>
        /// PBのAnalog OUT Levelが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAnalogOUTLevel
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((PBConfiguration.PBAnalogOutputLevelSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockAnalogOUTLevel == false));
            }
        }

        /// <summary>
        /// PBのAES/EBU Levelが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAesEbuLevel
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((PBConfiguration.PBAesEbuLvlSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockAesEbuLevel == false));
            }
        }

        /// <summary>
        /// PBのSyncSourceが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePBSyncSource
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return (PBConfiguration.PBWordSyncSource.IsEnabled
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPBSyncSource == false));
            }
        }

        /// <summary>
        /// PBのHP Monitor Modeが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePhonesOutput
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return (PBConfiguration.PBHPMonitorModeSource.IsEnabled
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPhonesOutput == false));
            }
        }

        /// <summary>
        /// PBのAlert Functionが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePBAlertFunction
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                // The PB alert flag reads PBConfiguration.PBAlertFunction together with the
                // PBAlertFunction lock check. The alert source on this row only triggers the
                // re-read through its IsEnabled relay.
                return ((PBConfiguration.PBAlertFunction.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPBAlertFunction == false));
            }
        }

        /// <summary>
        /// PBのQL Alert Sensitivityが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePBQLAlertSENS
        {
            get
            {
                if (PBConfiguration == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return (PBConfiguration.QLSensitivitySource.IsEnabled
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPBQLAlertSENS == false));
            }
        }

        /// <summary>
        /// Receiverの品番を変更できるかチェックします。
        /// </summary>
        public bool IsChangeableReceiverModel
        {
            get
            {
                // Uses ReceiverModelSource, a separate instance from the ReceiverTypeSource shown
                // in the column, together with the ReceiverType lock check.
                if (ReceiverModelSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((ReceiverModelSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockReceiverType == false));
            }
        }

        /// <summary>
        /// Receiverに設定されている Nameを編集できるかのプロパティ
        /// </summary>
        public bool IsChangeableReceiverName
        {
            get
            {
                if (ReceiverNameSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((ReceiverNameSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockReceiverName == false));
            }
        }

        /// <summary>
        /// ReceiverのDante ID Modeが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableDanteIDMode
        {
            get
            {
                // Ignores the lock settings entirely; only the source's IsEnabled counts. The
                // column stays editable even when the row is locked with the DanteID column
                // checked.
                if (DanteIDModeSource == null)
                {
                    return false;
                }

                return (DanteIDModeSource.IsEnabled);
            }
        }

        /// <summary>
        /// ReceiverのDante IDが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableDanteID
        {
            get
            {
                if (DanteIDSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((DanteIDSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockDanteID == false));
            }
        }

        /// <summary>
        /// 仕向け品番を変更できるかチェックします。
        /// </summary>
        public bool IsChangeableDestination
        {
            get
            {
                // Destination editing is gated by the ReceiverModel lock check, which matches the
                // ReceiverModel column that DataSourceFor maps to DestinationSource.
                if (DestinationSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((DestinationSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockReceiverModel == false));
            }
        }

        /// <summary>
        /// ANTA ATTが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAntAttA
        {
            get
            {
                if (AntAttASource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((AntAttASource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxANTATTa == false));
            }
        }

        /// <summary>
        /// ANTB ATTが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAntAttB
        {
            get
            {
                if (AntAttBSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((AntAttBSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxANTATTb == false));
            }
        }

        /// <summary>
        /// ANTC ATTが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAntAttC
        {
            get
            {
                // This getter does not look at the diversity setting. It is simply raised again on
                // the switch into 1ch 4-diversity, so bindings re-read it.
                if (AntAttCSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((AntAttCSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxANTATTc == false));
            }
        }

        /// <summary>
        /// ANTD ATTが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAntAttD
        {
            get
            {
                if (AntAttDSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((AntAttDSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxANTATTd == false));
            }
        }

        /// <summary>
        /// Receiverの表わすANT DC Outが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAntDCOut
        {
            get
            {
                // Reads AntDCOutSource, the receiver-built instance separate from
                // RxAntDCOutSource, which is the one served to the RxANTDCOutput column and slot
                // 31.
                if (AntDCOutSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((AntDCOutSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxANTDCOutput == false));
            }
        }

        /// <summary>
        /// Monitoring Modeが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableMonitoringMode
        {
            get
            {
                if (MonitoringModeSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((MonitoringModeSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockMonitorMode == false));
            }
        }

        /// <summary>
        /// Receiverの表わすWord Syncが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableWordSync
        {
            get
            {
                // Reads WordSyncSource with the RxSyncSource check. RxWordSyncSource, the column's
                // source, is a different instance built from the same receiver.
                if (WordSyncSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((WordSyncSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxSyncSource == false));
            }
        }

        /// <summary>
        /// Delay Adjustが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableDelayAdjust
        {
            get
            {
                if (DelayAdjustSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((DelayAdjustSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockDelayAdjust == false));
            }
        }

        /// <summary>
        /// Suboutの出力選択が変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableSuboutSelect
        {
            get
            {
                if (SuboutSelectSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((SuboutSelectSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockSuboutSelect == false));
            }
        }

        /// <summary>
        /// ReceiverのAlert Function Settingが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAlertFunctionSetting
        {
            get
            {
                // Reads AlertFunctionSettingSource, which is always built from the receiver. This
                // flag therefore does not depend on whether a PB is attached, unlike the Rx alert
                // label and setting list slots.
                if (AlertFunctionSettingSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((AlertFunctionSettingSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxAlertfunction == false));
            }
        }

        /// <summary>
        /// ReceiverのQL Alert Sensitivityが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableQLSensitivity
        {
            get
            {
                // Reads QLSensitivitySource, the receiver-built instance separate from
                // RxQLSensitivitySource, which serves the RxQLAlertSENS column.
                if (QLSensitivitySource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((QLSensitivitySource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxQLAlertSENS == false));
            }
        }

        /// <summary>
        /// ReceiverのRX Setting Lockが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableRXSettingLock
        {
            get
            {
                if (RXSettingLockSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((RXSettingLockSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRxLock == false));
            }
        }

        /// <summary>
        /// Receiverの表すBandBlockを変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableBandBlock
        {
            // Differs from the common pattern: the lock test comes first and returns false when
            // Locked and the BandBlock check are both true. Otherwise editing needs IsEnabled and
            // a receiver that is not a spectrum scan target. For example, unlocked and enabled but
            // a scan target gives false.
            get
            {
                if (BandBlockSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                if ((SettingLockSource.Locked == true && SettingLockSource.CheckedSettingLockBandBlock == true))
                {
                    return false;
                }

                return (BandBlockSource.IsEnabled && !Receiver.IsSpectrumScanTarget);
            }
        }

        /// <summary>
        /// Receiverの UtilityBandを変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableUtilityBand
        {
            get
            {
                if (UtilityBandSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                if ((SettingLockSource.Locked == true && SettingLockSource.CheckedSettingLockUtilityBand == true))
                {
                    return false;
                }

                return (UtilityBandSource.IsEnabled && !Receiver.IsSpectrumScanTarget);
            }
        }

        /// <summary>
        /// Receiverの DiversitySettingを変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableDiversitySetting
        {
            get
            {
                if (DiversitySettingSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                if ((SettingLockSource.Locked == true && SettingLockSource.CheckedSettingLockDiversity == true))
                {
                    return false;
                }

                return (this.DiversitySettingSource.IsEnabled && !Receiver.IsSpectrumScanTarget);
            }
        }

        /// <summary>
        /// Receiverの動作周波数帯を変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableReceiverBand
        {
            // Same lock-first rule with the BandReceiver check, then IsEnabled and the
            // spectrum-scan test. Both this relay and the receiver handler can change the result.
            get
            {
                if (this.ReceiverBandSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                if ((SettingLockSource.Locked == true && SettingLockSource.CheckedSettingLockBandReceiver == true))
                {
                    return false;
                }

                return this.ReceiverBandSource.IsEnabled && !Receiver.IsSpectrumScanTarget;
            }
        }

        /// <summary>
        /// Receiverの動作GPCHを変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableGPCH
        {
            // On a channel row ChannelPlanSource comes from the provider and is read for the
            // IsEnabled test. Edits are refused while the receiver is a spectrum scan target, even
            // with the lock off.
            get
            {
                if (this.ChannelPlanSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                if ((SettingLockSource.Locked == true && SettingLockSource.CheckedSettingLockGP_CH == true))
                {
                    return false;
                }

                return this.ChannelPlanSource.IsEnabled && !Receiver.IsSpectrumScanTarget;
            }
        }

        /// <summary>
        /// Encryptionが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableEncryption
        {
            get
            {
                if (this.EncryptionSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.EncryptionSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockEncryption == false));
            }
        }

        /// <summary>
        /// Codec Modeが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableCodecMode
        {
            get
            {
                if (this.CodecModeSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.CodecModeSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockCodecmode == false));
            }
        }

        /// <summary>
        /// Analog BAL Output Levelが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAnalogOutputLevel
        {
            get
            {
                // The channel's balanced output level, checked against BALOutLevel; this flag is
                // distinct from the PB flag IsChangeableAnalogOUTLevel.
                if (this.AnalogOutputLevelSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.AnalogOutputLevelSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockBALOutLevel == false));
            }
        }

        /// <summary>
        /// Main Output Levelが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableOutput1Level
        {
            get
            {
                // Output 1 level is checked against the MainOutLevel lock column.
                if (this.Output1LevelSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.Output1LevelSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockMainOutLevel == false));
            }
        }

        /// <summary>
        /// Unbal Out ATTが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableUnbalOutAtt
        {
            get
            {
                if (this.UnbalOutAttSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.UnbalOutAttSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockUNBALOutATT == false));
            }
        }

        /// <summary>
        /// Ground Liftが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableGroundLift
        {
            get
            {
                if (this.GroundLiftSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.GroundLiftSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockGroundLift == false));
            }
        }

        /// <summary>
        /// AF Outputが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAFOutput
        {
            get
            {
                if (this.AFOutputSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.AFOutputSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockAFOutput == false));
            }
        }

        /// <summary>
        /// RX Channel Labelが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableRXChannelLabel
        {
            get
            {
                if (this.RXChannelLabelSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.RXChannelLabelSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockChannelLabel == false));
            }
        }

        /// <summary>
        /// Transmitter Typeが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableTransmitterType
        {
            get
            {
                if (this.TransmitterTypeSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.TransmitterTypeSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockTransmitterType == false));
            }
        }

        /// <summary>
        /// Transmitter Nameが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableTransmitterName
        {
            get
            {
                if (this.TransmitterNameSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.TransmitterNameSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockTransmitterName == false));
            }
        }

        /// <summary>
        /// Power Saveが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePowerSave
        {
            get
            {
                if (this.PowerSaveSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.PowerSaveSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockPowerSave == false));
            }
        }

        /// <summary>
        /// RF Powerが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableRFPower
        {
            get
            {
                if (this.RFPowerSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.RFPowerSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRFPower == false));
            }
        }

        /// <summary>
        /// Input Levelが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableInputLevel
        {
            get
            {
                if (this.InputLevelSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.InputLevelSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockInputLevel == false));
            }
        }

        /// <summary>
        /// ATTが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableAtt
        {
            get
            {
                if (this.AttSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.AttSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockATT == false));
            }
        }

        /// <summary>
        /// LCFが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableLcf
        {
            get
            {
                if (this.LcfSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.LcfSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockLCF == false));
            }
        }

        /// <summary>
        /// 48Vが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeablePhantomStatus
        {
            // Phantom power editing is checked against the 48V lock column.
            get
            {
                if (this.PhantomStatusSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.PhantomStatusSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLock48V == false));
            }
        }

        /// <summary>
        /// Battery Displayが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableBatteryDisplayMode
        {
            // Battery display editing is checked against the BatteryRemain lock column.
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

                return ((this.BatteryDisplayModeSource.IsEnabled)
                        && (this.SettingLockSource.Locked == false
                        || this.SettingLockSource.CheckedSettingLockBatteryRemain == false));
            }
        }

        /// <summary>
        /// Resetが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableResetTime
        {
            get
            {
                // Adds one condition to the common pattern: a true IsLockedItem forces false
                // before the lock settings are consulted. The operation is reached through
                // ReceiverChannel with ?., so a blank row yields false. For example, an enabled
                // operation with Locked false and IsLockedItem true gives false.
                ICommonDeviceOperation operation = this.ReceiverChannel?.ResetUptimeOperation;
                if (operation == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                if (IsLockedItem)
                {
                    return false;
                }

                return ((operation.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockTime == false));
            }
        }

        /// <summary>
        /// InternalSGが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableInternalSG
        {
            get
            {
                if (this.InternalSGSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.InternalSGSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockInternalSG == false));
            }
        }

        /// <summary>
        /// TX Lockが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableTXLock
        {
            get
            {
                if (this.TXLockSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.TXLockSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockTXLock == false));
            }
        }

        /// <summary>
        /// RF Remote Sourceが変更できるかのプロパティ
        /// </summary>
        public bool IsChangeableRFRemoteSource
        {
            get
            {
                // Last flag in RaiseSettingLockList. It pairs the RF remote source's IsEnabled
                // with the RFRemote lock check, and its source is released with UnobserveWeakly in
                // Cleanup.
                if (this.RFRemoteSource == null)
                {
                    return false;
                }

                if (SettingLockSource == null)
                {
                    return false;
                }

                return ((this.RFRemoteSource.IsEnabled)
                        && (SettingLockSource.Locked == false
                        || SettingLockSource.CheckedSettingLockRFRemote == false));
            }
        }
        #endregion
    }
}
