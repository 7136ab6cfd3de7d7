/*
 * Outcome of a set-channel request: success, busy, or any other error.
 */
namespace Sony.WirelessStudio.Models
{
    internal enum RequestSetChannelResult
    {
        Success,     // 成功
        UnspecifiedError,  // それ以外のエラー
        Busy          // 処理中
    }
}
