namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Progress and result of sending the group and channel to the transmitter.
    /// </summary>
    public struct GpChToTXStatusInfo
    {
        public GpChToTXStatusInfo(TXStatus status, GpChToTXResult result)
        {
            Status = status;
            Result = result;
        }

        public TXStatus Status { get; }

        public GpChToTXResult Result { get; }
    }

    /// <summary>
    /// Progress and result of sending the codec mode to the transmitter.
    /// </summary>
    public struct CodecModeToTXStatusInfo
    {
        public CodecModeToTXStatusInfo(TXStatus status, CodecModeToTXResult result)
        {
            Status = status;
            Result = result;
        }

        public TXStatus Status { get; }

        public CodecModeToTXResult Result { get; }
    }

    /// <summary>
    /// Progress and result of searching a transmitter.
    /// </summary>
    public struct SearchTXStatusInfo
    {
        public SearchTXStatusInfo(TXStatus status, SearchTXResult result)
        {
            Status = status;
            Result = result;
        }

        public TXStatus Status { get; }

        public SearchTXResult Result { get; }
    }

    /// <summary>
    /// Progress and result of setting the secure key.
    /// </summary>
    public struct SecureKeyStatusInfo
    {
        public SecureKeyStatusInfo(TXStatus status, SecureKeyResult result)
        {
            Status = status;
            Result = result;
        }

        public TXStatus Status { get; }

        public SecureKeyResult Result { get; }
    }
}
