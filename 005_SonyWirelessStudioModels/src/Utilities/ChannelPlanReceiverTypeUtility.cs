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
        // UR501 and URS10 share the default channel plan. Any model not listed maps to Unknown.
        case DeviceModel.UR501:
        case DeviceModel.URS10:
          {
            return ChannelPlanReceiverType.Default;
          }

        case DeviceModel.URX100:
          {
            return ChannelPlanReceiverType.URX100;
          }

        case DeviceModel.UR2:
          {
            return ChannelPlanReceiverType.UR2;
          }

        case DeviceModel.URX200:
          {
            return ChannelPlanReceiverType.URX200;
          }

      }

      return ChannelPlanReceiverType.Unknown;
    }
  }
}
