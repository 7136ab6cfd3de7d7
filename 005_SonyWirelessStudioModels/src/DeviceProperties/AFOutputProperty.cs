/*
 * Exposes a receiver channel's audio output state (Muting or Unmuting) as an editable device
 * property. It decides per receiver model whether the property is enabled or has no function at
 * all, and sends changes to the receiver. ChangeValue screens each request, then builds a task
 * that sends AF_OUTPUT and writes the value into the channel's RxStatus only after the send
 * succeeds; SetValue is its blocking form. Handlers for device, common and channel status
 * notifications mark IsEnabled, IsNoFunction or Value dirty. Marking IsNoFunction dirty also
 * invalidates the available values, because that list is empty when the function is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Toolkit;
using log4net;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Synchronous editing, asynchronous editing, setting loading and load checking all act on the
    /// same AFOutput value held in ReceiverChannelStatus.RxStatus.
    /// </summary>
    class AFOutputProperty : SelectableReceiverChannelPropertyBase<AFOutput>, IDevicePropertyEditor<AFOutput>, IDevicePropertyAsyncEditor<AFOutput>, IDevicePropertyAsyncEditor, IDevicePropertySettingLoader<AFOutput>, IDevicePropertyLoadChecker
    {
        #region Constructors
        public AFOutputProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
        }
        #endregion

        #region IDevicePropertyEditor members
        /// <summary>
        /// Blocking form of ChangeValue with no additional info: it waits on whatever task comes
        /// back and returns at once if none does, so the caller gets no result or error from here.
        /// </summary>
        public void SetValue(AFOutput value)
        {
            var task = ChangeValue(value, null);
            if (task == null)
            {
                return;
            }
            task.WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(AFOutput value, object additionalInfo)
        {
            // Locking here makes the busy check and the task start a single step, so two callers
            // cannot both see no running task and each start one.
            lock (this)
            {
                // Only one change runs at a time; a request arriving while one is in flight gets
                // the busy pseudo-task instead of waiting in a queue.
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                // A disabled property adds an undefined error to the error bag, when one exists,
                // before returning; the unavailable-value case below returns the same task without
                // adding an error.
                if (!IsEnabled)
                {
                    GetErrorBag()?.AddError(ErrorUtility.CreateUndefinedError());
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Asking for the value RxStatus already holds completes at once without contacting
                // the receiver.
                if (ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Copying into locals means the lambdas capture these instances, not whatever the
                // properties hold when the task later runs.
                var comm = ReceiverCommand;
                var channelStatus = ReceiverChannelStatus;
                // Of the three delegates, the first only sends the command, the second checks
                // whether RxStatus already reports the value, and the third sends and, on success,
                // stores the value locally.
                var task = SimpleChangeDevicePropertyTaskCreator.Create(
                                RXPropertyIDs.AFOutput,
                                DeviceStatus.RunningMode,
                                () => comm.AF_OUTPUT(channelStatus.ChannelIndex, value),
                                () => channelStatus.RxStatus.AFOutput == value,
                                () =>
                                {
                                    if (!comm.AF_OUTPUT(channelStatus.ChannelIndex, value))
                                    {
                                        return false;
                                    }
                                    // The local status changes only after the receiver accepted
                                    // the command, so a failed send leaves RxStatus as it was.
                                    channelStatus.RxStatus.AFOutput = value;
                                    return true;
                                },
                                GetErrorBag() as IErrorBagEditor);

                if (task == null)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The task is started inside the callback passed to TaskContainer.ExecuteTask; if
                // ExecuteTask returns false, the caller gets the undefined error task instead of
                // the created one.
                if (!TaskContainer.ExecuteTask(() =>
                {
                    task.ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Uses the same lock as ChangeValue, so a load and a change cannot interleave their
        /// checks.
        /// </summary>
        public ITask<ITaskResult> Load(AFOutput value, object additionalInfo)
        {
            lock (this)
            {
                return SettingLoader_Load(value, additionalInfo, false);
            }
        }
        #endregion

        #region IDevicePropertyLoadChecker members
        /// <summary>
        /// Reports whether a setting load may proceed and, through shouldVerifyValue, whether the
        /// value should still be verified. The order matters: no function blocks loading without
        /// verification, a power switch that is off blocks loading but still asks for verification,
        /// and disabled blocks loading unless ignoreEnabled is set.
        /// </summary>
        public bool CanLoad(bool ignoreEnabled, out bool shouldVerifyValue)
        {
            if (IsNoFunction)
            {
                Log.InfoFormat("Cannot execute because of no function: {0}", PropertyID);
                shouldVerifyValue = false;
                return false;
            }

            if (!IsPowerSwOn)
            {
                shouldVerifyValue = true;
                return false;
            }

            if (!ignoreEnabled && !IsEnabled)
            {
                Log.InfoFormat("Cannot execute because of disabled: {0}", PropertyID);
                shouldVerifyValue = false;
                return false;
            }

            shouldVerifyValue = true;
            return true;
        }
        #endregion

        #region IsEnabled members
        /// <summary>
        /// Unknown models are never enabled. For every listed model, offline mode counts as
        /// enabled, and the online rules differ per model.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch (ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                    return CheckEnabled_DWR_R01D();
                case DeviceModel.DWR_R02D:
                    return CheckEnabled_DWR_R02D();
                case DeviceModel.DWR_R02DN:
                    return CheckEnabled_DWR_R02DN();
                case DeviceModel.DWR_P01DN:
                    return CheckEnabled_DWR_P01DN();
                case DeviceModel.DWR_R03D:
                    return CheckEnabled_DWR_R03D();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Online, the receiver must be alive and report system version 1.26 or later.
        /// </summary>
        private bool CheckEnabled_DWR_R01D()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            if (!SystemVersionIsSuitable_DWR_R01D(ReceiverStatus.SystemVersion))
            {
                return false;
            }

            return true;
        }

        private bool CheckEnabled_DWR_R02D()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            // Same threshold as SystemVersionIsSuitable_DWR_R02D, written inline here.
            if (SystemVersionUtility.LessThan(ReceiverStatus.SystemVersion, 1.06f))
            {
                return false;
            }

            return true;
        }

        private bool CheckEnabled_DWR_R02DN()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            if (SystemVersionUtility.LessThan(ReceiverStatus.SystemVersion, 1.01f))
            {
                return false;
            }

            return true;
        }

        private bool CheckEnabled_DWR_P01DN()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            // This model has no version gate; instead the power switch for this property's channel
            // must be on.
            if (!ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelIndex))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Online, this model needs only a live receiver.
        /// </summary>
        private bool CheckEnabled_DWR_R03D()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region IsNoFunction members
        /// <summary>
        /// True means the property does not exist on the device. P01DN and R03D always have it and
        /// unknown models never do. The other three models lack it only when online, alive and
        /// below their version threshold.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            switch (ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                    return CheckNoFunction_DWR_R01D();
                case DeviceModel.DWR_R02D:
                    return CheckNoFunction_DWR_R02D();
                case DeviceModel.DWR_R02DN:
                    return CheckNoFunction_DWR_R02DN();
                case DeviceModel.DWR_P01DN:
                    return false;
                case DeviceModel.DWR_R03D:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// True only when online and the receiver is alive. Offline or dead receivers are never
        /// judged to lack the function, so their version is not consulted.
        /// </summary>
        private bool CheckNoFunction_Base()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return false;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            return true;
        }

        private bool CheckNoFunction_DWR_R01D()
        {
            if (!CheckNoFunction_Base())
            {
                return false;
            }

            // For example, an online, alive R01D reporting a version below 1.26 is not suitable,
            // so this returns true (no function); at 1.26 or above it returns false.
            if (SystemVersionIsSuitable_DWR_R01D(ReceiverStatus.SystemVersion))
            {
                return false;
            }

            return true;
        }

        private bool CheckNoFunction_DWR_R02D()
        {
            if (!CheckNoFunction_Base())
            {
                return false;
            }

            if (SystemVersionIsSuitable_DWR_R02D(ReceiverStatus.SystemVersion))
            {
                return false;
            }

            return true;
        }

        private bool CheckNoFunction_DWR_R02DN()
        {
            if (!CheckNoFunction_Base())
            {
                return false;
            }

            if (SystemVersionIsSuitable_DWR_R02DN(ReceiverStatus.SystemVersion))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Value members
        /// <summary>
        /// Available values depend on IsNoFunction, so both are refreshed together.
        /// </summary>
        protected override void MakeIsNoFunctionDirtyWithoutLock()
        {
            base.MakeIsNoFunctionDirtyWithoutLock();
            MakeAvailableValuesDirtyWithoutLock();
        }

        protected override AFOutput InvalidValue()
        {
            return AFOutput.Unknown;
        }

        protected override bool ValueIsCurrentValue(AFOutput value)
        {
            return value == ReceiverChannelStatus.RxStatus.AFOutput;
        }

        protected override bool ValuesEqual(AFOutput value1, AFOutput value2)
        {
            return value1 == value2;
        }

        /// <summary>
        /// Falls back to Unmuting. The loop finds its index, writes it to RxStatus and returns that
        /// index; with [Muting, Unmuting] it returns 1. When Unmuting is absent, as in the empty
        /// no-function list, it returns -1 and leaves RxStatus unchanged.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<AFOutput> availableValues)
        {
            int index = 0;
            foreach (var availableValue in availableValues)
            {
                if (availableValue == AFOutput.Unmuting)
                {
                    break;
                }
                ++index;
            }

            if (index >= availableValues.Count)
            {
                return -1;
            }

            ReceiverChannelStatus.RxStatus.AFOutput = availableValues[index];
            return index;
        }

        /// <summary>
        /// Muting comes before Unmuting; AdjustCurrentValue searches this list for Unmuting, so
        /// Unmuting must stay in it whenever the function exists.
        /// </summary>
        protected override List<AFOutput> CreateAvailableValues()
        {
            var newAvailableValues = new List<AFOutput>();
            // With no function the list is empty, which makes AdjustCurrentValue return -1.
            if (IsNoFunction)
            {
                return newAvailableValues;
            }

            newAvailableValues.Add(AFOutput.Muting);
            newAvailableValues.Add(AFOutput.Unmuting);
            return newAvailableValues;
        }

        /// <summary>
        /// Writes only the local status and sends no command, so it cannot fail.
        /// </summary>
        protected override CommonResult SetLocalValue(AFOutput value)
        {
            ReceiverChannelStatus.RxStatus.AFOutput = value;
            return CommonResult.Succeeded;
        }

        /// <summary>
        /// Sends to the receiver for ReceiverChannelIndex and maps the command's bool result to a
        /// CommonResult; it does not touch RxStatus.
        /// </summary>
        protected override CommonResult SendValueToRemove(AFOutput value)
        {
            return CommonResult.FromBool(ReceiverCommand.AF_OUTPUT(ReceiverChannelIndex, value));
        }
        #endregion

        #region Property change handlers
        /// <summary>
        /// Only these device status changes can affect enablement or function; other notifications
        /// are ignored.
        /// </summary>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(DeviceStatus.RunningMode):
                case nameof(DeviceStatus.DeviceModel):
                case nameof(DeviceStatus.Alive):
                case nameof(DeviceStatus.SystemVersion):
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A running mode change re-evaluates only IsEnabled, while model, liveness and version
        /// changes feed both the enabled and the no-function checks.
        /// </summary>
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(DeviceStatus.RunningMode):
                    MakeIsEnabledDirty();
                    break;
                case nameof(DeviceStatus.DeviceModel):
                case nameof(DeviceStatus.Alive):
                case nameof(DeviceStatus.SystemVersion):
                    MakeIsEnabledDirty();
                    MakeIsNoFunctionDirty();
                    break;
            }
        }

        /// <summary>
        /// Both channels' switches are watched regardless of which channel this property serves,
        /// since CheckEnabled_DWR_P01DN reads the switch for ReceiverChannelIndex.
        /// </summary>
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ReceiverCommonStatus.IsPowerSwCH1):
                case nameof(ReceiverCommonStatus.IsPowerSwCH2):
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A power switch change marks only IsEnabled dirty; the no-function checks do not read the
        /// switch.
        /// </summary>
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ReceiverCommonStatus.IsPowerSwCH1):
                case nameof(ReceiverCommonStatus.IsPowerSwCH2):
                    MakeIsEnabledDirty();
                    break;
            }
        }

        /// <summary>
        /// Only the AFOutput field of the channel's RxStatus affects this property's value.
        /// </summary>
        protected override bool ShouldHandleReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ReceiverChannelRxStatus.AFOutput):
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Marks Value dirty so the property picks up a changed AFOutput, whatever path wrote it.
        /// </summary>
        protected override void OnReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ReceiverChannelRxStatus.AFOutput):
                    MakeValueDirty();
                    break;
            }
        }
        #endregion

        #region Private utility methods
        /// <summary>
        /// Each model compares the reported version string through SystemVersionUtility.LessThan
        /// against its own threshold: 1.26 here, 1.06 and 1.01 below.
        /// </summary>
        private static bool SystemVersionIsSuitable_DWR_R01D(string systemVersion)
        {
            if (SystemVersionUtility.LessThan(systemVersion, 1.26f))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared by CheckNoFunction_DWR_R02D; CheckEnabled_DWR_R02D repeats the same 1.06
        /// comparison inline.
        /// </summary>
        private static bool SystemVersionIsSuitable_DWR_R02D(string systemVersion)
        {
            if (SystemVersionUtility.LessThan(systemVersion, 1.06f))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared by CheckNoFunction_DWR_R02DN; CheckEnabled_DWR_R02DN repeats the same 1.01
        /// comparison inline.
        /// </summary>
        private static bool SystemVersionIsSuitable_DWR_R02DN(string systemVersion)
        {
            if (SystemVersionUtility.LessThan(systemVersion, 1.01f))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Private constants
        /// <summary>
        /// Logger keyed to the declaring type; CanLoad uses it to record why a load was refused.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
