using System.Collections.Generic;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using UT = Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="TaskResult"/> 型を作成するヘルパーです。
  /// </summary>
  internal static class TaskResultUtility
  {
    /// <summary>
    /// <see cref="TaskResult"/> を生成します。
    /// </summary>
    /// <param name="resultCode">結果コード</param>
    /// <returns><see cref="TaskResult"/> オブジェクト</returns>
    public static TaskResult Create( TaskResultCode resultCode )
    {
      // Uses only a result code; the error overloads below add errors on top of an Error code.
      return new TaskResult { ResultCode = resultCode };
    }

    /// <summary>
    /// <see cref="TaskResult"/> を生成します。
    /// </summary>
    /// <param name="error">エラーオブジェクト</param>
    /// <returns><see cref="TaskResult"/> オブジェクト</returns>
    public static TaskResult Create( IError error )
    {
      var result = UT.TaskResultUtility.Create( TaskResultCode.Error );
      // A result made from an error always carries the Error code, whatever the error is.
      result.AddError( error );

      return result;
    }

    /// <summary>
    /// <see cref="TaskResult"/> を生成します。
    /// </summary>
    /// <param name="errors">エラーオブジェクトのコレクション</param>
    /// <returns><see cref="TaskResult"/> オブジェクト</returns>
    public static TaskResult Create( IEnumerable<IError> errors )
    {
      var result = UT.TaskResultUtility.Create( TaskResultCode.Error );

      // An empty sequence still gives an Error result, just with no errors attached.
      foreach ( var error in errors )
      {
        result.AddError( error );
      }
      return result;
    }

    /// <summary>
    /// <see cref="TaskResult"/> を生成します。
    /// </summary>
    /// <param name="errorCode">エラーコード</param>
    /// <returns><see cref="TaskResult"/> オブジェクト</returns>
    public static TaskResult Create( CommonError.Code errorCode )
    {
      return TaskResultUtility.Create( ErrorUtility.CreateCommonError( errorCode ) );
    }

    /// <summary>
    /// <see cref="TaskResult"/> を生成します。
    /// </summary>
    /// <param name="errorCode">エラーコード</param>
    /// <param name="additionalInfo">追加情報</param>
    /// <returns><see cref="TaskResult"/> オブジェクト</returns>
    public static TaskResult Create( CommonError.Code errorCode, object additionalInfo )
    {
      return TaskResultUtility.Create( ErrorUtility.CreateCommonError( errorCode, additionalInfo ) );
    }

    /// <summary>
    /// 正体不明のエラーが発生した結果オブジェクトを生成します。
    /// </summary>
    /// <returns>正体不明のエラーが格納された <see cref="TaskResult" /> オブジェクト</returns>
    public static TaskResult CreateWithUndefinedError()
    {
      return TaskResultUtility.Create( CommonError.Code.UndefinedError );
    }

    /// <summary>
    /// <see cref="TaskResult"/> を生成します。
    /// </summary>
    /// <param name="errorCode">エラーコード</param>
    /// <returns><see cref="TaskResult"/> オブジェクト</returns>
    public static TaskResult Create( TXCommonError.Code errorCode )
    {
      return TaskResultUtility.Create( ErrorUtility.CreateTXCommonError( errorCode ) );
    }
  }
}
