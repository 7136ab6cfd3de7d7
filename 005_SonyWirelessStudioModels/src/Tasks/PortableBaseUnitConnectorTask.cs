/*
 * Connects a portable base unit and then each of its receivers as one abortable task. Process
 * marks the unit as running a connect task for the whole run. InternalProcess connects the unit,
 * refreshes receiver information, registers the unit, then connects receivers channel by channel.
 * Each child operation is stored in _runningTask under _syncTask so InternalAbort can abort
 * whatever is running from another thread. The result gathers registration and receiver errors and
 * lists in Detail the devices that became alive during the run; after an abort, OnFinished
 * disconnects the unit and its alive receivers.
 */
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Tasks.ConnectPB;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using GalsaVo;
using System;
using System.Collections.Generic;
using System.Reflection;
using IDeviceStatus = Sony.WirelessStudio.Models.Internal.IDeviceStatus;
using IPortableBaseUnit = Sony.WirelessStudio.Models.Internal.IPortableBaseUnit;
using IDevice = Sony.WirelessStudio.ModelInterfaces.IDevice;
using IDeviceRegistrar = Sony.WirelessStudio.ModelInterfaces.IDeviceRegistrar;
using IReceiver = Sony.WirelessStudio.ModelInterfaces.IReceiver;
namespace Sony.WirelessStudio.Models.Tasks
{
    class PortableBaseUnitConnectorTask : AbortableTaskBase<ITaskResult>
    {
        static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds the child task or updater currently being waited on, or null between steps; it is
        /// read and written only under _syncTask, so InternalAbort sees a consistent value.
        /// </summary>
        private object _runningTask;
        private readonly object _syncTask = new object();

        /// <summary>
        /// Throws for a null unit. The services are fetched from the service locator once here, so
        /// they must be registered before construction; the option is handed unchanged to every
        /// child connect operation.
        /// </summary>
        public PortableBaseUnitConnectorTask(IPortableBaseUnit portableBaseUnit, ConnectDeviceOption? option = null)
        {
            if (portableBaseUnit == null)      
            {
                throw new ArgumentNullException("portableBaseUnit");
            }
            _option = option;
            
            PortableBaseUnit = portableBaseUnit;
            PortableBaseUnitRegistrar = new PortableBaseUnitRegistrar();

			Engine = ServiceLocator.GetInstance<IEngine>();
			DeviceRegistrar = ServiceLocator.GetInstance<IDeviceRegistrar>();
			DeviceRepository = ServiceLocator.GetInstance<IDeviceRepository>();
			OmittedIPAddressRepository = ServiceLocator.GetInstance<IOmittedIPAddressRepository>();
            DeviceBlueprintProvider = ServiceLocator.GetInstance<IDeviceBlueprintProvider>();
        }

		/// <summary>
		/// Null by default; forwarded to the ConnectOperation.Execute call of the unit and of each
		/// receiver.
		/// </summary>
		private ConnectDeviceOption? _option = null;

        /// <summary>
        /// Connection target PB
        /// </summary>
        private IPortableBaseUnit PortableBaseUnit { get; set; }

        /// <summary>
        /// PB and Receivers registrar
        /// </summary>
        private PortableBaseUnitRegistrar PortableBaseUnitRegistrar { get; set; }

		private IEngine Engine { get; set; }
		private IDeviceRegistrar DeviceRegistrar { get; set; }
		private IDeviceRepository DeviceRepository { get; set; }
		private IOmittedIPAddressRepository OmittedIPAddressRepository { get; set; }
        private IDeviceBlueprintProvider DeviceBlueprintProvider { get; set; }

        #region Override members of AbortableTaskBase
        protected override void OnStarting()
        {
            base.OnStarting();

            // Gives UpdateTargetName a detail object to write into, so the status can report which
            // part is currently being connected.
            InternalStatus.Detail = new ConnectDeviceTaskDetailStatus();
        }

        protected override void OnFinished(bool async)
        {
            // An aborted run may leave the unit or some receivers connected, so they are
            // disconnected before the base finishing step runs.
            if (IsAborted)
            {
                DisconnectPBAndReceivers();
            }

            base.OnFinished(async);
        }

        protected override ITaskResult Process(bool async)
        {
            var deviceStatus = PortableBaseUnit.DeviceStatus as IDeviceStatus;

            ITaskResult result;
            try
            {
                // The flag is cleared in finally, so an exception from InternalProcess does not
                // leave the unit marked as connecting.
                deviceStatus.IsRunningConnectTask = true;
                result = InternalProcess();

                // An abort can arrive after InternalProcess has already produced a normal result;
                // in that case the aborted outcome replaces it.
                if (IsAborted)
                {
                    result = TaskResultConstants.Aborted;
                }
			}
			finally
			{
                deviceStatus.IsRunningConnectTask = false;
			}
            return result;
        }
        #endregion

        #region Behavior
        private ITaskResult InternalProcess()
        {
			Log.Debug("ENTER");

			var newlyFoundDevices = new List<IDevice>();
            // Snapshot taken before anything is connected; devices missing from it that end up
            // connected are reported as newly found.
            var originallyAliveDevices = CreateAlivedDevices(PortableBaseUnit);

            // Update target name
            UpdateTargetName(PortableBaseUnit.GetDeviceModelInfo().Name);

            // Connect PB
            var taskResult = ConnectPBAndUpdateReceiver();
            // A failed or aborted unit connect ends the run before registration, and no receiver
            // is touched.
            if (taskResult.ResultCode != TaskResultCode.Complete)
            {
                return taskResult;
            }

            // Get coredevice
            var engineObject = Engine.GetDevice(PortableBaseUnit.CoreDeviceHandle);
            // The handle may no longer resolve, or may resolve to another device kind; both cases
            // are reported as an undefined error.
            if (engineObject == null)
            {
                return TaskResultUtility.CreateWithUndefinedError();
            }
            var coreDevice = engineObject as WseDevicePB;
            if (coreDevice == null)
            {
                Log.Error("The core device is not WseDevicePB");
                return TaskResultUtility.CreateWithUndefinedError();
            }

            // Registration PB
            IError[] additionalErrorInfo = null;
            // Update can fill additionalErrorInfo even when it succeeds; those errors are carried
            // into the result and mark it as Error.
            var result = PortableBaseUnitRegistrar.Update(PortableBaseUnit, coreDevice, ref additionalErrorInfo);
            if (additionalErrorInfo != null)
            {
                // Sets or clears the unit's IP conflict flag from the returned errors; when no
                // error array comes back, the flag is left as it was.
                TryMarkDeviceAsIPAddressConflictDetected(additionalErrorInfo);
            }
            // On failure the registration errors become the whole result, and receivers are not
            // connected.
            if (result == false)
            {
                Log.ErrorFormat("PortableBaseUnitRegistrar.Updatee failed. IPAddress={0} DeviceModel={1}", PortableBaseUnit.IPAddress, PortableBaseUnit.Model);
                return TaskResultUtility.Create(additionalErrorInfo);
            }
            var tt = new TaskResult();
            if (additionalErrorInfo != null && additionalErrorInfo.Length > 0)
            {
                tt.ResultCode = TaskResultCode.Error;
                foreach (var item in additionalErrorInfo)
                {
                    tt.AddError(item);
                }
            }

            // The unit counts as newly found only if registration added no errors and the unit was
            // not alive at the start.
            if (tt.ResultCode != TaskResultCode.Error)
            {
                if (!originallyAliveDevices.Contains(PortableBaseUnit))
                {
                    newlyFoundDevices.Add(PortableBaseUnit);
                }
            }

			// Connect Receivers
            if (IsAborted)
            {
                return TaskResultConstants.Aborted;
            }
            var numOfReceivers = PortableBaseUnit.NumberOfChannels;
			for (var channelIndex = 0; channelIndex < numOfReceivers; ++channelIndex)
            {
                var receiver = PortableBaseUnit.ReceiverAt(channelIndex);
                if (receiver == null)
                {
                    continue;
                }

                // Each channel covers a pair of tuners: channel 0 shows as "tuner 1, 2" and
                // channel 2 as "tuner 5, 6".
                var target = string.Format("tuner {0}, {1}", (channelIndex + 1) * 2 - 1, (channelIndex + 1) * 2);
                UpdateTargetName(target);

                // A receiver failure does not stop the loop; its errors are added to the result
                // and the remaining channels are still tried.
                var connectionResult = ConnectReceiver(receiver);
                if (connectionResult.ResultCode != TaskResultCode.Complete)
                {
                    tt.ResultCode = TaskResultCode.Error;
                    foreach (var item in connectionResult.Errors)
                    {
                        tt.AddError(item);
                    }
                }
				else
				{
                    if (!originallyAliveDevices.Contains(receiver))
                    {
                        Log.DebugFormat("connectedDeviceList.Add(receiver); [{0}]", target);
                        newlyFoundDevices.Add(receiver);
                    }
				}
                // Abort is checked after each receiver, so devices already connected stay
                // connected until OnFinished disconnects them.
                if (IsAborted)
                {
                    return TaskResultConstants.Aborted;
                }
            }
			// Detail stays unset when nothing new became alive.
			if (newlyFoundDevices.Count > 0)
			{
                tt.Detail = newlyFoundDevices;
			}

			Log.Debug("LEAVE");
			// NotFinished means no step marked the result Error, so the run is complete.
			if (tt.Code == TaskResultCode.NotFinished)
			{
				tt.Code = TaskResultCode.Complete;
			}
			return tt;
		}

		/// <summary>
		/// Runs the unit's own connect operation and then PBReceiverInfoUpdater. Each one is stored
		/// in _runningTask while it runs so an abort can reach it, and an abort between or after
		/// them returns Aborted.
		/// </summary>
		private ITaskResult ConnectPBAndUpdateReceiver()
		{
			// Connect PB
			var connectionStatus = PortableBaseUnit.Alive;
			ITask<ITaskResult> task = null;
			// Starting the task and storing it share one lock, so InternalAbort cannot read
			// _runningTask between the two.
			lock (_syncTask)
			{
				task = PortableBaseUnit.ConnectOperation.Execute(_option);
				_runningTask = task;
			}
			// The lock is not held while waiting, so InternalAbort can take it and abort this
			// task.
			task.WaitUntilDone();
			lock (_syncTask)
			{
				_runningTask = null;
			}

			// A non-complete result from the unit's own connect, including its own abort or error,
			// is returned unchanged.
			if (task.Result.ResultCode != TaskResultCode.Complete)
			{
				return task.Result;
			}

			if (IsAborted)
            {
                return TaskResultConstants.Aborted;
            }

			// Update PB Receivers Info.
			PBReceiverInfoUpdater updater = null;
			lock (_syncTask)
			{
				updater = new PBReceiverInfoUpdater(PortableBaseUnit, Engine);
                _runningTask = updater;
			}
			var result = updater.Execute();
			// Cleanup runs right after Execute, whatever Execute returned.
			updater.Cleanup();

			lock (_syncTask)
			{
				_runningTask = null;
			}

			if (IsAborted)
			{
				return TaskResultConstants.Aborted;
			}

			// A failed updater is reported as an undefined error; an abort during the update takes
			// precedence over it.
			if (result == false)
			{
				Log.Error("PBReceiverInfoUpdater.Execute failed");
                return TaskResultUtility.CreateWithUndefinedError();
			}
			return TaskResultConstants.Complete;
		}

		/// <summary>
		/// Connect a receiver
		/// </summary>
		/// <param name="receiver">A receiver to be connected</param>
        private ITaskResult ConnectReceiver(IReceiver receiver)
        {
			// Uses the same store, wait and clear steps as the unit connect; the receiver's result
			// is returned as it is, whether error or aborted.
			ITask<ITaskResult> task;
			lock (_syncTask)
			{
				task = receiver.ConnectOperation.Execute(_option);
				_runningTask = task;
			}
			var result = task.WaitUntilDone().Result;
			lock (_syncTask)
			{
				_runningTask = null;
			}
			return result;
		}

        /// <summary>
        /// Disconnect PB and all receivers
        /// </summary>
		private void DisconnectPBAndReceivers()
        {
            // Only devices that are currently alive are disconnected; each receiver is checked on
            // its own, whatever the unit's state, and empty channels are skipped.
            if (PortableBaseUnit.Alive)
			{
				Engine.Disconnect(PortableBaseUnit.CoreDeviceHandle);
            }

            var numOfReceivers = PortableBaseUnit.NumberOfChannels;
			for (var channelIndex = 0; channelIndex < numOfReceivers; ++channelIndex)
            {
                var receiver = PortableBaseUnit.ReceiverAt(channelIndex);
                if (receiver == null)
                {
                    continue;
                }

                if (receiver.Alive)
                {
					Engine.Disconnect(receiver.CoreDeviceHandle);
                }
            }
        }
		#endregion

		#region IAbortable implementation
		protected override void InternalAbort()
		{
			// The base abort handling runs first. The child is read under the lock but aborted
			// outside it, so the worker thread can still take the lock to clear _runningTask; a
			// null or non-abortable child is skipped.
			base.InternalAbort();
			object task = null;
			lock (_syncTask)
			{
				task = _runningTask;
			}
			(task as IAbortable)?.Abort();
		}
        #endregion

		private void UpdateTargetName(string targetName)
		{
			// Does nothing when the detail is not a ConnectDeviceTaskDetailStatus, for example
			// before OnStarting has set it.
			var detail = InternalStatus.Detail as ConnectDeviceTaskDetailStatus;
			if (detail != null)
			{
				detail.TargetName = targetName;
			}
		}

		private static IError CreateLocalError(PBRegistrationError.Code errorCode, object additionalInfo = null)
		{
			return ErrorUtility.CreateError(PBRegistrationError.Domain, (int)errorCode, additionalInfo);
		}

        private void TryMarkDeviceAsIPAddressConflictDetected(IEnumerable<IError> errors)
        {
			// True only when an IPAddressConflicted error from the device-registration domain is
			// present, so any other error set clears the flag.
			var detected = errors.ContainsError(DeviceRegistrationError.Domain, (int)DeviceRegistrationError.Code.IPAddressConflicted);
			MarkDeviceAsIPAddressConflictDetected(detected);
        }

		private void MarkDeviceAsIPAddressConflictDetected(bool on)
        {
            // The flag is written only when the unit's status implements the internal
            // IDeviceStatus.
            var deviceStatus = PortableBaseUnit.DeviceStatus as IDeviceStatus;
            if (deviceStatus != null)
            {
                deviceStatus.IPAddressConflictDetected = on;
            }
        }

		/// <summary>
		/// Lists the unit and each non-null receiver that is alive at call time; later Contains
		/// checks compare against this list.
		/// </summary>
		private static List<IDevice> CreateAlivedDevices(ModelInterfaces.IPortableBaseUnit pb)
        {
			var list = new List<IDevice>();
            if (pb.Alive)
            {
                list.Add(pb);
            }

			var numOfReceivers = pb.NumberOfChannels;
			for (var channelIndex = 0; channelIndex < numOfReceivers; ++channelIndex)
            {
                var receiver = pb.ReceiverAt(channelIndex);
                if (receiver == null)
                {
                    continue;
                }
                if (receiver.Alive)
                {
                    list.Add(receiver);
                }
            }
			return list;
		}
    }
}
