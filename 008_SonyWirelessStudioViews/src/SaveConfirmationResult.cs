/*
 * Answers to a save-changes prompt; Cancel, being first, is the enum's default value.
 */
namespace Sony.WirelessStudio.Views
{
    public enum SaveConfirmationResult
    {
        Cancel,
        Save,
        DontSave
    }
}
