namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Providing functions to start and clear Recommended GP/CH.
    /// </summary>
    public interface IRecommendedGpChManager
    {
        /// <summary>
        /// Start Recommended GP/CH 
        /// </summary>
        void UpdateRecommendedGpChWithCPAResult();

        /// <summary>
        /// Clear Recommended GP/CH 
        /// </summary>
        void ClearRecommendedGpCh();
    }
}
