/*
 * Wraps a result code with success and failure tests. Successes share one static instance, and
 * each failure from FromBool is a new object.
 */
namespace Sony.WirelessStudio
{
    /// <summary>
    /// <see cref="ICommonResult"/> の既定の実装。
    /// </summary>
    public class CommonResult : ICommonResult
    {
        /// <summary>
        /// 成功を表す結果。
        /// </summary>
        public static readonly CommonResult Succeeded = new CommonResult(CommonResultCode.Succeeded);

        public CommonResult(CommonResultCode code)
        {
            Code = code;
        }

        /// <summary>
        /// 処理結果の状態コード
        /// </summary>
        public CommonResultCode Code { get; }

        /// <summary>
        /// true なら成功、false なら失敗の結果を返す。
        /// </summary>
        public static CommonResult FromBool(bool succeeded) => succeeded ? Succeeded : new CommonResult(CommonResultCode.Failed);

        /// <summary>
        /// Only Succeeded counts as success, so IsFailure is true for any other code.
        /// </summary>
        public bool IsSuccess() => Code == CommonResultCode.Succeeded;

        public bool IsFailure() => !IsSuccess();
    }
}
