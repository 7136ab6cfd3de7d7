/*
 * Changes one transmitter property online through caller-supplied delegates. It sends the command
 * up to SendCommandRetryCount times, 5 by default. After each send it checks up to 5 times, 300 ms
 * apart, whether the device shows the new value. Abort is checked before and after each send and
 * after each wait, and it ends the task with Aborted. When every attempt runs out, a Timeout error
 * is added to the optional error bag and returned. The error bag is public and is not set by any
 * constructor.
 */
using System;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class SimpleOnlineChangeTransmitterPropertyTask : AbortableTaskBase<ModelInterfaces.ITaskResult>, IChangeDevicePropertyTask
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ModelInterfaces.IErrorBagEditor errorBagEditor;

        /// <summary>
        /// Uses no guard and the default of 5 send attempts.
        /// </summary>
        public SimpleOnlineChangeTransmitterPropertyTask(
            string propertyName,
            Func<bool> sendCommand,
            Func<bool> valueIsReflectedOnDevice) :
            this(propertyName, sendCommand, valueIsReflectedOnDevice, null, DefaultSendCommandRetryCount)
        {
        }

        public SimpleOnlineChangeTransmitterPropertyTask(
            string propertyName,
            Func<bool> sendCommand,
            Func<bool> valueIsReflectedOnDevice,
            Func<bool> canSendCommand,
            int sendCommandRetryCount)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            if (sendCommand == null)
            {
                throw new ArgumentNullException("sendCommand");
            }

            if (valueIsReflectedOnDevice == null)
            {
                throw new ArgumentNullException("valueIsReflectedOnDevice");
            }

            this.PropertyName = propertyName;
            this.SendCommand = sendCommand;
            this.ValueIsReflectedOnDevice = valueIsReflectedOnDevice;
            this.CanSendCommand = canSendCommand;
            // The count is not range-checked: zero or less skips the loop, so without an abort the
            // task returns Timeout having sent nothing.
            this.SendCommandRetryCount = sendCommandRetryCount;
        }

        private string PropertyName { get; }

        private Func<bool> SendCommand { get; set; }

        private Func<bool> ValueIsReflectedOnDevice { get; set; }

        private Func<bool> CanSendCommand { get; set; }

        private int SendCommandRetryCount { get; }

        /// <summary>
        /// Expression-bodied, so it returns 5 on every read.
        /// </summary>
        public static int DefaultSendCommandRetryCount => 5;

        /// <summary>
        /// Set from outside after construction; locks on the instance so Process reads a consistent
        /// reference, and null means errors are only returned.
        /// </summary>
        public ModelInterfaces.IErrorBagEditor ErrorBagEditor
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
            // A false guard sends nothing; an undefined error is recorded, if a bag is set, and
            // returned.
            if (this.CanSendCommand != null && !this.CanSendCommand())
            {
                var error = ErrorUtility.CreateUndefinedError();
                ErrorBagEditor?.Add(error);
                return TaskResultUtility.Create(error);
            }

            // Worst case per attempt is 5 checks with a 300 ms sleep after each failure, about 1.5
            // s; with 5 attempts that is about 7.5 s plus send time.
            for (var count = 0; count < this.SendCommandRetryCount; count++)
            {
                if (IsAborted)
                {
                    break;
                }

                // A failed send is only logged and the value is still checked, so an
                // already-applied value completes the task.
                if (!SendCommand())
                {
                    Log.WarnFormat("SendCommand ({0})", PropertyName);
                }

                if (IsAborted)
                {
                    break;
                }

                var result = WaitUntilStatusReflected();
                if (result == WaitResult.Done)
                {
                    return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Complete);
                }

                if (IsAborted)
                {
                    break;
                }
            }

            // Every break above leads here, so an abort always returns Aborted rather than
            // Timeout.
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

        private WaitResult WaitUntilStatusReflected()
        {
            // Example: the value appears on the third check, after two 300 ms sleeps (about 600
            // ms), and Done is returned.
            var count = 5;
            for (var retry = 0; retry < count; retry++)
            {
                // Abort is checked before every check, so at most one 300 ms sleep passes after an
                // abort before Aborted is returned.
                if (IsAborted)
                {
                    return WaitResult.Aborted;
                }

                if (ValueIsReflectedOnDevice())
                {
                    return WaitResult.Done;
                }

                Thread.Sleep(300);
            }

            return WaitResult.Timeout;
        }
    }
}
