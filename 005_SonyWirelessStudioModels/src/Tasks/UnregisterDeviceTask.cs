/*
 * Unregisters a device from the engine and then from the device registrar, after first dealing
 * with any automatic connection in progress for it. Process runs three steps in order and stops at
 * the first failure. TryAbortAutoConnect either aborts the auto-connect task or reports Busy.
 * UnregisterCoreDevice asks the engine to unregister the device's core handle, then polls until
 * Engine_DeviceUnregistered sets a shared flag. Finally the registrar drops the device. The engine
 * event is subscribed in OnStarting and detached in OnFinished. Process is sealed, so subclasses
 * change behavior only through its three virtual methods.
 */
using System;
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class UnregisterDeviceTask : TaskBase<ITaskResult>
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public UnregisterDeviceTask(IDevice device)
            : this(device, ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<IDeviceRegistrar>(), ServiceLocator.GetInstance<IAutoDeviceConnector>())
        { }

        public UnregisterDeviceTask(IDevice device, IEngine engine, IDeviceRegistrar deviceRegistrar, IAutoDeviceConnector autoConnector)
        {
            if (device == null) { throw new ArgumentNullException("device"); }
            if (engine == null) { throw new ArgumentNullException("engine"); }
            if (deviceRegistrar == null) { throw new ArgumentNullException("deviceRegistrar"); }
            if (autoConnector == null) { throw new ArgumentNullException("autoConnector"); }

            Device = device;
            Engine = engine;
            DeviceRegistrar = deviceRegistrar;
            AutoDeviceConnector = autoConnector;

            this.CoreTaskFinished = false;
            // IP address and type are copied once at construction and used only for the start log
            // line.
            this.DeviceIPAddress = this.Device.IPAddress;
            this.DeviceType = this.Device.Type;
        }

        protected IDevice Device { get; private set; }

        protected IEngine Engine { get; private set; }

        private IDeviceRegistrar DeviceRegistrar { get; set; }

        protected IAutoDeviceConnector AutoDeviceConnector { get; private set; }

        private bool CoreTaskFinished { get; set; }

        private IPAddress DeviceIPAddress { get; set; }

        private DeviceType DeviceType { get; set; }

        protected sealed override ITaskResult Process(bool async)
        {
            // 接続中の場合、切断。タスク実行中ならAbort。
            ITaskResult abortResult = TryAbortAutoConnect();
            if (abortResult.IsFailure())
            {
                return abortResult;
            }

            // 登録解除処理(コアDLL)
            // ※必ず成功
            ITaskResult engineResult = UnregisterCoreDevice();
            // Any non-Complete engine result, such as the Timeout result, returns before the
            // registrar's Unregister is called, so the device stays in the registrar.
            if (engineResult.ResultCode != TaskResultCode.Complete)
            {
                return engineResult;
            }

            // 登録解除処理(IDeviceRegistrar)
            // ※必ず成功
            if (!this.DeviceRegistrar.Unregister(this.Device))
            {
                Log.Error("DeviceRegistrar.Unregister");
                return TaskResultUtility.CreateWithUndefinedError();
            }

            return TaskResultUtility.Create(TaskResultCode.Complete);
        }

        protected override void OnStarting()
        {
            Log.InfoFormat("IPAddress={0}, DeviceType={1}", DeviceIPAddress, DeviceType);
            base.OnStarting();

            CoreTaskFinished = false;
            Engine.DeviceUnregistered += Engine_DeviceUnregistered;
        }

        protected override void OnFinished(bool async)
        {
            Engine.DeviceUnregistered -= Engine_DeviceUnregistered;
            base.OnFinished(async);
        }

        protected virtual ITaskResult UnregisterCoreDevice()
        {
            // Passes the device's own CoreDeviceHandle; the wait below returns a Timeout result if
            // no DeviceUnregistered event arrives.
            if (!Engine.UnregisterDevice(Device.CoreDeviceHandle))
            {
                Log.ErrorFormat("Engine.UnregisterDevice");
                return TaskResultUtility.CreateWithUndefinedError();
            }
            if (!WaitUntilCoreTaskFinished())
            {
                // コアからのイベント通知を待っていたが、通知が来なかった
                Log.Warn("Timeout: WaitUntilCoreTaskFinished");
                return TaskResultUtility.Create(CommonError.Code.Timeout);
            }

            return TaskResultConstants.Complete;
        }

        private bool WaitUntilCoreTaskFinished()
        {
            // 50 ms x 100: gives up after about 5 seconds
            for (int i = 0; i < 100; i++)
            {
                // lock(this) is shared with Engine_DeviceUnregistered and is not held during each
                // 50 ms sleep, so the handler can set the flag in between.
                lock (this)
                {
                    if (CoreTaskFinished) { return true; }
                }
                System.Threading.Thread.Sleep(50);
            }
            return false;
        }

        private void Engine_DeviceUnregistered(object sender, EngineDeviceRegistrationEventArgs e)
        {
            Log.DebugFormat("Handle={0}, DeviceType={1}", e.Handle, e.DeviceType);
            lock (this)
            {
                // Any DeviceUnregistered event raised while subscribed sets the flag; e.Handle and
                // e.DeviceType are only logged.
                CoreTaskFinished = true;
            }
        }

        private ITaskResult TryAbortAutoConnect()
        {
            // Worked cases: a non-PB device always has AbortTaskFor called and the step completes;
            // a PB device that the auto-connector is currently connecting yields Busy with reason
            // ConnectingDevice; a PB device not being connected proceeds with no abort.
            if (CanAbortAutoConnect())
            {
                // 無条件に自動接続タスクを中止
                AutoDeviceConnector.AbortTaskFor(Device);
                return TaskResultConstants.Complete;
            }

            // 通常の登録解除タスクでは中止しないケース
            if (TargetDeviceIsConnectingAutomatically())
            {
                return TaskResultUtility.Create(CommonError.Code.Busy, new BusyErrorDetail { Reason = BusyErrorReasonType.ConnectingDevice });
            }

            return TaskResultConstants.Complete;
        }

        protected virtual bool CanAbortAutoConnect()
        {
            // PB is the only type the base class never aborts; subclasses may override this.
            if (Device.Type == DeviceType.PB)
            {
                return false;
            }
            return true;
        }

        protected virtual bool TargetDeviceIsConnectingAutomatically()
        {
            // Both sides are typed as interfaces, so == is reference equality: a different object
            // describing the same device does not match.
            return (AutoDeviceConnector.ConnectingDevice == Device);
        }
    }
}
