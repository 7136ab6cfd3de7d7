/*
 * Generic task for changing one device property online through caller-supplied delegates. It first
 * runs an optional guard delegate, then sends the command once. It then polls a check delegate
 * until the device status shows the new value, within WaitStatusTimeout. A failed guard or a
 * timeout is added to the optional error bag and returned as the result, while an abort returns
 * Aborted without adding an error. OnStarting and OnFinished log the property name around each
 * run.
 */
using System;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class SimpleOnlineChangeDevicePropertyTask : AbortableTaskBase<ModelInterfaces.ITaskResult>, IChangeDevicePropertyTask
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Backing field for ErrorBagEditor; it may be null, so every use goes through a
        /// null-conditional call.
        /// </summary>
        private ModelInterfaces.IErrorBagEditor errorBagEditor;

        /// <summary>
        /// Leaves canSendCommand null, so Process sends the command without a pre-check.
        /// </summary>
        public SimpleOnlineChangeDevicePropertyTask(
            string propertyName,
            Func<bool> sendCommand,
            Func<bool> checkStatusReflected,
            ModelInterfaces.IErrorBagEditor errorBagEditor) :
            this(propertyName, sendCommand, checkStatusReflected, null, errorBagEditor)
        {
        }

        public SimpleOnlineChangeDevicePropertyTask(
            string propertyName,
            Func<bool> sendCommand,
            Func<bool> checkStatusReflected,
            Func<bool> canSendCommand,
            ModelInterfaces.IErrorBagEditor errorBagEditor)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            if (sendCommand == null)
            {
                throw new ArgumentNullException("sendCommand");
            }

            if (checkStatusReflected == null)
            {
                throw new ArgumentNullException("checkStatusReflected");
            }

            this.PropertyName = propertyName;
            this.SendCommand = sendCommand;
            this.CheckStatusReflected = checkStatusReflected;
            // canSendCommand and errorBagEditor may be null; the other three arguments are
            // required.
            this.CanSendCommand = canSendCommand;
            ErrorBagEditor = errorBagEditor;
        }

        private string PropertyName { get; }

        private Func<bool> SendCommand { get; set; }

        private Func<bool> CheckStatusReflected { get; set; }

        private Func<bool> CanSendCommand { get; set; }

        /// <summary>
        /// Starts at DeviceStatusWait.TimeoutInMilliSec; its value is read once when a wait begins,
        /// so a change made during a wait applies only to later waits.
        /// </summary>
        private int waitStatusTimeout = DeviceStatusWait.TimeoutInMilliSec;

        public int WaitStatusTimeout
        {
            get
            {
                // Locks on the instance so a timeout set from another thread is read consistently
                // by Process.
                lock (this)
                {
                    return this.waitStatusTimeout;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.waitStatusTimeout != value)
                    {
                        this.waitStatusTimeout = value;
                    }
                }
            }
        }

        private ModelInterfaces.IErrorBagEditor ErrorBagEditor
        {
            get
            {
                lock (this)
                {
                    return this.errorBagEditor;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.errorBagEditor != value)
                    {
                        this.errorBagEditor = value;
                    }
                }
            }
        }

        protected override ModelInterfaces.ITaskResult Process(bool async)
        {
            // When the guard returns false, no command is sent; an undefined error is recorded in
            // the bag and returned.
            if (this.CanSendCommand != null && !this.CanSendCommand())
            {
                var error = ErrorUtility.CreateUndefinedError();
                ErrorBagEditor?.Add(error);
                return TaskResultUtility.Create(error);
            }

            // A failed send is only logged; the wait still runs, so the task completes if the
            // device already shows the value.
            if (!SendCommand())
            {
                Log.WarnFormat("SendCommand ({0})", this.PropertyName);
            }

            if (WaitUntilStatusIsReflected(CheckStatusReflected))
            {
                return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Complete);
            }

            // The wait returns false for both timeout and abort; IsAborted separates them, and
            // only a timeout is added to the error bag.
            if (IsAborted)
            {
                return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Aborted);
            }

            Log.ErrorFormat("Changing {0} Timeout", this.PropertyName);
            var timeout = ErrorUtility.CreateCommonError(ModelInterfaces.CommonError.Code.Timeout);
            ErrorBagEditor?.Add(timeout);
            return TaskResultUtility.Create(timeout);
        }

        protected override void OnStarting()
        {
            base.OnStarting();
            Log.InfoFormat("{0}", this.PropertyName);
        }

        protected override void OnFinished(bool async)
        {
            Log.InfoFormat("{0}", this.PropertyName);
            base.OnFinished(async);
        }

        /// <summary>
        /// Polls checkReflected every DeviceStatusWait.IntervalInMilliSec until it returns true,
        /// the task is aborted, or WaitStatusTimeout milliseconds pass; only Done yields true.
        /// </summary>
        private bool WaitUntilStatusIsReflected(Func<bool> checkReflected)
        {
            var result = TaskUtility.WaitUntilDone(
                () => checkReflected(),
                () => IsAborted,
                WaitStatusTimeout,
                DeviceStatusWait.IntervalInMilliSec);

            switch (result)
            {
                case WaitResult.Done:
                    return true;
                case WaitResult.Timeout:
                case WaitResult.Aborted:
                    break;
            }

            return false;
        }
    }
}
