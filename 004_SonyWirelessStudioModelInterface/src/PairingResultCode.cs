namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Numbers fixed from 0 to 3, matching NotFinished, Complete, Error and Aborted in the task
    /// result codes.
    /// </summary>
    public enum PairingResultCode
    {
        NotFinished = 0,
        Complete = 1,
        Error = 2,
        Aborted = 3
    }

    /// <summary>
    /// Reason for a pairing error: which of band, group or channel did not match.
    /// </summary>
    public enum PairingResultExtraCode
    {
        None = 0,
        BandUnmatch = 1,
        GroupUnmatch = 2,
        ChannelUnmatch = 3,
        /// <summary>
        /// Status of both target and peer is same.
        /// </summary>
        GpChStatusStrange = 4
    }
}
