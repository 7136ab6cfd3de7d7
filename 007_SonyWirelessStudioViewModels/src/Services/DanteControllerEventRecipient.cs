/*
 * Watches the Dante controller's system status and sends an error message box when that status is
 * Unavailable. The check runs once on request through CheckDanteEngineState and again on every
 * status-change event. The controller is resolved from the model locator at construction and
 * watched through a weak event subscription that Cleanup removes.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels.Services
{
    public class DanteControllerEventRecipient : ICleanup
    {
        private readonly IDanteController _danteController;

        public DanteControllerEventRecipient()
        {
            this._danteController = Context.Instance.ModelLocator.GetInstance<IDanteController>();

            // A weak subscription keeps the controller from holding this object alive. The event
            // is named by a string, so the text must match the event on IDanteController exactly,
            // and Cleanup must pass the same name and handler.
            WeakEventManager<IDanteController, GenericEventArgs<DanteSystemStatus>>
                .AddHandler(this._danteController, "DanteSystemStatusChanged", this.DanteController_DanteSystemStatusChanged);
        }

        public void Cleanup()
        {
            WeakEventManager<IDanteController, GenericEventArgs<DanteSystemStatus>>
                .RemoveHandler(this._danteController, "DanteSystemStatusChanged", this.DanteController_DanteSystemStatusChanged);
        }

        /// <summary>
        /// Modal check for start-up use; it sends nothing unless the status is Unavailable.
        /// </summary>
        public void CheckDanteEngineState()
        {
            if (_danteController.DanteSystemStatus == DanteSystemStatus.Unavailable)
            {
                new OpenMessageBoxMessage()
                    .MakeSimpleError()
                    .MessageText("Wireless Studio detects the Dante services are not available.\nIf you would like to control Dante virtual sound card,\nplease start Dante services and start Wireless Studio again.")
                    .Send();
            }
        }

        private void DanteController_DanteSystemStatusChanged(object sender, GenericEventArgs<DanteSystemStatus> e)
        {
            // Reads the status from the controller when the event fires instead of from e. It then
            // moves the message box onto the UI thread and, unlike the start-up check, sends it as
            // modeless; both places hold the same text, so keep the two in step.
            if (_danteController.DanteSystemStatus == DanteSystemStatus.Unavailable)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    new OpenMessageBoxMessage()
                    .MakeSimpleError()
                    .Do(x => { x.Modeless = true; })
                    .MessageText("Wireless Studio detects the Dante services are not available.\nIf you would like to control Dante virtual sound card,\nplease start Dante services and start Wireless Studio again.")
                    .Send();
                });
            }
        }
    }
}
