/*
 * Models one device as a node in a device tree, keeping its model, address and liveness in a
 * shared IDeviceStatus object and exposing them through the IDevice and property-bag interfaces.
 * The constructor only stores its dependencies and fixes the number of child slots. Initialize
 * must run next: it builds the connect operation and alert tracking and starts watching
 * configuration and status changes, and Cleanup undoes that. Children sit in fixed channel slots,
 * with null marking an empty slot, and each child holds its parent through a weak reference.
 * Explicit interface members take the instance lock and delegate to protected members, which
 * subclasses extend through virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Reflection;

using log4net;
using GalaSoft.MvvmLight;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceOperations;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.DeviceProperties;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Toolkit;

using IDevice = Sony.WirelessStudio.ModelInterfaces.IDevice;
using IDeviceStatus = Sony.WirelessStudio.ModelInterfaces.IDeviceStatus;

namespace Sony.WirelessStudio.Models
{
    internal class Device :ObservableObject, Internal.IDevice, IDevice, ITwoWayTreeNode<IDevice>, ITreeNode<IDevice>, IDevicePropertyBag, IDeviceAlertInformationProvider, ICleanup
    {
        private static readonly ILog Log
            = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Builds a device with no child slots.
        /// </summary>
        protected Device(DeviceType type, IPAddress ipAddress, IDeviceStatus status, IEngine engine, IConfiguration configuration)
            : this(type, ipAddress, status, engine, configuration, 0)
        {
        }

        protected Device(
            DeviceType type, IPAddress ipAddress, IDeviceStatus status, IEngine engine, IConfiguration configuration, int maximumNumberOfChildren
            )
        {
            #region Validate parameters

            // The checks below run before any field is set, so a failed check leaves nothing
            // half-built.
            if (null == ipAddress) {
                throw new ArgumentNullException("ipAddress");
            }
            if (null == status) {
                throw new ArgumentNullException("status");
            }
            if (null == engine) {
                throw new ArgumentNullException("engine");
            }
            // The cast to object makes this a plain reference comparison.
            if (null == (object)configuration) {
                throw new ArgumentNullException("configuration");
            }

            #endregion
            Type = type;
            Status = status;
            IPAddress = ipAddress;
            Engine = engine;
            Configuration = configuration;
            // The list is filled with maximumNumberOfChildren nulls so that each index is a
            // channel slot; later code only replaces entries and never adds or removes them, so
            // the length stays fixed. For example, 4 gives slots 0 to 3, all empty.
            Children = new List<IDevice>();
            MaximumNumberOfChildren = maximumNumberOfChildren;
            Properties = new Dictionary<string, IDeviceProperty>();
        
            for(int i = 0; i < maximumNumberOfChildren; ++i) {
                Children.Add(null);
            }

            // The device starts in the configuration's current running mode; later changes arrive
            // through Configuration_PropertyChanged.
            Status.RunningMode = Configuration.RunningMode;
        }

        #region Initializer

        /// <summary>
        /// Call this once, after construction and before Cleanup. Until it runs, changing
        /// CoreDeviceHandle fails, because OnCoreDeviceHandleChanged uses InternalConnectOperation.
        /// </summary>
        public virtual void Initialize()
        {
            // This is created first so that the handle hook has a target.
            InternalConnectOperation = CreateConnectOperation();
            // GetProperty throws ArgumentException unless CreateProperty in the concrete type
            // recognises DevicePropertyIDs.DeviceName, so every subclass used here must supply
            // that property.
            AlertInformation = new DeviceAlertInformation(this.GetProperty(DevicePropertyIDs.DeviceName) as IDeviceNameProperty, string.Empty);
            AlertUpdater = new DeviceAlertUpdater(Status.AlertStatus, AlertInformation, GetSupportedAlertTypes(), Status, Configuration);

            // These subscriptions are removed in Cleanup in reverse order.
            PropertyChangedEventHelper.ObserveWeakly(Configuration, Configuration_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(Status, DeviceStatus_PropertyChanged);
        }

        #endregion

        #region Fields & Properties

        #region Defined by constructor

        /// <summary>
        ///   <see cref="IDeviceBlueprint.DeviceType"/>属性に設定されている値を格納できます．
        /// </summary>
        private DeviceType Type { get; }

        private List<IDevice> Children { get; }

        private int MaximumNumberOfChildren { get; }

        private IDeviceStatus Status { get; }

        protected IEngine Engine { get; }

        protected IConfiguration Configuration { get; }

        /// <summary>
        /// This is set in Initialize; it is null before that, and Cleanup relies on it.
        /// </summary>
        private DeviceAlertUpdater AlertUpdater { get; set; }

        #endregion

        /// <summary>
        /// Holds CommonConstants.InvalidCoreDeviceHandle until a handle is assigned;
        /// UpdateAllStatus looks up the engine device by this value.
        /// </summary>
        private uint coreDeviceHandle = CommonConstants.InvalidCoreDeviceHandle;
        /// <summary>
        ///   このデバイスと同じハンドルを保持するCore側のデバイスを取得します．
        ///   このデバイスがCore側のデバイスをWrapしている場合および
        ///   このデバイスと同等のCore側のデバイスが登録されている場合，
        ///   Core側のデバイスのハンドルと同じ値が格納されます．
        /// </summary>
        public uint CoreDeviceHandle
        {
            get
            {
                return coreDeviceHandle;
            }

            set
            {
                // Setting the same value does nothing, so no notification and no hook run.
                if (coreDeviceHandle == value) {
                    return;
                }
                Log.DebugFormat("IPAddress={0} Handle={1}->{2}", IPAddress, coreDeviceHandle, value);

                coreDeviceHandle = value;
                // The notification goes out first, and then the hook copies the new handle into
                // the connect operation.
                RaisePropertyChanged(nameof(this.CoreDeviceHandle));

                OnCoreDeviceHandleChanged();
            }
        }

        /// <summary>
        ///   <see cref="IDevice.Model"/>属性に設定されている値を格納できます．
        /// </summary>
        protected DeviceModel Model
        {
            get
            {
                // The model is not held in this object; it is read from and written to Status.
                return Status.DeviceModel;
            }

            set
            {
                if (Status.DeviceModel == value) {
                    return;
                }

                Status.DeviceModel = value;

                OnModelChanged();
            }
        }

        /// <summary>
        ///   <see cref="IDevice.IPAddress"/>属性に設定されている値を格納できます．
        ///   USB接続の場合，Zeroconfから取得したアドレスを表します．
        /// </summary>
        protected IPAddress IPAddress
        {
            get
            {
                return Status.IPAddress;
            }

            set
            {
                // object.Equals treats two nulls as equal and does not fail on a null current
                // address.
                if (object.Equals(Status.IPAddress, value)) {
                    return;
                }

                Status.IPAddress = value;

                RaisePropertyChanged(nameof(this.IPAddress));

                OnIPAddressChanged();
            }
        }

        private IReadOnlyList<IDevice> readOnlyChildren;
        /// <summary>
        /// The wrapper is created on first use. It shows empty slots as null entries, and
        /// replacements made later through Children are visible through it.
        /// </summary>
        protected IReadOnlyList<IDevice> ReadOnlyChildren
        {
            get
            {
                if (null == readOnlyChildren) {
                    // Create ReadOnly collection to keep reference to 'children'.
                    // 'children' is needed to keep a fixed lengh.
                    readOnlyChildren = new ReadOnlyCollection<IDevice>(Children);
                }

                return readOnlyChildren;
            }
        }

        /// <summary>
        /// An empty slot gives null; an index outside 0 to slot count minus 1 throws. With 4 slots,
        /// index 4 throws.
        /// </summary>
        protected IDevice ChildDeviceAt(int channelIndex)
        {
            if (!ChannelIndexIsValid(channelIndex, Children.Count)) {
                throw new ArgumentOutOfRangeException("channelIndex");
            }

            return Children[channelIndex];
        }

        /// <summary>
        /// This has no range check of its own, so a bad index throws from the list indexer. It
        /// detaches the old child and attaches the new one, then returns the old child so the
        /// caller can raise DeviceRemoved after releasing the lock.
        /// </summary>
        protected IDevice ReplaceChildDevice(int channelIndex, IDevice device)
        {
            var oldDevice = Children[channelIndex];
            if (oldDevice != null) {
                oldDevice.ParentDevice = null;
            }

            Children[channelIndex] = device;
            if (device != null) {
                device.ParentDevice = this;
            }

            return oldDevice;
        }

        protected void RaiseDeviceRemoved(IDevice device)
        {
            DeviceRemoved?.Invoke(this, new DeviceRelatedEventArgs(device));
        }

        #endregion

        private static bool ChannelIndexIsValid(int channelIndex, int numberOfChannels)
        {
            return 0 <= channelIndex && channelIndex < numberOfChannels;
        }

        /// <summary>
        /// This needs Initialize to have run, because it calls Cleanup on AlertUpdater and
        /// InternalConnectOperation. The properties and children are cleaned under the lock so that
        /// GetProperty cannot add entries during the loop.
        /// </summary>
        public virtual void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(Status, DeviceStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(Configuration, Configuration_PropertyChanged);

            AlertUpdater.Cleanup();
            InternalConnectOperation.Cleanup();

            lock (this) {
                foreach (KeyValuePair<string, IDeviceProperty> pair in Properties) {
                    CleanupUtility.Cleanup(pair.Value);
                }

                foreach (var child in Children) {
                    CleanupUtility.Cleanup(child);
                }
            }
        }

        #region ITreeNode members

        /// <summary>
        /// Returns a snapshot with the empty slots dropped, taken under the lock, so callers can
        /// enumerate it while other threads replace children.
        /// </summary>
        IEnumerable<IDevice> ITreeNode<IDevice>.Children
        {
            get
            {
                lock (this) {
                    var list = new List<IDevice>();
                    foreach(var child in ReadOnlyChildren) {
                        if(null != child) {
                            list.Add(child);
                        }
                    }

                    return list;
                }
            }
        }

        #endregion

        #region ITwoWayTreeNode members

        IDevice ITwoWayTreeNode<IDevice>.Parent
        {
            get
            {
                return ParentDevice;
            }
        }

        #endregion

        #region IDevice members

        string IDevice.Name
        {
            get
            {
                lock (this) {
                    var nameProperty = GetProperty(DevicePropertyIDs.DeviceName) as IDeviceNameProperty;
                    return null != nameProperty ? nameProperty.DisplayName : string.Empty;
                }
            }
        }

        DeviceType IDevice.Type
        {
            get
            {
                return Type;
            }
        }

        DeviceModel IDevice.Model
        {
            get
            {
                lock (this) {
                    return Model;
                }
            }

            set
            {
                lock (this) {
                    Model = value;
                }
            }
        }

        IPAddress IDevice.IPAddress
        {
            get
            {
                lock (this) {
                    return IPAddress;
                }
            }
            set
            {
                lock (this) {
                    IPAddress = value;
                }
            }
        }

        /// <summary>
        /// Alive, SystemVersion and DeviceStatus read Status directly, without this instance's
        /// lock.
        /// </summary>
        bool IDevice.Alive
        {
            get
            {
                return Status.Alive;
            }
        }

        string IDevice.SystemVersion
        {
            get
            {
                return Status.SystemVersion;
            }
        }

        IDeviceStatus IDevice.DeviceStatus
        {
            get
            {
                return Status;
            }
        }

        /// <summary>
        /// Counts only the filled slots. With 4 slots of which 2 are filled, this gives 2, while
        /// MaximumNumberOfChildren stays 4.
        /// </summary>
        int IDevice.NumberOfChildren
        {
            get
            {
                lock (this) {
                    int count = 0;

                    foreach(var child in Children) {
                        if(null != child) {
                            ++count;
                        }
                    }
                    
                    return count;
                }
            }
        }

        int IDevice.MaximumNumberOfChildren
        {
            get
            {
                lock (this) {
                    return MaximumNumberOfChildren;
                }
            }
        }

        /// <summary>
        /// The parent is held weakly, so a child never keeps its parent alive. If the parent has
        /// been collected, the getter returns null.
        /// </summary>
        public IDevice ParentDevice
        {
            get
            {
                lock (this) {
                    IDevice ret = default(IDevice);
                    if(weakParentDevice == null) {
                        return null;
                    }
                    return weakParentDevice.TryGetTarget(out ret) ? ret : null;
                }
            }

            set
            {
                lock (this) {
                    // A null value clears the link.
                    if (value == null) {
                        weakParentDevice = null;
                    } else {
                        weakParentDevice = new WeakReference<IDevice>(value);
                    }
                    // The hook runs inside the lock and runs on every set, even when the parent is
                    // unchanged.
                    OnParentDeviceChanged();
                }
            }
        }

        uint IDevice.CoreDeviceHandle
        {
            get
            {
                lock (this) {
                    return CoreDeviceHandle;
                }
            }

            set
            {
                lock (this) {
                    CoreDeviceHandle = value;
                }
            }
        }

        bool IDevice.IsDeviceForHandle(uint handle)
        {
            lock (this) {
                return handle == CoreDeviceHandle;
            }
        }

        bool IDevice.CanSetModel(DeviceModel model)
        {
            lock (this) {
                return CanSetModel(model);
            }
        }

        IDevice IDevice.ChildDeviceAt(int channelIndex)
        {
            lock (this) {
                return ChildDeviceAt(channelIndex);
            }
        }

        /// <summary>
        /// The lock covers only the slot change. DeviceRemoved fires after the lock is released,
        /// and only when a child was actually displaced.
        /// </summary>
        void IDevice.ReplaceChildDevice(int channelIndex, IDevice device)
        {
            IDevice oldDevice = null;
            lock (this) {
                oldDevice = ReplaceChildDevice(channelIndex, device);
            }
            if(oldDevice != null) {
                RaiseDeviceRemoved(oldDevice);
            }
        }

        bool IDevice.RemoveChildDevice(IDevice device)
        {
            lock (this) {
                // IndexOf matches with Equals. Passing null finds the first empty slot and returns
                // true without raising DeviceRemoved; with no empty slot it returns false.
                int i = Children.IndexOf(device);
                if(i < 0) {
                    return false;
                }
                if(Children[i] != null) {
                    // The removed child's parent link is cleared before its slot is emptied.
                    Children[i].ParentDevice = null;
                }
                Children[i] = null;
            }

            if(device != null) {
                RaiseDeviceRemoved(device);
            }

            return true;
        }

        /// <summary>
        /// Returns false if there is no parent or the weakly held parent has been collected.
        /// Otherwise the parent decides and raises its own DeviceRemoved.
        /// </summary>
        bool IDevice.RemoveFromParentDevice()
        {
            IDevice parent = ParentDevice;
            if(null == parent) {
                return false;
            }

            return parent.RemoveChildDevice(this);
        }

        public IStandardDeviceOperation ConnectOperation {
            get
            {
                lock (this) {
                    return InternalConnectOperation;
                }
            }
        }

        private ConnectOperation InternalConnectOperation { get; set; }

        #region IDevice methods

        /// <summary>
        /// The handle is read under the lock, but the engine lookup and the refresh run outside it.
        /// If the engine has no WseDevice for the handle, nothing changes and AllStatusUpdated is
        /// not raised.
        /// </summary>
        public void UpdateAllStatus()
        {
            uint handle = CommonConstants.InvalidCoreDeviceHandle;
            lock (this) {
                handle = CoreDeviceHandle;
            }
            var device = Engine.GetDevice(handle) as GalsaVo.WseDevice;
            if (null == device) {
                return;
            }

            UpdateAllStatus(device);

            AllStatusUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Validates the argument and refreshes Status. Unlike the overload without arguments, it
        /// does not raise AllStatusUpdated.
        /// </summary>
        public void UpdateAllStatus(object coreDevice)
        {
            if(null == coreDevice) {
                throw new ArgumentNullException("coreDevice");
            }

            if(!(coreDevice is GalsaVo.WseDevice)) {
                throw new ArgumentException("Invalid type");
            }

            UpdateAllStatus((GalsaVo.WseDevice)coreDevice);
        }

        /// <summary>
        /// The base version ignores modifiedFlags and refreshes everything.
        /// </summary>
        public virtual void UpdateAlmostAll(int modifiedFlags)
        {
            UpdateAllStatus();
        }

        /// <summary>
        ///   Core側のデバイスのデバイスステータスが[ステータス変化時に通知]に設定されます．
        /// </summary>
        public bool StartMonitor()
        {
            // Uses the current handle without taking the lock; the engine's result is passed
            // through.
            return Engine.StartMonitor(CoreDeviceHandle);
        }

        /// <summary>
        ///   Core側のデバイスのデバイスステータスが[ステータス変化時に通知]ではない状態に設定されます．
        /// </summary>
        public bool EndMonitor()
        {
            return Engine.EndMonitor(CoreDeviceHandle);
        }

        /// <summary>
        /// DeviceStatus_PropertyChanged clears this flag again when Alive becomes false.
        /// </summary>
        public virtual void OnDetected()
        {
            Status.FirstPollingExecuted = true;
        }

        /// <summary>
        /// The base version always reports failure; subclasses that support settings override it.
        /// </summary>
        public virtual Result<IError[]> ApplySettings(IDeviceSettings deviceSettings)
        {
            return ResultConstants.SingleUnspecifiedError;
        }

        #endregion

        #region IDevice events

        public event DeviceRelatedEventHandler DeviceRemoved;

        public event EventHandler AllStatusUpdated;

        #endregion

        #endregion

        #region IDevicePropertyBag members

        /// <summary>
        /// Properties are created on first request and cached, so repeated calls with one ID return
        /// the same instance. An ID that CreateProperty does not know throws ArgumentException, and
        /// nothing is cached for it.
        /// </summary>
        public IDeviceProperty GetProperty(string propertyID)
        {
            lock (this) {
                if (Properties.ContainsKey(propertyID)) {
                    return Properties[propertyID];
                }

                var property = CreateProperty(propertyID);
                if(null == property) {
                    throw new ArgumentException("Invalid property ID.", "propertyID");
                }

                // The property is initialised before it enters the cache, so other callers never
                // see an uninitialised one.
                if(property is IInitialize) {
                    (property as IInitialize).Initialize();
                }

                Properties.Add(propertyID, property);

                return property; 
            }
        }

        private Dictionary<string, IDeviceProperty> Properties { get; }

        /// <summary>
        /// A property is supported when it is cached or CreateProperty knows its ID.
        /// </summary>
        public bool SupportsProperty(string propertyID)
        {
            lock (this) {
                return Properties.ContainsKey(propertyID) || (CreateProperty(propertyID) != null);
            }
        }

        #endregion


        #region IDeviceAlertInformationProvider members

        public IDeviceAlertInformation AlertInformation { get; set; }

        #endregion

        #region Protected methods

        protected virtual DeviceAlertType[] GetSupportedAlertTypes()
        {
            return new DeviceAlertType[0];
        }

        /// <summary>
        /// The factory passes the handle, the status and the connect option through to
        /// ConnectDeviceTask.
        /// </summary>
        protected virtual ConnectOperation CreateConnectOperation()
        {
            return new ConnectOperation(Status,
                (uint coreDeviceHandle, IDeviceStatus deviceStatus, ConnectDeviceOption? option) => {
                    return new ConnectDeviceTask(coreDeviceHandle, deviceStatus, option);
                }
            );
        }

        /// <summary>
        /// The base version refuses every model. IDevice.Model's setter does not consult this.
        /// </summary>
        protected virtual bool CanSetModel(DeviceModel model)
        {
            return false;
        }

        protected virtual void OnModelChanged()
        {
        }

        protected virtual void OnIPAddressChanged()
        {
        }

        /// <summary>
        /// Keeps the connect operation's handle in step with this device's handle.
        /// </summary>
        protected virtual void OnCoreDeviceHandleChanged()
        {
            InternalConnectOperation.CoreDeviceHandle = CoreDeviceHandle;
        }

        protected virtual void OnCoreDeviceChanged()
        {
        }

        protected virtual void OnParentDeviceChanged()
        {
        }

        /// <summary>
        /// The base version knows only the IP address property and returns null for every other ID,
        /// which GetProperty turns into an exception.
        /// </summary>
        protected virtual IDeviceProperty CreateProperty(string propertyID)
        {
            if(DevicePropertyIDs.IPAddress == propertyID) {
                return new IPAddressProperty(Status);
            }

            return null;
        }

        /// <summary>
        /// Subclasses that override this should keep the base call so that Status is refreshed.
        /// </summary>
        protected virtual void UpdateAllStatus(GalsaVo.WseDevice coreDevice)
        {
            Status.Update(coreDevice);
        }
        #endregion 

        #region Public methods

        public override string ToString()
        {
            // The doubled braces print literal braces, giving for example "{address, type}".
            return string.Format("{{{0}, {1}}}", IPAddress, Type);
        }

        /// <summary>
        /// Two devices are equal when they are the same reference, or when their types match and
        /// their IP addresses compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj)) {
                return true;
            }

            var device = obj as IDevice;
            if (null == device) {
                return false;
            }

            if (Type != device.Type) {
                return false;
            }

            if (!IPAddress.Equals(device.IPAddress)) {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region Private methods

        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Online from RunningMode is copied through directly. Going offline is only taken from
            // InternalRunningMode, which forces Offline for any value other than Online.
            switch (e.PropertyName) {
                case nameof(IConfiguration.RunningMode):
                    if (Configuration.RunningMode == RunningMode.Online) {
                        Status.RunningMode = RunningMode.Online;
                    }

                    break;
                case nameof(IConfiguration.InternalRunningMode):
                    if (Configuration.InternalRunningMode != RunningMode.Online) {
                        Status.RunningMode = RunningMode.Offline;
                    }

                    break;

                // Status must implement Internal.IDeviceStatus, because the as cast yields null
                // otherwise.
                case nameof(IConfiguration.RunningModeState):
                    (this.Status as Internal.IDeviceStatus).RunningModeState = this.Configuration.RunningModeState;
                    break;
            }
        }

        /// <summary>
        /// Set only by the ParentDevice setter.
        /// </summary>
        private WeakReference<IDevice> weakParentDevice;

        private void DeviceStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName) {
                // A device that is no longer alive is treated as not yet polled, so the next
                // detection sets the flag again through OnDetected.
                case "Alive":
                    if (!Status.Alive) {
                        Status.FirstPollingExecuted = false;
                        Log.InfoFormat("FirstPollingExecuted=OFF Handle={0} IPAddress={1}"
                            , CoreDeviceHandle, IPAddress);
                    }
                    break;

                case nameof(this.Status.RunningMode):
                    // Leaving Online marks the device as not alive. If Status reports that change,
                    // the Alive case above then clears FirstPollingExecuted.
                    if (Status.RunningMode != RunningMode.Online) {
                        Status.Alive = false;
                    }
                    break;
            }
        }

        #endregion
    }
}
