/*
 * Clears chart data in one of two ways. A running capture task is reset, optionally to a given
 * time. Otherwise the engine's DWR status log is cleared and each material implementing the
 * internal IRFChartMaterial clears its own content.
 */
using Sony.WirelessStudio.Models.Internal;
using UT = Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="RFChartGrapherViewModel"/> 型に関連するヘルパー メソッドを定義します。
  /// </summary>
  internal static class RFChartGrapherUtility
  {

    #region グラフコントローラー関連です。

    /// <summary>
    /// <see cref="IRFChartContent.IsDirty"/> のチェックはしません。
    /// </summary>
    internal static void ClearAllContents( IRFChartMaterialsSource materialsSource, 
      IEngine engine, RFChartGrapherCaptureTask captureTask, 
      RFChartTime? captureResetTime = null )
    {

      // A null or stopped capture task falls through to direct clearing.
      if ( ( captureTask != null ) && captureTask.IsRunning ) 
      {
        captureTask.Reset( captureResetTime );
      }
      else
      {
        engine.gr_ClearDWRStatusLog();

        foreach ( var material in materialsSource.Materials )
        {
          ( material as Models.Internal.IRFChartMaterial )?.ClearContent();
        }
      }
    }
    #endregion グラフコントローラー関連です。


  }
}
