namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The common action of the user to a dialog.
    /// </summary>
    public enum CommonUserAction
    {
        /// <summary>
        /// Cancel.
        /// </summary>
        Cancel = 0,

        /// <summary>
        /// OK.
        /// </summary>
        OK
    }
}
