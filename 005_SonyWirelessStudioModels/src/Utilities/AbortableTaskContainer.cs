/*
 * Keeps at most one current task and replaces it on request. Starting a new task first moves the
 * current one into an aborting list and aborts it, asynchronously when it implements
 * IAsyncAbortable. It then runs the supplied factory and stores the result only if it is still
 * running. Both slots are guarded by lock(this), while the abort and the factory run outside it.
 * When a stored task raises Finished, the handler unsubscribes, cleans it up and removes it from
 * whichever slot holds it, but raises RunningTaskReleased only for the task that was current.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// 中断可能な <see cref="IAbortableTask" /> オブジェクトを格納するためのクラスです。
  /// 新しいタスクを実行する際は、実行中のタスクを中断します。
  /// </summary>
  /// <typeparam name="TTask"><see cref="IAbortableTask" /> から派生するオブジェクトの型</typeparam>
  internal class AbortableTaskContainer<TTask> : ITaskContainer
                                   where TTask : class, IAbortableTask
  {
    /// <summary>
    /// Initializes a new instance of the AbortableTaskContainer.
    /// </summary>
    internal AbortableTaskContainer()
    {
    }

    /// <summary>
    /// 実行中のタスクを取得します。
    /// </summary>
    internal TTask RunningTask
    {
      get
      {
        // Uses the same monitor as every write, so readers never see a half-done move between
        // slots.
        lock ( this )
        {
          return this.runningTask;
        }
      }
    }

    /// <summary>
    /// 中断中のタスクのリストを取得します。
    /// </summary>
    private List<TTask> AbortingTasks
    {
      get
      {
        // Created lazily. In the shown code every access is already inside lock(this), so creation
        // cannot race. The 5 is only the initial capacity.
        if ( this.abortingTasks == null )
        {
          this.abortingTasks = new List<TTask>( 5 );
        }

        return this.abortingTasks;
      }
    }

    /// <summary>
    /// 実行中のタスクを中断し、新しいタスクを実行します。
    /// </summary>
    /// <param name="taskExecutor">タスクを実行するデリゲート</param>
    /// <returns>
    /// 新しいタスクが生成された場合は <c>true</c>、生成されなかった場合は <c>false</c> を返します。
    /// </returns>
    public bool AbortRunningTaskAndExecuteNewTask( Func<TTask> taskExecutor )
    {
      // 実行中のタスクを中断中のタスクへ移動
      TTask abortingTask = null;
      // The move is one locked step, so a concurrent Task_Finished always finds the task in
      // exactly one of the two slots.
      lock ( this )
      {
        if ( null != this.runningTask )
        {
          abortingTask = this.runningTask;
          this.AbortingTasks.Add( this.runningTask );
          this.runningTask = null;
        }
      }

      // 実行中だったタスクを中断
      if ( null != abortingTask )
      {
        var asyncAbortable = abortingTask as IAsyncAbortable;
        if ( asyncAbortable != null )
        {
          asyncAbortable.AbortAsync();
        }
        else
        {
          ( (IAbortable)abortingTask ).Abort();
        }
      }

      // 新規にタスク発生
      TTask task = taskExecutor();
      // By this point the previous task has already been aborted, so a null result leaves the
      // container empty.
      if ( null == task )
      {
        return false; // タスクが生成されませんでした。
      }

      // 実行中のタスクを保存
      lock ( this )
      {
        // A task that finished inside the factory is neither stored nor subscribed. No release
        // event follows for it, though the method still returns true.
        if ( ( (ITask)task ).IsRunning )
        {
          this.runningTask = task;
          ( (ITask)this.runningTask ).Finished += this.Task_Finished;
        }
      }

      return true;
    }

    /// <summary>
    /// 実行中のタスクが終了するまで待ちます。
    /// </summary>
    public void WaitUntilRunningTaskDone()
    {
      // Only this snapshot is waited for. A task started by another caller during the wait is not.
      var task = this.RunningTask;
      if ( task == null )
      {
        return;
      }

      TaskExtension.WaitUntilDone( task ); // タスクがなくなるまで待つ
    }

    #region Private method
    /// <summary>
    /// タスクの終了通知関数
    /// </summary>
    /// <param name="sender">送信者</param>
    /// <param name="e">イベント引数</param>
    private void Task_Finished( object sender, EventArgs e )
    {
      var task = sender as TTask;
      bool aborted = false;
      lock ( this )
      {
        // タスクの開放
        ( (ITask)task ).Finished -= this.Task_Finished;
        CleanupUtility.Cleanup( task );

        // Reference identity decides the slot. Anything other than the current task is removed
        // from the aborting list, and Remove is a no-op if it is absent.
        if ( this.runningTask == task )
        {
          // 実行中のタスクを初期化
          this.runningTask = null;
        }
        else
        {
          // 中断中のタスクから除去
          this.AbortingTasks.Remove( task );
          aborted = true;
        }
      }

      // 実行中のタスクだった場合のみ開放を通知
      if ( !aborted )
      {
        // Raised outside the lock, so handlers run without holding the container's monitor.
        this.RunningTaskReleased?.Invoke( this, new GenericEventArgs<object>( task ) );
      }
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

    /// <summary>
    /// 中断中のタスク
    /// </summary>
    private List<TTask> abortingTasks;
  }
}
