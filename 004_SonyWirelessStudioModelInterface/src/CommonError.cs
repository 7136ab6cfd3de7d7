using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 共通エラー。
    /// </summary>
    public static class CommonError
    {
        /// <summary>
        /// 共通エラーのドメイン。
        /// </summary>
        public static readonly string Domain = "CommonError";

        /// <summary>
        /// 共通エラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// 不特定のエラー。
            /// </summary>
            UndefinedError,

            /// <summary>
            /// <see cref="Code.UndefinedError"/>と同義。
            /// 既存の関数が使用しているため残している。
            /// 将来削除される可能性がある。
            /// </summary>
            [Obsolete("We do not plan to use this, use UndefinedError instead")]
#pragma warning disable SA1600 // Elements must be documented
            UnspecifiedError = 1,
#pragma warning restore SA1600 // Elements must be documented

            /// <summary>
            /// 接続エラー。
            /// </summary>
            ConnectionError,

            /// <summary>
            /// 制御タイムアウト。
            /// </summary>
            Timeout,

            /// <summary>
            /// デバイスがビジーで制御不可。
            /// </summary>
            Busy,
        }
    }
}
