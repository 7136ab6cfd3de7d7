/*
 * Registers one detected device. It first checks that the device registrar accepts it and that its
 * region is supported, then asks the engine to register its handle. It waits about five seconds
 * for the engine's DeviceRegistered event for that handle, then registers the device with the
 * registrar and tells an internal device it was detected. Any result other than Complete makes
 * Process unregister the handle from the engine. The event handler is attached in OnStarting and
 * removed in OnFinished.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using GalsaVo;
using System;
using System.Net;
using System.Reflection;
using System.Threading;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    ///     機器検出タスクの登録を行うクラス
    /// </summary>
    internal class RegisterDetectedDeviceTask : Utilities.TaskBase<ITaskResult>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Rejects a null blueprint or one whose handle equals InvalidCoreDeviceHandle. The engine
        /// and registrar come from the service locator.
        /// </summary>
        public RegisterDetectedDeviceTask(IDeviceBlueprint deviceBlueprint)
        {
            if (deviceBlueprint == null)
            {
                throw new ArgumentNullException(nameof(deviceBlueprint));
            }

            if (deviceBlueprint.CoreDeviceHandle == CommonConstants.InvalidCoreDeviceHandle)
            {
                throw new ArgumentException("Invalid core device handle");
            }

            DeviceBlueprint = deviceBlueprint;
            Engine = ServiceLocator.GetInstance<IEngine>();
            DeviceRegistrar = ServiceLocator.GetInstance<IDeviceRegistrar>();
        }

        private IDeviceBlueprint DeviceBlueprint { get; }

        private IEngine Engine { get; }

        private IDeviceRegistrar DeviceRegistrar { get; }

        private bool CoreTaskFinished { get; set; }
        #region Tasks.Core.Utilities.TaskBase

        /// <summary>
        ///     タスクの開始直後に呼ばれる。
        /// </summary>
        protected override void OnStarting()
        {
            Log.InfoFormat("IPAddress={0}, DeviceType={1}, DeviceModel={2}",
                DeviceBlueprint.IPAddress, DeviceBlueprint.DeviceType, DeviceBlueprint.DeviceModel);

            base.OnStarting();

            // Reset before subscribing, so only a DeviceRegistered event from this run can end the
            // wait.
            CoreTaskFinished = false;
            Engine.DeviceRegistered += Engine_DeviceRegistered;
        }

        /// <summary>
        ///     タスクの終了直前に呼ばれる。
        /// </summary>
        /// <param name="async"></param>
        protected override void OnFinished(bool async)
        {
            Engine.DeviceRegistered -= Engine_DeviceRegistered;
            base.OnFinished(async);
        }

        /// <summary>
        ///     タスク処理を行う。
        /// </summary>
        /// <param name="async">非同期の場合は<see langword="true"/>、そうでなければ<see langword="false"/></param>
        /// <returns>タスクの結果</returns>
        protected override ITaskResult Process(bool async)
        {
            ITaskResult result = ProcessRegister();

            // This covers every failure, including the precheck failures that happen before the
            // engine was asked to register the device.
            if (result.ResultCode != TaskResultCode.Complete)
            {
                Engine.UnregisterDevice(DeviceBlueprint.CoreDeviceHandle);
            }

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     Core側の完了待ち
        /// </summary>
        /// <returns>coreタスクが完了するとtrue、5秒経過してもcoreタスクが完了しなければfalse</returns>
        private bool WaitUntilCoreTaskFinished()
        {
            // 100 tries with a 50 ms sleep each give a limit of about 5 seconds.
            for (int i = 0; i < 100; i++)
            {
                lock (this)
                {
                    if (CoreTaskFinished)
                    {
                        return true;
                    }
                }

                Thread.Sleep(50);
            }

            return false;
        }

        private ITaskResult ProcessRegister()
        {
            var result = CheckRegisterability(DeviceBlueprint.CoreDevice as WseDevice);
            if (result.ResultCode != TaskResultCode.Complete)
            {
                return result; // 強制的に登録できない場合
            }

            if (!Engine.RegisterDevice(DeviceBlueprint.CoreDeviceHandle))
            {
                Log.Error("Engine.RegisterDevice failed");
                return TaskResultUtility.CreateWithUndefinedError();
            }

            // RegisterDevice()がブロッキングメソッドでない可能性があるため、完了待ちを行う
            if (!WaitUntilCoreTaskFinished())
            {
                Log.Warn("WaitUntilCoreTaskFinished timeout");
                return TaskResultUtility.Create(CommonError.Code.Timeout);
            }

            IError error = null;
            // When the registrar returns no device, the out error is passed into the task result.
            var device = DeviceRegistrar.Register(DeviceBlueprint, out error);
            if (device == null)
            {
                Log.Error("DeviceRegistrar.Register");
                return TaskResultUtility.Create(error);
            }
            // Only internal devices are notified. Other device types are registered without the
            // call.
            if (device is Internal.IDevice)
            {
                (device as Internal.IDevice).OnDetected();
            }

            return TaskResultConstants.Complete;
        }

        private ITaskResult CheckRegisterability(WseDevice coreDevice)
        {
            // ログは完了待ち中なのでタスク開始後にする
            Log.InfoFormat("Registering Handle={0} IPAddress={1} DeviceType={2} DeviceModel={3}",
                coreDevice.Handle, DeviceBlueprint.IPAddress, DeviceBlueprint.DeviceType, DeviceBlueprint.DeviceModel);

            LogReceiverDestination(coreDevice);

            IError error;
            // The registrar check runs before the region check, so a device rejected by the
            // registrar is never checked for region.
            if (!DeviceRegistrar.CanRegister(DeviceBlueprint, out error))
            {
                Log.WarnFormat("DeviceRegistrar.CanRegister: error={0}", error);

                // 子機も全てログ出ししておく。子機の登録状況を確認できるようにするために
                int nChildren = DeviceBlueprint.NumberOfChildren;
                // Each child blueprint is logged by index so that the registration state of every
                // child can be seen.
                for (int i = 0; i < nChildren; i++)
                {
                    IDeviceBlueprint child = DeviceBlueprint.ChildAt(i);
                    Log.WarnFormat("DeviceRegistrar.CanRegister: Child[{0}] IPAddress={1}, DeviceType={2}, DeviceModel={3}",
                        i, child.IPAddress, child.DeviceType, child.DeviceModel);
                }

                return TaskResultUtility.Create(error);
            }

            //リージョンエラーのチェック
            if (CheckRegionError(coreDevice))
            {
                var regionErrorInfo = CreateRegionErrorInfo(coreDevice);
                var regionError = ErrorUtility.CreateError(DeviceError.Domain, (int)DeviceError.Code.RegionError, regionErrorInfo);
                Log.WarnFormat("CheckRegionError Error={0}", regionError);
                return TaskResultUtility.Create(regionError);
            }

            return TaskResultConstants.Complete;
        }


        /// <summary>
        ///     リージョンエラーのチェック
        /// </summary>
        /// <param name="coreDevice">エンジンから発見したデバイス</param>
        /// <returns>リージョンエラーの有無</returns>
        private bool CheckRegionError(object coreDevice)
        {
            // Only DWR and PB devices can fail the region check. Every other device type passes.
            if ((coreDevice is WseDeviceDWR) == false && (coreDevice is WseDevicePB) == false)
            {
                return false;
            }

            if (coreDevice is WseDeviceDWR)
            {
                // A DWR device fails when its converted destination code is not supported.
                DestinationCode destinationCode = TypeConverter.FromEngine((coreDevice as WseDeviceDWR).Destination);
                if (CommonUtility.SupportsDestination(destinationCode) == false)
                {
                    return true;
                }
            }
            else if (coreDevice is WseDevicePB)
            {
                // A PB device is accepted only when the configured location is Japan, whatever
                // the device itself reports.
                var location = ServiceLocator.GetInstance<IConfiguration>().Location;
                if (location != Location.Japan)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     リージョンエラー発生情報を取得します。
        /// </summary>
        /// <param name="coreDevice">エンジンから発見したデバイス</param>
        /// <returns>リージョンエラー発生情報</returns>
        private IDeviceRegionErrorInfo CreateRegionErrorInfo(object coreDevice)
        {
            // Called only after CheckRegionError returned true, so coreDevice is a DWR or PB
            // device here. An IP address that cannot be parsed becomes 0.0.0.0. A PB device
            // reports destination 0.
            if (coreDevice is WseDeviceDWR)
            {
                WseDeviceDWR destination = coreDevice as WseDeviceDWR;
                IPAddress ipAddress;
                if (!IPAddress.TryParse(destination.IPAddress, out ipAddress))
                {
                    ipAddress = new IPAddress(0);
                    Log.WarnFormat("IPAddress.TryParse error {0}", destination.IPAddress);
                }

                return new DeviceRegionErrorInfo(ipAddress, destination.CommonStatus.RECEIVER_NAME, TypeConverter.FromEngine(destination.Destination));
            }
            else if (coreDevice is WseDevicePB)
            {
                WseDevicePB destination = coreDevice as WseDevicePB;
                IPAddress ipAddress;
                if (!IPAddress.TryParse(destination.IPAddress, out ipAddress))
                {
                    ipAddress = new IPAddress(0);
                    Log.WarnFormat("IPAddress.TryParse error {0}", destination.IPAddress);
                }

                return new DeviceRegionErrorInfo(ipAddress, destination.CommonStatus.PB_NAME, 0);
            }

            return null;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Events for other handles are ignored, so only the registration of this blueprint's
        /// device ends the wait.
        /// </summary>
        private void Engine_DeviceRegistered(object sender, EngineDeviceRegistrationEventArgs e)
        {
            Log.DebugFormat("Enter: Handle={0}, DeviceType={1}", e.Handle, e.DeviceType);

            if (e.Handle == DeviceBlueprint.CoreDeviceHandle)
            {
                CoreTaskFinished = true;
            }
        }

        #endregion

        /// <summary>
        /// Log of receiver's destination
        /// </summary>
        /// <param name="coreDevice"></param>
        private void LogReceiverDestination(WseDevice coreDevice)
        {
            // Only DWR devices are logged, with their destination written as an integer.
            if (coreDevice.Type == TypeOfDevice.DWR)
            {
                Log.InfoFormat("IPAddress={0} Model={1} Destination={2}", coreDevice.IPAddress, coreDevice.Model, (int)(coreDevice as WseDeviceDWR).Destination);
            }
        }
    }
}
