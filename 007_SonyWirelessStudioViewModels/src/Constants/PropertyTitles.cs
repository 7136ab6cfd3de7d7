/*
 * Holds display titles for device properties. They are grouped into shared, receiver-only and
 * transmitter-only nested classes, so callers write PropertyTitles.RX.MainOutLevel and similar.
 */
namespace Sony.WirelessStudio.ViewModels.Constants
{
    /// <summary>
    /// プロパティのタイトルを管理します。
    /// </summary>
    internal static class PropertyTitles
    {
        #region フィールド

        public static readonly string QLSensitivity = @"QL Alert SENS";

        #endregion

        #region 子クラス

        /// <summary>
        /// 受信機用プロパティのタイトルを管理します。
        /// </summary>
        public static class RX
        {
            #region フィールド

            public static readonly string MainOutLevel = @"Main Out Level";

            #endregion
        }

        /// <summary>
        /// 送信機用プロパティのタイトルを管理します。
        /// </summary>
        public static class TX
        {
            #region フィールド

            /// <summary>
            /// The field name differs from its text: BatteryDisplay is shown as Battery Remain.
            /// </summary>
            public static readonly string BatteryDisplay = @"Battery Remain";
            public static readonly string Lock = @"Lock";

            #endregion
        }

        #endregion
    }
}
