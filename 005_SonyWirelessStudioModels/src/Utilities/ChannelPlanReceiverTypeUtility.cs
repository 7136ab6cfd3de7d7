using G = GalaSoft.MvvmLight;
using System.Windows;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks;
using UT = Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="ChannelPlanReceiverType" /> の列挙型で定義された値を操作する関数を定義した便利クラスです。
  /// </summary>
  internal class ChannelPlanReceiverTypeUtility
  {
    /// <summary>
    /// 指定されたレシーバ型式で使用するチャンネルプランを定義した種別型式を取得します。
    /// </summary>
    /// <param name="deviceModel">レシーバ型式</param>
    /// <returns>チャンネルプランを定義した種別型式</returns>
    public static ChannelPlanReceiverType FromDeviceModel( DeviceModel deviceModel )
    {
      switch ( deviceModel )
      {
        // R01D and R02D share one channel plan. Any model not listed maps to Unknown.
        case DeviceModel.DWR_R01D:
        case DeviceModel.DWR_R02D:
          {
            return ChannelPlanReceiverType.DWR_R0xD;
          }

        case DeviceModel.DWR_R02DN:
          {
            return ChannelPlanReceiverType.DWR_R02DN;
          }

        case DeviceModel.DWR_P01DN:
          {
            return ChannelPlanReceiverType.DWR_P01DN;
          }

        case DeviceModel.DWR_R03D:
          {
            return ChannelPlanReceiverType.DWR_R03D;
          }

      }

      return ChannelPlanReceiverType.Unknown;
    }
  }
}
