namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The action of the user to confirm save in modified details.
    /// </summary>
    /// <since>3.30</since>
    public enum SaveConfirmationUserAction
    {
        /// <summary>
        /// Cancel saving.
        /// </summary>
        Cancel,

        /// <summary>
        /// Save.
        /// </summary>
        Save,

        /// <summary>
        /// Do not save.
        /// </summary>
        DontSave
    }
}
