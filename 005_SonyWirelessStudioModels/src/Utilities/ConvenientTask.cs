/*
 * Wraps a delegate as a task. TaskBase calls Process, which hands the delegate the async flag and
 * a status object owned by the task. Abort only sets that status's Aborted flag. The delegate must
 * read the flag to stop early; one that never checks it runs to the end.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Toolkit;
using System;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal class ConvenientTask<TTaskResult> : TaskBase<TTaskResult>, IAbortable
        where TTaskResult : ITaskResult
    {
        #region Constructors

        public ConvenientTask(Func<bool, ConvenientTaskStatus, TTaskResult> func)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }
            Func = func;
            TaskStatus = new ConvenientTaskStatus();
        }

        #endregion

        #region Private Properties

        private Func<bool, ConvenientTaskStatus, TTaskResult> Func { get; }
        private ConvenientTaskStatus TaskStatus { get; }

        #endregion

        #region Override Methods of TaskBase

        protected override TTaskResult Process(bool async)
        {
            return Func.Invoke(async, TaskStatus);
        }

        #endregion

        #region Implements IAbortable

        public void Abort()
        {
            TaskStatus.Aborted = true;
        }

        #endregion
    }

    internal class ConvenientTaskStatus
    {
        #region Private Fields

        private bool aborted;

        #endregion

        #region Public Properties

        public bool Aborted
        {
            get
            {
                // Both accessors lock the status object, so a flag set by Abort on one thread is
                // seen by the delegate running on another.
                lock (this)
                {
                    return aborted;
                }
            }
            set
            {
                lock (this)
                {
                    if (aborted == value) return;
                    aborted = value;
                }
            }
        }

        #endregion
    }
}
