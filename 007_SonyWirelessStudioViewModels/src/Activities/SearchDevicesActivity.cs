/*
 * Runs a device search through the device manager, shows its progress in a progress window, and
 * then passes any reported errors to the shared error handler. The manager comes from the model
 * locator unless one is injected through the second constructor, which rejects null.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Activities
{
    public class SearchDevicesActivity
    {
        public SearchDevicesActivity()
            : this(Context.Instance.ModelLocator.GetInstance<IDeviceManager>())
        {
        }

        public SearchDevicesActivity(IDeviceManager deviceManager)
        {
            if (deviceManager == null)
            {
                throw new ArgumentNullException(nameof(deviceManager));
            }
            DeviceManager = deviceManager;
        }

        private IDeviceManager DeviceManager { get; }

        public void Execute()
        {
            var task = DeviceManager.SearchDevices();
            // A null task means no search was started, so neither the progress window nor error
            // handling runs.
            if (task == null)
            {
                // 接続中の場合は取得しない
                return;
            }

            // The window is bound to the task's status object so that it can follow the search
            // while it runs.
            MessageUtility.Send(new OpenProgressWindowMessage
            {
                Title = "Search devices",
                MessageText = "Now Searching...",
                ProgressSource = task.Status,
                Task = task
            });

            // Error response
            if (task.Result.ResultCode == TaskResultCode.Error)
            {
                // The error list from the task result goes to the shared handler. A successful
                // search ends without further messages.
                DeviceErrorUtility.RespondErrors(task.Result.Errors);
            }
        }
    }
}
