/*
 * Wraps a caller-supplied delegate that changes one device property offline as an abortable task.
 * Process runs the delegate once, mapping true to Complete and false to an undefined error. The
 * property name is used only in the log lines written on start and finish, and both constructor
 * arguments are required.
 */
using System;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class SimpleOfflineChangeDevicePropertyTask : AbortableTaskBase<ITaskResult>, IChangeDevicePropertyTask
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Constructors
        public SimpleOfflineChangeDevicePropertyTask(string propertyName, Func<bool> changeValue)
            : base()
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (changeValue == null)
            {
                throw new ArgumentNullException(nameof(changeValue));
            }

            this.PropertyName = propertyName;
            this.ChangeValue = changeValue;
        }
        #endregion

        #region Properties
        private string PropertyName { get; }

        private Func<bool> ChangeValue { get; }
        #endregion

        #region Methods
        protected override ITaskResult Process(bool async)
        {
            // Process does not check for abort itself; once started, the delegate runs to
            // completion.
            if (ChangeValue.Invoke())
            {
                return TaskResultUtility.Create(TaskResultCode.Complete);
            }

            return TaskResultUtility.CreateWithUndefinedError();
        }

        protected override void OnStarting()
        {
            base.OnStarting();

            Log.InfoFormat("{0}", this.PropertyName);
        }

        protected override void OnFinished(bool async)
        {
            // Logged before base cleanup, mirroring OnStarting, which logs after base start-up.
            Log.InfoFormat("{0}", this.PropertyName);

            base.OnFinished(async);
        }
        #endregion
    }
}
