namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// アプリケーションケーション情報を取得する際に使う API を提供するインターフェースです。
    /// </summary>
    public interface IApplicationInformation
    {
        /// <summary>
        /// アプリケーションのバージョン情報を取得します。
        /// </summary>
        string Version
        {
            // Exposed read-only; nothing in this interface lets a caller change the version.
            get;
        }

        /// <summary>
        /// アプリケーションの名称を取得します。
        /// </summary>
        string Name
        {
            get;
        }
    }
}
