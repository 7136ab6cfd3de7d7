using UT = Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="RFPower" /> 型に関連するヘルパー メソッドを定義します。
  /// </summary>
  internal static partial class RFPowerUtility
  {
    /// <summary>
    /// RFPower Table 値に対応する RFPowerInfo 型値を出力します。
    /// </summary>
    public static RFPowerInfo MakeRFPowerInfoFromRFPowerTableValue( ushort rfPowerTableValue )
    {
      RFPower rfPower;
      byte rfPowerLevel;
      RFPowerUtility.DecomposeRFPowerTableValue( rfPowerTableValue, out rfPower, out rfPowerLevel );

      return new RFPowerInfo( rfPower, rfPowerLevel );
    }


    /// <summary>
    /// An RF power table value holds the power mode in its high byte and the power level (mW) in
    /// its low byte.
    /// </summary>
    public static void DecomposeRFPowerTableValue( ushort rfPowerTableValue, out RFPower rfPower, out byte rfPowerLevel )
    {
      rfPower = (RFPower)( rfPowerTableValue >> 8 );
      rfPowerLevel = (byte)( rfPowerTableValue & 0xFF );
    }

    /// <summary>
    /// 地域毎のデフォルトの電波出力モードを返します。
    /// </summary>
    /// <param name="configuration">システム構成情報交換マネージャー</param>
    /// <returns>電波出力モード</returns>
    public static RFPower GetDefaultRFPowerMode( IConfiguration configuration = null )
    {
      RFPower txRFPower = RFPower.Unknown;
      // When no configuration is passed, the one from the service locator is used.
      IConfiguration icfg = configuration ?? ServiceLocator.GetInstance<IConfiguration>();

      // Locations not listed here fall through and return RFPower.Unknown.
      switch ( icfg.Location )
      {
        case Location.Europe:
        case Location.America:
          {
            txRFPower = RFPower.Mid;
            break;
          }

        case Location.China:
        case Location.Japan:
          {
            txRFPower = RFPower.Low;
            break;
          }
      }

      return txRFPower;
    }

    /// <summary>
    /// 地域毎のデフォルトの電力値を返します。
    /// </summary>
    /// <returns>電力値</returns>
    public static ushort GetDefaultRFPowerValue()
    {
      // This is the same for every region, even though it is described as regional; only the mode
      // varies by location.
      return 10;
    }

    /// <summary>
    /// 地域毎のデフォルトの電波出力情報を返します。
    /// </summary>
    /// <param name="configuration">システム構成情報交換マネージャー</param>
    /// <returns>電波出力情報</returns>
    public static RFPowerInfo GetDefaultRFPowerInfo( IConfiguration configuration = null )
    {
      return new RFPowerInfo( RFPowerUtility.GetDefaultRFPowerMode( configuration ), RFPowerUtility.GetDefaultRFPowerValue() );
    }
  }
}
