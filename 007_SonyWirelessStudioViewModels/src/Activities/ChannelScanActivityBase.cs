/*
 * Base for channel-scan activities that need a cancellable wait dialog: a subclass supplies Title
 * and may set OwnerWindow, and OpenWaitingProgressWindow sends a message asking for a progress
 * window bound to the given task.
 */
using System.Windows;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels.Activities
{
    internal abstract class ChannelScanActivityBase
    {
        protected abstract string Title { get; }

        protected Window OwnerWindow { get; set; }

        protected void OpenWaitingProgressWindow(IAbortableTask task)
        {
            // The task serves both as the progress source and as the aborter, so the Cancel button
            // aborts the same task the window is showing.
            new OpenProgressWindowMessage().Do(x => x.MessageSource = new StringSource(null) { Value = "Waiting..." })
                .Do(x => x.Title = this.Title)
                .Do(x => x.Task = task)
                .Do(x => x.Aborter = task)
                .Do(x => x.AbortCaption = "Cancel")
                .Do(x => x.OwnerWindow = this.OwnerWindow)
                .Send();
        }
    }
}
