/*
 * Models one channel of a wireless receiver. It holds the channel's slot of the receiver status
 * and builds per-channel device properties and operations the first time they are asked for. It
 * keeps alerts, link quality and transmitter information up to date, and lists the frequencies the
 * channel can tune. The constructor only stores dependencies; Receiver must then be set and
 * Initialize called, which builds the command context, starts the updaters and subscribes to
 * receiver, common-status and configuration changes. Cleanup undoes those subscriptions and cleans
 * every cached property, operation and user-data value. Most state is guarded by lock(this), and
 * GetProperty caches each property so dependent properties are built once and shared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceOperations;
using Sony.WirelessStudio.Models.DeviceProperties;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using IReceiver = Sony.WirelessStudio.ModelInterfaces.IReceiver;
using IReceiverChannelStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverChannelStatus;
using ReceiverBandProperty = Sony.WirelessStudio.Models.DeviceProperties.ReceiverBandProperty;
using UptimeProperty = Sony.WirelessStudio.Models.DeviceProperties.UptimeProperty;
using IReceiverStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverStatus;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Besides the channel interface, the class supplies alert information for the channel and lets
    /// callers attach keyed user data that Cleanup also cleans; equality is based on channel index
    /// plus receiver.
    /// </summary>
    internal class ReceiverChannel : ObservableObject, IReceiverChannelInternal, IDeviceAlertInformationProvider, IUserDataAttachable
    {
        /// <summary>
        /// The seven alert kinds this channel reports; Initialize hands them to DeviceAlertUpdater
        /// together with the channel's own alert status, so only these kinds are tracked for the
        /// channel.
        /// </summary>
        private static readonly DeviceAlertType[] SupportedAlertTypes = new[]
            {
                DeviceAlertType.RFLow, DeviceAlertType.QLLow, DeviceAlertType.RFOver, DeviceAlertType.AFPeak,
                DeviceAlertType.TransmitterBatteryLow, DeviceAlertType.EncryptionUnmatch, DeviceAlertType.CodecModeUnmatch
            };

        #region Constructors

        /// <summary>
        /// Null receiverStatus, configuration or channelPlanDataProvider throws
        /// ArgumentNullException. Status is taken from
        /// receiverStatus.ChannelStatusAt(channelIndex), so the index must be valid for that
        /// receiver status. Receiver is not set here; the caller assigns it before Initialize.
        /// </summary>
        public ReceiverChannel(int channelIndex, IReceiverStatus receiverStatus, IConfiguration configuration,
                               IChannelPlanDataProvider channelPlanDataProvider)
        {
            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (channelPlanDataProvider == null)
            {
                throw new ArgumentNullException("channelPlanDataProvider");
            }

            // The transmitter configuration manager comes from the service locator and a missing
            // one throws InvalidOperationException; the IEngine resolved below is stored without
            // such a check.
            var transmitterConfigurationManager = ServiceLocator.GetInstance<TransmitterConfigurationManager>();
            if (transmitterConfigurationManager == null)
            {
                throw new InvalidOperationException("transmitterConfigurationManager");
            }

            this.ChannelIndex = channelIndex;
            this.Status = receiverStatus.ChannelStatusAt(channelIndex);
            this.ReceiverStatus = receiverStatus;
            this.Configuration = configuration;
            this.Engine = ServiceLocator.GetInstance<IEngine>();
            this.ChannelPlanDataProvider = channelPlanDataProvider;

            this.Properties = new Dictionary<string, IDeviceProperty>();
            this.Features = new List<object>();
            this.TransmitterConfigurationManager = transmitterConfigurationManager;
        }

        #endregion


        #region Initialization & Cleanup

        /// <summary>
        /// Receiver must already be set and implement Internal.IReceiver; otherwise
        /// internalReceiver is null and the first member access on it throws
        /// NullReferenceException. Cleanup relies on the updaters created here, so Initialize has
        /// to run before Cleanup.
        /// </summary>
        public void Initialize()
        {
            var internalReceiver = this.Receiver as Internal.IReceiver;

            // Context is built first because several properties are constructed from this.Context
            // (TransmitterType, Encryption, UnbalOutAtt, Output1Level, ChannelLabel), and the
            // updaters below already request TransmitterType through GetProperty; before this line
            // Context is null.
            this.Context = new ReceiverChannelContext(
                internalReceiver.Command,
                this.ReceiverStatus,
                this.Status,
                internalReceiver.Context);

            // The alert information combines the receiver's device-name property with a channel
            // label made from ChannelIndex; it must exist before the alert updater, which receives
            // it.
            this.AlertInformation = new DeviceAlertInformation(
                internalReceiver.GetProperty(DevicePropertyIDs.DeviceName) as IDeviceNameProperty,
                AlertLogUtility.MakeChannelString(this.ChannelIndex));
            this.AlertUpdater = new DeviceAlertUpdater(
                this.Status.AlertStatus,
                this.AlertInformation,
                ReceiverChannel.SupportedAlertTypes,
                this.ReceiverStatus,
                this.Configuration);

            // The offline updater is created in every running mode, but it is only run below, when
            // the receiver status is not Online.
            this.TransmitterInformationOfflineUpdater =
                new TransmitterInformationOfflineUpdater(
                    this.Status as ITransmitterInformationBag,
                    this.ReceiverStatus,
                    this.TransmitterConfigurationManager,
                    GetProperty(TXPropertyIDs.TransmitterType) as IDeviceProperty<TransmitterTypeInfo>,
                    GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>,
                    Status as Internal.IReceiverChannelStatus);

            // In Online mode neither the offline update nor the engine push happens here; the
            // engine then receives transmitter information only through the file-information
            // changed event subscribed further down.
            if (this.ReceiverStatus.RunningMode != RunningMode.Online)
            {
                //------------------------------------------------------------------------------------
                //■TransmitterInformationOffline情報の更新
                //------------------------------------------------------------------------------------

                TransmitterInformationOfflineUpdater.Update();



                // The TransmitterInformationForFileChanged subscription is added only after this
                // point, so any change made by the Update call above would not reach the handler;
                // this explicit call pushes the current file information to the engine instead.
                UpdateEngineTransmitterInformation();
            }

            //------------------------------------------------------------------------------------
            //■TransmitterInformationOnline情報の更新
            //------------------------------------------------------------------------------------
            this.TransmitterInformationOnlineUpdater = new TransmitterInformationOnlineUpdater(
                this.Status as ITransmitterInformationBag,
                internalReceiver.Command,
                this.ReceiverStatus,
                this.Status,
                GetProperty(TXPropertyIDs.TransmitterType) as IDeviceProperty<TransmitterTypeInfo>,
                GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>);


            // The link-quality updater reads the receiver-level status and writes into this
            // channel's status, and is started right away. The online transmitter-information
            // updater above is created in every running mode.
            this.LinkQualityUpdater = new LinkQualityUpdater(internalReceiver.Status, this.Status);
            this.LinkQualityUpdater.Initialize();

            ((Internal.IReceiverChannelStatus)Status).TransmitterInformationForFileChanged += ReceiverChannelStatus_TransmitterInformationForFileChanged;
            // Each handler registered here holds a reference to this channel, and Cleanup removes
            // each one in the same set; a handler left registered would keep being called after
            // the channel is cleaned up.
            this.ReceiverStatus.Observe(this.ReceiverStatus_PropertyChanged);
            this.ReceiverStatus.CommonStatus.Observe(ReceiverCommonStatus_PropertyChanged);
            this.Configuration.Observe(Configuration_PropertyChanged);
        }

        /// <summary>
        /// Each change of the file-based transmitter information re-sends it to the engine.
        /// </summary>
        private void ReceiverChannelStatus_TransmitterInformationForFileChanged(object sender, EventArgs e)
        {
            this.UpdateEngineTransmitterInformation();
        }


        /// <summary>
        /// Does nothing once the receiver is gone. Otherwise it packs the band code with the power,
        /// input-level, attenuator step/max/min, low-cut and phantom tables of the file-based
        /// transmitter information into a DwtInformation. That object is sent to the engine
        /// together with the receiver's core handle and this channel's index.
        /// </summary>
        private void UpdateEngineTransmitterInformation()
        {
            IReceiver receiver = Receiver;
            if (receiver == null)
            {
                return;
            }

            var receiverHandle = receiver.CoreDeviceHandle;
            // The Band property is requested as IDeviceProperty<BandCode>; GetProperty creates and
            // caches it if it does not exist yet.
            var bandCode  = (GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandCode>).Value;
            var transmitterInformation = ((Internal.IReceiverChannelStatus)Status).TransmitterInformationForFile;
            
            var info = new DwtInformation(bandCode,
                transmitterInformation.RFPowerTable, transmitterInformation.InputLevelTable, transmitterInformation.AttStep, transmitterInformation.AttMax, transmitterInformation.AttMin, 
                transmitterInformation.LcfTable, transmitterInformation.PhantomTable);

            Engine.dwr_DWT_INFORMATION(receiverHandle, ChannelIndex, info);
        }


        private IReceiverStatus ReceiverStatus { get; }

        /// <summary>
        /// Set once in Initialize and null before that, so properties built from the context must
        /// not be requested earlier.
        /// </summary>
        private IReceiverChannelContext Context { get; set; }

        private IConfiguration Configuration { get; }

        private IEngine Engine { get; }

        private IChannelPlanDataProvider ChannelPlanDataProvider { get; }

        private TransmitterConfigurationManager TransmitterConfigurationManager { get; }

        /// <summary>
        /// Every object in this list is passed to CleanupUtility.Cleanup by Cleanup. GetProperty
        /// adds each property it creates, and some lazy operation getters add their operation as
        /// well.
        /// </summary>
        private List<object> Features { get; }

        /// <summary>
        /// The four updater properties are assigned only in Initialize, and Cleanup calls them
        /// without null checks.
        /// </summary>
        private TransmitterInformationOfflineUpdater TransmitterInformationOfflineUpdater { get; set; }

        private TransmitterInformationOnlineUpdater TransmitterInformationOnlineUpdater { get; set; }

        private DeviceAlertUpdater AlertUpdater { get; set; }

        private LinkQualityUpdater LinkQualityUpdater { get; set; }


        /// <summary>
        /// Subscriptions are removed first so no handler runs while the updaters are torn down.
        /// Then come the updaters, the alert information, every entry in Features, and the
        /// user-data values. Cached properties are cleaned through Features but stay in the
        /// Properties dictionary.
        /// </summary>
        public void Cleanup()
        {
            ((Internal.IReceiverChannelStatus)Status).TransmitterInformationForFileChanged -= ReceiverChannelStatus_TransmitterInformationForFileChanged;
            this.ReceiverStatus.Unobserve(this.ReceiverStatus_PropertyChanged);
            this.ReceiverStatus.CommonStatus.Unobserve(ReceiverCommonStatus_PropertyChanged);
            this.Configuration.Unobserve(Configuration_PropertyChanged);

            this.LinkQualityUpdater.Cleanup();
            this.TransmitterInformationOnlineUpdater.Cleanup();

            this.TransmitterInformationOfflineUpdater.Cleanup();
            AlertUpdater.Cleanup();

            CleanupUtility.Cleanup(this.AlertInformation);

            // Features is walked under the same lock that GetProperty and the lazy getters hold
            // while adding to it; an add during this foreach would make the enumeration throw
            // InvalidOperationException.
            lock (this)
            {
                foreach (object property in this.Features)
                {
                    CleanupUtility.Cleanup(property);
                }
            }

            // Only the stored values are cleaned; the keys and the dictionary itself remain.
            if (this.UserDataDictionary != null)
            {
                foreach (var pair in this.UserDataDictionary)
                {
                    CleanupUtility.Cleanup(pair.Value);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the channel index.
        /// </summary>
        public int ChannelIndex { get; private set; }

        /// <summary>
        /// Fixed at construction: the slot of the receiver status for this channel's index.
        /// </summary>
        public IReceiverChannelStatus Status { get; }

        /// <summary>
        /// A weak reference, so the channel does not keep its receiver alive. After the receiver is
        /// collected or set to null, Receiver reads null: IsActive then returns false and the lazy
        /// operation getters throw.
        /// </summary>
        private WeakReference<IReceiver> weakReceiver;

        /// <summary>
        /// Gets the parent receiver of this channel.
        /// </summary>
        public IReceiver Receiver
        {
            get
            {
                lock (this)
                {
                    IReceiver receiver;
                    if (this.weakReceiver != null && this.weakReceiver.TryGetTarget(out receiver))
                    {
                        return receiver;
                    }
                    return null;
                }
            }
            set
            {
                lock (this)
                {
                    this.weakReceiver = value == null
                        ? null
                        : new WeakReference<IReceiver>(value);
                }
            }
        }


        private int number;

        /// <summary>
        /// Setting the same value does nothing; a new value raises the change event while the
        /// channel lock is still held.
        /// </summary>
        public int Number
        {
            get
            {
                lock (this)
                {
                    return this.number;
                }
            }
            set
            {
                lock (this)
                {
                    if (this.number != value)
                    {
                        this.number = value;
                        RaisePropertyChanged("Number");
                    }
                }
            }
        }



        /// <summary>
        /// Gets the name of this channel. Name is the same as connected transmitter's name.
        /// </summary>
        public string Name
        {
            // Reading the name creates the TransmitterName property, and through it the PowerSave
            // property, on first use. If the receiver is already gone before they exist, this read
            // throws ArgumentException.
            get
            {
                lock (this)
                {
                    return TransmitterNameProperty.DisplayValue;
                }
            }
        }


        private string labelName;

        /// <summary>
        /// Gets or sets the label name of this channel.
        /// </summary>
        public string LabelName
        {
            get
            {
                lock (this)
                {
                    return this.labelName;
                }
            }
            // The change is detected under the lock, but the event is raised after the lock is
            // released, so handlers never run while the channel lock is held. Assigning the
            // current value raises nothing.
            set
            {
                bool raisePropertyChanged = false;

                lock (this)
                {
                    if (this.labelName != value)
                    {
                        this.labelName = value;
                        raisePropertyChanged = true;
                    }
                }

                if (raisePropertyChanged)
                {
                    RaisePropertyChanged("LabelName");
                }
            }
        }


        /// <summary>
        /// Decision order: no receiver gives false; any model other than the one tested in the next
        /// check gives true; for that model a receiver that is not alive also gives true; otherwise
        /// the per-channel power switch decides. For example, ChannelIndex 1 on that model with a
        /// live receiver returns CommonStatus.IsPowerSwOn(1).
        /// </summary>
        public bool IsActive
        {
            get
            {
                lock (this)
                {
                    var receiver = this.Receiver;
                    if (receiver == null)
                    {
                        return false;
                    }
                    if (receiver.Model != DeviceModel.DWR_P01DN)
                    {
                        return true;
                    }
                    if (!this.ReceiverStatus.Alive)
                    {
                        return true;
                    }
                    return receiver.Status.CommonStatus.IsPowerSwOn(this.ChannelIndex);
                }
            }
        }

        /// <summary>
        /// Channels start displayable; the setter raises IsDisplayable only on a real change and
        /// outside the lock, like LabelName.
        /// </summary>
        private bool isDisplayable = true;

        /// <summary>
        /// Gets or sets a value indicating whether this channel is displayable or not.
        /// </summary>
        public bool IsDisplayable
        {
            get
            {
                lock (this)
                {
                    return this.isDisplayable;
                }
            }
            set
            {
                bool raisePropertyChanged = false;

                lock (this)
                {
                    if (this.isDisplayable != value)
                    {
                        this.isDisplayable = value;
                        raisePropertyChanged = true;
                    }
                }

                if (raisePropertyChanged)
                {
                    RaisePropertyChanged("IsDisplayable");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this channel is paired with transmitter or not.
        /// </summary>
        public bool IsPairedWithTransmitter
        {
            get
            {
                // Answered by the channel status; the lock only serialises the call with other
                // channel members.
                lock (this)
                {
                    return this.Status.IsPairedWithTransmitter();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this channel is being paired with transmitter or not.
        /// </summary>
        public bool IsBeingPairedWithTransmitter
        {
            get
            {
                lock (this)
                {
                    return this.Status.IsBeingPairedWithTransmitter();
                }
            }
        }

        /// <summary>
        /// URX400 and URX200531MHz keep one band for the whole receiver, so it comes from the
        /// common status. Other models keep a band per channel. The result is BandCode.Unknown
        /// when the receiver is gone.
        /// </summary>
        public BandCode GetProperBandCode()
        {
            lock (this)
            {
                var receiver = this.Receiver;

                if (receiver == null)
                {
                    return BandCode.Unknown;
                }

                var deviceModel = receiver.Status.DeviceModel;

                if (deviceModel == DeviceModel.DWR_R01D ||
                    deviceModel == DeviceModel.DWR_R02D)
                {
                    return receiver.Status.CommonStatus.BandCode;
                }

                // Any other model, including one not listed above, uses the band code of this
                // channel's own RX status.
                return this.Status.RxStatus.BandCode;
            }
        }

        /// <summary>
        /// These typed shortcuts all go through GetProperty, so each property is created and cached
        /// on first read and throws as GetProperty does. The as-cast yields null if the cached
        /// property does not implement the requested interface.
        /// </summary>
        public ITransmitterNameProperty TransmitterNameProperty => GetProperty(TXPropertyIDs.TransmitterName) as ITransmitterNameProperty;

        public IDeviceProperty<RXSearch> RXSearchProperty => GetProperty(RXPropertyIDs.RXSearch) as IDeviceProperty<RXSearch>;

        public ISelectableDeviceProperty<BatteryDisplayMode> BatteryDisplayProperty => GetProperty(TXPropertyIDs.BatteryDisplay) as ISelectableDeviceProperty<BatteryDisplayMode>;


        public ISelectableDeviceProperty<int> Output1LevelProperty => GetProperty(RXPropertyIDs.Output1Level) as ISelectableDeviceProperty<int>;

        public ISelectableDeviceProperty<TXLock> TXLockProperty => GetProperty(TXPropertyIDs.Lock) as ISelectableDeviceProperty<TXLock>;

        public IDeviceProperty<string> ChannelLabelProperty => GetProperty(RXPropertyIDs.ChannelLabel) as IDeviceProperty<string>;

        /// <summary>
        /// Filled by the two UpdateAllAvailableFreqency methods, which clear and refill this same
        /// list instead of replacing it, so a caller holding the list sees each refill.
        /// </summary>
        public List<IAvailableFreqInfo> AllAvailableFreq { get; } = new List<IAvailableFreqInfo>();

        /// <summary>
        /// A struct stored in a list of the interface type, so each entry is boxed on its own.
        /// Setting properties through the interface reference returned by FindLast therefore
        /// changes the stored entry, which UpdateAllAvailableFreqency relies on when it overwrites
        /// duplicate frequencies.
        /// </summary>
        private struct AvailableFreqInfo : IAvailableFreqInfo
        {
            public string Frequency { get; set; }
            public BandCode BandCode { get; set; }
            public byte GroupIndex { get; set; }
            public ushort ChannelIndex { get; set; }
        }

        private ICommonDeviceOperation resetUptimeOperation;

        /// <summary>
        /// Created on first read and cached afterwards; only that first read needs a live receiver
        /// and throws InvalidOperationException without one. The operation is built with the Uptime
        /// property and is added to Features so Cleanup reaches it.
        /// </summary>
        public ICommonDeviceOperation ResetUptimeOperation
        {
            get
            {
                lock (this)
                {
                    if (this.resetUptimeOperation == null)
                    {
                        IReceiver receiver = this.Receiver;
                        if (receiver == null)
                        {
                            throw new InvalidOperationException("The receiver is null");
                        }

                        // GetProperty runs under the lock already held here; lock(this) is
                        // re-entrant on the same thread, so this nested call does not block.
                        var property = GetProperty(TXPropertyIDs.Time) as UptimeProperty;
                        var feature = new ResetUptimeOperation(this.Configuration, receiver.Status, receiver.Command,
                                                               this.Status, property);
                        // The operation is given the error bag of the Uptime property as its
                        // editor, so both share the same error bag.
                        feature.ErrorBagEditor = ((IGetErrorBag)property).GetErrorBag() as IErrorBagEditor;
                        this.Features.Add(feature);

                        if (feature != null)
                        {
                            feature.Initialize();
                        }

                        this.resetUptimeOperation = feature;
                    }

                    return this.resetUptimeOperation;
                }
            }
        }

        private IActiveChannelScanOperation activeChannelScanOperation;

        /// <summary>
        /// Built once, with the channel's Band and GroupAndChannel properties, which GetProperty
        /// creates on demand. The receiver check applies only to the first read; later reads return
        /// the cached operation even if the receiver is gone.
        /// </summary>
        public IActiveChannelScanOperation ActiveChannelScanOperation
        {
            get
            {
                lock (this)
                {
                    if (this.activeChannelScanOperation == null)
                    {
                        IReceiver receiver = this.Receiver;
                        if (receiver == null)
                        {
                            throw new InvalidOperationException();
                        }
                        this.activeChannelScanOperation = new ActiveChannelScanOperation(
                            receiver.Command,
                            receiver.Status,
                            this.Status,
                            GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>,
                            GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty);

                        if (this.activeChannelScanOperation is IInitialize)
                        {
                            (this.activeChannelScanOperation as IInitialize).Initialize();
                        }
                    }

                    return this.activeChannelScanOperation;
                }
            }
        }

        private IClearChannelScanOperation clearChannelScanOperation;

        /// <summary>
        /// Same lazy pattern as the active scan: the first read needs a live receiver, later reads
        /// return the cached operation.
        /// </summary>
        public IClearChannelScanOperation ClearChannelScanOperation
        {
            get
            {
                lock (this)
                {
                    if (this.clearChannelScanOperation == null)
                    {
                        IReceiver receiver = this.Receiver;
                        if (receiver == null)
                        {
                            throw new InvalidOperationException();
                        }
                        this.clearChannelScanOperation = new ClearChannelScanOperation(
                            receiver.Command,
                            receiver.Status,
                            this.Status,
                            GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>,
                            GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty);

                        if (this.clearChannelScanOperation is IInitialize)
                        {
                            (this.clearChannelScanOperation as IInitialize).Initialize();
                        }
                    }

                    return this.clearChannelScanOperation;
                }
            }
        }

        private ISpectrumChannelScanOperation spectrumChannelScanOperation;

        /// <summary>
        /// Same lazy pattern as the other scans; this operation is also added to Features, so
        /// Cleanup cleans it.
        /// </summary>
        public ISpectrumChannelScanOperation SpectrumChannelScanOperation
        {
            get
            {
                lock (this)
                {
                    if (this.spectrumChannelScanOperation == null)
                    {
                        IReceiver receiver = this.Receiver;
                        if (receiver == null)
                        {
                            throw new InvalidOperationException();
                        }
                        this.spectrumChannelScanOperation = new SpectrumChannelScanOperation(
                            receiver.Command,
                            receiver.Status,
                            this.Status,
                            GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>,
                            GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty);

                        this.Features.Add(this.spectrumChannelScanOperation);

                        if (this.spectrumChannelScanOperation is IInitialize)
                        {
                            (this.spectrumChannelScanOperation as IInitialize).Initialize();
                        }
                    }

                    return this.spectrumChannelScanOperation;
                }
            }
        }

        private IPairingOperation pairingOperation;

        /// <summary>
        /// Created on first read with the configuration and the receiver's status and command, then
        /// added to Features and initialised if it supports IInitialize.
        /// </summary>
        public IPairingOperation PairingOperation
        {
            get
            {
                lock (this)
                {
                    if (this.pairingOperation == null)
                    {
                        IReceiver receiver = this.Receiver;
                        if (receiver == null)
                        {
                            throw new InvalidOperationException("The receiver is null");
                        }

                        this.pairingOperation = new PairingOperation(this.Configuration,
                            receiver.Status, receiver.Command, this.Status);
                        this.Features.Add(this.pairingOperation);

                        if (this.pairingOperation is IInitialize)
                        {
                            (this.pairingOperation as IInitialize).Initialize();
                        }
                    }

                    return this.pairingOperation;
                }
            }
        }

        private ISearchTXOperation searchTXOperation;

        /// <summary>
        /// Created on first read through CreateSearchTXOperation, which throws
        /// InvalidOperationException when the receiver is gone; this getter takes no lock.
        /// </summary>
        public ISearchTXOperation SearchTXOperation => this.searchTXOperation ?? (this.searchTXOperation = CreateSearchTXOperation());

        private IAssignBandGpChOperation assignBandGpChOperation;

        /// <summary>
        /// The receiver check runs before the cache check on every read, so once the receiver is
        /// gone even an already built operation is not returned and InvalidOperationException is
        /// thrown.
        /// </summary>
        public IAssignBandGpChOperation AssignBandGpChOperation
        {
            get
            {
                IReceiver receiver = this.Receiver;
                if (receiver == null)
                {
                    throw new InvalidOperationException();
                }

                if (this.assignBandGpChOperation == null)
                {
                    this.assignBandGpChOperation = new AssignBandGpChOperation(
                        receiver, this.Status, this.Configuration);

                    if (this.assignBandGpChOperation is IInitialize)
                    {
                        (this.assignBandGpChOperation as IInitialize).Initialize();
                    }
                }

                return this.assignBandGpChOperation;
            }
        }

        /// <summary>
        /// Both transmitter-information views are read straight from the channel status through its
        /// internal interfaces; the second is the file-based information that
        /// UpdateEngineTransmitterInformation sends to the engine.
        /// </summary>
        public ITransmitterInformation TransmitterInformation => (this.Status as ITransmitterInformationBag).TransmitterInformation;

        public ITransmitterInformation TransmitterInformationForFile => (this.Status as Internal.IReceiverChannelStatus).TransmitterInformationForFile;

        /// <summary>
        /// Builds the search operation, registers it in Features for cleanup and initialises it
        /// when it supports IInitialize; it does not set the cached field itself.
        /// </summary>
        private SearchTXOperation CreateSearchTXOperation()
        {
            var receiver = this.Receiver;
            if (receiver == null)
            {
                throw new InvalidOperationException("The receiver is null");
            }
            var feature = new SearchTXOperation(this.Configuration, receiver.Status, this.Status, receiver.Command);
            this.Features.Add(feature);

            if (feature is IInitialize)
            {
                (feature as IInitialize).Initialize();
            }

            return feature;
        }

        /// <summary>
        /// Keyed by property ID and filled only by GetProperty. The frequency methods read it
        /// directly, so they see only properties that have already been created.
        /// </summary>
        private Dictionary<string, IDeviceProperty> Properties { get; }

        /// <summary>
        /// Returns the cached property or creates, initialises and caches a new one. Creation can
        /// call GetProperty again for dependencies, which works because the lock is re-entrant. For
        /// example, a first request for GroupAndChannel creates Band, which creates ReceiverBand,
        /// so Properties and Features receive ReceiverBand, Band and GroupAndChannel in that order.
        /// </summary>
        public IDeviceProperty GetProperty(string propertyID)
        {
            lock (this)
            {
                if (this.Properties.ContainsKey(propertyID))
                {
                    return this.Properties[propertyID];
                }

                // CreateProperty throws ArgumentException when the receiver is gone and returns
                // null for an ID it does not know; the null case becomes an ArgumentException
                // here.
                var newProperty = CreateProperty(propertyID);
                if (newProperty == null)
                {
                    throw new ArgumentException("Invalid property ID.", "propertyID");
                }

                if (newProperty is IInitialize)
                {
                    (newProperty as IInitialize).Initialize();
                }

                // The property is cached only after its Initialize succeeds, so if Initialize
                // throws, nothing is stored and a later call builds it again.
                this.Properties.Add(propertyID, newProperty);
                this.Features.Add(newProperty);
                return newProperty;
            }
        }

        public bool SupportsProperty(string propertyID)
        {
            lock (this)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Assigned in Initialize and cleaned in Cleanup; null before Initialize.
        /// </summary>
        public IDeviceAlertInformation AlertInformation { get; set; }

        private Dictionary<string, object> UserDataDictionary { get; set; }

        /// <summary>
        /// Returns null when no data was ever added or the key is absent, so a stored null value
        /// cannot be told apart from a missing key.
        /// </summary>
        object IUserDataAttachable.FindUserData(string key)
        {
            lock (this)
            {
                if (this.UserDataDictionary == null ||
                    !this.UserDataDictionary.ContainsKey(key))
                {
                    return null;
                }
                return this.UserDataDictionary[key];
            }
        }

		/// <summary>
		/// The dictionary is created on the first add. Dictionary.Add throws ArgumentException for
		/// a key that is already present and ArgumentNullException for a null key.
		/// </summary>
		void IUserDataAttachable.AddUserData(string key, object data)
		{
			lock (this)
			{
				if (this.UserDataDictionary == null)
				{
					this.UserDataDictionary = new Dictionary<string, object>();
				}
				this.UserDataDictionary.Add(key, data);
			}
		}

		/// <summary>
		/// Returns false when no dictionary exists yet or the key is not present.
		/// </summary>
		bool IUserDataAttachable.RemoveUserData(string key)
		{
			lock (this)
			{
				return this.UserDataDictionary?.Remove(key) ?? false;
			}
		}

		/// <summary>
		/// Maps a property ID to a new property object wired to the receiver's command and status
		/// and to this channel's status. The receiver check comes first, so with no receiver every
		/// ID fails, even one that is not known.
		/// </summary>
		private IDeviceProperty CreateProperty(string propertyID)
		{
			var receiver = this.Receiver;
			if (receiver == null)
			{
				throw new ArgumentException("The receiver that is got from a receiver channel is null");
			}

			// Uses receiver-level Destination and BandBlock properties; BandBlock is fetched
			// twice, once as its data property and once as the channel-plan context provider.
			if (propertyID == RXPropertyIDs.ReceiverBand)
			{
				return new ReceiverBandProperty(receiver.Command, receiver.Status,
					this.Status,
					receiver.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>,
					receiver.GetProperty(RXPropertyIDs.BandBlock) as IDeviceProperty<BandBlockInfo>,
					receiver.GetProperty(RXPropertyIDs.BandBlock) as IChannelPlanDataContextProvider<IChannelPlanBandDataContext>);
			}
			// Needs this channel's Band property, which is created here if missing and itself
			// pulls in ReceiverBand.
			if (propertyID == RXPropertyIDs.GroupAndChannel)
			{
				return new GroupAndChannelProperty(this.Configuration, receiver.Command, receiver.Status,
					this.Status,
					GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>);
			}
			// This property and the other context-built ones (UnbalOutAtt, Output1Level,
			// ChannelLabel, TransmitterType) take only the command context that Initialize
			// creates.
			if (propertyID == RXPropertyIDs.Encryption)
			{
				return new EncryptionProperty(this.Context, this.Configuration);
			}
			if (propertyID == RXPropertyIDs.CodecMode)
			{
				return new CodecModeProperty(this.Configuration, receiver.Command, receiver.Status, this.Status);
			}
			if (propertyID == RXPropertyIDs.AnalogOutputLevel)
			{
				return new AnalogOutputLevelProperty(this.Configuration, receiver.Command, receiver.Status, this.Status);
			}
			if (propertyID == RXPropertyIDs.UnbalOutAtt)
			{
				return new UnbalOutAttProperty(this.Context);
			}
			if (propertyID == RXPropertyIDs.GroundLift)
			{
				return new GroundLiftProperty(this.Configuration, receiver.Command, receiver.Status, this.Status);
			}
			if (propertyID == RXPropertyIDs.AFOutput)
			{
				return new AFOutputProperty(this.Configuration, receiver.Command, receiver.Status, this.Status);
			}
			if (propertyID == RXPropertyIDs.RXSearch)
			{
				return new RXSearchProperty(receiver.Status, Status);
			}
            if (propertyID == RXPropertyIDs.Output1Level)
            {
                return new Output1LevelProperty(this.Context);
            }
            if (propertyID == RXPropertyIDs.ChannelLabel)
            {
                return new RXChannelLabelProperty(this.Context);
            }

            // The channel band combines the receiver's UtilityBand property with this channel's
            // ReceiverBand, creating ReceiverBand first if needed.
            if (propertyID == RXPropertyIDs.Band)
            {
                var utilityBand = receiver.GetProperty(RXPropertyIDs.UtilityBand) as IDeviceProperty<BandInfo>;
                var receiverBand = (GetProperty(RXPropertyIDs.ReceiverBand) as IDeviceProperty<BandInfo>);
                return new BandProperty(utilityBand, receiverBand);
            }


            if (propertyID == TXPropertyIDs.TransmitterType)
            {
                return new TransmitterTypeProperty(this.Context);
            }
            // TransmitterName depends on PowerSave, so a first request for the name caches
            // PowerSave before TransmitterName.
            if (propertyID == TXPropertyIDs.TransmitterName)
            {
                var powerSave = GetProperty(TXPropertyIDs.PowerSave) as IDeviceProperty<PowerSave>;
                return new TransmitterNameProperty(this.Configuration, receiver.Command,
                    receiver.Status, Status, powerSave);
            }
            if (propertyID == TXPropertyIDs.PowerSave)
            {
                return new PowerSaveProperty(this.Configuration, receiver.Command, receiver.Status,
                    this.Status);
            }
            // RFPower takes the receiver-level Destination and BandBlock properties, here
            // requested in their code-typed form.
            if (propertyID == TXPropertyIDs.RFPower)
            {
                var destination =
                        receiver.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationCode>;
                var bandBlock =
                    receiver.GetProperty(RXPropertyIDs.BandBlock) as IDeviceProperty<BandBlockCode>;
                return new RFPowerProperty(receiver.Status, this.Status, receiver.Command,
                    destination, bandBlock);
            }
            if (propertyID == TXPropertyIDs.InputLevel)
            {
                var transmitterType =
                    GetProperty(TXPropertyIDs.TransmitterType) as IDeviceProperty<TransmitterType>;

                return new InputLevelProperty(this.Configuration, receiver.Command, receiver.Status,
                    this.Status, transmitterType);
            }
            // AttStatus depends on InputLevel, which depends on TransmitterType: a first AttStatus
            // request creates and caches TransmitterType, InputLevel and AttStatus in that order.
            if (propertyID == TXPropertyIDs.AttStatus)
            {
                var inputLevel =
                    GetProperty(TXPropertyIDs.InputLevel) as IDeviceProperty<InputLevelStatus>;

                return new AttStatusProperty(receiver.Status, this.Status, receiver.Command, inputLevel);
            }
            if (propertyID == TXPropertyIDs.Lcf)
            {
                return new LcfProperty(receiver.Status, this.Status, receiver.Command);
            }
            if (propertyID == TXPropertyIDs.PhantomStatus)
            {
                var transmitterType = GetProperty(TXPropertyIDs.TransmitterType) as IDeviceProperty<TransmitterType>;

                return new PhantomStatusProperty(this.Configuration, receiver.Command, receiver.Status,
                    this.Status, transmitterType);
            }
            if (propertyID == TXPropertyIDs.Time)
            {
                return new UptimeProperty(receiver.Status, this.Status);
            }
            if (propertyID == TXPropertyIDs.InternalSG)
            {
                return new InternalSGProperty(receiver.Status, this.Status, receiver.Command);
            }
            if (propertyID == TXPropertyIDs.Lock)
            {
                return new TXLockProperty(this.Configuration, receiver.Command, receiver.Status, this.Status);
            }
            if (propertyID == TXPropertyIDs.PowerSWState)
            {
                return new PowerSWStateProperty(this.Configuration, receiver.Command, receiver.Status,
                    this.Status);
            }
            // BatteryDisplay shares the cached TransmitterType property, here requested as
            // IDeviceProperty<TransmitterTypeInfo>.
            if (propertyID == TXPropertyIDs.BatteryDisplay)
            {
                var transmitterType = GetProperty(TXPropertyIDs.TransmitterType) as IDeviceProperty<TransmitterTypeInfo>;
                return new BatteryDisplayProperty(this.Configuration, receiver.Command, receiver.Status, this.Status, transmitterType);
            }
			if (propertyID == RFRemotePropertyIDs.RFRemote)
			{
				return new Models.DeviceProperties.RFRemoteProperty(
					this.Configuration, receiver.Command, receiver.Status, this.Status);
			}

			// Unknown IDs return null, which GetProperty turns into an ArgumentException.
			return null;
        }

        #endregion

        /// <summary>
        /// Two channels are equal when they are the same object, or when the other object is an
        /// IReceiverChannel with the same ChannelIndex and a receiver that DeviceUtility.Equals
        /// accepts; any other object, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var receiverChannel = obj as IReceiverChannel;
            if (receiverChannel == null)
            {
                return false;
            }
            if (this.ChannelIndex != receiverChannel.ChannelIndex)
            {
                return false;
            }
            if (!DeviceUtility.Equals(this.Receiver, receiverChannel.Receiver))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Uses only the channel index, which equal channels always share, so the hash stays
        /// consistent with Equals; channels with the same index on different receivers collide but
        /// still compare unequal.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ChannelIndex.GetHashCode();
        }

        public override string ToString()
        {
            // The channel number is shown one-based: ChannelIndex 1 whose receiver is gone gives
            // "[][CH-2]", because a null address interpolates as empty.
            return $"[{this.Receiver?.IPAddress}][CH-{this.ChannelIndex + 1}]";
        }


        /// <summary>
        /// Only the Alive notification matters here. When the receiver stops being alive the
        /// channel's scan mode is forced to Stop, and IsActive is raised either way because its
        /// result depends on Alive.
        /// </summary>
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Alive")
            {
                if (!this.ReceiverStatus.Alive)
                {
                    this.Status.RxStatus.ScanMode = ScanMode.Stop;
                }

                RaisePropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// Only channel indexes 0 and 1 react to the two power-switch notifications; a channel with
        /// any other index never raises IsActive from here.
        /// </summary>
        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsPowerSwCH1":
                    {
                        if (this.ChannelIndex == 0)
                        {
                            RaisePropertyChanged("IsActive");
                        }
                        break;
                    }
                case "IsPowerSwCH2":
                    {
                        if (this.ChannelIndex == 1)
                        {
                            RaisePropertyChanged("IsActive");
                        }
                        break;
                    }
            }
        }

        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other configuration properties are ignored, and switching to any running mode other
            // than Offline leaves the AF level unchanged.
            if (e.PropertyName == "RunningMode")
            {
                // On switching to Tx mode, the channel's AF level is reset to the device's invalid
                // level, InvalidRawValue.
                if (this.Configuration.RunningMode == RunningMode.Offline)
                {
                    this.Status.RxStatus.AFLevel = AFLevelConstants.InvalidRawValue;
                }
            }
        }

        /// <summary>
        /// Rebuilds AllAvailableFreq from every band the ReceiverBand property offers, using only
        /// each band's first group. It does nothing beyond clearing when ReceiverBand has not been
        /// created yet. Each frequency appears once in the list.
        /// </summary>
        public void UpdateAllAvailableFreqency()
        {
            lock (this)
            {
                AllAvailableFreq.Clear();
                if (this.Properties.ContainsKey(RXPropertyIDs.ReceiverBand))
                {
                    foreach (ChannelPlanBandInfo bandInfo in (this.Properties[RXPropertyIDs.ReceiverBand] as ReceiverBandProperty).AvailableValues)
                    {
                        foreach (ChannelPlanChannelInfo channelInfo in bandInfo.GroupInfos[0].ChannelInfos)
                        {
                            // Frequencies are rounded to three decimals and formatted with F3
                            // under the current culture, e.g. 470.1249 becomes "470.125"; the same
                            // text is used as the key for duplicate matching.
                            string currentFreq = (Math.Round(channelInfo.Frequency, 3)).ToString("F3");
                            // When a frequency is already listed, the existing boxed entry is
                            // overwritten, so the last band in AvailableValues that offers that
                            // frequency supplies its band code, group and channel.
                            IAvailableFreqInfo existsFreq = AllAvailableFreq.FindLast(n => n.Frequency == currentFreq);
                            if (existsFreq != null)
                            {
                                existsFreq.BandCode = bandInfo.Code;
                                existsFreq.ChannelIndex = channelInfo.Index;
                                existsFreq.GroupIndex = bandInfo.GroupInfos[0].Index;
                            }
                            else
                            {
                                AllAvailableFreq.Add(new AvailableFreqInfo
                                {
                                    Frequency = currentFreq,
                                    BandCode = bandInfo.Code,
                                    ChannelIndex = channelInfo.Index,
                                    GroupIndex = bandInfo.GroupInfos[0].Index
                                });
                            }
                        }
                    }
                    // Fallback when no band produced a channel: the channels of the first
                    // available group of the GroupAndChannel property are listed, all tagged with
                    // the current channel band code.
                    if (AllAvailableFreq.Count == 0 && (this.Properties.ContainsKey(RXPropertyIDs.GroupAndChannel)))
                    {
                        var ChannelGroups = ((this.Properties[RXPropertyIDs.GroupAndChannel] as GroupAndChannelProperty).Group as GroupProperty).AvailableValues;
                        // Band is always cached when GroupAndChannel is, because creating
                        // GroupAndChannel creates Band first, so this lookup finds it.
                        var bandCode = this.Properties[RXPropertyIDs.Band] as IDeviceProperty<BandCode>;
                        foreach (ChannelPlanGroupInfo groupInfo in ChannelGroups)
                        {
                            foreach (ChannelPlanChannelInfo channelInfo in groupInfo.ChannelInfos)
                            {
                                AllAvailableFreq.Add(new AvailableFreqInfo
                                {
                                    Frequency = (Math.Round(channelInfo.Frequency, 3)).ToString("F3"),
                                    BandCode = bandCode.Value,
                                    ChannelIndex = channelInfo.Index,
                                    GroupIndex = groupInfo.Index
                                });
                            }
                            // Leaving the loop after the first iteration limits the fallback to
                            // the first group.
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Like UpdateAllAvailableFreqency but limited to the currently selected receiver band,
        /// matched by band index among the available values; entries are added without merging
        /// duplicate frequencies.
        /// </summary>
        public void UpdateAllAvailableFreqency_SettingLock()
        {
            lock (this)
            {
                AllAvailableFreq.Clear();
                if (this.Properties.ContainsKey(RXPropertyIDs.ReceiverBand))
                {
                    ReceiverBandProperty property = (this.Properties[RXPropertyIDs.ReceiverBand] as ReceiverBandProperty);
                    // Only a selected band with a non-empty name is expanded; otherwise the list
                    // stays empty and the group fallback below applies.
                    if (property.Value.Name != "")
                    {
                        IEnumerable<IChannelPlanBand> availableValues = property.AvailableValues;
                        // The current value is cast to ChannelPlanBandInfo to read its index,
                        // which is then looked up among AvailableValues.
                        byte index = ((property.Value as ChannelPlanBandInfo).Index);
                        foreach (ChannelPlanBandInfo currentBandInfo in availableValues)
                        {
                            if (currentBandInfo.Index == index)
                            {
                                foreach (ChannelPlanChannelInfo channelInfo in currentBandInfo.GroupInfos[0].ChannelInfos)
                                {
                                    AllAvailableFreq.Add(new AvailableFreqInfo
                                    {
                                        Frequency = (Math.Round(channelInfo.Frequency, 3)).ToString("F3"),
                                        BandCode = currentBandInfo.Code,
                                        ChannelIndex = channelInfo.Index,
                                        GroupIndex = currentBandInfo.GroupInfos[0].Index
                                    });
                                }
                                // Only the first band with a matching index is used.
                                break;
                            }
                        }
                    }
                    // Same fallback as in UpdateAllAvailableFreqency: the channels of the first
                    // group, tagged with the current channel band code.
                    if (AllAvailableFreq.Count == 0 && (this.Properties.ContainsKey(RXPropertyIDs.GroupAndChannel)))
                    {
                        var ChannelGroups = ((this.Properties[RXPropertyIDs.GroupAndChannel] as GroupAndChannelProperty).Group as GroupProperty).AvailableValues;
                        var bandCode = this.Properties[RXPropertyIDs.Band] as IDeviceProperty<BandCode>;
                        foreach (ChannelPlanGroupInfo groupInfo in ChannelGroups)
                        {
                            foreach (ChannelPlanChannelInfo channelInfo in groupInfo.ChannelInfos)
                            {
                                AllAvailableFreq.Add(new AvailableFreqInfo
                                {
                                    Frequency = (Math.Round(channelInfo.Frequency, 3)).ToString("F3"),
                                    BandCode = bandCode.Value,
                                    ChannelIndex = channelInfo.Index,
                                    GroupIndex = groupInfo.Index
                                });
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for freq among the first-group channels of bands named TV38 in the ReceiverBand
        /// property and returns its band, group and channel. freq must be formatted the same way as
        /// in the list methods (three decimals, F3, current culture) to match.
        /// </summary>
        public IAvailableFreqInfo GetRetryBandGpChTV38(string freq)
        {
            lock (this)
            {
                AvailableFreqInfo info = new AvailableFreqInfo();
                bool isFind = false;
                // Without a cached ReceiverBand property nothing is searched and the result is
                // null.
                if (this.Properties.ContainsKey(RXPropertyIDs.ReceiverBand))
                {
                    foreach (ChannelPlanBandInfo bandInfo in (this.Properties[RXPropertyIDs.ReceiverBand] as ReceiverBandProperty).AvailableValues)
                    {
                        if (bandInfo.Name != "TV38") continue;

                        foreach (ChannelPlanChannelInfo channelInfo in bandInfo.GroupInfos[0].ChannelInfos)
                        {
                            string currentFreq = Math.Round(channelInfo.Frequency, 3).ToString("F3");

                            if (currentFreq == freq)
                            {
                                info.Frequency = currentFreq;
                                info.BandCode = bandInfo.Code;
                                info.ChannelIndex = channelInfo.Index;
                                info.GroupIndex = bandInfo.GroupInfos[0].Index;
                                isFind = true;
                                // The break leaves only the channel loop; a later TV38 band with
                                // the same frequency overwrites the result.
                                break;
                            }
                        }
                    }
                }
                // A match is returned as a boxed copy of the struct; no match gives null.
                if (isFind)
                    return info;

                return null;
            }
        }
    }
}
