/*
 * Builds the Error values the RF chart readers report, pairing the fixed domain RFChartIOError
 * with a numeric code such as UnknownFormat (1).
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class RFChartIOError
    {
        public enum Code
        {
            UnknownFormat = 1,
        }

        public static IError Create(Code code)
        {
            return new Error(Domain, (int)code);
        }

        public static readonly string Domain = "RFChartIOError";
    }
}
