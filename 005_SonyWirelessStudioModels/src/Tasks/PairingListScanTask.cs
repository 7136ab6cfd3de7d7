/*
 * Polls a receiver for one channel's list of transmitters available for pairing, until the task is
 * aborted, the request fails or time runs out. After a one-second start delay, each round fetches
 * the list, replaces the stored names through the base class and sleeps a second, checking for
 * abort between steps. The 30-second timeout applies only while no names are stored, so once
 * transmitters are found the polling continues until Stop is called.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
    using log4net;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Constants;
    using Sony.WirelessStudio.Models.Tasks.Utilities;
    using Sony.WirelessStudio.Models.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    internal class PairingListScanTask : PairingListScanTaskBase
    {
        public PairingListScanTask(IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
        {
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            this.ReceiverChannelStatus = receiverChannelStatus;
            this.ReceiverCommand = receiverCommand;
        }

        private IReceiverChannelStatus ReceiverChannelStatus
        {
            get;
        }

        private IReceiverCommand ReceiverCommand
        {
            get;
        }

        /// <summary>
        /// If the list stays empty, the first check after 30 seconds from the start ends the task
        /// with a Timeout error. If the stored list holds names when a round ends, CheckTimeout
        /// returns false and the loop continues. A null list ends the task with an undefined error
        /// and leaves the last stored names in place.
        /// </summary>
        protected override ITaskResult Process(bool async)
        {
            var timeoutSpan = new TimeSpan(0, 0, 30);
            var startTime = DateTime.Now;

            Thread.Sleep(1000);

            do
            {
                lock (this)
                {
                    if (this.IsAborted)
                    {
                        return TaskResultConstants.Aborted;
                    }
                }

                var names = this.RequestPairingListToReceiver();
                if (names == null)
                {
                    return TaskResultUtility.Create(ErrorUtility.CreateCommonError(CommonError.Code.UndefinedError));
                }

                lock (this)
                {
                    if (this.IsAborted)
                    {
                        return TaskResultConstants.Aborted;
                    }
                }

                this.UpdatePairableTransmitterNames(names);

                lock (this)
                {
                    if (this.IsAborted)
                    {
                        return TaskResultConstants.Aborted;
                    }
                }

                Thread.Sleep(1000);
            }
            while (!CheckTimeout(this.NumberOfPairableTransmitters, timeoutSpan, startTime));

            return TaskResultUtility.Create(ErrorUtility.CreateCommonError(CommonError.Code.Timeout));
        }

        private IEnumerable<string> RequestPairingListToReceiver()
        {
            var result = this.ReceiverCommand.get_PAIRING_LIST(this.ReceiverChannelStatus.ChannelIndex);
            return result ?? null;
        }
    }
}
