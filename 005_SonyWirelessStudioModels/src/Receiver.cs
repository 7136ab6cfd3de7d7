/*
 * Models one receiver device on top of the Device base class and keeps its derived state in step
 * with its status objects. The constructor checks its inputs and builds the command and context
 * objects from the status. It links each channel back to this receiver, then subscribes to
 * property-change events on the status, the common status, the diversity setting and every
 * channel's rx status. The handlers respond by recomputing delay samples, the overall scan state,
 * the second channel's visibility, the trait and the output-swap color. The output-swap color
 * comes from a static slot map that all receivers share under one lock and that is reset when the
 * repository's current project changes. Cleanup undoes the constructor: it frees the color slot,
 * cleans up the channels and user data and removes each subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;

using log4net;

using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceOperations;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.DeviceProperties;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Receiver Model
    /// </summary>  
    internal class Receiver : Device, Internal.IReceiver, IUserDataAttachable
    {
        #region Data members

        #region Qualification

        /// <summary>
        /// Available Alert types
        /// </summary>
        private static readonly DeviceAlertType[] SupportedAlertTypes = new DeviceAlertType[]
        {
            DeviceAlertType.CommunicationTimeout,
            DeviceAlertType.WordSyncLost, DeviceAlertType.FANOutOfOrder, DeviceAlertType.HeadphoneLeftOverload,
            DeviceAlertType.HeadphoneRightOverload, DeviceAlertType.HeadphoneBothOverload,
            DeviceAlertType.AntDCOutOvercurrent, DeviceAlertType.CpuEeprom, DeviceAlertType.RFEeprom,
        };

        /// <summary>
        /// OutputSwap Color Type Mapping Information
        /// </summary>
        private static Dictionary<ModelInterfaces.IReceiver, int> OutputSwapColorTypeMap = new Dictionary<ModelInterfaces.IReceiver, int>();
        /// <summary>
        /// Free color slots held in ascending order. They start as 0 through
        /// MaximumNumberOfReceivers - 1, registration takes the first entry and unregistration
        /// inserts at the sorted position, so the lowest free slot is always handed out next.
        /// </summary>
        private static List<int> UnmappedOutputSwapColorTypes = new List<int>();
        /// <summary>
        /// Shared by every Receiver instance: guards the slot map, the free list and
        /// CurrentProject, because receivers register and release slots from their own event
        /// handlers.
        /// </summary>
        private static object SyncOutputSwapColorType = new object();
        /// <summary>
        /// Project the slot map was built for. When the repository reports a different current
        /// project, InitializeOutputSwapColorTypeMap clears the map and refills the free list.
        /// </summary>
        private static ModelInterfaces.IProject CurrentProject = null;

        #endregion
        /// <summary>
        /// OutputSwapColorType
        /// </summary>
        private OutputSwapColorType outputSwapColorType = OutputSwapColorType.None;

        /// <summary>
        /// Class-specific Log Manager
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ipAddress">IP address of device</param>
        /// <param name="receiverChannels">Receiver channels</param>
        /// <param name="receiverStatus">Receiver status</param>
        /// <param name="isMountable">Is Mountable device？</param>
        /// <param name="engine">Engine of Sony Wireless Studio.</param>
        /// <param name="configuration">Configuration</param>
        /// <param name="channelPlanDataProvider">channelPlanDataProvider</param>
        public Receiver(
            IPAddress ipAddress,
            IEnumerable<IReceiverChannel> receiverChannels,
            Internal.IReceiverStatus receiverStatus,
            bool isMountable,
            IEngine engine,
            IConfiguration configuration,
            IChannelPlanDataProvider channelPlanDataProvider
        )
        : base(DeviceType.DWR, ipAddress, receiverStatus, engine, configuration)
        {
            // The null checks run before any member is assigned, so a failing argument leaves no
            // half-wired subscriptions behind.
            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }
            if (receiverChannels == null)
            {
                throw new ArgumentNullException("receiverChannels");
            }
            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }
            if (channelPlanDataProvider == null)
            {
                throw new ArgumentNullException("channelPlanDataProvider");
            }

            // Status must be set before Command and Context are built, because Context is created
            // from it and every later step reads it.
            this.Status = receiverStatus;

            this.IsMountable = isMountable;
            // Context wraps Command and Status and has to exist before UpdateTrait, which writes
            // Context.Trait.
            this.Command = new ReceiverCommand(engine);
            this.Context = new ReceiverContext(this.Command, this.Status);
            this.ChannelPlanDataProvider = channelPlanDataProvider;
            // The repository is kept so the static color map can compare its CurrentProject on
            // each construction.
            this.ProjectRepository = ServiceLocator.GetInstance<IProjectRepository>();

            // The channels are copied into a list owned by this receiver, and each one gets a
            // back-reference to it. UpdateChannelVisibility later relies on index 1 being present.
            this.Channels = new List<IReceiverChannel>(receiverChannels);
            foreach (var c in this.Channels)
            {
                c.Receiver = this;
            }

            // The model starts as Unknown. The actual model comes later from the status, and
            // CanSetModel limits which values are accepted.
            this.InitializeDeviceModel();

            // Runs after Context exists. It runs again from ReceiverStatus_PropertyChanged
            // whenever the status reports a new DeviceModel.
            this.UpdateTrait();

            ///// Receiver Status
            PropertyChangedEventHelper.Observe(this.Status, this.ReceiverStatus_PropertyChanged);

            ///// Receiver Common Status 
            PropertyChangedEventHelper.Observe(this.Status.CommonStatus, CommonStatus_PropertyChanged);

            ///// Diversity Setting
            PropertyChangedEventHelper.Observe(this.DiversitySettingProperty, this.DiversitySettingProperty_PropertyChanged);

            ///// Channel Quality
            for (int i = 0; i < this.Status.NumberOfChannels; i++)
            {
                // There is one subscription per channel rx status, and all of them share one
                // handler. That handler finds the channel with ChannelIndexOf.
                PropertyChangedEventHelper.Observe(this.Status.ChannelStatusAt(i).RxStatus, this.ReceiverChannelRxStatus_PropertyChanged);
            }

            // OutputSwap Color Type
            InitializeOutputSwapColorTypeMap(this.ProjectRepository);
            // The color map is reset first if the project changed. Passing withAlive as false
            // assigns a color from the swap state alone, whatever the Alive flag is at
            // construction.
            this.UpdateOutputSwapColorType(receiverStatus.CommonStatus, false);

            // DanteSetting
            ServiceLocator.GetInstance<IDeviceDanteSettingProvider>().Request(this);
        }

        #endregion

        #region Properties

        #region IReceiver member

        /// <summary>
        /// Number of receiver channels
        /// </summary>
        public static int NumberOfChannels
        {
            // Fixed at 2. ChannelIndexOf and OnCoreDeviceChanged loop over this constant, while
            // the constructor, UpdateChannelScanState and Cleanup loop over
            // Status.NumberOfChannels.
            get { return 2; }
        }

        #endregion

        /// <summary>
        /// Receiver status
        /// </summary>
        public Internal.IReceiverStatus Status
        {
            // Assigned only in the constructor. Context, Command and every created property share
            // this one instance.
            get;
            private set;
        }

        /// <summary>
        /// Receiver channels
        /// </summary>
        private List<IReceiverChannel> Channels
        {
            get;
            set;
        }

        /// <summary>
        /// Waheter the device is mounted to the device which can be mounted by this device.
        /// </summary>
        private bool IsMountable
        {
            // Passed through to ReceiverModelProperty when the model property is created.
            get;
            set;
        }

        /// <summary>
        /// The provider of channel plan data
        /// </summary>
        private IChannelPlanDataProvider ChannelPlanDataProvider
        {
            get;
            set;
        }

        /// <summary>
        /// Receiver commander
        /// </summary>
        private ReceiverCommand Command
        {
            // Its CoreDeviceHandle is updated in OnCoreDeviceHandleChanged, so commands follow the
            // current core device.
            get;
            set;
        }

        /// <summary>
        /// Receiver context
        /// </summary>
        private ReceiverContext Context
        {
            // It also receives the core device handle in OnCoreDeviceHandleChanged and holds the
            // trait set by UpdateTrait.
            get;
            set;
        }

        /// <summary>
        /// Project Repository
        /// </summary>
        private IProjectRepository ProjectRepository
        {
            get;
            set;
        }

        #region Methods

        /// <summary>
        /// Initialize device model
        /// </summary>
        private void InitializeDeviceModel()
        {
            // Unknown is not in CanSetModel's accepted list. It only marks a receiver whose model
            // has not yet been reported.
            this.Model = DeviceModel.Unknown;
        }

        /// <summary>
        /// Get index of channel related to the given rx status
        /// </summary>
        /// <param name="rxStatus">rx status</param>
        /// <returns>Index of channel. Negative if not found.</returns>
        private int ChannelIndexOf(IReceiverChannelRxStatus rxStatus)
        {
            // Matches by reference against each channel's rx status. A sender that belongs to no
            // channel here gives -1, and the CodecMode handler then skips the update.
            for (int i = 0; i < NumberOfChannels; i++)
            {
                if (rxStatus == this.Status.ChannelStatusAt(i).RxStatus)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Update sample number of delay
        /// </summary>
        /// <param name="channelIndex">index of channel</param>
        private void UpdateDelaySample(int channelIndex)
        {
            var channelStatus = this.Status.ChannelStatusAt(channelIndex);
            // If no core device is found for the handle, or it is not a WseDeviceDWR, the delay
            // sample keeps its previous value.
            var coreDevice = this.Engine.GetDevice(this.CoreDeviceHandle) as GalsaVo.WseDeviceDWR;
            if (coreDevice == null)
            {
                return;
            }

            // DelaySampleUtility computes the sample count from the core device for this channel.
            // The result is written into the channel status.
            channelStatus.DelaySample = DelaySampleUtility.GetDelaySampleAt(coreDevice, channelIndex);
        }

        /// <summary>
        /// Update visibility of channel.
        /// </summary>
        private void UpdateChannelVisibility()
        {
            // Under _2Ch2Diver the second channel is hidden, and under any other value it is
            // shown. The first channel is never touched here.
            if (this.DiversitySettingProperty.Value == DiversitySetting._2Ch2Diver)
            {
                ((this.Channels[1]) as IReceiverChannelInternal).IsDisplayable = false;
            }
            else
            {
                ((this.Channels[1]) as IReceiverChannelInternal).IsDisplayable = true;
            }
        }

        /// <summary>
        /// Updates the trait.
        /// </summary>
        private void UpdateTrait()
        {
            // The trait is looked up by the status's DeviceModel through the service locator and
            // stored on Context.
            this.Context.Trait = ServiceLocator.GetInstance<IReceiverTraitProvider>().Request(Status.DeviceModel);
        }

        /// <summary>
        /// Update Channel Scan State
        /// </summary>
        private void UpdateChannelScanState()
        {
            // The state stays Stopped unless some channel's ScanMode reports scanning. The first
            // scanning channel ends the loop. Example: channel 0 idle and channel 1 scanning gives
            // Scanning.
            var state = ChannelScanState.Stopped;
            for (int channelIndex = 0; channelIndex < Status.NumberOfChannels; channelIndex++)
            {
                if ((Status.ChannelStatusAt(channelIndex) as Internal.IReceiverChannelStatus).RxStatus.ScanMode.IsScanning())
                {
                    state = ChannelScanState.Scanning;
                    break;
                }
            }
            this.Status.ChannelScanState = state;
        }

        /// <summary>
        /// Update OutputSwapColorType
        /// </summary>
        /// <param name="commonStatus">OutputSwapStatus</param>
        /// <param name="withAlive">Does it display only Alive Receiver? Ture: Only Alive Receiver. False: Independent of Alive state. </param>
        private void UpdateOutputSwapColorType(IReceiverCommonStatus commonStatus, Boolean withAlive)
        {
            // A null common status changes nothing, including the current color.
            if (commonStatus != null)
            {
                var oldType = this.OutputSwapColorType;
                // isNone stays true while the receiver still qualifies for a color. With withAlive
                // true, a receiver that is not Alive drops out here; with withAlive false, Alive
                // is ignored.
                var isNone = withAlive ? this.Status.Alive : true;
                if (isNone)
                {
                    // Qualifying also needs both OutputSwap and OutputSwapState to equal Swap. A
                    // receiver that already holds a slot gets the same slot back.
                    isNone = IsOutputSwapStatus(commonStatus);
                    if (isNone)
                    {
                        this.OutputSwapColorType = RegisterReceiverToColorMap(this);
                    }
                }
                if (isNone == false)
                {
                    // Clearing to None does not release the slot, so the receiver keeps its slot
                    // and gets the same color again when swapping resumes. The slot is freed only
                    // by Cleanup or a project change.
                    this.OutputSwapColorType = OutputSwapColorType.None;
                }
                // Only actual changes are logged. The OutputSwapColorType setter likewise raises
                // PropertyChanged only on a change.
                if (oldType != this.OutputSwapColorType)
                {
                    Log.InfoFormat("OutputSwapColorType Changed. withAlive[{0}] OutputSwap[{1}] OutputSwapState[{2}] Alive[{3}] ColorType[{4}] {5}", 
                        withAlive, commonStatus.OutputSwap, commonStatus.OutputSwapState, this.Status.Alive, this.OutputSwapColorType, this.Status.IPAddress);
                }
            }
        }
 
        /// <summary>
        /// Intiialize OutputSwapColorTypeMap
        /// </summary>
        /// <param name="projectRepository">Project Repository</param>
        private static void InitializeOutputSwapColorTypeMap(IProjectRepository projectRepository)
        {
            lock (SyncOutputSwapColorType)
            {
                // Called from every constructor. The reset happens when the first receiver is
                // built after the repository's CurrentProject reference changes, and it drops all
                // mappings, including those of receivers that still exist.
                if (CurrentProject != projectRepository.CurrentProject)
                {
                    Log.Info("CurrentProject Changed.");
                    CurrentProject = projectRepository.CurrentProject;
                    OutputSwapColorTypeMap.Clear();
                    UnmappedOutputSwapColorTypes.Clear();
                    UnmappedOutputSwapColorTypes =
                        new List<int>(DeviceConstants.MaximumNumberOfReceivers);
                    // Refills the free list with every slot 0 through MaximumNumberOfReceivers - 1
                    // in ascending order.
                    for (int i = 0; i < DeviceConstants.MaximumNumberOfReceivers; i++)
                    {
                        UnmappedOutputSwapColorTypes.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Register Receiver to Color Map
        /// </summary>
        /// <param name="receiver"></param>
        /// <returns>ColorType</returns>
        private static OutputSwapColorType RegisterReceiverToColorMap(ModelInterfaces.IReceiver receiver)
        {
            Log.InfoFormat("Receiver=[{0}({1})]", receiver.Name, receiver.IPAddress);
            var colorType = OutputSwapColorType.None;

            lock (SyncOutputSwapColorType)
            {
                int colorCount = -1;
                // A receiver that is already mapped keeps its slot, so repeated calls on each
                // status change return a stable color.
                if (OutputSwapColorTypeMap.ContainsKey(receiver))
                {
                    colorCount = OutputSwapColorTypeMap[receiver];
                }
                else
                {
                    // The lowest free slot is taken and recorded. If no slot is free, colorCount
                    // stays -1 and the result is None.
                    if (UnmappedOutputSwapColorTypes.Count > 0)
                    {
                        colorCount = UnmappedOutputSwapColorTypes[0];
                        UnmappedOutputSwapColorTypes.Remove(colorCount);
                        OutputSwapColorTypeMap.Add(receiver, colorCount);
                    }
                }
                if (colorCount != -1)
                {
                    // The slot is reduced modulo the integer value of None, so None's value acts
                    // as the number of real colors and higher slots wrap around. Example: if None
                    // is K, slot K + 1 gives color 1, the same as slot 1.
                    colorType = (OutputSwapColorType)(colorCount % (int)OutputSwapColorType.None);
                }
            }
            return colorType;
        }

        /// <summary>
        /// Unregister Receiver from Color Map
        /// </summary>
        /// <param name="receiver"></param>
        private static void UnregisterReceiverFromColorMap(ModelInterfaces.IReceiver receiver)
        {
            Log.InfoFormat("Receiver=[{0}({1})]", receiver.Name, receiver.IPAddress);

            lock (SyncOutputSwapColorType)
            {
                // Releasing an unmapped receiver does nothing, so repeated Cleanup calls are
                // harmless here.
                if (OutputSwapColorTypeMap.ContainsKey(receiver))
                {
                    int colorCount = OutputSwapColorTypeMap[receiver];
                    OutputSwapColorTypeMap.Remove(receiver);
                    // Counts the free entries not greater than the released slot to find where it
                    // goes. Example: free list [1, 4, 7] and released slot 5 stops at 7 with idx
                    // 2, giving [1, 4, 5, 7].
                    int idx = 0;
                    foreach (var c in UnmappedOutputSwapColorTypes)
                    {
                        if (c > colorCount)
                        {
                            break;
                        }
                        idx++;
                    }
                    UnmappedOutputSwapColorTypes.Insert(idx, colorCount);
                }
            }
        }

        /// <summary>
        /// Is OutputSwap Status
        /// </summary>
        /// <param name="commonStatus">Receiver Common Status</param>
        /// <returns></returns>
        private static bool IsOutputSwapStatus(IReceiverCommonStatus commonStatus)
        {
            // A null status counts as not swapped.
            if (commonStatus == null)
            {
                return false;
            }
            // Both the OutputSwap value and the OutputSwapState must be Swap. Either one alone
            // gives false.
            return ((commonStatus.OutputSwap == OutputSwap.Swap) &&
                    (commonStatus.OutputSwapState == OutputSwapState.Swap));
        }






        #endregion
        #endregion

        #region Base class overrides

        /// <summary>
        /// Clean up.
        /// </summary>
        public override void Cleanup()
        {
            // color color mapping release
            UnregisterReceiverFromColorMap(this);
            // The slot is released before base cleanup, so another receiver can take it as soon as
            // this one is being torn down.
            base.Cleanup();
            // Each channel is cleaned up before the subscriptions are removed. The unobserve calls
            // below mirror the constructor's observe calls one by one.
            foreach (var o in this.Channels)
            {
                CleanupUtility.Cleanup(o);
            }

            ///// Diversity Setting
            PropertyChangedEventHelper.Unobserve(this.DiversitySettingProperty, this.DiversitySettingProperty_PropertyChanged);

            ///// Receiver Common Status 
            PropertyChangedEventHelper.Unobserve(this.Status.CommonStatus, CommonStatus_PropertyChanged);

            ///// Receiver Status
            PropertyChangedEventHelper.Unobserve(this.Status, this.ReceiverStatus_PropertyChanged);

            ///// Channel Quality
            for (int i = 0; i < this.Status.NumberOfChannels; i++)
            {
                // Uses Status.NumberOfChannels, as the constructor did, so exactly the rx statuses
                // that were observed are unobserved.
                PropertyChangedEventHelper.Unobserve(this.Status.ChannelStatusAt(i).RxStatus, this.ReceiverChannelRxStatus_PropertyChanged);
            }

            // The dictionary is null when no user data was ever added. Otherwise each stored value
            // is passed to CleanupUtility.
            if (UserDataDictionary != null)
            {
                foreach (var kv in UserDataDictionary)
                {
                    CleanupUtility.Cleanup(kv.Value);
                }
            }
        }

        /// <summary>
        /// Get supported alert types
        /// </summary>
        /// <returns>supported alert types</returns>
        protected override DeviceAlertType[] GetSupportedAlertTypes()
        {
            // Returns the same static array on each call rather than a new one.
            return Receiver.SupportedAlertTypes;
        }

        /// <summary>
        /// Determine if model can be set as next model
        /// </summary>
        /// <param name="model">Model to be set</param>
        /// <returns>true if device can be set as next model</returns>
        protected override bool CanSetModel(DeviceModel model)
        {
            // Only the five listed models can be set. Any other value, including Unknown, is
            // refused.
            switch (model)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                case DeviceModel.DWR_P01DN:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Intern method on core device changed
        /// </summary>
        protected override void OnCoreDeviceChanged()
        {
            // A new core device can give different delay figures, so both channels are recomputed.
            // Each call returns early if the device is not a WseDeviceDWR.
            for (int i = 0; i < NumberOfChannels; i++)
            {
                this.UpdateDelaySample(i);
            }
        }

        /// <summary>
        /// Intern method on core device handle changed
        /// </summary>
        protected override void OnCoreDeviceHandleChanged()
        {
            // The base class updates its own handle first. The new handle is then pushed into
            // Context and Command so that later status reads and commands use it.
            base.OnCoreDeviceHandleChanged();
            this.Context.CoreDeviceHandle = this.CoreDeviceHandle;
            this.Command.CoreDeviceHandle = this.CoreDeviceHandle;
        }

        /// <summary>
        /// Intern method on parent device changed
        /// </summary>
        protected override void OnParentDeviceChanged()
        {
            var parentDevice = this.ParentDevice;
            // Mounted is true only when the parent exists and is a PB. Any other parent,
            // or none, clears it.
            this.Status.IsMounted = (parentDevice != null && parentDevice.Type == DeviceType.PB);
        }

        /// <summary>
        /// Create device property
        /// </summary>
        /// <param name="propertyID">Property ID</param>
        /// <returns>device property</returns>
        protected override IDeviceProperty CreateProperty(string propertyID)
        {
            // IDs the base class handles win. The receiver-specific IDs are tried next, and an
            // unknown ID falls through to null.
            var property = base.CreateProperty(propertyID);
            if (property != null)
            {
                return property;
            }

            // Both the receiver-specific ID and the generic device ID produce a
            // ReceiverModelProperty.
            if ((propertyID == RXPropertyIDs.Model) || (propertyID == DevicePropertyIDs.DeviceModel))
            {
                return new ReceiverModelProperty(Context, this.IsMountable, this.ChannelPlanDataProvider);
            }

            if (propertyID == RXPropertyIDs.Destination)
            {
                // Destination depends on the model property, so creating it can first create the
                // Model property through GetProperty. If that property does not implement the
                // data-context interface, the cast passes null.
                var modelProperty = this.GetProperty(RXPropertyIDs.Model) as IDeviceProperty<DeviceModel>;
                return new DestinationProperty(Command, Status, modelProperty as IChannelPlanDataContextProvider<IChannelPlanSimukeDataContext>, this.Configuration);
            }

            if ((propertyID == RXPropertyIDs.ReceiverName) || (propertyID == DevicePropertyIDs.DeviceName))
            {
                return new ReceiverNameProperty(this.Configuration, Command, Status);
            }

            if (propertyID == RXPropertyIDs.BandBlock)
            {
                // BandBlock and UtilityBand both take their channel plan context from the
                // Destination property. Requesting either one can create Destination and, through
                // it, Model.
                var destinationProperty = this.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>;
                return new BandBlockProperty(Command, Status, destinationProperty as IChannelPlanDataContextProvider<IChannelPlanBandBlockDataContext>);
            }
            if (propertyID == RXPropertyIDs.UtilityBand)
            {
                var destinationProperty = this.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>;
                return new UtilityBandProperty(Command, Status, destinationProperty as IChannelPlanDataContextProvider<IChannelPlanBandDataContext>, this.Configuration);
            }

            if (propertyID == RXPropertyIDs.AntAtt)
            {
                // AntAtt is built with the DiversitySetting property, which GetProperty creates if
                // needed.
                var divesitySettingProperty = this.GetProperty(RXPropertyIDs.DiversitySetting) as IDeviceProperty<DiversitySetting>;
                return new AntAttProperty(this.Configuration, this.Command, this.Status, divesitySettingProperty);
            }

            if (propertyID == RXPropertyIDs.AntDCOut)
            {
                return new AntDCOutProperty(this.Configuration, this.Command, this.Status);
            }

            if (propertyID == RXPropertyIDs.DiversitySetting)
            {
                return new DiversitySettingProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == RXPropertyIDs.WordSync)
            {
                return new WordSyncProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == RXPropertyIDs.DelayAdjust)
            {
                return new DelayAdjustProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == RXPropertyIDs.Delay)
            {
                // Delay reads from the DelayAdjust property, which is obtained, or created, before
                // it.
                var adjustProperty = this.GetProperty(RXPropertyIDs.DelayAdjust) as IDeviceProperty<bool>;
                return new DelayProperty(this.Status, adjustProperty);
            }

            if (propertyID == RXPropertyIDs.AlertFunctionSetting)
            {
                return new AlertFunctionSettingProperty(this.Configuration, this.Command, this.Status);
            }

            if (propertyID == RXPropertyIDs.QLSensitivity)
            {
                return new QLSensitivityProperty(this.Configuration, this.Command, this.Status);
            }

            if (propertyID == RXPropertyIDs.DanteID)
            {
                return new DanteIDProperty(this.Configuration, this.Command, this.Status);
            }

            if (propertyID == RXPropertyIDs.AdvancedNetworkSettings)
            {
                return new AdvancedNetworkSettingsProperty(this.Configuration, this.Status);
            }

            if (propertyID == RXPropertyIDs.MonitoringMode)
            {
                return new MonitoringModeProperty(this.Configuration, this.Command, this.Status);
            }

            if (propertyID == RXPropertyIDs.SuboutSelect)
            {
                return new SuboutSelectProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == RXPropertyIDs.OutputSwap)
            {
                return new OutputSwapProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == RXPropertyIDs.RXSettingLock)
            {
                return new RXSettingLockProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == RXPropertyIDs.DanteIDMode)
            {
                return new DanteIDModeProperty(this.Status);
            }
            if (propertyID == DevicePropertyIDs.NetworkMode)
            {
                return new NetworkModeProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == DevicePropertyIDs.RXIPMode)
            {
                return new RXIPModeProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == DevicePropertyIDs.RXSubnetMask)
            {
                return new RXSubnetMaskProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == DevicePropertyIDs.DanteIPMode)
            {
                return new DanteIPModeProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == DevicePropertyIDs.DanteIPAddress)
            {
                return new DanteIPAddressProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == DevicePropertyIDs.DanteSubnetMask)
            {
                return new DanteSubnetMaskProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == DevicePropertyIDs.RedundantIPMode)
            {
                return new RedundantIPModeProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == DevicePropertyIDs.RedundantIPAddress)
            {
                return new RedundantIPAddressProperty(this.Configuration, this.Command, this.Status);
            }
            if (propertyID == DevicePropertyIDs.RedundantSubnetMask)
            {
                return new RedundantSubnetMaskProperty(this.Configuration, this.Command, this.Status);
            }
            // An unrecognized ID returns null.
            return null;
        }

        /// <summary>
        /// Create connect operation for this device
        /// </summary>
        /// <returns>connect operation</returns>
        protected override ConnectOperation CreateConnectOperation()
        {
            // The operation gets a factory instead of a task, so each connect attempt builds a
            // fresh ConnectReceiverTask from the handle, status and option it is given.
            return new ConnectOperation(this.Status, (coreDeviceHandle, deviceStatus, option) =>
            {
                return new ConnectReceiverTask(coreDeviceHandle, deviceStatus, option);
            });
        }

        /// <summary>
        /// Update all status
        /// </summary>
        /// <param name="coreDevice">Target core device</param>
        protected override void UpdateAllStatus(GalsaVo.WseDevice coreDevice)
        {
            // A core device that is not a WseDeviceDWR is ignored and leaves the status as it was.
            var receiver = coreDevice as GalsaVo.WseDeviceDWR;
            if (receiver == null)
            {
                return;
            }

            // The whole receiver status is refreshed from the core device in one call.
            ReceiverStatusUtility.UpdateReceiverStatus(this.Status, receiver);
        }

        public override void OnDetected()
        {
            // Base detection handling runs first. The transmitter information is refreshed only
            // when the configuration is in online mode.
            base.OnDetected();

            if (this.Configuration.OnlineMode)
            {
                this.Status.UpdateTransmitterInformationsForOnline(this.CoreDeviceHandle, false);
            }
        }

        #endregion

        #region IReceiver members

        /// <summary>
        /// Number of receiver channels
        /// </summary>
        int ModelInterfaces.IReceiver.NumberOfChannels
        {
            get
            {
                lock (this)
                {
                    // The explicit interface member returns the static count of 2.
                    return NumberOfChannels;
                }
            }
        }

        /// <summary>
        /// Channel at specified index
        /// </summary>
        /// <param name="channelIndex">Channel index</param>
        /// <returns>Channel</returns>
        public IReceiverChannel ChannelAt(int channelIndex)
        {
            lock (this)
            {
                // Indexes the channel list copied in the constructor. An index outside 0 to count
                // - 1 throws ArgumentOutOfRangeException from List.
                return this.Channels[channelIndex];
            }
        }

        /// <summary>
        /// Receiver Status
        /// </summary>
        ModelInterfaces.IReceiverStatus ModelInterfaces.IReceiver.Status
        {
            // Exposes the internal status through the public interface type. It is the same
            // instance, not a copy.
            get { return this.Status; }
        }

        /// <summary>
        /// Receiver Commander
        /// </summary>
        IReceiverCommand ModelInterfaces.IReceiver.Command
        {
            get { return this.Command; }
        }

        #endregion

        /// <summary>
        /// Whether the device is mounted to the device which can be mounted by this device.
        /// for DWR-22 only.
        /// </summary>
        public bool IsMounted
        {
            get
            {
                lock (this)
                {
                    // Reads the flag that OnParentDeviceChanged sets from the parent device's
                    // type.
                    return this.Status.IsMounted;
                }
            }
        }

        public bool IsSpectrumScanTarget
        {
            get
            {
                lock (this)
                {
                    // A change to this status flag is re-raised on the receiver by
                    // ReceiverStatus_PropertyChanged.
                    return this.Status.IsSpectrumScanTarget;
                }
            }
        }

        /// <summary>
        /// Color of swapping A/B
        /// </summary>
        public OutputSwapColorType OutputSwapColorType
        {
            get
            {
                lock (this)
                {
                    return this.outputSwapColorType;
                }
            }
            set
            {
                // The value is compared and stored under the lock, but PropertyChanged is raised
                // after the lock is released, so handlers do not run while holding it. Setting the
                // same value raises nothing.
                var isChanged = false;
                lock (this)
                {
                    if (this.outputSwapColorType != value)
                    {
                        Log.InfoFormat("{0}->{1}", this.outputSwapColorType, value);
                        this.outputSwapColorType = value;
                        isChanged = true;
                    }
                }

                if (isChanged)
                {
                    RaisePropertyChanged("OutputSwapColorType");
                }
            }
        }

        /// <summary>
        /// Diversity Setting
        /// </summary>
        public ISelectableDeviceProperty<DiversitySetting> DiversitySettingProperty
        {
            get
            {
                lock (this)
                {
                    // The constructor subscribes to this property, so the first read there creates
                    // the DiversitySetting property through CreateProperty.
                    return this.GetProperty(RXPropertyIDs.DiversitySetting) as ISelectableDeviceProperty<DiversitySetting>;
                }
            }
        }

        /// <summary>
        /// DanteID Mode
        /// The value set by the user。
        /// </summary>
        public IDeviceProperty<string> DanteIDProperty
        {
            get
            {
                lock (this)
                {
                    // Returns whatever GetProperty holds for DanteID, cast to a string property,
                    // or null if the cast fails.
                    return this.GetProperty(RXPropertyIDs.DanteID) as IDeviceProperty<string>;
                }
            }
        }

        /// <summary>
        /// Advanced Settings
        /// </summary>
        public IDeviceProperty AdvancedNetworkSettingsProperty
        {
            get
            {
                lock (this)
                {
                    // Returned untyped because AdvancedNetworkSettingsProperty exposes no single
                    // value type here.
                    return GetProperty(RXPropertyIDs.AdvancedNetworkSettings);
                }
            }
        }

        /// <summary>
        /// Monitoring Mode
        /// </summary>
        public IDeviceProperty<MonitoringMode> MonitoringModeProperty
        {
            get
            {
                lock (this)
                {
                    return this.GetProperty(RXPropertyIDs.MonitoringMode) as IDeviceProperty<MonitoringMode>;
                }
            }
        }

        /// <summary>
        /// Suboutput
        /// </summary>
        public IDeviceProperty<SuboutSelect> SuboutSelectProperty
        {
            get
            {
                lock (this)
                {
                    return this.GetProperty(RXPropertyIDs.SuboutSelect) as IDeviceProperty<SuboutSelect>; ;
                }
            }
        }

        /// <summary>
        /// Receiver Context(MVVMその２で追加)
        /// </summary>
        IReceiverContext Internal.IReceiver.Context
        {
            get
            {
                // Exposes the private context through the internal interface only.
                return this.Context;
            }
        }

        #region IUserDataAttachable

        /// <summary>
        /// ユーザー情報のコレクション
        /// </summary>
        private Dictionary<string, object> UserDataDictionary
        {
            // Stays null until the first AddUserData call, and each reader checks for null before
            // using it.
            get;
            set;
        }

        /// <summary>
        /// ユーザー情報取得
        /// </summary>
        /// <param name="key">ユーザー情報キー</param>
        /// <returns>ユーザー情報</returns>
        object IUserDataAttachable.FindUserData(string key)
        {
            lock (this)
            {
                // Returns null when nothing was added or the key is absent. A stored null value
                // looks the same to the caller.
                if (this.UserDataDictionary == null)
                {
                    return null;
                }
                if (this.UserDataDictionary.ContainsKey(key) == false)
                {
                    return null;
                }
                return this.UserDataDictionary[key];
            }
        }

        /// <summary>
        /// ユーザー情報追加
        /// </summary>
        /// <param name="key">ユーザー情報キー</param>
        /// <param name="data">ユーザー情報</param>
        void IUserDataAttachable.AddUserData(string key, object data)
        {
            lock (this)
            {
                if (this.UserDataDictionary == null)
                {
                    this.UserDataDictionary = new Dictionary<string, object>();
                }
                // Dictionary.Add throws on a key that is already present or on a null key, so
                // adding twice under one key fails rather than replacing.
                this.UserDataDictionary.Add(key, data);
            }
        }

        /// <summary>
        /// ユーザー情報削除
        /// </summary>
        /// <param name="key">ユーザー情報キー</param>
        /// <returns>削除成功時は true</returns>
        bool IUserDataAttachable.RemoveUserData(string key)
        {
            lock (this)
            {
                var isSucceeded = false;
                if (this.UserDataDictionary != null)
                {
                    // Returns false when no dictionary exists yet or when the key was not present.
                    isSucceeded = this.UserDataDictionary.Remove(key);
                }

                return isSucceeded;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Receiver Status PropertyChanged Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // When a connect task finishes, the color is recomputed with withAlive true, so a
                // receiver that did not come alive gets None.
                case "IsRunningConnectTask":
                    if (!Status.IsRunningConnectTask)
                    {
                        Log.InfoFormat("IsRunningConnectTask[False] {0}", Status.IPAddress);
                        UpdateOutputSwapColorType(Status.CommonStatus, true);
                    }
                    break;
                case "Alive":
                    // On loss of Alive the transmitter caches are cleared and the color is
                    // recomputed. Since the receiver is no longer alive, this yields None while
                    // keeping its slot. The Alive change is re-raised in every case.
                    if (!Status.Alive)
                    {
                        Log.InfoFormat("Alive[False] {0}", Status.IPAddress);
                        Status.ClearTransmitterInformationCaches();
                        UpdateOutputSwapColorType(Status.CommonStatus, true);
                    }
                    this.RaisePropertyChanged("Alive");
                    break;
                case "RunningMode":
                    // Entering online mode recomputes the color with withAlive false, from the
                    // swap state alone.
                    if (Status.RunningMode == Sony.WirelessStudio.ModelInterfaces.RunningMode.Online)
                    {
                        Log.InfoFormat("RunningMode[Online] {0}", Status.IPAddress);
                        UpdateOutputSwapColorType(Status.CommonStatus, false);
                    }
                    break;
                case "DeviceModel":
                    // A model change is re-raised under the name Model and refreshes the trait
                    // used by Context.
                    this.RaisePropertyChanged("Model");
                    this.UpdateTrait();
                    break;
                case "IPAddress":
                    this.RaisePropertyChanged("IPAddress");
                    break;
                case "IsSpectrumScanTarget":
                    this.RaisePropertyChanged("IsSpectrumScanTarget");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// CommonStatus PropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OutputSwap":  // OutputSwap
                case "OutputSwapState": // OutputSwapState
                    Log.InfoFormat("PropertyName={0} {1}", e.PropertyName, Status.IPAddress);
                    // Both swap fields go through the same update. If the sender is not an
                    // IReceiverCommonStatus, the cast gives null and the update does nothing.
                    UpdateOutputSwapColorType(sender as IReceiverCommonStatus, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Receiver Channel Rx Status PropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events from any other kind of sender are ignored.
            var rxStatus = sender as IReceiverChannelRxStatus;
            if (rxStatus == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "CodecMode": // DWR-23, DWR-23D
                    // A codec change affects only its own channel's delay. An rx status not found
                    // on this receiver is skipped.
                    int channelIndex = ChannelIndexOf(rxStatus);
                    if (channelIndex >= 0)
                    {
                        this.UpdateDelaySample(channelIndex);
                    }
                    break;
                case "ScanMode": // DWR-23, DWR-23D
                    // A change on any channel recomputes the receiver-wide scan state from all
                    // channels.
                    this.UpdateChannelScanState();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// PropertyChanged Handler of Diversity Setting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiversitySettingProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Value affect visibility. Other notifications from the property are
            // ignored.
            if (e.PropertyName == "Value")
            {
                this.UpdateChannelVisibility();
            }
        }
        #endregion

        public override string ToString()
        {
            // Formats the receiver as its IP address in square brackets.
            return String.Format("[{0}]", this.IPAddress);
        }

        /// <summary>
        /// Apply device settings
        /// </summary>
        /// <param name="deviceSettings">device settings</param>
        /// <returns>Error list</returns>
        public override Result<IError[]> ApplySettings(IDeviceSettings deviceSettings)
        {
            // Settings that are not IReceiverSettings are logged and rejected with the shared
            // single unspecified error, and nothing is applied.
            var transmitterSettings = deviceSettings as IReceiverSettings;
            if (transmitterSettings == null)
            {
                Log.Warn("Invalid type of device settings");
                return ResultConstants.SingleUnspecifiedError;
            }

            // Valid receiver settings are passed on to Apply, whose error list is returned
            // unchanged.
            return this.Apply(transmitterSettings);
        }
    }
}
