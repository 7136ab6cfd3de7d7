using System;
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// 装置登録ため
    /// </summary>
    internal static class DeviceRegistrationUtility
    {
        /// <summary>
        /// 登録済み装置数が指定された上限値を超過するかどうかを戻す
        /// </summary>
        /// <param name="deviceType">装置のタイプ</param>
        /// <param name="addCount">加算数</param>
        /// <param name="limit">上限値</param>
        /// <returns>登録済み装置数が指定された上限値を超過するかどうか</returns>
        public static bool CheckThatNumberOfRegisteredDevicesIsOverLimit(DeviceType deviceType, int addCount, int limit)
        {
            // Example: 14 registered, adding 2, with a limit of 16 gives false; adding 3 gives
            // true. Reaching the limit exactly is allowed.
            return NumberOfRegisteredDevices(deviceType) + addCount > limit;
        }

        /// <summary>
        /// 登録済み装置数を戻す
        /// </summary>
        /// <param name="deviceType">装置のタイプ</param>
        /// <returns>登録済み装置数</returns>
        public static int NumberOfRegisteredDevices(DeviceType deviceType)
        {
            IDeviceRepository repository = ServiceLocator.GetInstance<IDeviceRepository>();
            int numberOfRegisteredDevices = 0;

            // Counted one by one, because FindDevices gives only an enumerable.
            foreach (var device in repository.FindDevices(d => d.Type == deviceType))
            {
                ++numberOfRegisteredDevices;
            }

            return numberOfRegisteredDevices;
        }

        /// <summary>
        /// 指定された IP Address が固定 IP Address リストに登録されているかどうか調べ、結果を戻す。
        /// </summary>
        /// <param name="ipAddress">IP Address</param>
        /// <param name="error">結果が true の場合、エラーの発生</param>
        /// <returns>IP Address が固定 IP Address リストに登録されているなら true </returns>
        public static bool CheckIPAddressIsOmitted(IPAddress ipAddress, ref IError error)
        {
            IOmittedIPAddressRepository repository = ServiceLocator.GetInstance<IOmittedIPAddressRepository>();

            // The error is written only when a conflict is found; otherwise the caller's error
            // value is left as it was.
            if (repository.ConflictsIPAddress(ipAddress))
            {
                error = CreateLocalError(DeviceRegistrationError.Code.IPAddressOmitted);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定された IP Address がリポジトリに存在するかどうか調べ、結果を戻す。
        /// </summary>
        /// <param name="ipAddress">IP Address</param>
        /// <param name="error">結果が true の場合、エラーの発生</param>
        /// <returns>IP Address が登録されているなら true </returns>
        public static bool CheckIPAddressExists(IPAddress ipAddress, ref IError error)
        {
            // The error is written only when the address is already registered; otherwise the
            // caller's error value is left as it was.
            if (IPAddressExistsInDeviceRepository(ipAddress))
            {
                error = CreateLocalError(DeviceRegistrationError.Code.IPAddressConflicted);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定された IP Address がリポジトリに存在するかどうか調べ、結果を戻す。
        /// </summary>
        /// <param name="ipAddress">IP Address</param>
        /// <returns>IP Address が登録されているなら true </returns>
        public static bool IPAddressExistsInDeviceRepository(IPAddress ipAddress)
        {
            var deviceRepository = ServiceLocator.GetInstance<IDeviceRepository>();
            foreach (var device in deviceRepository.FindDevices(device => true))
            {
                // Compares addresses by value with IPAddress.Equals, so a device with a null
                // IPAddress would throw here.
                if (device.IPAddress.Equals(ipAddress) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// DDeviceRegistrationError 用の IError オブジェクトを戻す
        /// </summary>
        /// <param name="errorCode">エラー コード</param>
        /// <param name="additionalInfo">エラーの追加情報（省略可能）</param>
        /// <returns>IError オブジェクト</returns>
        public static IError CreateLocalError(DeviceRegistrationError.Code errorCode, object additionalInfo = null)
        {
            return ErrorUtility.CreateError(DeviceRegistrationError.Domain, (int)errorCode, additionalInfo);
        }
    }
}
