/*
 * Device name property whose value and display name are fixed at construction, used where no real
 * device supplies a name.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// アプリケーションアラートのデバイス名を定義するクラスです。
    /// </summary>
    internal class FixedDeviceNameProperty : IDeviceNameProperty
    {
        #region Constructor

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="value">固定値</param>
        /// <param name="displayName">表示名(指定なし可)</param>
        public FixedDeviceNameProperty(string value, string displayName = null)
        {
            Value = value;
            // A null display name falls back to the value, so ("WirelessStudio", null) shows
            // "WirelessStudio"; an empty string is kept as given.
            DisplayName = (displayName != null) ? displayName : value;
        }
        #endregion

        #region IDeviceProperty<string> メンバ

        /// <summary>
        /// 固定値を取得する。
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// 表示名を取得する。
        /// </summary>
        public string DisplayName { get; }

        #endregion

        #region IDeviceProperty メンバ

        /// <summary>
        /// These three flags are never assigned, so each is always false.
        /// </summary>
        public bool IsEnabled { get; }

        public bool IsNoData { get; }

        public bool IsNoFunction { get; }

        #endregion
    }
}
