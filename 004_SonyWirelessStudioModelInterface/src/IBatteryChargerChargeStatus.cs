namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Battery Charger のスロットの充電ステータスを表すインターフェースです。
    /// </summary>
    public interface IBatteryChargerChargeStatus
    {
        /// <summary>
        /// 充電残量を取得または設定します。
        /// </summary>
        int Percent
        {
            // Declared as a plain int. The interface enforces no 0 to 100 range, and any value can
            // be set.
            get;
            set;
        }

        /// <summary>
        /// 1 つめの電極部分の電圧を取得または設定します。
        /// </summary>
        float BatteryVoltage1
        {
            get;
            set;
        }

        /// <summary>
        /// 2 つめの電極部分の電圧を取得または設定します。
        /// </summary>
        float BatteryVoltage2
        {
            get;
            set;
        }

        /// <summary>
        /// バッテリーの温度を示す電圧値を取得または設定します。
        /// </summary>
        float TempertureVoltage
        {
            // This holds a voltage standing for temperature, not a temperature, so do not show it
            // directly in degrees.
            get;
            set;
        }

        /// <summary>
        /// スロットに接続されたバッテリーの有無を取得または設定します。
        /// </summary>
        bool Battery
        {
            get;
            set;
        }
    }
}
