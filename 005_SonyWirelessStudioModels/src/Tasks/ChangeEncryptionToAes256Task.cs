/*
 * Switches one receiver channel's encryption to AES-256, along one of two paths chosen by the
 * Online flag fixed at construction. Offline, it sends the encryption command and updates the
 * cached RxStatus. Online, it first checks pairing and, optionally, the RM version. It then sends
 * a SECURE_KEY request over the RF remote link, polls get_SECURE_KEY_STATUS until the status is
 * Idle, and maps the reported result to a task result. When the task is aborted, or polling never
 * reaches Idle, ProcessCancel sends an RF remote cancel and polls briefly before the task returns.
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
    internal class ChangeEncryptionToAes256Task : AbortableTaskBase<ModelInterfaces.ITaskResult>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared option used by the three-argument constructor and also whenever a null option is
        /// passed to the full constructor.
        /// </summary>
        private static readonly ModelInterfaces.ChangeEncryptionToAes256Option DefaultOption =
            new ModelInterfaces.ChangeEncryptionToAes256Option(true);

        public ChangeEncryptionToAes256Task(
            ModelInterfaces.IReceiverCommand receiverCommand,
            ModelInterfaces.IReceiverChannelStatus receiverChannelStatus,
            bool online)
                : this(receiverCommand, receiverChannelStatus, online, DefaultOption)
        {
        }

        public ChangeEncryptionToAes256Task(
            ModelInterfaces.IReceiverCommand receiverCommand,
            ModelInterfaces.IReceiverChannelStatus receiverChannelStatus,
            bool online,
            ModelInterfaces.ChangeEncryptionToAes256Option option)
        {
            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            ReceiverCommand = receiverCommand;
            ReceiverChannelStatus = receiverChannelStatus;
            Online = online;
            // A null option falls back to DefaultOption, so Option is never null and ProcessOnline
            // reads its flag without a check.
            Option = option == null ? DefaultOption : option;
        }

        private ModelInterfaces.IReceiverCommand ReceiverCommand { get; }

        private ModelInterfaces.IReceiverChannelStatus ReceiverChannelStatus { get; }

        private bool Online { get; }

        private ModelInterfaces.ChangeEncryptionToAes256Option Option { get; }

        /// <summary>
        /// Read from the status object on every use, so each command uses the channel index the
        /// status holds at that moment.
        /// </summary>
        private int ReceiverChannelIndex => ReceiverChannelStatus.ChannelIndex;

        protected override ModelInterfaces.ITaskResult Process(bool async)
        {
            if (Online)
            {
                return ProcessOnline(async);
            }
            else
            {
                return ProcessOffline(async);
            }
        }

        private ModelInterfaces.ITaskResult ProcessOffline(bool async)
        {
            // No transmitter handshake here: the command result alone decides success, and the
            // cached mode is written only after success, so a failure leaves RxStatus unchanged.
            if (!ReceiverCommand.ENCRYPTION(ReceiverChannelIndex, EncryptionMode.Aes256))
            {
                return TaskResultConstants.UndefinedError;
            }

            ReceiverChannelStatus.RxStatus.EncryptionMode = EncryptionMode.Aes256;

            return TaskResultConstants.Complete;
        }

        private ModelInterfaces.ITaskResult ProcessOnline(bool async)
        {
            // Every failed precondition and command in this path is reported as RMDisconnect,
            // including not being paired.
            if (!ReceiverChannelStatus.IsPairedWithTransmitter())
            {
                return TaskResultUtility.Create(ModelInterfaces.TXCommonError.Code.RMDisconnect);
            }

            // RM Version should be >= 3
            if (Option.CheckRMVersionEnabled)
            {
                // Example: an RM version of 2 fails this test and returns RMDisconnect before any
                // command is sent; the test is skipped when CheckRMVersionEnabled is false.
                if (3 > ReceiverChannelStatus.RmStatus.Version)
                {
                    return TaskResultUtility.Create(ModelInterfaces.TXCommonError.Code.RMDisconnect);
                }
            }

            if (!ReceiverCommand.SECURE_KEY(ReceiverChannelIndex, SecureKeyCommand.UseRFRemoteAes256, null))
            {
                return TaskResultUtility.Create(ModelInterfaces.TXCommonError.Code.RMDisconnect);
            }

            // Abort is checked right after the request is accepted, so the pending RF remote
            // request is cancelled on the device rather than left running.
            if (IsAborted)
            {
                ProcessCancel();

                return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Aborted);
            }

            // Up to 6 status reads; each non-idle reply sleeps 1000 ms, so this waits at most
            // about six seconds plus command time.
            var secureKeyResult = WaitUntilIdleAndGetSecureKeyResult(6);

            if (IsAborted)
            {
                ProcessCancel();

                return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Aborted);
            }

            // No Idle status within the retries: the pending request is cancelled before an
            // undefined error is reported.
            if (!secureKeyResult.HasValue)
            {
                ProcessCancel();

                return TaskResultUtility.CreateWithUndefinedError();
            }

            switch (secureKeyResult.Value)
            {
                case SecureKeyResult.SetTXToSecureKey:
                    // A failure of this receiver-side command is only logged; the task still
                    // reports Complete because the device already reported SetTXToSecureKey.
                    if (!ReceiverCommand.ENCRYPTION(ReceiverChannelIndex, EncryptionMode.Aes256))
                    {
                        Log.Warn("ENCRYPTION (SECURE KEY) command error");
                    }

                    return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Complete);
                case SecureKeyResult.RMDissconnect:
                    return TaskResultUtility.Create(ModelInterfaces.TXCommonError.Code.RMDisconnect);
                // A GotKey result is not treated as success; it is returned as an
                // EncryptionSecureKeyError with code SetTXToSecureKey.
                case SecureKeyResult.GotKey:
                    return TaskResultUtility.Create(
                        CreateLocalError(ModelInterfaces.EncryptionSecureKeyError.Code.SetTXToSecureKey));
                // The device itself reported cancellation, so Aborted is returned without sending
                // another cancel.
                case SecureKeyResult.Cancel:
                    return TaskResultUtility.Create(ModelInterfaces.TaskResultCode.Aborted);
                default:
                    return TaskResultUtility.CreateWithUndefinedError();
            }
        }

        /// <summary>
        /// Best-effort cancel: a failed cancel command and an unexpected final result are only
        /// logged, never thrown, so the caller still returns its own result.
        /// </summary>
        private void ProcessCancel()
        {
            if (!ReceiverCommand.SECURE_KEY(ReceiverChannelIndex, SecureKeyCommand.RFRemoteCancel, null))
            {
                Log.Warn("SECURE_KEY (RF REMOTE CANCEL) command error");
            }

            // Only 2 reads here, so cancelling adds at most about two seconds; a null result (no
            // Idle reply) is not logged.
            var secureKeyResult = WaitUntilIdleAndGetSecureKeyResult(2);

            if (secureKeyResult != null &&
                secureKeyResult.Value != SecureKeyResult.Cancel)
            {
                Log.Warn("GET_SECURE_KEY_STATUS command returned a result that is not SecureKeyResult.Cancel");
            }
        }

        /// <summary>
        /// Reads the secure key status up to retryCount times and returns the Result of the first
        /// Idle reply, or null if none comes. A failed read is logged and uses up one try without
        /// sleeping; a non-idle reply sleeps 1000 ms. Example: retryCount 6 with replies busy,
        /// busy, Idle sleeps twice (about 2 s) and returns the third reply's Result.
        /// </summary>
        private SecureKeyResult? WaitUntilIdleAndGetSecureKeyResult(int retryCount)
        {
            ModelInterfaces.SecureKeyStatusInfo? secureKeyStatusInfo = null;

            for (int i = 0; i < retryCount; ++i)
            {
                secureKeyStatusInfo = ReceiverCommand.get_SECURE_KEY_STATUS(ReceiverChannelIndex);
                if (!secureKeyStatusInfo.HasValue)
                {
                    Log.Warn("GET_SECURE_KEY_STATUS command error");
                }
                else
                {
                    if (secureKeyStatusInfo.Value.Status == TXStatus.Idle)
                    {
                        return secureKeyStatusInfo.Value.Result;
                    }

                    Thread.Sleep(1000);
                }
            }

            return null;
        }

        /// <summary>
        /// Builds an error in the EncryptionSecureKeyError domain, with the enum code cast to int.
        /// </summary>
        private static ModelInterfaces.IError CreateLocalError(
            ModelInterfaces.EncryptionSecureKeyError.Code errorCode)
        {
            return ErrorUtility.CreateError(ModelInterfaces.EncryptionSecureKeyError.Domain, (int)errorCode);
        }
    }
}
