/*
 * Models a portable base unit device with three receiver channels, mapping engine-side WseDevicePB
 * data onto its status object and its child receivers. Property requests go first to the base
 * Device, then through ID checks that build PB-specific properties sharing Configuration, Command
 * and Status. Status refresh copies the engine's common status and each channel's receiver status;
 * UpdateAlmostAll can rebind child receiver handles before the base update.
 * PortableBaseUnitBlueprint prepares one receiver blueprint per channel, enables or disables them
 * from live devices or engine data, and creates an initialized PortableBaseUnit carrying its model
 * and handle.
 */
using System;
using System.Collections.Generic;
using System.Net;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceOperations;
using Sony.WirelessStudio.Models.DeviceProperties;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;
using IPortableBaseUnit = Sony.WirelessStudio.ModelInterfaces.IPortableBaseUnit;
using IReceiver = Sony.WirelessStudio.ModelInterfaces.IReceiver;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Channel children are read and replaced under lock(this), the same lock that guards the user
    /// data dictionary and the handle snapshots taken before engine calls.
    /// </summary>
    internal class PortableBaseUnit : Device, IPortableBaseUnit, Internal.IPortableBaseUnit, IUserDataAttachable
    {
        /// <summary>
        /// The only alert type this device reports through GetSupportedAlertTypes is a
        /// communication timeout.
        /// </summary>
        private static readonly DeviceAlertType[] SupportedAlertTypes = { DeviceAlertType.CommunicationTimeout };

        /// <summary>
        /// The fixed channel count of 3 is passed to the base constructor; Command is built from
        /// the base's Engine, which the base constructor supplies.
        /// </summary>
        public PortableBaseUnit(IPAddress ipAddress, IPortableBaseUnitStatus status, IEngine engine, IConfiguration configuration)
            : base(DeviceType.PB, ipAddress, status, engine, configuration, NumberOfChannels)
        {
            if (status == null) { throw new ArgumentNullException("status"); }
            Status = status;
            Command = new PortableBaseUnitCommand(Engine);
        }

        /// <summary>
        /// Fixed count used by the constructor, the status loops and the blueprint; the interface
        /// NumberOfChannels below instead counts the children actually present.
        /// </summary>
        public static int NumberOfChannels
        {
            get
            {
                return 3;
            }
        }

        private IPortableBaseUnitStatus Status { get; }

        private PortableBaseUnitCommand Command { get; }

        #region DeviceBase Overrides

        protected override DeviceAlertType[] GetSupportedAlertTypes()
        {
            return SupportedAlertTypes;
        }

        /// <summary>
        /// PB_01 is the only model this device accepts.
        /// </summary>
        protected override bool CanSetModel(DeviceModel model)
        {
            if (model == DeviceModel.PB_01)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the command object's handle in step with the device's, so commands go to the
        /// current engine device.
        /// </summary>
        protected override void OnCoreDeviceHandleChanged()
        {
            base.OnCoreDeviceHandleChanged();
            Command.CoreDeviceHandle = CoreDeviceHandle;
        }

        /// <summary>
        /// Base properties take precedence, so an ID the base recognises never reaches the checks
        /// below. BaseUnitType and DeviceModel map to one property class, as do PBName and
        /// DeviceName; unrecognised IDs yield null.
        /// </summary>
        protected override IDeviceProperty CreateProperty(string propertyID)
        {
            var baseProperty = base.CreateProperty(propertyID);
            if (baseProperty != null)
            {
                return baseProperty;
            }

            if (propertyID == PBPropertyIDs.BaseUnitType || propertyID == DevicePropertyIDs.DeviceModel)
            {
                return new PortableBaseUnitModelProperty(Configuration, Status);
            }

            if (propertyID == PBPropertyIDs.PBName || propertyID == DevicePropertyIDs.DeviceName)
            {
                return new PortableBaseUnitNameProperty(Configuration, Command, Status);
            }

            if (propertyID == PBPropertyIDs.AntAtt)
            {
                return new PBAntAttProperty(Configuration, Command, Status);
            }

            if (propertyID == PBPropertyIDs.AntDCOut)
            {
                return new PBAntDCOutProperty(Configuration, Command, Status);
            }

            if (propertyID == PBPropertyIDs.AnalogOutputLevel)
            {
                return new PBAnalogOutputLevelProperty(Configuration, Command, Status);
            }

            if (propertyID == PBPropertyIDs.AesEbuLvl)
            {
                return new AesEbuLvlProperty(Configuration, Command, Status);
            }

            if (propertyID == PBPropertyIDs.WordSync)
            {
                return new PBWordSyncProperty(Configuration, Command, Status);
            }

            if (propertyID == PBPropertyIDs.HPMonitorMode)
            {
                return new HPMonitorModeProperty(Configuration, Command, Status);
            }

            if (propertyID == PBPropertyIDs.AlertFunctionSetting)
            {
                return new PBAlertFunctionSettingProperty(Configuration, Command, Status);
            }

            // Unlike the other properties here, this one is built from Status alone, without
            // Configuration or Command.
            if (propertyID == PBPropertyIDs.HPMonitorSetting)
            {
                return new HPMonitorSettingProperty(Status);
            }

            if (propertyID == PBPropertyIDs.QLSensitivity)
            {
                return new PBQLSensitivityProperty(Configuration, Command, Status);
            }

            return null;
        }

        /// <summary>
        /// After the base update, and only if the engine device is a WseDevicePB, copies its common
        /// status and then each channel's receiver status. A channel is skipped when it has no
        /// child receiver, or, with a debug log, when the engine has no receiver at that index.
        /// </summary>
        protected override void UpdateAllStatus(WseDevice coreDevice)
        {
            base.UpdateAllStatus(coreDevice);

            WseDevicePB corePortableBaseUnit = coreDevice as WseDevicePB;
            if (corePortableBaseUnit != null)
            {
                UpdateCommonStatus(Status.CommonStatus, corePortableBaseUnit.CommonStatus);

                for (int i = 0, N = NumberOfChannels; i < N; ++i)
                {
                    var receiver = ReceiverAt(i);
                    if (receiver == null) { continue; }

                    var coreReceiver = corePortableBaseUnit.GetAtReceiver(i);
                    if (coreReceiver == null)
                    {
                        Log.Debug("coreDWR is null");
                        continue;
                    }

                    ReceiverStatusUtility.UpdateReceiverStatus(receiver.Status, coreReceiver);
                }
            }
        }

        /// <summary>
        /// When the 0x10000 bit is set, each existing child receiver takes the handle of the engine
        /// receiver at the same index before the base update runs; for example flags 0x10001 pass
        /// the test and 0x00001 do not. If the engine lookup does not yield a WseDevicePB, N is 0
        /// and the loop is skipped.
        /// </summary>
        public override void UpdateAlmostAll(int modifiedFlags)
        {
            if ((modifiedFlags & 0x10000) == 0x10000)
            {
                Log.InfoFormat("Handle={0} IPAddress={1}", CoreDeviceHandle, IPAddress);
                WseDevicePB portableBaseUnit = Engine.GetDevice(CoreDeviceHandle) as WseDevicePB;
                for (int i = 0, N = portableBaseUnit != null ? NumberOfChannels : 0; i < N; ++i)
                {
                    var receiver = ReceiverAt(i);
                    if (receiver == null) { continue; }

                    var coreReceiver = portableBaseUnit.GetAtReceiver(i);
                    if (coreReceiver == null)
                    {
                        Log.Debug("coreDWR is null");
                        continue;
                    }
                    receiver.CoreDeviceHandle = coreReceiver.Handle;
                }
            }

            base.UpdateAlmostAll(modifiedFlags);
        }

        protected override ConnectOperation CreateConnectOperation()
        {
            // The factory given to ConnectOperation builds a ConnectPortableBaseUnitTask from the
            // handle, device status and option it is passed.
            return new ConnectOperation(Status, (handle, deviceStatus, option) =>
            {
                return new ConnectPortableBaseUnitTask(handle, deviceStatus, option);
            });
        }

        /// <summary>
        /// After the base detection handling, detection is forwarded to each child receiver that
        /// implements Internal.IDevice; empty channels fail the is test and are skipped.
        /// </summary>
        public override void OnDetected()
        {
            base.OnDetected();

            for (int i = 0, N = NumberOfChannels; i < N; ++i)
            {
                var receiver = ReceiverAt(i);
                if (receiver is Internal.IDevice)
                {
                    (receiver as Internal.IDevice).OnDetected();
                }
            }
        }

        /// <summary>
        /// Settings of any other type, or null, log a warning and return the single unspecified
        /// error; matching settings are applied by PortableBaseUnitExtension.Apply.
        /// </summary>
        public override Result<IError[]> ApplySettings(IDeviceSettings deviceSettings)
        {
            if (!(deviceSettings is IPortableBaseUnitSettings))
            {
                Log.Warn("Invalid type of device settings");
                return ResultConstants.SingleUnspecifiedError;
            }

            return PortableBaseUnitExtension.Apply(this, deviceSettings as IPortableBaseUnitSettings);
        }

        /// <summary>
        /// Copies the engine common status into the model field by field; most values go through
        /// TypeConverter.FromEngine, while the name and HP monitor setting are copied unchanged.
        /// </summary>
        private static void UpdateCommonStatus(IPortableBaseUnitCommonStatus commonStatus, PBCommonStatus coreCommonStatus)
        {
            commonStatus.CommonAlert = coreCommonStatus.COMMON_ALART;
            commonStatus.CommonError = coreCommonStatus.COMMON_ERROR;

            byte coreAntAttA = coreCommonStatus.ANT_ATT_a;
            // Bytes that AntAttCoder cannot decode are stored as AntAtt.Unknown rather than throwing,
            // so one bad value does not stop the status update.
            commonStatus.AntAttA = AntAttCoder.CanDecode(coreAntAttA) ? AntAttCoder.Decode(coreAntAttA) : AntAtt.Unknown;

            byte coreAntAttB = coreCommonStatus.ANT_ATT_b;
            commonStatus.AntAttB = AntAttCoder.CanDecode(coreAntAttB) ? AntAttCoder.Decode(coreAntAttB) : AntAtt.Unknown;

            commonStatus.AntDCOut = TypeConverter.FromEngine(coreCommonStatus.ANT_DC_OUT);
            commonStatus.AnalogOutputLevel = TypeConverter.FromEngine(coreCommonStatus.AnalogOutputLevel);
            commonStatus.AesEbuLvl = TypeConverter.FromEngine(coreCommonStatus.AES_EBU_LVL);
            commonStatus.WordSync = TypeConverter.FromEngine(coreCommonStatus.WordSyncSetting);
            commonStatus.HPMonitorMode = TypeConverter.FromEngine(coreCommonStatus.HpMonitorMode);
            commonStatus.PBName = coreCommonStatus.PB_NAME;
            commonStatus.AlertFunctionSetting = TypeConverter.FromEngine(coreCommonStatus.ALERT_FUNCTION_SETTING);
            commonStatus.HPMonitorSetting = coreCommonStatus.HP_MONITOR_SETTING;
            commonStatus.QLSensitivity = TypeConverter.FromEngine(coreCommonStatus.QL_Sensitivity);
        }

        #endregion // DeviceBase Overrides

        #region IPortableBaseUnit Implementations

        /// <summary>
        /// Counts the children actually present, under the lock, rather than returning the fixed
        /// channel constant.
        /// </summary>
        int IPortableBaseUnit.NumberOfChannels
        {
            get
            {
                lock (this) return ReadOnlyChildren.Count;
            }
        }

        IPortableBaseUnitStatus IPortableBaseUnit.Status
        {
            get
            {
                return Status;
            }
        }

        /// <summary>
        /// Returns null when the channel holds no child or the child is not an IReceiver.
        /// </summary>
        public IReceiver ReceiverAt(int channelIndex)
        {
            lock (this) return ChildDeviceAt(channelIndex) as IReceiver;
        }

        /// <summary>
        /// The replacement is made under the lock, but DeviceRemoved is raised after the lock is
        /// released, and only when a device was actually displaced.
        /// </summary>
        void IPortableBaseUnit.ReplaceReceiver(int channelIndex, IReceiver receiver)
        {
            IDevice removedDevice = null;
            lock (this)
            {
                removedDevice = ReplaceChildDevice(channelIndex, receiver);
            }
            if (removedDevice != null)
            {
                RaiseDeviceRemoved(removedDevice);
            }
        }

        IPortableBaseUnitCommand IPortableBaseUnit.Command
        {
            get
            {
                return Command;
            }
        }

        public PBSlotInfo[] GetSlotInfos()
        {
            // The initial invalid handle is always overwritten inside the lock; only the snapshot
            // is used, so the engine call runs without holding the lock.
            uint coreDeviceHandle = CommonConstants.InvalidCoreDeviceHandle;
            lock (this)
            {
                coreDeviceHandle = CoreDeviceHandle;
            }
            return Engine.get_pb_RECEIVER_IP_ADDRESS(coreDeviceHandle);
        }

        /// <summary>
        /// Same snapshot-then-call pattern as GetSlotInfos; returns the engine's result for the
        /// receiver info refresh.
        /// </summary>
        public bool UpdateReceiverInfo()
        {
            uint coreDeviceHandle = CommonConstants.InvalidCoreDeviceHandle;
            lock (this)
            {
                coreDeviceHandle = CoreDeviceHandle;
            }
            return Engine.pb_UpdateReceiverInfo(coreDeviceHandle);
        }
        #endregion // IPortableBaseUnit Implementations

        #region IUserAttachable implementations

        /// <summary>
        /// Created lazily by the first AddUserData; until then FindUserData returns null and
        /// RemoveUserData returns false.
        /// </summary>
        private Dictionary<string, object> UserDataDictionary { get; set; }

        object IUserDataAttachable.FindUserData(string key)
        {
            lock (this)
            {
                if (UserDataDictionary == null || !UserDataDictionary.ContainsKey(key))
                {
                    return null;
                }
                return UserDataDictionary[key];
            }
        }

        void IUserDataAttachable.AddUserData(string key, object data)
        {
            lock (this)
            {
                if (UserDataDictionary == null)
                {
                    UserDataDictionary = new Dictionary<string, object>();
                }
                // Dictionary.Add throws ArgumentException when the key already exists and
                // ArgumentNullException for a null key, so a key must be removed before it is
                // added again.
                UserDataDictionary.Add(key, data);
            }
        }

        bool IUserDataAttachable.RemoveUserData(string key)
        {
            lock (this)
            {
                return UserDataDictionary?.Remove(key) ?? false;
            }
        }
        #endregion // IUserAttachable implementations

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Describes a portable base unit before a device exists; its children are receiver blueprints,
    /// one per channel.
    /// </summary>
    public class PortableBaseUnitBlueprint : DeviceBlueprint
    {
        public PortableBaseUnitBlueprint()
            : base(DeviceType.PB)
        {
        }

        /// <summary>
        /// Child receiver blueprints are built after the base initialization, and each one is
        /// initialized before it is added.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            MakeChildBlueprints();
        }

        private void MakeChildBlueprints()
        {
            for (int i = 0, N = PortableBaseUnit.NumberOfChannels; i < N; ++i)
            {
                ReceiverBlueprint blueprint = new ReceiverBlueprint(true);
                blueprint.Initialize();
                AddChild(blueprint);
            }
        }

        /// <summary>
        /// Syncs from a live device only when the device's actual child count equals this
        /// blueprint's child count; otherwise it returns after the base update. Each child
        /// blueprint is enabled exactly when the matching child device exists, and is then updated
        /// from it.
        /// </summary>
        public override void Update(IDevice device)
        {
            base.Update(device);

            var portableBaseUnit = device as IPortableBaseUnit;
            if (portableBaseUnit == null) { return; }

            IDeviceBlueprint blueprint = this;
            int N = portableBaseUnit.NumberOfChannels;
            if (N != blueprint.NumberOfChildren) { return; }

            for (int i = 0; i < N; ++i)
            {
                IDeviceBlueprint childBlueprint = blueprint.ChildAt(i);
                IDevice child = portableBaseUnit.ChildDeviceAt(i);
                childBlueprint.IsEnabled = child != null;
                if (child != null)
                {
                    childBlueprint.Update(child);
                }
            }
        }

        /// <summary>
        /// After the base update from the engine device, the child receiver blueprints are
        /// refreshed from the engine receivers.
        /// </summary>
        protected override void _Update(GalsaVo.WseDevice coreDevice)
        {
            base._Update(coreDevice);
            UpdateChildren(coreDevice);
        }

        private void UpdateChildren(GalsaVo.WseDevice coreDevice)
        {
            var corePortableBaseUnit = coreDevice as GalsaVo.WseDevicePB;
            var count = corePortableBaseUnit.ReceiverCount;
            // Walks the engine's ReceiverCount, pairing each engine receiver with the child
            // blueprint at the same index. Only receivers that exist and report Available enable
            // and update their blueprint; all the others are disabled.
            for (int i = 0; i < count; ++i)
            {
                var coreReceiver = corePortableBaseUnit.GetAtReceiver(i);
                var receiverBlueprint = ChildAt(i);
                if (coreReceiver != null && coreReceiver.Available)
                {
                    receiverBlueprint.IsEnabled = true;
                    receiverBlueprint.UpdateWithCoreDevice(coreReceiver);
                }
                else {
                    receiverBlueprint.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// PB_01, with display name PB-01, is the only model offered.
        /// </summary>
        protected override IDeviceModelInfo[] CreateAvailableDeviceModelInfos()
        {
            return new IDeviceModelInfo[]{
                new DeviceModelInfo(DeviceModel.PB_01, "PB-01")
            };
        }

        /// <summary>
        /// Under the blueprint lock, builds the device with fresh status objects, initializes it,
        /// then applies the blueprint's model and core handle before returning it.
        /// </summary>
        protected override IDevice CreateDeviceInternal()
        {
            lock (this)
            {
                PortableBaseUnit device = new PortableBaseUnit(IPAddress, new PortableBaseUnitStatus(new PortableBaseUnitCommonStatus(), new DeviceAlertStatus()), Engine, Configuration);
                device.Initialize();
                ((IDevice)device).Model = DeviceModel;
                device.CoreDeviceHandle = CoreDeviceHandle;
                return device;
            }
        }

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
