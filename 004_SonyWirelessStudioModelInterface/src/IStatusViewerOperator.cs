namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface defines an operator of a status view.
    /// </summary>
    public interface IStatusViewerOperator
    {
        /// <summary>
        /// This method indicates whether "AddSelectedChannels" method is ready to work.
        /// </summary>
        bool CanAddSelectedChannels();

        /// <summary>
        /// This method adds selected channels as a simple status viewer items.
        /// </summary>
        bool AddSelectedChannels();
    }
}
