/*
 * Sets a receiver channel's encryption to password mode using the given password. Online, it sends
 * the password command and then the encryption command, logging failures without stopping. It then
 * polls the cached RxStatus until both the mode and the password match, or until the wait times
 * out or is aborted. Offline, it stops at the first failed command. Only when both commands
 * succeed does it write the mode and password into RxStatus itself.
 */
using System;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class ChangeEncryptionToPasswordTask : AbortableTaskBase<ModelInterfaces.ITaskResult>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ChangeEncryptionToPasswordTask(
            ModelInterfaces.IReceiverCommand receiverCommand,
            ModelInterfaces.IReceiverChannelStatus receiverChannelStatus,
            bool online,
            string password)
        {
            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            // Only null is rejected; an empty password passes and is sent as is.
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            ReceiverCommand = receiverCommand;
            ReceiverChannelStatus = receiverChannelStatus;
            Online = online;
            Password = password;
        }

        private ModelInterfaces.IReceiverCommand ReceiverCommand { get; }

        private ModelInterfaces.IReceiverChannelStatus ReceiverChannelStatus { get; }

        private bool Online { get; }

        private string Password { get; }

        private int ReceiverChannelIndex => ReceiverChannelStatus.ChannelIndex;

        protected override ModelInterfaces.ITaskResult Process(bool async)
        {
            if (Online)
            {
                return ProcessOnline(async);
            }

            return ProcessOffline(async);
        }

        private ModelInterfaces.ITaskResult ProcessOnline(bool async)
        {
            // Command failures here are only logged; the status wait below decides the outcome, so
            // the task still completes if the status already shows the password mode and value.
            if (!ReceiverCommand.PASSWORD(ReceiverChannelIndex, Password))
            {
                Log.Warn("PASSWORD command error");
            }

            if (!ReceiverCommand.ENCRYPTION(ReceiverChannelIndex, EncryptionMode.Password))
            {
                Log.Warn("ENCRYPTION (Password) command error");
            }

            if (WaitUntilEncryptionModePassword())
            {
                return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Complete);
            }

            // The wait returns false for both timeout and abort, so IsAborted tells them apart; a
            // timeout becomes an undefined error.
            if (IsAborted)
            {
                return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Aborted);
            }

            return TaskResultUtility.CreateWithUndefinedError();
        }

        private ModelInterfaces.ITaskResult ProcessOffline(bool async)
        {
            // Returns UndefinedError on the first failed command; RxStatus is written only when
            // both commands succeed.
            if (!ReceiverCommand.PASSWORD(ReceiverChannelIndex, Password))
            {
                return TaskResultConstants.UndefinedError;
            }

            if (!ReceiverCommand.ENCRYPTION(ReceiverChannelIndex, EncryptionMode.Password))
            {
                return TaskResultConstants.UndefinedError;
            }

            ReceiverChannelStatus.RxStatus.EncryptionMode = EncryptionMode.Password;
            ReceiverChannelStatus.RxStatus.Password = Password;

            return TaskResultConstants.Complete;
        }

        private bool WaitUntilEncryptionModePassword()
        {
            // RxStatus is read once, and the predicate keeps polling this same object, so it sees
            // updates made to that instance.
            var rxStatus = ReceiverChannelStatus.RxStatus;

            // CompareTo returns 0 only for equal strings, so the password must match as well as
            // the mode; a null cached password compares as unequal.
            var result = TaskUtility.WaitUntilDone(
                () => rxStatus.EncryptionMode == EncryptionMode.Password &&
                    Password.CompareTo(rxStatus.Password) == 0,
                () => IsAborted,
                DeviceStatusWait.TimeoutInMilliSec,
                DeviceStatusWait.IntervalInMilliSec);

            // Timeout and Aborted both fall through to false; ProcessOnline separates them by
            // checking IsAborted.
            switch (result)
            {
                case WaitResult.Done:
                    return true;
                case WaitResult.Timeout:
                case WaitResult.Aborted:
                    break;
            }

            return false;
        }
    }
}
