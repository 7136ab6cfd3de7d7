namespace Sony.WirelessStudio
{
    /// <summary>
    /// AFレベルの定数。
    /// AFレベルは 0 (最大) から MaxRawValue までの減衰量で、表示側では負の値として扱う。
    /// </summary>
    public static class AFLevelConstants
    {
        /// <summary>
        /// 機器が返すAFレベルの最大値。
        /// </summary>
        public const int MaxRawValue = 61;

        /// <summary>
        /// 機器が返す無効なAFレベル。
        /// </summary>
        public const byte InvalidRawValue = 255;

        /// <summary>
        /// 無効なAFレベル (表示側の値、InvalidRawValue の符号を反転したもの)。
        /// </summary>
        public const int InvalidValue = -InvalidRawValue;
    }
}
