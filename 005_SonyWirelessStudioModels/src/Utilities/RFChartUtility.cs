/*
 * Writes RF chart content to a data file and derives CSV names from recorded file names. The
 * path-based Save works out the start time and sample count, opens an RFChartDataWriter and
 * delegates to the writer-based Save. That method writes samples, then the alerts and marks before
 * the end time, then finishes the writer. Only a fully successful save clears IsDirty.
 * MakeCSVFileName drops the directory, the extension and a trailing _HHmmss part before adding
 * ".csv".
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.ModelInterfaces;
using UT = Sony.WirelessStudio.Models.Utilities;
using IRFChartContent = Sony.WirelessStudio.Models.Internal.IRFChartContent;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="RFChart" /> 型に関連するヘルパー メソッドを定義します。
  /// </summary>
  internal static class RFChartUtility
  {
    /// <summary>
    /// <see cref="IRFChartContent"/> オブジェクトの中身を指定されたファイルにセーブします。
    /// セーブのあと、<see cref="IRFChartContent.IsDirty"/> プロパティを false にします。
    /// <paramref name="content"/> の内、<paramref name="filePath"/> に記録された開始時刻から <paramref name="sampleCount"/> の長さだけの情報を保存します。
    /// </summary>
    /// <param name="content">セーブ対象のコンテントオブジェクト</param>
    /// <param name="filePath">セーブ先ファイル名（フルパス）</param>
    /// <param name="sampleCount">セーブするサンプル数</param>
    /// <returns>セーブに成功した場合は真を返します。</returns>
    public static bool Save( IRFChartContent content, string filePath,
      int? sampleCount = null )
    {
      // 全体を保存するためのデータを収集
      {
        var startTime = content.FirstSampleTime;
        // With no first sample time, nothing is opened and IsDirty stays unchanged.
        if ( startTime == null ) 
        {
          Log.Error( "FirstSampleTime is null." );
          return false;
        }

        var start = ( RFChartTime )startTime;

        int count = content.NumberOfSamples;
        if ( sampleCount != null )
        {
          // The count is only ever capped, never raised. With 100 samples, a sampleCount of 250
          // saves 100 and a sampleCount of 40 saves 40.
          count = Math.Min( count, ( int )sampleCount );
        }

        // The end time is the start plus count sample durations. Alerts and marks at or after it
        // are not written.
        var end = start.AddDuration( count );

        // ファイルにセーブ
        bool result = false;
        try
        {
          // The using block disposes the writer on every path, including when the inner Save
          // returns false.
          using ( var writer = new RFChartDataWriter( filePath, start.DateTime ) )
          {
            if ( Save( content, writer, count, end ) )
            {
              result = true;
            }
          }
        }
        catch ( Exception e )
        {
          // The exception is logged and rethrown, so IsDirty stays set and the caller sees the
          // failure.
          Log.Error( "Exception=" + e.ToString() );
          throw;
        }

        // セーブ成功の場合は DIRTY フラグを落とします。
        if ( result )
        {
          content.IsDirty = false;
        }

        return result;
      }
    }

    /// <summary>
    /// <see cref="IRFChartContent" /> オブジェクトの中身を指定されたライターにセーブします。
    /// <paramref name="content" /> にある <paramref name="sampleCount" /> のサンプル、
    /// <paramref name="content" /> の先頭から <paramref name="endTime" /> までのアラート、
    /// 及び マークを保存します、
    /// </summary>
    /// <param name="content">セーブ対象のコンテントオブジェクト</param>
    /// <param name="writer">ライタオブジェクト</param>
    /// <param name="sampleCount">保存するサンプルの数</param>
    /// <param name="endTime">保存終了時間</param>
    /// <returns>セーブに成功した場合は真を返します。</returns>
    public static bool Save( IRFChartContent content, IRFChartDataWriter writer, int sampleCount, RFChartTime endTime )
    {
      // (A)  サンプルの保存
      {
        for ( int index = 0; index < sampleCount; index++ )
        {
          // A missing sample ends the save with false before Finish is called.
          var sample = content.TryToGetSampleAt( index );
          if ( sample == null ) 
          {
            Log.Error( "Sample is null." );
            return false;
          }

          writer.WriteSample( ( RFChartSample )sample );
        }
      }

      // (B) 警告の保存
      {
        int count = content.NumberOfAlerts;
        for ( int index = 0; index < count; index++ )
        {
          var alert = content.TryToGetAlertAt( index );
          if ( alert != null ) 
          {
            // Stops at the first alert not before endTime, so later entries are never examined.
            // Null entries are skipped without stopping.
            if ( endTime.DateTime <= ( ( IRFChartOccurrence )alert ).DateTime )
            {
              break;
            }

            writer.WriteAlert( alert );
          }
        }
      }

      // (C) マークの保存
      {
        int count = content.NumberOfMarks;
        for ( int index = 0; index < count; index++ )
        {
          var mark = content.TryToGetMarkAt( index );
          if ( mark != null ) 
          {
            // Same cutoff as for alerts: the first mark at or after endTime ends the loop.
            if ( endTime.DateTime <= mark.DateTime )
            {
              break;
            }

            writer.WriteMark( mark );
          }
        }
      }

      // 終了処理
      writer.Finish();

      // Reached only after all sampleCount samples have been written.
      return true;
    }

    /// <summary>
    /// 指定されたファイル名からCSVファイル名を生成します。
    /// </summary>
    /// <param name="srdName">SRD のファイル名(フルパスでないほうがよい)</param>
    /// <returns>CSVファイル名</returns>
    public static string MakeCSVFileName( string srdName )
    {
      // For example, "data/Rec_123045.srd" gives "Rec_123045", then the time part is removed to
      // give "Rec.csv".
      return RFChartUtility.RemoveTimeFromFileNameWithoutExtension( Path.GetFileNameWithoutExtension( srdName ) ) + ".csv";
    }

    /// <summary>
    /// 指定されたファイル名から時刻を表わす部分を除去して返します。
    /// </summary>
    /// <param name="fileNameWithoutExt">除去対象のファイル名。拡張子は存在しない扱いとします。</param>
    /// <returns>「_」が存在し、尚且つ '_' で区切ったものの最後の項目が時刻であればそれを除去して返します。
    ///          それ以外の場合は <paramref name="fileNameWithoutExt" /> を返します。
    /// </returns>
    public static string RemoveTimeFromFileNameWithoutExtension( string fileNameWithoutExt )
    {
      var splitted = fileNameWithoutExt.Split( '_' );
      // "Rec_ch1_123045" returns "Rec_ch1". "Rec" has one part and is returned unchanged.
      // "Rec_1230" is unchanged because its last part does not parse. "_123045" returns an empty
      // string.
      if ( 1 < splitted.Length && RFChartUtility.IsTimeString( splitted[splitted.Length - 1] ) )
      {
        return string.Join( "_", splitted, 0, splitted.Length - 1 );
      }
      else 
      {
        return fileNameWithoutExt;
      }
    }

    /// <summary>
    /// 指定された文字列が時刻を表現しているかどうか評価します。
    /// </summary>
    /// <param name="str">対象の文字列</param>
    /// <returns>指定された文字列が時刻を表現している場合は真。</returns>
    public static bool IsTimeString( string str )
    {
      // Requires exactly six digits in HHmmss form with hours 00 to 23, so "250000" fails. The
      // parsed value is discarded.
      return DateTime.TryParseExact( str, "HHmmss", null, System.Globalization.DateTimeStyles.None, out DateTime dummy );
    }

    private static readonly ILog Log = LogUtility.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
  }
}
