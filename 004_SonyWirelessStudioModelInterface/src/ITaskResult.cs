using System.Collections.Generic;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The result of a task.
    /// </summary>
    public interface ITaskResult
    {
        /// <summary>
        /// Indicates the result code of a task.
        /// </summary>
        TaskResultCode Code { get; }

        /// <summary>
        /// Indicates the result code of a task.
        /// </summary>
        TaskResultCode ResultCode { get; }

        /// <summary>
        /// Errors date of a task.
        /// </summary>
        IEnumerable<IError> Errors { get; }

        /// <summary>
        /// Detail information of a task result. The type of this value depends on what the task returns as its' result.
        /// </summary>
        object Detail { get; }

        /// <summary>
        /// A list of sub task results.
        /// </summary>
        IEnumerable<ITaskResult> SubTaskResults { get; }
    }

    /// <summary>
    /// This enums defines status of tasks
    /// </summary>
    public enum TaskResultCode
    {
        /// <summary>
        /// A task is not executed yet.
        /// </summary>
        Unstarted,

        /// <summary>
        /// A task is not finished yet.
        /// Obsolete: Use <see cref="Unstarted"/> instead.
        /// </summary>
        NotFinished = Unstarted,

        /// <summary>
        /// A task finished successfully. 
        /// </summary>
        Complete,

        /// <summary>
        /// An error(s) occured in a task. 
        /// </summary>
        Error,

        /// <summary>
        /// A task was aborted.
        /// </summary>
        Aborted,

        /// <summary>
        /// A task was ignored.
        /// </summary>
        Ignored,
    }
}
