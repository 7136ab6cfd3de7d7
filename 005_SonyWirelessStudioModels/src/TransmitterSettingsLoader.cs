/*
 * Validates its arguments and starts loading transmitter settings through a
 * LoadTransmitterSettingsTask for the receiver behind the given channel, returning the task, which
 * the caller can abort.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks;

namespace Sony.WirelessStudio.Models
{
    class TransmitterSettingsLoader
    {
        public IAbortableTask<ITaskResult> Load(ITransmitterSettings transmitterSettings, IReceiverChannel receiverChannel)
        {
            if (transmitterSettings == null)
            {
                throw new ArgumentNullException("transmitterSettings");
            }

            if (receiverChannel == null)
            {
                throw new ArgumentNullException("receiverChannel");
            }

            IReceiver receiver = receiverChannel.Receiver;

            // A channel with no receiver is rejected as a bad argument before any task exists.
            if (receiver == null)
            {
                throw new ArgumentException("Receiver from a receiver channel is null", "receiverChannel");
            }

            var task = new LoadTransmitterSettingsTask(receiver, receiverChannel, transmitterSettings);

            // ExecuteAsync runs before the return, so the task handed back has already been
            // started.
            task.ExecuteAsync();
            return task;
        }
    }
}
