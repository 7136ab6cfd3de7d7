/*
 * Produces a debug string for any object, using its IDebugStringFormattable formatting when
 * present and ToString otherwise.
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// デバッグツール用
    /// </summary>
    internal static class DebugUtility
    {
        /// <summary>
        /// オブジェクトのデバッグ用文字列を戻す
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>デバッグ用文字列</returns>
        public static string ToDebugString(object obj)
        {
            // A null argument fails this check and then throws NullReferenceException at ToString.
            if (obj is IDebugStringFormattable)
            {
                return (obj as IDebugStringFormattable).ToDebugString();
            }
            else
            {
                return obj.ToString();
            }
        }
    }
}
