/*
 * Reads the spectrum graph's frequency scale choices and the selected scale index from the general
 * settings. It picks the Japan, America, Europe or China variant by location, and overloads
 * without a location use the settings' own location. Scale strings are comma separated and parsed
 * into integers. Any parse failure is logged and yields an empty array instead of an exception. An
 * unsupported location gives an empty scale string, but the index lookup throws for it.
 */
using System;
using System.Linq;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    public static class SpectrumAnalyzerUtility
    {
        /// <summary>
        /// The logger is named after the declaring type.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static int[] GetFrequencyScales(IDwlNcGeneral dwlncGeneral)
        {
            return GetFrequencyScales(dwlncGeneral, dwlncGeneral.Location);
        }

        public static int[] GetFrequencyScales(IDwlNcGeneral dwlncGeneral, Location location)
        {
            return GetFrequencyScales(GetFrequencyScalesString(dwlncGeneral, location));
        }

        public static int[] GetFrequencyScales(string commaSeparatedScalesString)
        {
            try
            {
                // Each item is trimmed before parsing, so " 10, 20 ,40" gives 10, 20 and 40. One
                // bad item discards the whole list.
                return commaSeparatedScalesString.Split(',').Select(scaleStr => int.Parse(scaleStr.Trim())).ToArray();
            }
            catch (Exception e)
            {
                // An empty string also lands here, because splitting it yields one empty item that
                // int.Parse rejects. An unsupported location therefore ends as an empty array, as
                // does a null string.
                Log.Error($"{e}");
                return new int[] { };
            }
        }

        public static string GetFrequencyScalesString(IDwlNcGeneral dwlncGeneral, Location location)
        {
            switch (location)
            {
                case Location.Japan:
                    return dwlncGeneral.SpectrumGraphScales_J;
                case Location.America:
                    return dwlncGeneral.SpectrumGraphScales_U;
                case Location.Europe:
                    return dwlncGeneral.SpectrumGraphScales_CE;
                case Location.China:
                    return dwlncGeneral.SpectrumGraphScales_CN;
                default:
                    return string.Empty;
            }
        }

        public static int GetFrequencyScaleIndex(IDwlNcGeneral dwlncGeneral)
        {
            return GetFrequencyScaleIndex(dwlncGeneral, dwlncGeneral.Location);
        }

        /// <summary>
        /// Unlike the scale string lookup, an unknown location is an error here rather than an
        /// empty result.
        /// </summary>
        public static int GetFrequencyScaleIndex(IDwlNcGeneral dwlncGeneral, Location location)
        {
            switch (location)
            {
                case Location.Japan:
                    return dwlncGeneral.SpectrumGraphScaleIndex_J;
                case Location.America:
                    return dwlncGeneral.SpectrumGraphScaleIndex_U;
                case Location.Europe:
                    return dwlncGeneral.SpectrumGraphScaleIndex_CE;
                case Location.China:
                    return dwlncGeneral.SpectrumGraphScaleIndex_CN;
                default:
                    throw new ArgumentException(string.Format("Unsupported location type: {0}", location), "location");
            }
        }
    }
}
