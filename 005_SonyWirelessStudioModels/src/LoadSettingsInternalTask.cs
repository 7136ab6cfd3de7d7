namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Represents task to internally send device control command.
    /// </summary>
    internal class LoadSettingsInternalTask
    {
        #region Properties

        /// <summary>
        /// Gets or sets the sleep time.
        /// </summary>
        public int SleepTime { get; set; }

        /// <summary>
        /// Gets or sets the progress range.
        /// </summary>
        public double ProgressRange { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public virtual void Execute()
        {
        }

        /// <summary>
        /// Aborts this instance.
        /// </summary>
        public virtual void Abort()
        {
        }
        #endregion
    }
}
