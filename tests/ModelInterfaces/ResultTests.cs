/*
 * Checks that a task result converts into a result value carrying its errors, and that the shared
 * unspecified-error result is a failure, using two minimal stubs of the error and task-result
 * interfaces.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelInterfaces
{
    public class ResultTests
    {
        /// <summary>
        /// Stub error in the common error domain; only its numeric code changes between uses.
        /// </summary>
        private class Error : IError
        {
            public string Domain => CommonError.Domain;
            public int Code { get; set; }
            public object AdditionalInfo => null;
        }

        private class TaskResult : ITaskResult
        {
            /// <summary>
            /// Code and ResultCode read the same settable value, so each stub sets its outcome
            /// once.
            /// </summary>
            public TaskResultCode Code => ResultCode;
            public TaskResultCode ResultCode { get; set; }
            public IEnumerable<IError> Errors { get; set; }
            public object Detail => null;
            public IEnumerable<ITaskResult> SubTaskResults => null;
        }

        [Fact]
        public void TaskResultBecomesAResultCarryingItsErrors()
        {
            var busy = new Error { Code = (int)CommonError.Code.Busy };
            var failed = new TaskResult { ResultCode = TaskResultCode.Error, Errors = new[] { busy } }.ToResult();
            Assert.True(failed.IsFailure());
            Assert.True(failed.Is(CommonError.Code.Busy));
            Assert.False(failed.Is(CommonError.Code.Timeout));

            // A Complete result with an empty error array has to count as success.
            Assert.True(new TaskResult { ResultCode = TaskResultCode.Complete, Errors = new IError[0] }.ToResult().IsSuccess());
            Assert.True(new Result<IError>(busy).Is(CommonError.Code.Busy));
        }

        [Fact]
        public void SharedUnspecifiedErrorResultIsAFailureCarryingItsError()
        {
            var result = Sony.WirelessStudio.Models.Constants.ResultConstants.SingleUnspecifiedError;
            Assert.True(result.IsFailure());
            Assert.True(result.Is(CommonError.Code.UndefinedError));
        }
    }
}
