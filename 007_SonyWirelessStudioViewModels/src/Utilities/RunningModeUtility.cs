/*
 * Decides whether the running mode may switch to online by combining a DWX check and a Dante
 * check. The switch is allowed only if both pass. The DWX check tests the network interface first
 * and returns at the first failure, so it shows at most one error message.
 */
using System.Windows;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class RunningModeUtility
    {
        /// <summary>
        /// 全ての状態を確認して、「相性計算可能エリア」の保持を『オフライン』から『オンライン』に切り替えることが可能かチェックする
        /// </summary>
        public static bool CheckIfRunningModeCanBeChangedToOnline()
        {
            // Both checks run before the results are combined, so the Dante check runs and can
            // show its own error even when the DWX check has already failed.
            var result1 = CheckIfRunningModeCanBeChangedToOnline_DWX();
            var result2 = CheckIfRunningModeCanBeChangedToOnline_Dante();

            return result1 && result2;
        }

        /// <summary>
        /// 「相性計算可能エリア」の保持を『オフライン』から『オンライン』に切り替えることが可能かチェックする
        /// </summary>
        public static bool CheckIfRunningModeCanBeChangedToOnline_DWX()
        {
            // Coexistネットワークインタフェースが無効
            if (NetworkInterfaceUtility.NetworkInterfaceSettingHasNoProblem() == false)
            {
                NetworkInterfaceUtility.ShowErrorMessageRelatedToNetworkInterface();
                return false;
            }

            // IPアドレス有効範囲が未設定
            if (Context.Instance.ModelLocator.GetInstance<IRouterSetting>().Available &&
                Context.Instance.ModelLocator.GetInstance<IIPAddressRangeSettings>().AvailableItems.Length == 0)
            {
                IPAddressRangeUtility.ShowErrorMessageAboutIPAddressRangeEmpty(false);
                return false;
            }

            return true;
        }

        public static bool CheckIfRunningModeCanBeChangedToOnline_Dante()
        {
            return DanteNetworkInterfaceUtility.CheckIfRunningModeCanBeChangedToOnline();
        }
    }
}
