namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    /// <summary>
    /// プロジェクトを読み込む際の「読み込んで送る」1処理に対応するインターフェイス。
    /// LoadSettingTaskで使われる。
    /// </summary>
    internal interface ILoadSettingsLoadProcess
    {
        /// <summary>
        /// 読み込み、送信処理が行われる対象名を取得する。
        /// </summary>
        string TargetName
        {
            // Name of the target that is loaded and sent, used to label results.
            get;
        }

        /// <summary>
        /// 読み込み、送信処理を実施する。
        /// </summary>
        /// <returns>
        /// 処理結果
        /// 本来は例外発生時にスローされ、ここで結果を返すような事はしない…が、
        /// 互換性維持のため旧設計相当の処理結果を返せるようにしておく
        /// </returns>
        TaskResultCode Execute();
    }
}
