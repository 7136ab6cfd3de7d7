/*
 * Base for the prepare step of a settings load on one device. Execute first backs up the settings
 * when the device did not start online, then runs the subclass's InternalExecute. After that, if a
 * device check was recorded and failed, it adds UndefinedError to the device's IPAddress property.
 * The helpers ConnectToDevice and CheckDeviceModel write DeviceCheck and DeviceModelCheck into the
 * PrepareResult shared through DeviceInfo, which later stages read.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Reflection;

    using log4net;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Constants;
    using Sony.WirelessStudio.Models.Internal;
    using Sony.WirelessStudio.Models.Utilities;
    using Sony.WirelessStudio.Toolkit;
    using IDevice = Sony.WirelessStudio.Models.Internal.IDevice;

    internal abstract class LoadSettingsPrepareTask : LoadSettingsInternalTask
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public LoadSettingsPrepareTask(LoadSettingsDeviceInfo deviceInfo, RunningMode originalRunningMode)
        {
            if (deviceInfo == null)
            {
                throw new ArgumentNullException("deviceInfo");
            }
            this.DeviceInfo = deviceInfo;
            this.OriginalRunningMode = originalRunningMode;
        }
        
        public LoadSettingsDeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Captured at construction, and used only to decide whether Execute takes a backup.
        /// </summary>
        private RunningMode OriginalRunningMode { get; }

        protected IDevice Device
        {
            get
            {
                return this.DeviceInfo.Device;
            }
        }

        protected LoadSettingsDeviceProfile DeviceProfile
        {
            get
            {
                return this.DeviceInfo.DeviceProfile;
            }
        }

        protected LoadSettingsPrepareResult PrepareResult
        {
            get
            {
                return this.DeviceInfo.PrepareResult;
            }
        }

        public override void Execute()
        {
            Log.InfoFormat("Enter {0}", this.Device);
            // A backup is taken only when the device did not start online.
            if (this.OriginalRunningMode != RunningMode.Online)
            {
                this.BackupSettings();
            }
            this.InternalExecute();
            // A null DeviceCheck means no connection was attempted, so no error is added.
            if (this.PrepareResult.DeviceCheck.HasValue)
            {
                if (!this.PrepareResult.DeviceCheck.Value)
                {
                    this.Device.AddErrorToProperty(DevicePropertyIDs.IPAddress, ErrorConstants.UndefinedError);
                }
            }
            Log.InfoFormat("Leave {0}", this.PrepareResult.DeviceCheck);
        }

        protected abstract void InternalExecute();

        protected abstract void BackupSettings();

        protected virtual ITaskResult ConnectToDevice()
        {
            // The device must also implement ModelInterfaces.IDevice, which differs from the
            // Internal.IDevice alias used here. The call blocks until the connect attempt ends.
            var task = ((Sony.WirelessStudio.ModelInterfaces.IDevice)this.DeviceInfo.Device).ConnectOperation.Execute(null);
            task.WaitUntilDone();
            // Only Complete counts as success. Any other result code records false.
            this.DeviceInfo.PrepareResult.DeviceCheck = task.Result.ResultCode == TaskResultCode.Complete;
            return task.Result;
        }

        protected void CheckDeviceModel()
        {
            // Compares the model in the profile with the connected device's model and records the
            // outcome in DeviceModelCheck.
            var profileDeviceModel = DeviceProfile.DeviceModel;
            var deviceModel = ((Sony.WirelessStudio.ModelInterfaces.IDevice)this.Device).Model;
            var isMatch = profileDeviceModel == deviceModel;
            this.PrepareResult.DeviceModelCheck = isMatch;
            if (!isMatch)
            {
                // A mismatch is reported on the DeviceModel property's error bag. It is skipped
                // without notice if that property has no bag.
                var getErrorBag = ((IDevicePropertyBag)this.Device).GetProperty(DevicePropertyIDs.DeviceModel) as IGetErrorBag;
                var errorBag = getErrorBag?.GetErrorBag();
                errorBag?.AddError(ErrorConstants.UndefinedError);
            }
        }
    }
}
