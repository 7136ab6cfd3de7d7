/*
 * Shared PseudoTask instances, each wrapping one TaskResult, for returning a fixed outcome where a
 * task is expected. The error tasks set ResultCode to Error in the object initializer. Each then
 * adds exactly one error through Do, because AddError is a method call that an initializer cannot
 * make.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Constants
{
    internal static class PseudoTaskConstants
    {
        /// <summary>
        /// Every caller gets the same TaskResult object, so whatever it holds is seen by all users
        /// of this field.
        /// </summary>
        public static readonly PseudoTask<ITaskResult> CompleteTask =
            new PseudoTask<ITaskResult>(new TaskResult
            {
                ResultCode = TaskResultCode.Complete
            });
        public static readonly PseudoTask<ITaskResult> UndefinedErrorTask =
            new PseudoTask<ITaskResult>(
                new TaskResult
                {
                    ResultCode = TaskResultCode.Error
                }.Do(x => x.AddError(ErrorUtility.CreateUndefinedError())));
        /// <summary>
        /// UndefinedErrorTask builds its error with CreateUndefinedError and this one with
        /// CreateCommonError and UndefinedError; they are separate objects either way.
        /// </summary>
        public static readonly PseudoTask<ITaskResult> UnspecifiedErrorTask =
            new PseudoTask<ITaskResult>(
                new TaskResult
                {
                    ResultCode = TaskResultCode.Error
                }.Do(x => x.AddError(ErrorUtility.CreateCommonError(CommonError.Code.UndefinedError))));
        public static readonly PseudoTask<ITaskResult> ConnectionErrorTask =
            new PseudoTask<ITaskResult>(
                new TaskResult
                {
                    ResultCode = TaskResultCode.Error
                }.Do(x => x.AddError(ErrorUtility.CreateCommonError(CommonError.Code.ConnectionError))));
        public static readonly PseudoTask<ITaskResult> BusyErrorTask =
            new PseudoTask<ITaskResult>(
                new TaskResult
                {
                    ResultCode = TaskResultCode.Error
                }.Do(x => x.AddError(ErrorUtility.CreateCommonError(CommonError.Code.Busy))));
        /// <summary>
        /// An alias, not a copy: it refers to the same object as UnspecifiedErrorTask. Static
        /// initializers run in text order, so this line must stay below that field, or it would
        /// read null.
        /// </summary>
        public static readonly PseudoTask<ITaskResult> ErrorTask = UnspecifiedErrorTask;
        public static readonly PseudoTask<ITaskResult> IgnoredTask =
            new PseudoTask<ITaskResult>(new TaskResult
            {
                ResultCode = TaskResultCode.Ignored
            });
    }
}
