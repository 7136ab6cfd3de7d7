/*
 * Turns the grapher manager's auto-save start event into a progress window that follows the
 * running save task. The manager comes from the model locator or the second constructor, and
 * Cleanup must be called to detach the handler.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels.Services
{
    public class RFChartGrapherManagerEventRecipient : ICleanup
    {
        public RFChartGrapherManagerEventRecipient()
            : this(Context.Instance.ModelLocator.GetInstance<IRFChartGrapherManager>())
        {
        }

        public RFChartGrapherManagerEventRecipient(IRFChartGrapherManager grapherManager)
        {
            if (grapherManager == null)
            {
                throw new ArgumentNullException("grapherManager");
            }

            GrapherManager = grapherManager;
            // A normal event subscription, so the manager keeps this object reachable until
            // Cleanup removes the handler.
            GrapherManager.AutoSaveTaskStarted += GrapherManager_AutoSaveTaskStarted;
        }

        public void Cleanup()
        {
            GrapherManager.AutoSaveTaskStarted -= GrapherManager_AutoSaveTaskStarted;
        }

        private IRFChartGrapherManager GrapherManager { get; }

        private void GrapherManager_AutoSaveTaskStarted(object sender, GenericEventArgs<ITask<ITaskResult>> e)
        {
            // CheckBeginInvokeOnUI runs the body at once on the UI thread and otherwise posts it
            // there. The window is bound to the task and its Status as the progress source, and
            // its title comes from RFChartGrapherActivity.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var task = e.Content;

                new OpenProgressWindowMessage()
                    .Do(x => { x.Task = task; })
                    .Do(x => { x.ProgressSource = task.Status; })
                    .Do(x => { x.Title = RFChartGrapherActivity.Title; })
                    .Do(x => { x.MessageText = "Now saving automatically..."; })
                    .Send();
            });
        }
    }
}
