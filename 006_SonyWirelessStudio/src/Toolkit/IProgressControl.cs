using System;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// ProgressBarのプロパティ制御を行います。
    /// </summary>
    public interface IProgressControl
    {
        #region プロパティ

        /// <summary>
        /// タスクの進行の状態を取得します。
        /// </summary>
        double Progress { get; set; }

        /// <summary>
        /// ProgressBarと同期して更新されるメッセージの構造を取得します。
        /// </summary>
        Tuple<double, string> ProgressSyncMessage { get; set; }

        /// <summary>
        /// タスクの不確定な進行状態(ぐるぐるバー)の有無を取得します。
        /// </summary>
        bool IsIndeterminate { get; set; }

        #endregion
    }

}
