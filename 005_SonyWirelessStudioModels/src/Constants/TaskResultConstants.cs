/*
 * Shared ReadOnlyTaskResult values. Three carry only a result code: Complete, Aborted and Ignored.
 * The other three carry Error plus one Error entry in the CommonError domain.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Constants
{
    internal static class TaskResultConstants
    {
        public static readonly ReadOnlyTaskResult Complete = new ReadOnlyTaskResult(TaskResultCode.Complete);
        public static readonly ReadOnlyTaskResult Aborted = new ReadOnlyTaskResult(TaskResultCode.Aborted);
        public static readonly ReadOnlyTaskResult Ignored = new ReadOnlyTaskResult(TaskResultCode.Ignored);
        public static readonly ReadOnlyTaskResult UnspecifiedError = new ReadOnlyTaskResult(TaskResultCode.Error, new[] { new Error(CommonError.Domain, (int)CommonError.Code.UndefinedError) });
        /// <summary>
        /// Same content as UnspecifiedError but a separate instance, so only a reference comparison
        /// tells the two apart.
        /// </summary>
        public static readonly ReadOnlyTaskResult UndefinedError = new ReadOnlyTaskResult(TaskResultCode.Error, new[] { new Error(CommonError.Domain, (int)CommonError.Code.UndefinedError) });
        public static readonly ReadOnlyTaskResult ConnectionError = new ReadOnlyTaskResult(TaskResultCode.Error, new[] { new Error(CommonError.Domain, (int)CommonError.Code.ConnectionError) });
    }
}
