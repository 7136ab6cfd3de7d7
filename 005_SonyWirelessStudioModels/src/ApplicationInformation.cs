using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// アプリケーションの DLL に定義されているアプリケーション情報を保持するクラスです。
    /// </summary>
    internal class ApplicationInformation : IApplicationInformation
    {
        #region Constructor

        /// <summary>
        /// アプリケーションの DLL に定義されているアプリケーション情報を初期化する。
        /// </summary>
        /// <param name="version">アプリケーション バージョン (メジャー、マイナー、ビルドの各番号こ、リビジョン番号を含む)</param>
        public ApplicationInformation(string version)
        {
            // A null version throws at once, so Version is never null.
            this.Version = version ?? throw new System.ArgumentNullException("version");
        }

        #endregion

        #region IApplicationInformation メンバ

        /// <summary>
        /// アプリケーションのバージョン情報を取得する。
        /// </summary>
        public string Version { get; }

        /// <summary>
        /// アプリケーションの名前を返す。
        /// </summary>
        public string Name { get { return "Wireless Studio"; } }

        #endregion
    }
}
