using System;
using System.Threading;
using UT = Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="ITask" /> 型オブジェクトを操作するユーティリティーです。
  /// </summary>
  internal static class TaskUtility
  {
    /// <summary>
    /// <see cref="IAsyncActionTask.WaitUntilDone(Func{bool}, int)" /> で使用しているループを実行します。
    /// </summary>
    /// <param name="checkDone">Wait で使用するチェック用デリゲート</param>
    /// <param name="checkAborted">Abort したかを確認するためのデリゲート。使用しない場合は null。</param>
    /// <param name="timeoutInMilliSec">最大待ち時間</param>
    /// <param name="intervalInMilliSec">インターバル時間</param>
    public static WaitResult WaitUntilDone( Func<bool> checkDone, Func<bool> checkAborted, int timeoutInMilliSec, int intervalInMilliSec = 50 )
    {
      // Integer division sets the number of polls: 1000 / 50 gives 20 polls, about 1 s. A timeout
      // shorter than the interval gives 0 polls and an immediate Timeout, and an interval of 0
      // throws.
      int totalCount = timeoutInMilliSec / intervalInMilliSec;
      for ( int elapsedCount = 0; elapsedCount < totalCount; elapsedCount++ )
      {
        // Completion is checked before abort, so a task that is both done and aborted reports
        // Done.
        if ( checkDone() )
        {
          return WaitResult.Done; // 処理が完了したまで抜ける。
        }

        if ( ( checkAborted != null ) && checkAborted() )
        {
          return WaitResult.Aborted; // Abortしたのですぐに抜ける。
        }

        // The calling thread is blocked while it sleeps; do not call this on the UI thread.
        Thread.Sleep( intervalInMilliSec ); // インターバル時間を待つ
      }

      return WaitResult.Timeout;
    }

    /// <summary>
    /// <see cref="IAsyncActionTask.WaitUntilDone(Func{bool}, int)" /> で使用しているループを実行します。
    /// </summary>
    /// <param name="checkDone">Wait で使用するチェック用デリゲート</param>
    /// <param name="timeoutInMilliSec">最大待ち時間</param>
    /// <param name="intervalInMilliSec">インターバル時間</param>
    public static WaitResult WaitUntilDone( Func<bool> checkDone, int timeoutInMilliSec, int intervalInMilliSec = 50 )
    {
      return WaitUntilDone( checkDone, null, timeoutInMilliSec, intervalInMilliSec );
    }

  }
}
