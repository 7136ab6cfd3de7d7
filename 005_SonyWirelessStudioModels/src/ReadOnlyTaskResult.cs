/*
 * An immutable task outcome made of a result code, a list of errors, an optional detail object and
 * nested sub-task results. The two shorter constructors chain into the full one and supply empty
 * sequences and a null detail.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    internal class ReadOnlyTaskResult : ITaskResult
    {
        public ReadOnlyTaskResult(TaskResultCode code)
            : this(
                code, new IError[] {}, null,
                new ITaskResult[] {})
        {
        }

        public ReadOnlyTaskResult(TaskResultCode code, IEnumerable<IError> errors)
            : this(code, errors, null, new ITaskResult[] {})
        {
        }

        public ReadOnlyTaskResult(TaskResultCode code, IEnumerable<IError> errors, object detail,
            IEnumerable<ITaskResult> subTaskResults)
        {
            // Null sequences are rejected, but empty ones are accepted, and the two short
            // constructors always pass empty arrays.
            if (errors == null)
            {
                throw new ArgumentNullException("errors");
            }

            if (subTaskResults == null)
            {
                throw new ArgumentNullException("subTaskResults");
            }

            Code = code;
            // The sequences are copied into new lists, so later changes to the caller's sequences
            // do not alter this result.
            Errors = new List<IError>(errors);
            Detail = detail;
            SubTaskResults = new List<ITaskResult>(subTaskResults);
        }

        public TaskResultCode Code { get; }

        /// <summary>
        /// Returns Code, so the two names always report the same value.
        /// </summary>
        public TaskResultCode ResultCode
        {
            get { return Code; }
        }

        public IEnumerable<IError> Errors { get; }

        public object Detail { get; }

        public IEnumerable<ITaskResult> SubTaskResults { get; }
    }
}
