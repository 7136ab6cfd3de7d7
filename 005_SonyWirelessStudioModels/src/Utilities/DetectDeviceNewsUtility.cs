/*
 * Builds the device-detection summary lines of a News item from a search result and a connect
 * result. Detected counts are read per device type, and the DWR count is raised by the child
 * receivers reported in PB configuration-changed errors. The lines are then added in a fixed
 * order.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// DetectDeviceNews クラスの共通 Method をまとめている
    /// StaticClass
    /// </summary>
    static class DetectDeviceNewsUtility
    {
        /// <summary>
        /// サブのメッセージを作成する
        /// </summary>
        /// <param name="news">News クラス</param>
        /// <param name="searchTaskResult">検索タスクの結果</param>
        /// <param name="connectTaskResult">接続タスクの結果</param>
        /// <param name="shouldIncludePBNews">新しいＰＢを含める</param>
        public static void SetNewsSubContents(News news, ISearchDevicesTaskResult searchTaskResult, ITaskResult connectTaskResult, bool shouldIncludePBNews)
        {
            IReadOnlyDictionary<DeviceType, int> numberOfDetectedDevices = searchTaskResult.NumberOfDetectedDevicesInfo;

            // Types missing from the dictionary count as 0.
            int numOfNewDWR = GetNumberOfDetectedDevices(numberOfDetectedDevices, DeviceType.DWR);
            int numOfNewRMU = GetNumberOfDetectedDevices(numberOfDetectedDevices, DeviceType.RMU);
            int numOfNewPB = GetNumberOfDetectedDevices(numberOfDetectedDevices, DeviceType.PB);
            int numOfNewBC = GetNumberOfDetectedDevices(numberOfDetectedDevices, DeviceType.BC);

            // Only errors in the PB registration domain with the ConfigurationChanged code are
            // counted.
            IEnumerable<IError> pbAddingErrors = connectTaskResult.Errors.FindAllErrors(PBRegistrationError.Domain, (int)PBRegistrationError.Code.ConfigurationChanged);
            foreach (IError error in pbAddingErrors)
            {
                PBConfigurationChangedInfo info = error.AdditionalInfo as PBConfigurationChangedInfo;
                // An error without PBConfigurationChangedInfo, or with no NewChildReceivers, adds
                // nothing.
                if (info?.NewChildReceivers == null)
                {
                    continue;
                }

                // For example, 2 DWR found by the search plus one such error listing 3 new child
                // receivers gives 5 new DWR.
                numOfNewDWR += info.NewChildReceivers.Count;
            }

            // The PB line, when included, comes first, followed by DWR, RMU and BC.
            if (shouldIncludePBNews)
            {
                news.AddSubContent($"The number of new PB : {numOfNewPB}");
            }
            news.AddSubContent($"The number of new DWR : {numOfNewDWR}");
            news.AddSubContent($"The number of new RMU : {numOfNewRMU}");
            news.AddSubContent($"The number of new BC : {numOfNewBC}");
        }

        /// <summary>
        /// 装置が見つかった数をDeviceTypeにて分けて、設定する。
        /// </summary>
        /// <param name="numberOfDetectedDevicesInfo">DeviceType別の登録数</param>
        /// <param name="deviceType">装置の種類</param>
        private static int GetNumberOfDetectedDevices(IReadOnlyDictionary<DeviceType, int> numberOfDetectedDevicesInfo, DeviceType deviceType)
        {
            // ContainsKey is checked first because the dictionary indexer throws
            // KeyNotFoundException for a missing key.
            if (!numberOfDetectedDevicesInfo.ContainsKey(deviceType))
            {
                return 0;
            }

            return numberOfDetectedDevicesInfo[deviceType];
        }
    }
}
