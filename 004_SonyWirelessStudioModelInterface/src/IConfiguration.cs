namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// WSFUL の設定情報を設定、取得するための API を提供するインターフェースです。
    /// </summary>
    public interface IConfiguration
    {

        /// <summary>
        /// アプリケーションの動作モードを設定または取得します。
        /// </summary>
        RunningMode RunningMode
        {
            get;
            set;
        }


        /// <summary>
        /// アプリケーションの動作モードを設定または取得します。内部モードを設定するためのプロパティです
        /// </summary>
        RunningMode InternalRunningMode
        {
            // A second, separately settable mode of the same RunningMode type as RunningMode.
            get;
            set;
        }

        /// <summary>
        /// オンラインモードであるかどうかを取得します。
        /// </summary>
        bool OnlineMode
        {
            // Read-only and not set directly through this interface.
            get;
        }

        /// <summary>
        /// 動作モードの状態を設定または取得します。
        /// </summary>
        RunningModeState RunningModeState
        {
            get;
            set;
        }

        /// <summary>
        /// アプリケーションの実行場所を取得します。
        /// </summary>
        Location Location
        {
            get;
        }

        /// <summary>
        /// メッセージログを書き出すルートディレクトリのパスを取得します。
        /// </summary>
        string MessageLogRootDirectoryPath
        {
            // The root path differs from MessageLogDirectoryPath below, so do not use one in place
            // of the other.
            get;
        }

        /// <summary>
        /// メッセージログを書き出すディレクトリのパスを取得します。
        /// </summary>
        string MessageLogDirectoryPath
        {
            get;
        }

        /// <summary>
        /// ユーザーが設定ファイル（*.was）を保存するディレクトリのパスを取得します。
        /// </summary>
        string SettingFileDirectoryPath
        {
            get;
        }

        /// <summary>
        /// 新規プロジェクトの保存ディレクトリのパスを取得します。
        /// </summary>
        string InitialProjectDirectoryPath
        {
            get;
        }

        /// <summary>
        /// A float, so versions must not be written with two-digit minors: 1.10f compares less than
        /// 1.9f.
        /// </summary>
        float DWRR01DMinimunVersion
        {
            get;
        }
    }
}
