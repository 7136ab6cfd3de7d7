namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// Output1Level クラスに関するユーティリティです。
    /// </summary>
    internal static class Output1LevelUtility
    {
        /// <summary>
        /// Output1Level から表示値に変換します。
        /// 0 以下はそのまま変換され、 0.0 以上は 0 を戻します。
        /// </summary>
        /// <param name="output1Level">変換前の、Output1Level。</param>
        /// <returns>変換された、表示値。</returns>
        public static int Output1LevelToDisplayValue(Output1Level output1Level)
        {
            // ValueMax shows as 0; any other level is shown as the negated raw value.
            if (output1Level == Output1Level.ValueMax)
            {
                return 0;
            }

            // Example: a raw value of 12 is shown as -12.
            return -1 * output1Level.ToRaw();
        }

        /// <summary>
        /// 表示値から Output1Level に変換します。
        /// 0 以下はそのまま変換され、 0.0 以上は Output1Level.ValueMax を戻します。
        /// </summary>
        /// <param name="value">表示値。</param>
        /// <returns>Output1Level 。</returns>
        public static Output1Level DisplayValueToOutput1Level(int value)
        {
            // Display 0 maps back to ValueMax, so ValueMax round-trips as 0.
            if (value == 0)
            {
                return Output1Level.ValueMax;
            }

            // Example: -12 becomes raw 12; the result is truncated to a byte, so positive inputs
            // wrap.
            return ((byte)(value * -1)).ToOutput1Level();
        }
    }
}
