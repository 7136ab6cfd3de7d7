/*
 * Holds the AFLevel meter's total segment count as a single compile-time constant.
 */
namespace Sony.WirelessStudio.ViewModels.Constants
{
    internal class AFLevel
    {
        #region メータ・セグメント数

        /// <summary>
        /// メータ・セグメントの総数。
        /// LEDセグメント数+点灯しないセグメント数。
        /// </summary>
        public const int MeterSegmentCount = 32;

        #endregion
    }
}
