/*
 * Collects a task's outcome: a result code that starts as Complete, an optional detail object, and
 * lists of errors and nested sub-task results. Every accessor and mutator locks on the instance,
 * so updates from several threads don't interleave within one call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class TaskResult : ITaskResult
    {
        private TaskResultCode                        code            = TaskResultCode.Complete;
        private List<IError>                          errors          = new List<IError>();
        private object                                detail          = null;
        private List<ITaskResult>                     subTaskResults  = new List<ITaskResult>();

        public TaskResultCode Code
        {
            get
            {
                lock(this)
                {
                    return this.code;
                }
            }

            set
            {
                lock(this)
                {
                    if(this.code != value)
                    {
                        this.code = value;
                    }
                }
            }
        }

        /// <summary>
        /// ResultCode is a second name for Code; both read and write the same field under the same
        /// lock.
        /// </summary>
        public TaskResultCode ResultCode
        {
            get
            {
                return this.Code;
            }

            set
            {
                this.Code = value;
            }
        }

        public IEnumerable<IError> Errors
        {
            get
            {
                lock(this)
                {
                    // ReadOnlyCollection wraps the live list rather than copying it, so later
                    // AddError or RemoveErrorAt calls show through an Errors value already handed
                    // out; the lock covers only creating the wrapper, not later enumeration.
                    return new ReadOnlyCollection<IError>(this.errors);
                }
            }
        }

        public object Detail
        {
            get
            {
                lock(this)
                {
                    return this.detail;
                }
            }

            set
            {
                lock(this)
                {
                    if(this.detail != value)
                    {
                        this.detail = value;
                    }
                }
            }
        }

        public IEnumerable<ITaskResult> SubTaskResults
        {
            get
            {
                lock(this)
                {
                    // Same live view as Errors: sub-results added or removed later show up in this
                    // collection.
                    return new ReadOnlyCollection<ITaskResult>(this.subTaskResults);
                }
            }
        }

        public void AddError(IError error)
        {
            if(error == null)
            {
                throw new ArgumentNullException("error");
            }

            lock(this)
            {
                errors.Add(error);
            }
        }

        /// <summary>
        /// An index outside 0 to Count-1 makes List.RemoveAt throw ArgumentOutOfRangeException;
        /// later errors shift down by one.
        /// </summary>
        public void RemoveErrorAt(int index)
        {
            lock(this)
            {
                errors.RemoveAt(index);
            }
        }

        public void AddSubTaskResult(ITaskResult subTaskResult)
        {
            if(subTaskResult == null)
            {
                throw new ArgumentNullException("subTaskResult");
            }
            
            lock(this)
            {
                subTaskResults.Add(subTaskResult);
            }
        }

        /// <summary>
        /// Same index rule as RemoveErrorAt, applied to the sub-task results.
        /// </summary>
        public void RemoveSubTaskResultAt(int index)
        {
            lock(this)
            {
                subTaskResults.RemoveAt(index);
            }
        }
    }
}
