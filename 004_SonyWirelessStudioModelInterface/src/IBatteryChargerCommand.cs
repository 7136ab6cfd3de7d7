namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Battery Charger のコマンドメソッドを持つインターフェースです。
    /// </summary>
    public interface IBatteryChargerCommand
    {
        /// <summary>
        /// Battery Charger の充電モードを設定します。
        /// </summary>
        /// <param name="bcChargeMode">充電モード</param>
        /// <returns>処理が成功したなら true, 失敗したなら false.</returns>
        bool CHARGE_MODE(BCChargeMode bcChargeMode);

        /// <summary>
        /// スロットにパネル操作の指示を出します。
        /// </summary>
        /// <param name="channelIndex">対象のスロットインデックス</param>
        /// <param name="blinkOn">点滅が必要かどうか. true: 必要, false: 不要</param>
        /// <returns>処理が成功したなら true, 失敗したなら false.</returns>
        bool IDENTIFICATION(int channelIndex, bool blinkOn);
    }
}
