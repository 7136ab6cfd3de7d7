/*
 * Reads and writes a PB's antenna attenuation for branch A or B, converting between the stored V1
 * value and decibels in each direction.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// PB のアンテナアッテネートに関するクラスです。
    /// </summary>
    internal static class PBAntAttUtility
    {
        /// <summary>
        /// 指定された PB のアンテナアッテネートの値を戻します。
        /// </summary>
        /// <param name="pbStatus">IPB</param>
        /// <param name="branch">IPB のアンテナアッテネートのブランチです。</param>
        /// <returns>IPB のアンテナアッテネートの値。</returns>
        public static byte GetValue(IPortableBaseUnitStatus pbStatus, AntAttBranch branch)
        {
            switch (branch)
            {
                case AntAttBranch.A:
                    return pbStatus.CommonStatus.AntAttA.AntAttV1ToDecibel();

                case AntAttBranch.B:
                    return pbStatus.CommonStatus.AntAttB.AntAttV1ToDecibel();

                // Any other branch returns the raw Invalid attenuation value instead of throwing.
                default:
                    return AntAttValue.Invalid.ToRaw();
            }
        }

        /// <summary>
        /// 指定された PB のアンテナアッテネートの値を設定します。
        /// </summary>
        /// <param name="pbStatus">IPB</param>
        /// <param name="branch">IPB のアンテナアッテネートのブランチです。</param>
        /// <param name="value">設定する値</param>
        /// <returns>設定されたかどうか</returns>
        public static bool SetValue(IPortableBaseUnitStatus pbStatus, AntAttBranch branch, byte value)
        {
            switch (branch)
            {
                case AntAttBranch.A:
                    // The decibel value is converted to V1 form before being stored in the PB's
                    // common status.
                    pbStatus.CommonStatus.AntAttA = value.DecibelToAntAttV1();
                    return true;

                case AntAttBranch.B:
                    pbStatus.CommonStatus.AntAttB = value.DecibelToAntAttV1();
                    return true;
            }

            // Other branches change nothing and report false, so callers can tell whether a write
            // happened.
            return false;
        }
    }
}
