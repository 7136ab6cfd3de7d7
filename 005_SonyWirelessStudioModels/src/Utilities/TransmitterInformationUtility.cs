using System;
using System.Linq;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="ITransmitterInformation" /> 型オブジェクトを操作するユーティリティです。
  /// </summary>
  internal static class TransmitterInformationUtility
  {
    /// <summary>
    /// DWT から取得したTXIFからTXI情報を生成します。
    /// </summary>
    /// <param name="dwtInfo">DWT情報</param>
    /// <returns>TXI情報</returns>
    public static ITransmitterInformation Create( DwtInformation dwtInfo )
    {
      if ( dwtInfo == null )
      {
        throw new ArgumentNullException( "dwtInfo" );
      }

      // Only these table and attenuation fields are copied from the DWT information.
      return new TransmitterInformation( dwtInfo.RFPowerTable, dwtInfo.InputLevelTable, dwtInfo.AttStep,
        dwtInfo.AttMax, dwtInfo.AttMin, dwtInfo.LcfTable, dwtInfo.PhantomTable );
    }

    /// <summary>
    /// 実機から取得したTXI情報からファイルに記録すべきTXI情報を取得します。
    /// </summary>
    /// <param name="realTransmitterInfo">実機から取得したTXI情報</param>
    /// <param name="transmitterType">TXの型式</param>
    /// <param name="band">帯域コード</param>
    /// <returns>ファイルに記録すべきTXI情報</returns>
    public static ITransmitterInformation GetTransmitterInformationForFile( ITransmitterInformation realTransmitterInfo, TransmitterType transmitterType, BandCode band )
    {
      // 工場出荷状態のTXIかどうか判定
      if ( TransmitterInformationUtility.Equals( realTransmitterInfo, TransmitterInformation.FactoryPreset ) && ( transmitterType != TransmitterType.Unknown ) )
      {
        // Tx情報の設定ファイルを検索する。
        var config = ( (ITransmitterConfigurationProvider)ServiceLocator.GetInstance<TransmitterConfigurationManager>() ).Request( transmitterType, band );
        // Without a matching configuration file, the factory-preset values read from the device
        // are returned unchanged.
        if ( config != null )
        {
          // 工場出荷状態のRFパワー出力テーブル、AF入力レベルテーブルを返す
          return config.TransmitterInformation;
        }
      }

      // 判定しない場合
      return realTransmitterInfo;
    }

    /// <summary>
    /// 指定した値が等値かどうかを評価します。
    /// </summary>
    /// <param name="value1">
    /// 評価する値
    /// </param>
    /// <param name="value2">
    /// 評価する値
    /// </param>
    /// <returns>
    /// 指定した値が等しければ <c>true</c>、そうでなければ <c>false</c> を返します。
    /// </returns>
    /// <remarks>
    /// 以下に該当した場合、値は等しいとみなします。
    ///  ・<paramref name="value1"/> と <paramref name="value2"/> が <c>null</c>である場合
    ///  ・<paramref name="value1"/> と <paramref name="value2"/> のそれぞれのプロパティが等しい場合
    /// </remarks>
    public static bool Equals( ITransmitterInformation value1, ITransmitterInformation value2 )
    {
      // Also covers the case where both are null.
      if ( value1 == value2 )
      {
        return true;
      }

      if ( ( value1 == null ) || ( value2 == null ) )
      {
        return false;
      }

      // The RF power and LCF tables are compared element by element. The other tables use ==, so
      // they are equal only if that operator treats them as the same.
      return
          value1.RFPowerTable.SequenceEqual( value2.RFPowerTable ) &&
          ( value1.InputLevelTable == value2.InputLevelTable ) &&
          ( value1.AttStep == value2.AttStep ) &&
          ( value1.AttMax == value2.AttMax ) &&
          ( value1.AttMin == value2.AttMin ) &&
          value1.LcfTable.SequenceEqual( value2.LcfTable ) &&
          ( value1.PhantomTable == value2.PhantomTable );
    }
  }
}
