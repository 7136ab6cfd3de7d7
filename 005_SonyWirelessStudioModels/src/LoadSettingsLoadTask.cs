/*
 * Wraps a load process as a task for a device. Execute runs the process synchronously and stores
 * its result code under a lock. Abort forwards to the process only if it implements IAbortable. It
 * has the same shape as LoadSettingsLoadTXTask, except that the process's TargetName is exposed as
 * DeviceName.
 */
namespace Sony.WirelessStudio.Models
{
    using System;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Internal;
    using Sony.WirelessStudio.Toolkit;

    internal class LoadSettingsLoadTask : LoadSettingsInternalTask
    {
        private TaskResultCode resultCode;
        
        internal LoadSettingsLoadTask(ILoadSettingsLoadProcess process)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }
            this.Process = process;
        }

        protected ILoadSettingsLoadProcess Process { get; }
        
        public string DeviceName
        {
            get
            {
                return this.Process.TargetName;
            }
        }

        /// <summary>
        /// Locking on the instance lets a monitoring thread read the code while Execute writes it.
        /// </summary>
        public TaskResultCode ResultCode 
        {
            get
            {
                lock (this)
                {
                    return this.resultCode;
                }
            }
            set
            {
                lock (this)
                {
                    if (this.resultCode == value)
                    {
                        return;
                    }
                    this.resultCode = value;
                }
            }
        }

        public override void Execute()
        {
            this.ResultCode = this.Process.Execute();
        }
        
        public override void Abort()
        {
            (this.Process as IAbortable)?.Abort();
        }
    }
}
