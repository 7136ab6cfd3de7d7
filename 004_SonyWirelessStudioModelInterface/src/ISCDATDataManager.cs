using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Interface of manager of SCDAT data
    /// </summary>
    public interface ISCDATDataManager
    {
        /// <summary>
        /// Load from SCDAT file
        /// </summary>
        /// <param name="scdatFilePath">SCDAT file path</param>
        /// <param name="isMatchedLocation">Does CPA result's location filed is matched?</param>
        /// <returns>Loaded CPA results</returns>
        List<ScanResult> LoadFromSCDATFile(string scdatFilePath, out bool isMatchedLocation);

        /// <summary>
        /// Save to SCDAT file
        /// </summary>
        /// <param name="scanResults">CPA results</param>
        /// <param name="scdatFilePath">SCDAT file path</param>
        /// <returns>Is saving succeeded?</returns>
        bool SaveToSCDATFile(List<ScanResult> scanResults, string scdatFilePath);
    }
}
