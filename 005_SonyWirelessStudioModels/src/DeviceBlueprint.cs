/*
 * Holds the description of a device before the device exists: its type, model, IP address, core
 * handle and core device object, plus child blueprints added by subclasses. The expected order is
 * construction, then Initialize, which picks the first available model as the default, then Update
 * or UpdateWithCoreDevice to overwrite values, then CreateDevice. Subclasses supply the model list
 * and the device factory. Public accessors lock on the instance, so an update and a CreateDevice
 * call cannot interleave.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using log4net;

using GalsaVo;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Models.Extensions;

namespace Sony.WirelessStudio.Models
{
    public abstract class DeviceBlueprint :IDeviceBlueprint
    {
        #region Private methods

        private static readonly ILog Log
            = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Called once from Initialize; the first entry becomes the default model.
        /// </summary>
        protected abstract IDeviceModelInfo[] CreateAvailableDeviceModelInfos();

        protected abstract IDevice CreateDeviceInternal();

        /// <summary>
        /// Takes the engine and configuration from ServiceLocator instead of from parameters.
        /// </summary>
        public DeviceBlueprint(DeviceType deviceType)
            : this(deviceType, ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<IConfiguration>())
        {
        }
        #endregion

        #region Fields

        private bool isEnabled;
        private IPAddress ipAddress = IPAddressConstants.IPAddressDefault;
        private DeviceModel deviceModel;
        /// <summary>
        /// InvalidCoreDeviceHandle (uint.MaxValue) until UpdateWithCoreDevice supplies a real handle.
        /// </summary>
        private uint coreDeviceHandle = CommonConstants.InvalidCoreDeviceHandle;
        private object coreDevice;

        #endregion

        #region Constructors

        public DeviceBlueprint(
                DeviceType deviceType,
                IEngine engine,
                IConfiguration configuration
            )
        {
            if (null == engine) {
                throw new ArgumentNullException("engine");
            }
            if (null == (object)configuration) {
                throw new ArgumentNullException("configuration");
            }

            DeviceType = deviceType;

            Engine = engine;
            Configuration = configuration;
            Children = new List<IDeviceBlueprint>();

            // A blueprint starts enabled.
            IsEnabled = true;
        }

        #endregion

        #region Initializer

        public virtual void Initialize()
        {
            AvailableDeviceModels = CreateAvailableDeviceModelInfos();
            // With an empty model list, DeviceModel keeps its default value and only a warning is
            // logged.
            if(0 < AvailableDeviceModels.Length) {
                DeviceModel = AvailableDeviceModels[0].Type;
            } else {
                Log.WarnFormat("AvailableDeviceModels is empty");
            }
        }

        #endregion 

        #region Fields & Properties

        #region Defined by constructor

        protected IEngine Engine { get; }

        protected IConfiguration Configuration { get; }

        private List<IDeviceBlueprint> Children { get; }

        /// <summary>
        /// Indexes follow the order of AddChild calls; an out-of-range index throws from the list.
        /// </summary>
        protected IDeviceBlueprint ChildAt(int index)
        {
            return Children[index];
        }

        #endregion

        public DeviceType DeviceType { get; }

        public bool IsEnabled {
            get
            {
                lock (this) {
                    return isEnabled;
                }
            }

            set
            {
                lock (this) {
                    if (isEnabled != value) {
                        isEnabled = value;
                    }
                }
            }
        }

        public IDeviceModelInfo[] AvailableDeviceModels { get; set; }

        /// <summary>
        ///   <see cref="Update(IDevice)"/> メソッドか <see cref="UpdateWithCoreDevice(object)"/> メソッドで
        ///   デバイスの情報を格納できます．
        /// </summary>
        public DeviceModel DeviceModel
        {
            get
            {
                lock (this) {
                    return deviceModel;
                }
            }

            set
            {
                lock (this) {
                    if (deviceModel != value) {
                        deviceModel = value;
                    }
                }
            }
        }

        /// <summary>
        ///   <see cref="Update(IDevice)"/> メソッドか <see cref="UpdateWithCoreDevice(object)"/> メソッドで
        ///   デバイスの情報を格納できます．
        /// </summary>
        public IPAddress IPAddress
        {
            get
            {
                lock (this) {
                    return ipAddress;
                }
            }

            set
            {
                lock (this) {
                    if (ipAddress != value) {
                        ipAddress = value;
                    }
                }
            }
        }

        /// <summary>
        ///   <see cref="UpdateWithCoreDevice(object)"/>メソッドでデバイスの情報を格納できます．
        /// </summary>
        public uint CoreDeviceHandle
        {
            get
            {
                lock (this) {
                    return coreDeviceHandle;
                }
            }

            set
            {
                lock (this) {
                    if (coreDeviceHandle != value) {
                        coreDeviceHandle = value;
                    }
                }
            }
        }

        public object CoreDevice
        {
            get
            {
                lock (this) {
                    return coreDevice;
                }
            }

            set
            {
                lock (this) {
                    if (coreDevice != value) {
                        coreDevice = value;
                    }
                }
            }
        }

        int IDeviceBlueprint.NumberOfChildren
        {
            get
            {
                lock (this) {
                    return Children.Count;
                }
            }
        }

        IEnumerable<IDeviceBlueprint> IDeviceBlueprint.Children
        {
            get
            {
                lock (this) {
                    // Returns the internal list itself, not a copy, so callers see later AddChild
                    // calls. The lock covers only reading the reference.
                    return Children;
                }
            }
        }

        IDeviceBlueprint IDeviceBlueprint.ChildAt(int index)
        {
            lock (this) {
                return ChildAt(index);
            }
        }

        protected void AddChild(IDeviceBlueprint child)
        {
            Children.Add(child);
        }
        #endregion

        #region Public methods

        #region IDeviceBlueprint members

        /// <summary>
        ///   デバイスの情報を更新します．
        /// </summary>
        /// <param name="device"><see cref="IDevice"/> オブジェクトを指定します．</param>
        public virtual void Update(IDevice device)
        {
            // Copies only the model and IP address; CoreDeviceHandle and CoreDevice keep their
            // current values.
            lock (this) {
                _Update(device);
            }
        }

        /// <summary>
        ///   パラメータ <paramref name="coreDevice"/> に指定したオブジェクトから
        ///   デバイスの情報を更新します．
        /// </summary>
        /// <param name="coreDevice"><see cref="WseDevice"/> オブジェクトを指定します．</param>
        public void UpdateWithCoreDevice(object coreDevice)
        {
            // The type check runs before the lock. The cast to WseDevice makes the call resolve to
            // the _Update overload that also records the handle and core object.
            if(null == coreDevice) {
                throw new ArgumentNullException("coreDevice");
            }

            var device = (coreDevice as WseDevice);
            if(null == device) {
                throw new ArgumentException("coreDevice is not WseDevice.", "coreDevice");
            }

            lock (this) {
                _Update(device);
            }
        }

        /// <summary>
        ///   ブループリント情報からデバイスを生成します．
        /// </summary>
        /// <returns>生成したデバイスを返します．</returns>
        public IDevice CreateDevice()
        {
            lock (this) {
                // Runs under the blueprint's lock, so the factory sees values that no concurrent
                // update is changing.
                return CreateDeviceInternal();
            }
        }
        #endregion
        #endregion

        #region Protected methods

        protected virtual void _Update(IDevice device)
        {
            DeviceModel = device.Model;
            IPAddress = device.IPAddress;
        }

        protected virtual void _Update(WseDevice coreDevice)
        {
            // Both address checks happen before any assignment, so a missing or unparseable
            // address throws with the blueprint unchanged.
            if (null == coreDevice.IPAddress) {
                throw new ArgumentException("IPAddress of coreDevice is null.", "coreDevice");
            }

            IPAddress address = null;
            if (!IPAddress.TryParse(coreDevice.IPAddress, out address)) {
                throw new ArgumentException("IPAddress of coreDevice is not valid.", "coreDevice");
            }

            // Converts the engine's model value into this layer's DeviceModel.
            DeviceModel = TypeConverter.FromEngine(coreDevice.Model);
            IPAddress = address;
            CoreDeviceHandle = coreDevice.Handle;
            CoreDevice = coreDevice;
        }

        #endregion 
    }
}
