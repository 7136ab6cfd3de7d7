/*
 * Two outcome values, Succeeded or Failed, held by ICommonResult.Code.
 */
namespace Sony.WirelessStudio
{
    /// <summary>
    /// 処理結果に関する一般的結果コード
    /// </summary>
    public enum CommonResultCode
    {
        Succeeded,
        Failed,
    }
}
