namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// デバッガビジュアライザで使用する文字列にフォーマットするメソッドを提供することを示す。
    /// </summary>
    public interface IDebugStringFormattable
    {
        /// <summary>
        /// オブジェクトの表現を String に変換する
        /// </summary>
        string ToDebugString();
    }
}
