/*
 * Names the two blinking period settings as string keys; the values are text, not numeric
 * durations.
 */
namespace Sony.WirelessStudio.ViewModels.Constants
{
    /// <summary>
    /// 点滅周期の定数を管理します。
    /// </summary>
    public static class BlinkingInterval
    {
        #region フィールド

        public static readonly string _500msec = @"500msec";
        public static readonly string _1000msec = @"1000msec";

        #endregion
    }
}
