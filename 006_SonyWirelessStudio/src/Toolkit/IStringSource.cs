namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 文字列を提供することを示す。
    /// </summary>
    public interface IStringSource
    {
        /// <summary>
        /// 文字列の値を取得する。
        /// </summary>
        string Value { get; }
    }
}
