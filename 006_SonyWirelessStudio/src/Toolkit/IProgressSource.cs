using System;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// ProgressBarのプロパティを公開します。
    /// </summary>
    public interface IProgressSource
    {
        #region プロパティ

        /// <summary>
        /// タスクの進行の状態を取得します。
        /// </summary>
        double Progress { get; }

        /// <summary>
        /// ProgressBarと同期して更新されるメッセージの構造を取得します。
        /// </summary>
        Tuple<double, string> ProgressSyncMessage { get; set; }

        /// <summary>
        /// タスクの不確定な進行状態(ぐるぐるバー)の有無を取得します。
        /// </summary>
        bool IsIndeterminate { get; }

        #endregion
    }

}
