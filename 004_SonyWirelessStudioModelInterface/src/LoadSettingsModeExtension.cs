namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// <see cref="LoadSettingsMode"/>の拡張メソッドを提供する。
    /// </summary>
    public static class LoadSettingsModeExtension
    {
        /// <summary>
        /// 設定の読み込み方が有効かどうかを取得する。
        /// (既存の設定値と作成中の設定値との、どちらを利用するかの選択)
        /// </summary>
        /// <param name="this">これ。</param>
        /// <returns>
        /// <c>true</c>: 有効。
        /// <c>false</c>: 無効。
        /// </returns>
        public static bool IsValid(this LoadSettingsMode @this)
        {
            // Only the three declared modes are valid; any other member, or an out-of-range cast
            // value, returns false.
            switch (@this)
            {
                case LoadSettingsMode.AllDevices:
                case LoadSettingsMode.AllDevicesAndTransmitters:
                case LoadSettingsMode.SelectedDevicesAndTransmitters:
                    return true;
                default:
                    return false;
            }
        }
    }
}
