/*
 * Validates both arguments, then creates a LoadReceiverSettingsTask for the receiver and settings,
 * starts it and returns the task.
 */
using System;

using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	class ReceiverSettingsLoader
	{
		public IAbortableTask<ITaskResult> Load(IReceiverSettings receiverSettings, IReceiver receiver)
		{
			if (null == receiverSettings)
			{
				throw new ArgumentNullException("receiverSettings");
			}

			if (null == receiver)
			{
				throw new ArgumentNullException("receiver");
			}

            LoadReceiverSettingsTask loadReceiverSettingsTask = new LoadReceiverSettingsTask(receiver, receiverSettings);
            // The task is started here, so the caller receives it already running.
            loadReceiverSettingsTask.ExecuteAsync();

            return loadReceiverSettingsTask;
		}
	}
}
