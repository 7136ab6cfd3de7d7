using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit.Extensions.ForWeakEvent;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using IDevice = Sony.WirelessStudio.Models.Internal.IDevice;

namespace Sony.WirelessStudio.Models
{
    // ----------------------------------------------------------------------
    #region LoadSettingsLoadProcess

    /// <summary>
    /// Represents a processing to load settings.
    /// </summary>
    internal abstract class LoadSettingsLoadProcess : ILoadSettingsLoadProcess
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device">IDevice</param>
        public LoadSettingsLoadProcess(IDevice device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            this.Device = device;
            // A weak subscription keeps the device's event from holding this process alive.
            device.AddWeakEventHandler(nameof(device.AllStatusUpdated), Device_AllStatusUpdated);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the target name.
        /// </summary>
        public abstract string TargetName { get; }

        /// <summary>
        /// Target device.
        /// </summary>
        protected IDevice Device { get; }

        private bool deviceStatusUpdated;

        /// <summary>
        /// Indicates whether the device status is updated.
        /// </summary>
        protected bool DeviceStatusUpdated
        {
            get
            {
                lock (this)
                {
                    return this.deviceStatusUpdated;
                }
            }
            set
            {
                lock (this)
                {
                    // The field is written only when the value actually changes; both the read and
                    // the write take the same lock as the event handler.
                    if (this.deviceStatusUpdated != value)
                    {
                        this.deviceStatusUpdated = value;
                    }
                }
            }
        }

        #endregion

        #region Methods


        /// <summary>
        /// Executes the processing.
        /// </summary>
        public abstract TaskResultCode Execute();

        /// <summary>
        /// Waits until device status is updated.
        /// </summary>
        /// <returns>True when device status is updated, otherwise returns false.</returns>
        protected bool WaitUntilDeviceStatusUpdated(int checkCount = 20, int checkInterval = 50)
        {
            // The total wait is at most checkCount × checkInterval, which is 20 × 50 = 1000 ms by
            // default. The sleep comes before the first check, so the call always waits at least
            // one interval.
            for(var i = 0; i < checkCount; i++)
            {
                Thread.Sleep(checkInterval);
                if (this.DeviceStatusUpdated) return true;
            }
            return false;
        }

        private void Device_AllStatusUpdated(object sender, EventArgs e)
        {
            // This runs on whichever thread raises the device event.
            this.DeviceStatusUpdated = true;
        }
        #endregion
    }

    #endregion

    // ----------------------------------------------------------------------
    #region LoadSettingsLoadPropertyProcess

    /// <summary>
    /// Represents a processing to load a property.
    /// </summary>
    internal abstract class LoadSettingsLoadPropertyProcess
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyID">Property ID.</param>
        public LoadSettingsLoadPropertyProcess(string propertyID)
        {
            if (propertyID == null) throw new ArgumentNullException(nameof(propertyID));

            this.PropertyID = propertyID;
        }

        #endregion

        #region Properties

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets the property ID.
        /// </summary>
        public string PropertyID { get; }

        /// <summary>
        /// Indicates whether load settings for this property was failure.
        /// Returns false if processing is not done.
        /// </summary>
        public virtual bool IsFailure
        {
            get
            {
                // A process that did not run, or was skipped, is not a failure.
                if(this.Result == null)
                {
                    return false;
                }

                if(this.Result.ResultCode == TaskResultCode.Error)
                {
                    return true;
                }

                // An undecided comparison (null) does not count as failure.
                if(this.ValueIsReflected != null)
                {
                    if(!this.ValueIsReflected.Value)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the task processing result.
        /// </summary>
        protected ITaskResult Result { get; private set; }

        /// <summary>
        /// Indicates whether settings are reflected to this property.
        /// Null means that this has not yet decided.
        /// </summary>
        protected bool? ValueIsReflected { get; set; }

        /// <summary>
        /// Error bag editor to flag error or not.
        /// </summary>
        protected IErrorBagEditor ErrorBagEditor { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Execute the processing.
        /// </summary>
        public void Execute(ref bool connectionErrorOccurred)
        {
            // After a connection error, Result stays null, so this property is skipped in
            // verification, error posting and backup.
            if (connectionErrorOccurred) return;

            this.Result = this.InternalExecute();

            // Any result that contains a connection error sets the shared flag, even when
            // ResultCode is not Failure.
            if (this.Result != null && this.Result.Errors.Contains(CommonError.Code.ConnectionError))
            {
                connectionErrorOccurred = true;
            }

            if (this.Result == null)
            {
                Log.InfoFormat("Process was not executed. {0}", this.PropertyID);
                return;
            }
            if (this.Result.ResultCode != TaskResultCode.Complete)
            {
                Log.InfoFormat("Process was not complete. {0}", this.PropertyID);
            }
        }

        /// <summary>
        /// Executes internally.
        /// </summary>
        protected abstract ITaskResult InternalExecute();

        /// <summary>
        /// Verify the result.
        /// </summary>
        public abstract void Verify();

        /// <summary>
        /// Set error to device if necessary.
        /// </summary>
        public virtual void SetErrorToBagIfNecessary()
        {
            if (this.Result == null) return;

            var repError = this.GetRepresentativeError();
            if(repError == null)
            {
                // If the load succeeded but the value read back differs, an UndefinedError is
                // posted instead.
                if (this.ValueIsReflected != null && this.ValueIsReflected.Value == false)
                {
                    repError = ErrorConstants.UndefinedError;
                }
            }

            if (repError != null)
            {
                this.SetErrorToBag(repError);
            }
        }

        /// <summary>
        /// Set error to the device.
        /// </summary>
        /// <param name="error">IError</param>
        protected virtual void SetErrorToBag(IError error)
        {
            this.ErrorBagEditor?.Add(error);
        }

        /// <summary>
        /// Gets the most reasonable error from processing result.
        /// </summary>
        protected IError GetRepresentativeError()
        {
            if (this.Result == null) return null;
            if (this.Result.ResultCode != TaskResultCode.Error) return null;
            // Only the first error is used; others are not posted.
            if (this.Result.Errors.Count() <= 0) return null;

            return this.Result.Errors.ElementAt(0);
        }

        /// <summary>
        /// Replace backup setting as current setting to rollback settings io the device when failure happen.
        /// </summary>
        public virtual void ReplaceBackupSetting(ReceiverSettings backupSettings)
        {
        }

        /// <summary>
        /// Replace backup setting as current setting to rollback settings io the device when failure happen.
        /// </summary>
        public virtual void ReplaceBackupSetting(ReceiverChannelSettings backupSettings)
        {
        }

        /// <summary>
        /// Replace backup setting as current setting to rollback settings io the device when failure happen.
        /// </summary>
        public virtual void ReplaceBackupSetting(PortableBaseUnitSettings backupSettings)
        {
        }
        #endregion
    }

    #endregion

    // ----------------------------------------------------------------------
    #region LoadSettingsLoadStandardPropertyProcess

    /// <summary>
    /// Represents a processing to load a property that can be loaded with
    /// ReceiverDevicePropertyExtension.SetXXXXXXXX set method.
    /// </summary>
    internal class LoadSettingsLoadStandardPropertyProcess<TValue> : LoadSettingsLoadPropertyProcess
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devicePropertyBag">IDevicePropertyBag</param>
        /// <param name="propertyID">string</param>
        /// <param name="value">TValue</param>
        public LoadSettingsLoadStandardPropertyProcess(IDevicePropertyBag devicePropertyBag, string propertyID, TValue value, object additionalInfo = null)
            : base(propertyID)
        {
            if (devicePropertyBag == null) throw new ArgumentNullException(nameof(devicePropertyBag));

            // A missing property, or one of a different value type, leaves DeviceProperty null,
            // and InternalExecute then throws.
            this.DeviceProperty = devicePropertyBag.GetProperty(propertyID) as IDeviceProperty<TValue>;
            this.Value = value;
            this.AdditionalInfo = additionalInfo;
                
            this.ErrorBagEditor = (this.DeviceProperty as IGetErrorBag)?.GetErrorBag() as IErrorBagEditor;
        }

        #endregion

        #region Properties

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Target property.
        /// </summary>
        private IDeviceProperty<TValue> DeviceProperty { get; }

        /// <summary>
        /// Value to load.
        /// </summary>
        private TValue Value { get; }

        /// <summary>
        /// Additional information for this process.
        /// </summary>
        private object AdditionalInfo { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Executes internally.
        /// </summary>
        protected override ITaskResult InternalExecute()
        {
            Log.InfoFormat("Executing process. {0} Value={1}", this.PropertyID, this.Value);
                    
            // IgnoreEnabled comes only from a LoadDevicePropertySettingOption passed in
            // AdditionalInfo; it is false otherwise.
            var ignoreEnabled = (this.AdditionalInfo as LoadDevicePropertySettingOption)?.IgnoreEnabled ?? false;
                        
            var loader = this.DeviceProperty as IDevicePropertyLoadChecker;
            if(loader != null)
            {
                var hasValidValue = false;
                if(!loader.CanLoad(ignoreEnabled, out hasValidValue))
                {
                    // When the property cannot be loaded but already holds a valid value, it
                    // counts as Complete. Otherwise the result is null, which means skipped.
                    return hasValidValue ? TaskResultConstants.Complete : null;
                }
            }
            else
            { 
                if (this.DeviceProperty.IsNoFunction)
                {
                    Log.InfoFormat("Process was not executed because of no function: {0}", this.PropertyID);
                    return null;
                }
                // Disabled properties are skipped unless IgnoreEnabled is set.
                if (ignoreEnabled == false && this.DeviceProperty.IsEnabled == false)
                {
                    Log.InfoFormat("Process was not executed because of disabled: {0}", this.PropertyID);
                    return null;
                }
            }

            return LoadSettingsUtility.LoadSetting<TValue>(this.DeviceProperty, this.Value, this.AdditionalInfo);
        }

        /// <summary>
        /// Verify the result.
        /// </summary>
        public override void Verify()
        {
            if (this.Result != null)
            {
                // object.Equals is used so that null values and boxed value types compare
                // correctly. This reads the value after the status wait.
                this.ValueIsReflected = object.Equals(this.Value, this.DeviceProperty.Value);
                if(this.ValueIsReflected.Value == false)
                {
                    Log.InfoFormat("{0} Value was not reflected.", this.PropertyID);
                }
            }
        }

        /// <summary>
        /// Replace backup setting as current setting to rollback settings io the device when failure happen.
        /// </summary>
        public override void ReplaceBackupSetting(ReceiverSettings backupSettings)
        {
            if (this.ValueIsReflected == null) return;
            // Only a confirmed value is copied into the backup, keyed by property ID.
            if (this.ValueIsReflected.Value) backupSettings.Set(this.PropertyID, this.DeviceProperty);
        }


        /// <summary>
        /// Replace backup setting as current setting to rollback settings io the device when failure happen.
        /// </summary>
        public override void ReplaceBackupSetting(ReceiverChannelSettings backupSettings)
        {
            if (this.ValueIsReflected == null) return;
            if (this.ValueIsReflected.Value) backupSettings.Set(this.PropertyID, this.DeviceProperty);
        }


        /// <summary>
        /// Replace backup setting as current setting to rollback settings io the device when failure happen.
        /// </summary>
        public override void ReplaceBackupSetting(PortableBaseUnitSettings backupSettings)
        {
            if (this.ValueIsReflected == null) return;
            if (this.ValueIsReflected.Value) backupSettings.Set(this.PropertyID, this.DeviceProperty);
        }

        #endregion
    }

    #endregion
}
