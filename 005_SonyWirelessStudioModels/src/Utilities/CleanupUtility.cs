using System.Collections;
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// ICleanup オブジェクトに関する処理を定義したユーティリティ クラスです。
  /// </summary>
  internal static class CleanupUtility
  {
    #region Public methods
    /// <summary>
    /// 指定された <paramref name="obj" /> オブジェクトが ICleanup オブジェクトだった場合は、
    /// ICleanup インターフェイスの Cleanup メソッドを呼び出します。
    /// </summary>
    /// <param name="obj">対象オブジェクト</param>
    public static void Cleanup( object obj )
    {
      var cleaup = obj as ICleanup;

      // Objects that do not implement ICleanup, and null, are ignored.
      cleaup?.Cleanup();
    }

    /// <summary>
    /// 指定された <paramref name="e" /> オブジェクトが持つ ICleanup オブジェクトについて、
    /// ICleanup インターフェイスの Cleanup メソッドを呼び出します。
    /// </summary>
    /// <param name="e">対象オブジェクト</param>
    public static void Cleanup( IEnumerable e )
    {
      // Each element is cleaned up separately, so non-ICleanup and null entries are skipped. A
      // null collection throws.
      foreach ( var obj in e )
      {
        CleanupUtility.Cleanup( obj );
      }
    }
    #endregion Public methods
  }
}
