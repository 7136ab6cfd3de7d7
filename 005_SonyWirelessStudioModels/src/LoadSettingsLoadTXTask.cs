/*
 * Wraps a load process as a task for a receiver channel. Execute runs the process on the calling
 * thread and stores its result code. Abort forwards to the process only when it implements
 * IAbortable, and otherwise does nothing. ReceiverChannelName passes through the process's
 * TargetName.
 */
namespace Sony.WirelessStudio.Models
{
    using System;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Toolkit;

    internal class LoadSettingsLoadTXTask : LoadSettingsInternalTask
    {
        /// <summary>
        /// Holds the enum's default value until Execute assigns the process's result.
        /// </summary>
        private TaskResultCode resultCode;
        
        internal LoadSettingsLoadTXTask(ILoadSettingsLoadProcess process)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }
            this.Process = process;
        }

        protected ILoadSettingsLoadProcess Process { get; }
        
        public string ReceiverChannelName
        {
            get
            {
                return this.Process.TargetName;
            }
        }

        /// <summary>
        /// Reads and writes lock on the task instance, so another thread can poll the code while
        /// Execute sets it.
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
