using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="ITask" /> オブジェクトを格納するためのクラスです。
  /// 格納されているオブジェクトが存在している間は、
  /// 新しい <see cref="ITask" /> オブジェクトを格納することができません。
  /// </summary>
  /// <typeparam name="TTask"><see cref="ITask" /> から派生するオブジェクトの型</typeparam>
  internal class TaskContainer<TTask> : ITaskContainer
                                   where TTask : class, ITask
  {
    /// <summary>
    /// 実行中のタスクを取得します。
    /// </summary>
    public TTask RunningTask
    {
      get
      {
        lock ( this )
        {
          return this.runningTask;
        }
      }
    }

    /// <summary>
    /// タスクを実行します。
    /// </summary>
    /// <param name="taskExecutor">(任意) タスクを実行するデリゲート。<see cref="RunningTask"/> オブジェクトがない場合に呼ばれます。</param>
    /// <returns>
    /// 正常にタスクを実行した場合は <c>true</c>、
    /// 別のタスクが実行されているので今回のタスクを実行できなかった場合は <c>false</c> を返します。
    /// </returns>
    public bool ExecuteTask( Func<TTask> taskExecutor )
    {
      // 実行中のタスクがないことをチェック
      lock ( this )
      {
        // The check, the start and the store share one lock, so a second caller waits and then
        // finds the first task stored.
        if ( null != this.runningTask )
        {
          return false; // 実行中のタスクがあります。
        }

        // 新規にタスク発生
        TTask task = taskExecutor();
        if ( null == task )
        {
          return false; // タスクが生成されませんでした。
        }

        // 実行中のタスクを保存
        // A task that finishes during construction is never stored, so the container stays free
        // and no release event is raised.
        if ( task.IsRunning )
        {
          this.runningTask = task;
          this.runningTask.Finished += this.RunningTask_Finished;
        }
      }

      return true;
    }

    /// <summary>
    /// 実行中のタスクが終了するまで待ちます。
    /// </summary>
    public void WaitUntilRunningTaskDone()
    {
      var task = this.RunningTask;
      if ( task == null )
      {
        return;
      }

      TaskExtension.WaitUntilDone( task ); // タスクがなくなるまで待つ
    }

    #region Private method
    /// <summary>
    /// 実行中のタスクの終了通知関数
    /// </summary>
    /// <param name="sender">送信者</param>
    /// <param name="e">イベント引数</param>
    private void RunningTask_Finished( object sender, EventArgs e )
    {
      object releasedTask = null;
      lock ( this )
      {
        // タスクの開放とコンテナのクリーンアップ
        this.runningTask.Finished -= this.RunningTask_Finished;
        // Cleanup happens inside the lock, before the field is cleared, so no new task can be
        // stored until the old one is disposed.
        CleanupUtility.Cleanup( this.runningTask );
        releasedTask = this.runningTask;

        // 実行中のタスクを初期化
        this.runningTask = null;
      }

      // タスク開放を通知
      this.RunningTaskReleased?.Invoke( this, new GenericEventArgs<object>( releasedTask ) );
    }
    #endregion

    /// <summary>
    /// 最新のタスクの開放通知イベント
    /// </summary>
    public event EventHandler<GenericEventArgs<object>> RunningTaskReleased;

    /// <summary>
    /// 実行中のタスク
    /// </summary>
    private TTask runningTask;
  }
}
