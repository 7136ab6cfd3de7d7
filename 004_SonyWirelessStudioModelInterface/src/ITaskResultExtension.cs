using System.Linq;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// <see cref="ITaskResult"/>の拡張メソッドを提供する。
    /// </summary>
    public static class ITaskResultExtension
    {
        /// <summary>
        /// これが成功を表わしているかどうかを取得する。
        /// </summary>
        /// <param name="this">これ。</param>
        /// <returns>
        /// <c>true</c>: 成功。
        /// <c>false</c>: 成功ではない。
        /// </returns>
        public static bool IsSuccess(this ITaskResult @this)
        {
            // Only Complete counts as success; every other result code, including any added later,
            // is treated as failure.
            return @this.ResultCode == TaskResultCode.Complete;
        }

        /// <summary>
        /// これが失敗を表わしているかどうかを取得する。
        /// </summary>
        /// <param name="this">これ。</param>
        /// <returns>
        /// <c>true</c>: 失敗。
        /// <c>false</c>: 失敗ではない。
        /// </returns>
        public static bool IsFailure(this ITaskResult @this)
        {
            // Defined as the exact negation of IsSuccess, so the two can never both be true.
            return !IsSuccess(@this);
        }

        /// <summary>
        /// これを、失敗ならそのエラーを持つ <see cref="Result{T}"/> にする (成功なら内容は null)。
        /// </summary>
        public static Result<IError[]> ToResult(this ITaskResult @this)
        {
            return new Result<IError[]>(@this.IsSuccess() ? null : (@this.Errors ?? Enumerable.Empty<IError>()).ToArray());
        }
    }
}
