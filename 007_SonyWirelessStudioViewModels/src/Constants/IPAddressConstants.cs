/*
 * Holds a default IP address and the byte bounds used with IP addresses.
 */
using System.Net;

namespace Sony.WirelessStudio.ViewModels.Constants
{
    /// <summary>
    /// IP アドレスの定数を管理します。
    /// </summary>
    public class IPAddressConstants
    {
        #region コンスタントフィールド

        /// <summary>
        /// new IPAddress(0) yields 0.0.0.0.
        /// </summary>
        public static readonly IPAddress IPAddressDefault = new IPAddress(0);

        /// <summary>
        /// Bounds for the most and the least significant address byte differ: 1 to 223 versus 1 to
        /// 254.
        /// </summary>
        public static readonly byte MSByteMin = 1;
        public static readonly byte MSByteMax = 223;
        public static readonly byte LSByteMin = 1;
        public static readonly byte LSByteMax = 254;

        #endregion

        #region コンストラクタ

        public IPAddressConstants()
        {
        }

        #endregion
    }
}
