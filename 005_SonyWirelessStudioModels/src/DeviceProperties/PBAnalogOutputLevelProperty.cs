/*
 * Exposes a portable base unit's analog output level as an editable setting limited to Mic and
 * Line. A change request passes guard checks under a lock and then gets a task built for the
 * current running mode. Offline, the task sends the command and writes the cached common status
 * directly. Online, it sends the command, requests a status refresh and checks that the cached
 * status matches the requested level. Property-changed notifications from the device status and
 * the unit's common status mark the enabled, no-function and value states dirty, so the base class
 * recomputes them.
 */
using System;
using log4net;
using System.Reflection;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class PBAnalogOutputLevelProperty
        : SelectablePortableBaseUnitPropertyBase<AnalogOutputLevel>,
          IDevicePropertyEditor<AnalogOutputLevel>,
          IDevicePropertyAsyncEditor<AnalogOutputLevel>,
          IDevicePropertyAsyncEditor,
          IDevicePropertySettingLoader<AnalogOutputLevel>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public PBAnalogOutputLevelProperty(
            IConfiguration configuration,
            IPortableBaseUnitCommand pbCommand,
            IPortableBaseUnitStatus pbStatus)
            : base(configuration, pbCommand, pbStatus)
        {
            // NOP
        }

        /// <summary>
        /// Blocks until the task returned by ChangeValue finishes, passing null as additionalInfo.
        /// </summary>
        public void SetValue(AnalogOutputLevel value)
        {
            var task = ChangeValue(value, null);
            if (task == null)
            {
                return;
            }
            task.WaitUntilDone();
        }

        /// <summary>
        /// The checks run in a fixed order under the lock. An unavailable value is rejected before
        /// busy is considered, so a bad value reports an unspecified error even while another task
        /// runs. A request for the current value returns a completed task without sending anything.
        /// additionalInfo is not used here.
        /// </summary>
        public ITask<ITaskResult> ChangeValue(AnalogOutputLevel value, object additionalInfo)
        {
            lock (this)
            {
                if (!this.ValueIsAvailable(value))
                {
                    Log.ErrorFormat("Not available : [{0}]", value);
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }
                // Only one task may run at a time through TaskContainer. A second request gets the
                // busy pseudo task rather than waiting in a queue.
                if (this.TaskContainer.RunningTask != null)
                {
                    Log.Error("Busy");
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (!this.IsEnabled)
                {
                    Log.Error("Disabled");
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }
                if (this.ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }
                var task = this.CreateChangeTask(value);
                if (task == null)
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }
                // ExecuteTask takes a factory that starts the task asynchronously and hands it
                // back as the running task. If the container refuses, the caller gets an error
                // task instead of the created one.
                if (!this.TaskContainer.ExecuteTask(() =>
                {
                    (task as IAsyncExecutableTask).ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }
                return task;
            }
        }

        /// <summary>
        /// Delegates to the base loader under the same lock as ChangeValue, so a load and a change
        /// cannot interleave. The false flag is passed on as is.
        /// </summary>
        public ITask<ITaskResult> Load(AnalogOutputLevel value, object additionalInfo)
        {
            lock (this)
            {
                return this.SettingLoader_Load(value, additionalInfo, false);
            }
        }

        /// <summary>
        /// Any running mode other than Offline or Online throws here. CheckEnabled returns false
        /// for such modes, so ChangeValue's enabled check stops them first once IsEnabled has been
        /// recomputed.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTask(AnalogOutputLevel value)
        {
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return this.CreateChangeTaskForOffline(value);
                case RunningMode.Online:
                    return this.CreateChangeTaskForOnline(value);
                default:
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        /// <summary>
        /// With no status feedback offline, the cached level is written directly after the command
        /// succeeds. A failed command leaves the cache unchanged.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOffline(AnalogOutputLevel value)
        {
            var pbCommand = this.PortableBaseUnitCommand;
            var pbStatus = this.PortableBaseUnitStatus;
            return new SimpleOfflineChangeDevicePropertyTask(
                PBPropertyIDs.AnalogOutputLevel,
                () =>
                {
                    if (!pbCommand.ANALOG_OUTPUT_LEVEL(value))
                    {
                        return false;
                    }
                    pbStatus.CommonStatus.AnalogOutputLevel = value;
                    return true;
                });
        }

        /// <summary>
        /// The cache is not written here. The task sends the command and requests a status refresh,
        /// and the second delegate counts the change as done once the cached level equals the
        /// requested one. If GetErrorBag's result is not an IErrorBagEditor, the as cast passes
        /// null.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOnline(AnalogOutputLevel value)
        {
            var pbCommand = this.PortableBaseUnitCommand;
            var pbStatus = this.PortableBaseUnitStatus;
            return new SimpleOnlineChangeDevicePropertyTask(
                PBPropertyIDs.AnalogOutputLevel,
                () =>
                {
                    if (!pbCommand.ANALOG_OUTPUT_LEVEL(value))
                    {
                        return false;
                    }
                    pbCommand.ExecuteStatusRequest();
                    return true;
                },
                () => { return pbStatus.CommonStatus.AnalogOutputLevel == value; },
                this.GetErrorBag() as IErrorBagEditor);
        }

        /// <summary>
        /// Only the PB_01 offers this setting. Online it also needs the device to be alive, and any
        /// other running mode disables it.
        /// </summary>
        protected override bool CheckEnabled()
        {
            if (this.DeviceStatus.DeviceModel != DeviceModel.PB_01)
            {
                return false;
            }
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;
                case RunningMode.Online:
                    return this.DeviceStatus.Alive;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Any model other than the one accepted by CheckEnabled has no function, which also makes
        /// CreateAvailableValues return an empty list.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            return this.DeviceStatus.DeviceModel != DeviceModel.PB_01;
        }

        /// <summary>
        /// Mic is added first, so when AdjustCurrentValue receives this list its Mic fallback index
        /// is 0.
        /// </summary>
        protected override List<AnalogOutputLevel> CreateAvailableValues()
        {
            var result = new List<AnalogOutputLevel>();
            if (this.IsNoFunction)
            {
                return result;
            }
            result.Add(AnalogOutputLevel.Mic);
            result.Add(AnalogOutputLevel.Line);
            return result;
        }

        protected override AnalogOutputLevel InvalidValue()
        {
            return (AnalogOutputLevel)0xff;
        }

        /// <summary>
        /// No device query is made, so the answer is only as fresh as the cached common status.
        /// </summary>
        protected override bool ValueIsCurrentValue(AnalogOutputLevel value)
        {
            return value == this.PortableBaseUnitStatus.CommonStatus.AnalogOutputLevel;
        }

        protected override bool ValuesEqual(AnalogOutputLevel value1, AnalogOutputLevel value2)
        {
            return value1 == value2;
        }

        /// <summary>
        /// When the current level is not among the available values, it falls back to Mic and
        /// writes that into the cached status. With no Mic entry, as on an unsupported model
        /// where the list is empty, it returns -1 and leaves the status unchanged.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<AnalogOutputLevel> availableValues)
        {
            var index = availableValues.FindIndex(x => x == AnalogOutputLevel.Mic);
            if (index == -1)
            {
                return -1;
            }
            this.PortableBaseUnitStatus.CommonStatus.AnalogOutputLevel = AnalogOutputLevel.Mic;
            return index;
        }

        /// <summary>
        /// Writes only the cache and always reports success; no command is sent.
        /// </summary>
        protected override CommonResult SetLocalValue(AnalogOutputLevel value)
        {
            this.PortableBaseUnitStatus.CommonStatus.AnalogOutputLevel = value;
            return CommonResult.Succeeded;
        }

        /// <summary>
        /// Sends the command without touching the cache and turns its boolean result into a
        /// CommonResult.
        /// </summary>
        protected override CommonResult SendValueToRemove(AnalogOutputLevel value)
        {
            return CommonResult.FromBool(this.PortableBaseUnitCommand.ANALOG_OUTPUT_LEVEL(value));
        }

        /// <summary>
        /// Only these three device-status properties feed CheckEnabled and CheckNoFunction, so
        /// every other name is filtered out before OnDeviceStatusPropertyChanged.
        /// </summary>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                case "DeviceModel":
                case "Alive":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// DeviceModel dirties both the enabled and the no-function state because both checks read
        /// it. RunningMode and Alive affect only the enabled state.
        /// </summary>
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                    this.MakeIsEnabledDirty();
                    break;
                case "DeviceModel":
                    this.MakeIsEnabledDirty();
                    this.MakeIsNoFunctionDirty();
                    break;
                case "Alive":
                    this.MakeIsEnabledDirty();
                    break;
            }
        }

        protected override bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "AnalogOutputLevel":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Any write to the cached level marks the value dirty so it is reread, including writes
        /// from the offline task, SetLocalValue and AdjustCurrentValue.
        /// </summary>
        protected override void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "AnalogOutputLevel":
                    this.MakeValueDirty();
                    break;
            }
        }
    }
}
