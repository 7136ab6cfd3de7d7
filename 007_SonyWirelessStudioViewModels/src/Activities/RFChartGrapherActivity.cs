/*
 * Decides whether unsaved RF chart capture data must be saved before the caller continues. It
 * returns true when the caller may go on and false when the user cancels. The internal overload
 * asks the user through a save-confirmation message and saves on request. The public overload
 * resolves the grapher manager from the model locator and passes it to that overload. On
 * application exit, an enabled auto-save setting replaces the prompt.
 */
using System.Windows;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels.Activities
{
    /// <summary>
    /// Activities related to <see cref="IRFChartGrapherManager"/>
    /// </summary>
    public static class RFChartGrapherActivity
    {
        internal static string Title = "RF Chart Grapher";

        internal static bool SaveAllContentsIfDirty(IRFChartManager manager)
        {
            // With no unsaved content there is no prompt, and the caller may proceed.
            if (!manager.DirtyContentExists) return true;

            var message = new OpenSaveConfirmationWindowMessage()
                .Do(x => x.Title = Title)
                .Do(x => x.MessageText = "Your capture data are left in RF Chart Grapher.\nDo you save these data?");

            var result = message.Send();

            switch (result.UserAction)
            {
                case SaveConfirmationUserAction.Save:
                    // Whether the caller continues now depends on whether the save succeeds.
                    return RFChartActivity.SaveAllContents(manager, Title, false);
                case SaveConfirmationUserAction.DontSave:
                    return true;
                // Any other user action, such as dismissing the window, counts as cancel, so the
                // caller stops.
                default:
                    return false;
            }
        }

        public static bool SaveAllContentsIfDirty()
        {
            return SaveAllContentsIfDirty(Context.Instance.ModelLocator.GetInstance<IRFChartGrapherManager>());
        }

        public static bool SaveAllContentsOnApplicationExit()
        {
            if (Context.Instance.ModelLocator.GetInstance<IRFChartGrapherSaveSetting>().AutoSaveEnabled)
            {
                var manager = Context.Instance.ModelLocator.GetInstance<IRFChartGrapherManager>();
                // With auto-save on, dirty content is saved without a prompt, and exit continues
                // without checking the auto-save outcome.
                if (manager.DirtyContentExists) manager.ExecuteAutoSave();
                return true;
            }

            return SaveAllContentsIfDirty();
        }
    }
}
