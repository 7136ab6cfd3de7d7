/*
 * Connects to a receiver through the engine and leaves it monitored once it is alive, has been
 * polled and is supported. InternalProcess follows a fixed order. If the device is not alive, it
 * starts monitoring and waits for it to come alive. It then waits for the engine's first polling,
 * copies device status, waits for a known destination code, rejects an unsupported region or
 * firmware, refreshes transmitter information and starts monitoring. The first-polling handler is
 * attached in OnStarting and removed in OnFinished, and it sets a flag on the shared device status
 * that the wait reads.
 */
using System.Threading;
using log4net;
using GalsaVo;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class ConnectReceiverTask : ConnectDeviceTask
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Constructors
        public ConnectReceiverTask(uint coreDeviceHandle, IDeviceStatus deviceStatus, ConnectDeviceOption? option)
            : base(coreDeviceHandle, deviceStatus, option)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Null when the device status does not also implement IReceiverStatus; the methods below
        /// rely on the cast succeeding.
        /// </summary>
        private IReceiverStatus ReceiverStatus => this.DeviceStatus as IReceiverStatus;
        #endregion

        #region Methods
        protected override void OnStarting()
        {
            base.OnStarting();

            // Subscribing before processing begins means a first-polling event raised while
            // InternalProcess runs reaches the handler.
            Engine.DeviceFirstPolling += this.Engine_DeviceFirstPolling;
        }

        protected override void OnFinished(bool async)
        {
            // Detached before base cleanup, so the handler stops writing to this task's device
            // status once the task has finished.
            Engine.DeviceFirstPolling -= this.Engine_DeviceFirstPolling;

            base.OnFinished(async);
        }

        protected override ITaskResult InternalProcess()
        {
            var isAlive = this.DeviceStatus.Alive;

            Log.InfoFormat("Handle={0} IPAddress={1} Alive={2}", this.CoreDeviceHandle, this.DeviceStatus.IPAddress, isAlive);

            // Only a device that is not yet alive goes through monitoring and the alive wait; a
            // device that is already alive goes straight to the first-polling wait.
            if (isAlive == false)
            {
                if (!MakeDeviceMonitored())
                {
                    return CreateResultForConnectionErrorOrAborted();
                }

                WaitUntilDeviceComesAlive(this.DeviceStatus);
                if (this.IsAborted)
                {
                    return TaskResultConstants.Aborted;
                }

                if (this.DeviceStatus.Alive == false)
                {
                    // The error is logged only when the wait ended for a reason other than abort;
                    // the result helper then reports either case.
                    if (this.IsAborted == false)
                    {
                        Log.ErrorFormat("Alive is false After WaitUntilDeviceComesAlive : {0}", this.DeviceStatus.IPAddress);
                    }
                    return CreateResultForConnectionErrorOrAborted();
                }
            }

            WaitUntilFirstPollingExecuted();
            if (this.IsAborted)
            {
                return TaskResultConstants.Aborted;
            }

            // Copies the engine's current device state into the status objects that the
            // destination-code wait and the support checks read.
            UpdateDeviceStatus();

            if (!WaitUntilDestinationCodeComesValid())
            {
                return CreateResultForConnectionErrorOrAborted();
            }

            if (this.DeviceStatus.Alive == false)
            {
                if (this.IsAborted == false)
                {
                    Log.ErrorFormat("Alive is false After WaitUntilDestinationCodeComesValid : {0}", this.DeviceStatus.IPAddress);
                }

                return CreateResultForConnectionErrorOrAborted();
            }

            if (!CheckDeviceSupported(out IError error))
            {
                // An unsupported device is disconnected from the engine before the support error
                // is returned; a failed disconnect is only logged and does not change the error.
                if (Engine.Disconnect(CoreDeviceHandle) == false)
                {
                    Log.WarnFormat("Disconnect failed : {0}", this.DeviceStatus.IPAddress);
                }

                return TaskResultUtility.Create(error);
            }

            this.ReceiverStatus.UpdateTransmitterInformationsForOnline(this.CoreDeviceHandle);
            if (this.IsAborted) return TaskResultConstants.Aborted;

            // Monitoring is started after the checks and the transmitter refresh, and a failure
            // here is reported like the earlier steps, as a connection error or abort.
            if (Engine.StartMonitor(this.CoreDeviceHandle) == false)
            {
                if (this.IsAborted == false)
                {
                    Log.WarnFormat("StartMonitor after other processes failed : {0}", this.DeviceStatus.IPAddress);
                }

                return CreateResultForConnectionErrorOrAborted();
            }

            if (this.IsAborted) return TaskResultConstants.Aborted;

            return TaskResultConstants.Complete;
        }

        protected override void UpdateDeviceStatus(WseDevice coreDevice)
        {
            // Only receiver-type core devices update receiver state; other device types leave the
            // status unchanged.
            var coreReceiver = coreDevice as WseDeviceDWR;
            if ( coreReceiver != null)
            {
                this.ReceiverStatus.UpdateReceiverStatus(coreReceiver);
            }
        }

        /// <summary>
        /// Checks region first, then version. Each flag on the internal status is cleared once its
        /// check passes, so a later successful connect resets flags left by an earlier failure. The
        /// error is built only for the first failing check.
        /// </summary>
        private bool CheckDeviceSupported(out IError error)
        {
            var receiverStatus = this.ReceiverStatus as Models.Internal.IReceiverStatus;

            if (CheckRegionError(this.DeviceStatus))
            {
                Log.InfoFormat("Region error detected. IPAddress={0}, Model={1}, Destination={2}", this.DeviceStatus.IPAddress, this.ReceiverStatus.DeviceModel, this.ReceiverStatus.DestinationCode);
                receiverStatus.RegionErrorDetected = true;

                var info = new DeviceRegionErrorInfo(this.DeviceStatus.IPAddress, this.ReceiverStatus.CommonStatus.ReceiverName, this.ReceiverStatus.DestinationCode);
                error = ErrorUtility.CreateError(DeviceError.Domain, (int)DeviceError.Code.RegionError, info);
                return false;
            }

            receiverStatus.RegionErrorDetected = false;

            // The version check applies only to the DWR_R01D model, comparing its system version
            // with the configured minimum.
            if (this.DeviceStatus.DeviceModel == DeviceModel.DWR_R01D &&
                SystemVersionUtility.LessThan(this.DeviceStatus.SystemVersion, this.Configuration.DWRR01DMinimunVersion))
            {
                Log.InfoFormat("Unsupported version error. IPAddress={0}, Model={1}, SystemVersion={2}", this.DeviceStatus.IPAddress, this.ReceiverStatus.DeviceModel, this.ReceiverStatus.SystemVersion);
                receiverStatus.UnsupportedVersionDetected = true;

                var info = new DeviceUnsupportedVersionErrorInfo(DeviceModel.DWR_R01D, this.Configuration.DWRR01DMinimunVersion);
                error = ErrorUtility.CreateError(DeviceError.Domain, (int)DeviceError.Code.UnsupportedVersion, info);
                return false;
            }

            receiverStatus.UnsupportedVersionDetected = false;

            error = null;
            return true;
        }

        private static bool CheckRegionError(IDeviceStatus deviceStatus)
        {
            if (deviceStatus as IReceiverStatus == null)
            {
                return false;
            }

            // A status that is not a receiver status never counts as a region error; otherwise any
            // destination code that is not supported is one.
            return CommonUtility.SupportsDestination((deviceStatus as IReceiverStatus).DestinationCode) == false;
        }

        private bool WaitUntilDestinationCodeComesValid()
        {
            // Polls up to 60 times with a 50 ms pause, about three seconds, reading the
            // destination from the engine device again on each pass. The check comes before the
            // first pause, so a code that is already known returns at once.
            for (int i = 0; i < 60; i++)
            {
                lock (this)
                {
                    if (this.ReceiverStatus.DestinationCode != DestinationCode.Unknown)
                    {
                        return true;
                    }
                }

                Thread.Sleep(50);
                if (this.IsAborted) return false;

                var coreDevice = Engine.GetDevice(this.CoreDeviceHandle);
                // If the engine no longer knows the handle, the wait ends as a failure right away
                // instead of running to the timeout.
                if (coreDevice == null)
                {
                    Log.WarnFormat("Handle={0} IPAddress={1}", this.CoreDeviceHandle, this.DeviceStatus.IPAddress);
                    return false;
                }

                var coreReceiver = coreDevice as WseDeviceDWR;
                if (coreReceiver != null)
                {
                    this.ReceiverStatus.DestinationCode = coreReceiver.Destination.FromEngine();
                }
            }

            Log.WarnFormat("Timeout Handle={0} IPAddress={1}", this.CoreDeviceHandle, this.DeviceStatus.IPAddress);
            return false;
        }

        private void Engine_DeviceFirstPolling(object sender, EngineBasicDeviceEventArgs e)
        {
            // The event is raised for any device, so only the one for this task's handle marks
            // first polling as done.
            if (e.Handle == this.CoreDeviceHandle)
            {
                this.DeviceStatus.FirstPollingExecuted = true;
            }
        }
        #endregion
    }
}
