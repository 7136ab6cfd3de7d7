namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// リモート装着時のアンテナごとの減衰量の値の組を表す。
    /// </summary>
    public struct AntAttSet
    {
        /// <summary>
        /// アンテナAの減衰量。
        /// </summary>
        public byte A { get; set; }

        /// <summary>
        /// アンテナBの減衰量。
        /// </summary>
        public byte B { get; set; }

        /// <summary>
        /// アンテナCの減衰量。
        /// </summary>
        public byte C { get; set; }

        /// <summary>
        /// アンテナDの減衰量。
        /// </summary>
        public byte D { get; set; }
    }
}
