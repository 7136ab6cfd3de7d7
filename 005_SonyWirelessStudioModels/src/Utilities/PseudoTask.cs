using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using TK = Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// Pseudo task.
  /// </summary>
  /// <typeparam name="TTaskResult">The type of the task result.</typeparam>
  internal class PseudoTask<TTaskResult> : ITask<TTaskResult>, TK.ITask
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PseudoTask{TTaskResult}"/> class.
    /// </summary>
    /// <param name="taskResult">The task result.</param>
    public PseudoTask( TTaskResult taskResult )
    {
      // A fresh status object is created here; the task never runs, so callers get a finished
      // result immediately while still being handed an ITask.
      this.Status = new TaskStatus();
      this.Result = taskResult;
    }

    #region TK.ITask または ITask[TTaskResult] members

    /// <summary>
    /// タスクが実行中の場合は「真」、実行中ではない場合は「偽」が返ります。
    /// </summary>
    public bool IsRunning => false;


    /// <summary>
    /// Never raised, because the task is already complete when it is built; code that waits on this
    /// event will not be woken.
    /// </summary>
    public event EventHandler Finished;
    public IProgressSource ProgressSource => null;
    #endregion

    /// <summary>
    /// 状態を取得します。
    /// </summary>
    public ITaskStatus Status { get; }

    /// <summary>
    /// 結果を取得します。
    /// </summary>
    public TTaskResult Result { get; }
  }
}
