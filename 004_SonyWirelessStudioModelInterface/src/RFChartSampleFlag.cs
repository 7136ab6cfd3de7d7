namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Byte flag stored with each sample; values 2 and 3 mark summer time start and end.
    /// </summary>
    public enum RFChartSampleFlag : byte
    {
        /// <summary>
        /// Off
        /// </summary>
        Disable = 0x00,

        /// <summary>
        /// On
        /// </summary>
        Enable = 0x01,

        /// <summary>
        /// サマータイム開始時刻(2:00JST or 3:00 Western Summer Time)
        /// </summary>
        EnableSummertimeStart = 0x02,

        /// <summary>
        /// サマータイム終了時刻(2:00 Western Summer Time)
        /// </summary>
        EnableSummertimeEnd = 0x03,
    }
}
