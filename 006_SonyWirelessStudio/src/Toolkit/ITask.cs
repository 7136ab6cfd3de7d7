using System;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// バックグランド処理などで状態確認が必要な場面で使用するタスク。
    /// </summary>
    public interface ITask
    {
       #region プロパティ

        /// <summary>
        /// 非同期処理等の状態を取得する。
        /// </summary>
        bool IsRunning { get; }

        #endregion

        #region イベント
        /// <summary>
        /// タスク処理が完了した
        /// </summary>
        event EventHandler Finished;
        #endregion
    }
}
