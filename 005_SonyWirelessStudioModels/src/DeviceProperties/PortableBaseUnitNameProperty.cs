/*
 * Exposes the name of a PB_01 portable base unit as an editable device property, together with a
 * DisplayName built from that name and the device's IP address. ChangeValue checks its input under
 * a lock, then builds an offline or online task and starts it through the TaskContainer. The
 * offline task writes the new name straight into the common status, while the online one sends
 * PB_NAME, requests a fresh status and checks the reported name against the request. Load instead
 * sends PB_NAME at once and answers with a ready-made pseudo task. For any other model the
 * property has no function, reads as an empty string and is disabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class PortableBaseUnitNameProperty : StandardPortableBaseUnitPropertyBase<String>, IDeviceNameProperty, IDevicePropertyEditor<String>, IDevicePropertyAsyncEditor<String>, IDevicePropertySettingLoader<String>
    {
        public PortableBaseUnitNameProperty(IConfiguration configuration, IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus)
            : base(configuration, pbCommand, pbStatus)
        {
        }

        /// <summary>
        /// Empty when the model has no function; otherwise both the name and the IP address go to
        /// DeviceUtility.GetDisplayName.
        /// </summary>
        public String DisplayName
        {
            get
            {
                if (IsNoFunction)
                {
                    return String.Empty;
                }
                return Models.Utilities.DeviceUtility.GetDisplayName(this.Value, this.DeviceStatus.IPAddress);
            }
        }

        /// <summary>
        /// Blocks until the task from ChangeValue is done; a null task returns without waiting.
        /// </summary>
        public void SetValue(String value)
        {
            var task = this.ChangeValue(value, null);
            if (task == null)
            {
                return;
            }
            task.WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(String value, object additionalInfo)
        {
            lock (this)
            {
                // Null is refused before any other check with an unspecified error; an empty
                // string is not refused here.
                if (value == null)
                {
                    Log.Error("Not available : null");
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }
                if (this.TaskContainer.RunningTask != null)
                {
                    Log.Error("Busy");
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (this.IsEnabled == false)
                {
                    Log.Error("Disabled");
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }
                // An unchanged name completes at once without sending a command.
                if (this.Value == value)
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                // CreateChangeTask picks the task by running mode and throws for any mode other
                // than Offline or Online.
                var task = this.CreateChangeTask(value);
                if (task == null)
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                if (this.TaskContainer.ExecuteTask(() =>
                    {
                        (task as Models.Utilities.IAsyncExecutableTask).ExecuteAsync();
                        return task;
                    }) == false)
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Unlike ChangeValue, Load needs online mode, skips the equality check and sends PB_NAME
        /// synchronously while holding the lock; a failed send gives ConnectionErrorTask, and no
        /// status is written or requested.
        /// </summary>
        public ITask<ITaskResult> Load(String value, object additionalInfo)
        {
            lock (this)
            {
                if (value == null)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                if (this.DeviceStatus.OnlineMode == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (this.IsEnabled == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (this.PortableBaseUnitCommand.PB_NAME(value) == false)
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                return PseudoTaskConstants.CompleteTask;
            }
        }

        private ITask<ITaskResult> CreateChangeTask(String value)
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
        /// Offline, the name goes into the common status only after PB_NAME succeeds, so the status
        /// matches what was sent.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOffline(String value)
        {
            var pbCommand = this.PortableBaseUnitCommand;
            var pbStatus = this.PortableBaseUnitStatus;

            return new SimpleOfflineChangeDevicePropertyTask
            (
                PBPropertyIDs.PBName,
                () =>
                {
                    if (pbCommand.PB_NAME(value) == false)
                    {
                        return false;
                    }
                    pbStatus.CommonStatus.PBName = value;
                    return true;
                }
            );
        }

        /// <summary>
        /// Online, a successful PB_NAME is followed by a status request; the task also gets a check
        /// that the reported PBName equals the request, plus the error bag when it implements
        /// IErrorBagEditor.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOnline(String value)
        {
            var pbCommand = this.PortableBaseUnitCommand;
            var pbStatus = this.PortableBaseUnitStatus;

            return new SimpleOnlineChangeDevicePropertyTask
            (
                PBPropertyIDs.PBName,
                () =>
                {
                    if(pbCommand.PB_NAME(value) == false)
                    {
                        return false;
                    }
                    pbCommand.ExecuteStatusRequest();
                    return true;
                },
                () => pbStatus.CommonStatus.PBName == value,
                this.GetErrorBag() as IErrorBagEditor
            );
        }

        /// <summary>
        /// Only PB_01 can be enabled: offline always, online only while the device is alive, and
        /// never in any other running mode.
        /// </summary>
        protected override Boolean CheckEnabled()
        {
            if(this.DeviceStatus.DeviceModel != DeviceModel.PB_01)
            {
                return false;
            }

            switch(this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;
                case RunningMode.Online:
                    return this.DeviceStatus.Alive;
                default:
                    return false;
            }
        }

        protected override Boolean CheckNoFunction()
        {
            return (this.DeviceStatus.DeviceModel != DeviceModel.PB_01);
        }

        /// <summary>
        /// GetValue never returns null, because no function and a missing name both read as an
        /// empty string.
        /// </summary>
        protected override String GetValue()
        {
            if (IsNoFunction)
            {
                return String.Empty;
            }
            var name = this.PortableBaseUnitStatus.CommonStatus.PBName;
            if (name == null)
            {
                return String.Empty;
            }
            return name;
        }

        protected override Boolean ValuesEqual(String value1, String value2)
        {
            return (value1 == value2);
        }

        /// <summary>
        /// DisplayName has no dirty flag of its own, so it is raised whenever Value is among the
        /// raised names; an IPAddress change reaches it by dirtying Value.
        /// </summary>
        protected override void RaiseAllProperties(ISet<String> propertyNames)
        {
            base.RaiseAllProperties(propertyNames);

            if(propertyNames.Contains("Value") == true)
            {
                this.RaisePropertyChanged("DisplayName");
            }
        }

        protected override Boolean ShouldHandleDeviceStatusPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                case "IPAddress":
                case "DeviceModel":
                case "Alive":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// RunningMode and Alive only affect enablement, IPAddress dirties the value that
        /// DisplayName depends on, and DeviceModel affects both enablement and the no-function
        /// state.
        /// </summary>
        protected override void OnDeviceStatusPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                    this.MakeIsEnabledDirty();
                    break;
                case "IPAddress":
                    this.MakeValueDirty();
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

        protected override Boolean ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(String propertyName)
        {
            switch(propertyName)
            {
                case "PBName":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A reported PBName change dirties Value, which in turn lets DisplayName be raised again.
        /// </summary>
        protected override void OnPortableBaseUnitCommonStatusPropertyChanged(String propertyName)
        {
            switch(propertyName)
            {
                case "PBName":
                    this.MakeValueDirty();
                    break;
            }
        }

        /// <summary>
        /// Static logger named after the declaring type; only the rejections in ChangeValue are
        /// logged.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "ロギングで使用するため。")]
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
