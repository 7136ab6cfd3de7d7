/*
 * Registers a device described by a blueprint with the engine and then with the device registrar,
 * and connects it when the configuration is online. Process first asks the engine to register the
 * device. It then blocks until Engine_DeviceRegistered stores the reported core handle under a
 * lock, and copies that handle into the blueprint. Only then does the registrar receive the
 * device, in a hidden state. If online, a connector task connects it, and its detail status is
 * mirrored into this task's own status. The device is then made visible. The DeviceRegistered
 * subscription is added in OnStarting and removed in OnFinished, and the wait in Process ends only
 * through that handler.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using IDevice = Sony.WirelessStudio.ModelInterfaces.IDevice;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class RegisterDeviceTask : TaskBase<ITaskResult>
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Resolves the engine and registrar from the service locator; the connector and
        /// configuration are resolved from the locator in the other constructor either way.
        /// </summary>
        public RegisterDeviceTask(IDeviceBlueprint deviceBlueprint)
            : this(deviceBlueprint, ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<Sony.WirelessStudio.ModelInterfaces.IDeviceRegistrar>())
        { }

        public RegisterDeviceTask(IDeviceBlueprint deviceBlueprint, IEngine engine, Sony.WirelessStudio.ModelInterfaces.IDeviceRegistrar deviceRegistrar)
        {
            if (deviceBlueprint == null) { throw new ArgumentNullException("deviceBlueprint"); }
            if (engine == null) { throw new ArgumentNullException("engine"); }
            if (deviceRegistrar == null) { throw new ArgumentNullException("deviceRegistrar"); }

            // The registrar must also implement the internal registrar interface, because Process
            // uses it through that interface (Register with a visibility flag, and Unregister); a
            // registrar that implements only the public interface throws ArgumentException here.
            if ((deviceRegistrar is Sony.WirelessStudio.Models.Internal.IDeviceRegistrar) == false) { throw new ArgumentException("Invalid device registrar"); }

            DeviceBlueprint = deviceBlueprint;
            Engine = engine;
            DeviceConnector = ServiceLocator.GetInstance<Sony.WirelessStudio.ModelInterfaces.IDeviceConnector>();
            DeviceRegistrar = deviceRegistrar as Sony.WirelessStudio.Models.Internal.IDeviceRegistrar;
            Configuration = ServiceLocator.GetInstance<Sony.WirelessStudio.ModelInterfaces.IConfiguration>();

            // Stays at the invalid-handle constant until Engine_DeviceRegistered stores the handle
            // the engine reports.
            RegisteredCoreDeviceHandle = CommonConstants.InvalidCoreDeviceHandle;
            // One detail-status object lives for the whole task; OnStarting publishes it as the
            // status detail, and the connect step only updates its TargetName.
            ConnectDeviceTaskStatus = new ConnectDeviceTaskDetailStatus();
        }

        protected IDeviceBlueprint DeviceBlueprint { get; private set; }

        protected IEngine Engine { get; private set; }

        private Sony.WirelessStudio.ModelInterfaces.IDeviceConnector DeviceConnector { get; set; }

        private Sony.WirelessStudio.Models.Internal.IDeviceRegistrar DeviceRegistrar { get; set; }

        private Sony.WirelessStudio.ModelInterfaces.IConfiguration Configuration { get; set; }

        /// <summary>
        /// Written by Engine_DeviceRegistered under lock(this), on whichever thread raises the
        /// event; Process reads it only after the wait has seen CoreTaskFinished set.
        /// </summary>
        public uint RegisteredCoreDeviceHandle { get; set; }

        private bool CoreTaskFinished { get; set; }

        private ConnectDeviceTaskDetailStatus ConnectDeviceTaskStatus { get; set; }

        protected override ITaskResult Process(bool async)
        {
            // 登録処理(コアDLL)
            if (!Engine.RegisterDevice(DeviceBlueprint.DeviceType, DeviceBlueprint.DeviceModel, DeviceBlueprint.IPAddress.ToString()))
            {
                Log.ErrorFormat("Engine.RegisterDevice");
                return TaskResultUtility.CreateWithUndefinedError();
            }
            if (!WaitUntilCoreTaskFinished())
            {
                // コアからのイベント通知を待っていたが、通知が来なかった
                Log.Warn("Timeout: WaitUntilCoreTaskFinished");
                return TaskResultUtility.Create(CommonError.Code.Timeout);
            }
            // RegisterDevice操作が成功すると、OnDeviceRegisteredイベントがメインスレッドから通知される。
            // この時に、通知されたhandleを保持する事になっている。
            DeviceBlueprint.CoreDeviceHandle = RegisteredCoreDeviceHandle;

            // 子デバイスの登録前処理
            ITaskResult result = RegisterChildDevicesIfNecessary();
            // Any result other than Complete from the child-device hook ends the task before the
            // device reaches the registrar.
            if (result.ResultCode != TaskResultCode.Complete)
            {
                return result;
            }

            // デバイス登録
            IError registerError = null;
            // The device is registered hidden (visible: false), so it becomes visible only through
            // one of the ChangeDeviceVisibility(true) calls below; on failure Register fills
            // registerError, which becomes the task result.
            IDevice device = this.DeviceRegistrar.Register(DeviceBlueprint, visible: false, error: ref registerError);
            if (device == null)
            {
                Log.Error("DeviceRegistrar.Register");
                return TaskResultUtility.Create(registerError);
            }

            // When not online, the connect step is skipped and the device is made visible straight
            // away.
            if (this.Configuration.OnlineMode == true)
            {
                // デバイス接続
                ITaskResult connectResult = Connect(device);
                if (connectResult.IsFailure())
                {
                    // A region error undoes both registrations: the engine first, using the stored
                    // core handle, then the registrar, so the device never becomes visible. Any
                    // other connect failure keeps the device registered and makes it visible. In
                    // both cases the connect result is returned as the task's result.
                    if (ErrorsContainRegionError(connectResult.Errors))
                    {
                        // 地域エラー時は登録解除
                        Log.ErrorFormat("Connect failed [RegionError] : [{0}]", device.IPAddress);
                        Engine.UnregisterDevice(this.RegisteredCoreDeviceHandle);
                        this.DeviceRegistrar.Unregister(device);
                    }
                    else
                    {
                        // 地域エラー以外は外部へ表示させる
                        // 表に出ると色々な所を通るため、未表示にして、接続失敗後再度外部に出るように変更
                        Log.ErrorFormat("Connect failed : [{0}]", device.IPAddress);
                        device.ChangeDeviceVisibility(true);
                    }
                    return connectResult;
                }
            }
            // デバイスを表示待ちに
            // (RegisterDeviceによって登録した本デバイスのみを他の場所で利用できるようにする)
            if (!device.ChangeDeviceVisibility(true))
            {
                Log.ErrorFormat("ChangeDeviceVisibility failed : [{0}]", device.IPAddress);
                return TaskResultConstants.UndefinedError;
            }

            return TaskResultConstants.Complete;
        }

        protected override void OnStarting()
        {
            Log.InfoFormat("IPAddress={0}, DeviceType={1}, DeviceModel={2}", DeviceBlueprint.IPAddress, DeviceBlueprint.DeviceType, DeviceBlueprint.DeviceModel);
            base.OnStarting();

            CoreTaskFinished = false;
            Engine.DeviceRegistered += Engine_DeviceRegistered;

            // Exposes the shared detail object as this task's status detail. Its TargetName starts
            // as the model name from the blueprint, or null when GetCurrentDeviceModelInfo returns
            // null, and is later overwritten by the connect task's target name.
            InternalStatus.Detail = ConnectDeviceTaskStatus;
            ConnectDeviceTaskStatus.TargetName = DeviceBlueprint.GetCurrentDeviceModelInfo()?.Name;
        }

        protected override void OnFinished(bool async)
        {
            // Pairs with the subscription in OnStarting, so a later DeviceRegistered event no
            // longer writes into this task.
            Engine.DeviceRegistered -= Engine_DeviceRegistered;
            base.OnFinished(async);
        }

        /// <summary>
        /// Hook for subclasses that must prepare child devices. It runs after the core handle is in
        /// the blueprint and before the registrar sees the device; the base version does nothing
        /// and reports Complete.
        /// </summary>
        protected virtual ITaskResult RegisterChildDevicesIfNecessary()
        {
            // 子デバイスの登録前処理。必要により使用する。
            return TaskResultConstants.Complete;
        }

        private ITaskResult Connect(IDevice device)
        {
            // デバイス接続
            var connectDeviceTask = DeviceConnector.Execute(device, null);
            // サブモジュールの処理状況を監視
            PropertyChangedEventHelper.ObserveWeakly(connectDeviceTask.Status.Detail, ConnectDeviceTaskDetailStatus_PropertyChanged);
            if (connectDeviceTask.Status.Detail is IConnectDeviceTaskDetailStatus)
            {
                UpdateTargetName(connectDeviceTask.Status.Detail as IConnectDeviceTaskDetailStatus);
            }

            connectDeviceTask.WaitUntilDone();
            // Observation stops once the task is done; the result is then taken from the connect
            // task.
            PropertyChangedEventHelper.UnobserveWeakly(connectDeviceTask.Status.Detail, ConnectDeviceTaskDetailStatus_PropertyChanged);

            return connectDeviceTask.Result;
        }

        private void UpdateTargetName(IConnectDeviceTaskDetailStatus source)
        {
            ConnectDeviceTaskStatus.TargetName = source.TargetName;
        }

        private void ConnectDeviceTaskDetailStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignores notifications from senders that do not implement the detail-status
            // interface, and any property other than TargetName.
            if ((sender is IConnectDeviceTaskDetailStatus) == false)
            {
                return;
            }

            if (e.PropertyName == "TargetName")
            {
                UpdateTargetName(sender as IConnectDeviceTaskDetailStatus);
            }
        }

        private bool WaitUntilCoreTaskFinished()
        {
            // 50 ms x 100: gives up after about 5 seconds
            for (int i = 0; i < 100; i++)
            {
                // Shares lock(this) with Engine_DeviceRegistered, so the handle and flag written
                // together there are read consistently here; the lock is not held during each
                // sleep, so the handler can run in between.
                lock (this)
                {
                    if (CoreTaskFinished) { return true; }
                }
                System.Threading.Thread.Sleep(50);
            }
            return false;
        }

        private void Engine_DeviceRegistered(object sender, EngineDeviceRegistrationEventArgs e)
        {
            Log.DebugFormat("Enter: Handle={0}, DeviceType={1}", e.Handle, e.DeviceType);
            lock (this)
            {
                // The handle is stored before the flag is set, inside the same lock, so once the
                // waiting loop sees the flag the handle is already in place; any DeviceRegistered
                // event received while subscribed is accepted, whatever its device type.
                RegisteredCoreDeviceHandle = e.Handle;
                CoreTaskFinished = true;
            }
        }

        private static bool ErrorsContainRegionError(System.Collections.Generic.IEnumerable<IError> errors)
        {
            return ErrorsContain(errors, DeviceError.Domain, (int)DeviceError.Code.RegionError);
        }

        private static bool ErrorsContain(System.Collections.Generic.IEnumerable<IError> errors, string domain, int code)
        {
            return (FindError(errors, domain, code) != null);
        }

        private static IError FindError(System.Collections.Generic.IEnumerable<IError> errors, string domain, int code)
        {
            // Matches on domain and code together; ErrorsContain treats a null result from Find as
            // no match.
            return errors.Find(x => ((x.Domain == domain) && (x.Code == code)));
        }
    }
}
