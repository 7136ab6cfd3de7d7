/*
 * Filters the machine's network interfaces down to usable ones. An interface counts only if it is
 * not loopback, is operationally up, and has at least one IPv4 unicast address with a subnet mask.
 * The interface check reuses the address filter, so both methods agree on what a usable address
 * is.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// ネット・ワークインターフェイス情報関連ユーティリティ・クラス
    /// </summary>
    internal static class NetworkInterfaceUtility
    {
        /// <summary>
        /// 有効なネット・ワークインターフェイスを取得する
        /// </summary>
        /// <returns>有効なネット・ワークインターフェイス</returns>
        public static IEnumerable<NetworkInterface> GetAvailableNetworkInterfaces()
        {
            // The interface list is fetched now, but the filter runs only when the result is
            // enumerated.
            return NetworkInterface.GetAllNetworkInterfaces().Where(netif => IsAvailable(netif));
        }

        /// <summary>
        /// 設定可能なIPアドレスを取得する
        /// </summary>
        /// <param name="networkInterface"></param>
        /// <returns></returns>
        public static IEnumerable<UnicastIPAddressInformation> GetAvailableUnicastIPAddresses(NetworkInterface networkInterface)
        {
            // This is an iterator, so none of this body runs until the result is enumerated.
            var ipProerties = networkInterface.GetIPProperties();
            if (ipProerties != null)
            {
                foreach (var unicastAddress in ipProerties.UnicastAddresses)
                {
                    if (IsAvailable(unicastAddress))
                    {
                        yield return unicastAddress;
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたネット・ワークインターフェイスが有効かどうかを戻す
        /// </summary>
        /// <param name="networkInterface">ネット・ワークインターフェイス</param>
        /// <returns>有効の場合、 true</returns>
        public static bool IsAvailable(NetworkInterface networkInterface)
        {
            if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
                return false;
            }
            // Interfaces in any state other than Up are rejected.
            if (networkInterface.OperationalStatus != OperationalStatus.Up)
            {
                return false;
            }
            // Any stops at the first usable address, so only as many addresses are checked as
            // needed.
            if (!GetAvailableUnicastIPAddresses(networkInterface).Any())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定された unicast IP アドレスが有効かどうかを戻す
        /// </summary>
        /// <param name="unicastAddress">unicast IPアドレス</param>
        /// <returns>有効の場合、 true</returns>
        public static bool IsAvailable(UnicastIPAddressInformation unicastAddress)
        {
            // Only InterNetwork (IPv4) addresses pass; IPv6 addresses are rejected.
            if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork
                 && unicastAddress.Address != null && unicastAddress.IPv4Mask != null)
            {
                return true;
            }
            return false;
        }
    }
}
