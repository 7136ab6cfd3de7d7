using System;
using System.Windows;

namespace Sony.WirelessStudio.ViewCommon
{
    /// <summary>
    /// A dialog window that hands itself to its data context (the guest), so that the view-model can close it.
    /// </summary>
    public interface IDialogInteractionHost
    {
        Window GetWindow();

        void CloseDialog(bool dialogResult);
    }

    /// <summary>
    /// A view-model that a dialog invites when it becomes its data context and lets go when it leaves.
    /// </summary>
    public interface IDialogInteractionGuest
    {
        void Invite(IDialogInteractionHost host);

        void Exit(IDialogInteractionHost host);
    }

    /// <summary>
    /// A data context that tells its view that an entered value was refused.
    /// </summary>
    public interface INotifyValidationError
    {
        event EventHandler ErrorOccurred;
    }
}
