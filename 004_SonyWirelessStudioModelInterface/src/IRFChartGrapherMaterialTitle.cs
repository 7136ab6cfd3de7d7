namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The title of a RFChart in an Chart-Grapher.
    /// </summary>
    public interface IRFChartGrapherMaterialTitle
    {
        /// <summary>
        /// A number of recorded material.
        /// </summary>
        int SequenceNumber { get; }
        
        /// <summary>
        /// A receiver channel name at recording time.
        /// </summary>
        string ReceiverChannelName { get; }

        /// <summary>
        /// A name of the paired transmitter at recording time.
        /// </summary>
        string TransmitterName { get; }
    }
}
