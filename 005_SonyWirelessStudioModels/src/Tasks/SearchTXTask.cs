/*
 * Asks a receiver channel to search for transmitters and waits for the receiver to report the
 * search has settled. Process checks the channel's RmStatus, sends SEARCH_TX, then polls
 * GET_STATUS_FOR_SEARCH_TX until the status is Idle, turning each failure into an error result.
 */
using System;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks {
    internal class SearchTXTask : TaskBase<ITaskResult> {
        #region Constructors

        public SearchTXTask(IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand) {
            if (receiverChannelStatus == null) {
                throw new ArgumentNullException("receiverChannelStatus");
            }
            if (receiverCommand == null) {
                throw new ArgumentNullException("receiverCommand");
            }

            this.ReceiverChannelStatus = receiverChannelStatus;
            this.ReceiverCommand = receiverCommand;
        }

        #endregion

        #region Properties

        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        private IReceiverCommand ReceiverCommand { get; }

        #endregion

        protected override ITaskResult Process(bool async) {
            // Unless RM is On, linked and the version supports WSVer5, the command is not sent,
            // and the result is the same RMDisconnect code a failed send gives.
            if (!CanSendSearchTX(this.ReceiverChannelStatus)) {
                return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
            }

            var sendSearchTXCommand = this.ReceiverCommand.SEARCH_TX(this.ReceiverChannelStatus.ChannelIndex);
            if (!sendSearchTXCommand) {
                return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
            }

            SearchTXStatusInfo? statusInfo = null;
            // At most six polls, with a one-second sleep after each non-idle reply including the
            // last, so a search that never goes idle fails after about six seconds.
            for (int retry = 0; retry < 6; retry++) {
                statusInfo = this.ReceiverCommand.GET_STATUS_FOR_SEARCH_TX(this.ReceiverChannelStatus.ChannelIndex);
                // A null status means the query itself failed; this aborts at once rather than
                // using up a retry.
                if (statusInfo == null) {
                    return TaskResultUtility.Create(CommonError.Code.UndefinedError);
                }
                if (statusInfo.Value.Status == TXStatus.Idle) {
                    break;
                }
                Thread.Sleep(1000);
            }

            // The loop runs at least once and a null reply returns early, so statusInfo has a
            // value here; it is non-idle only when all six polls were non-idle.
            if (statusInfo.Value.Status != TXStatus.Idle) {
                Log.ErrorFormat("Timeout");
                return TaskResultUtility.Create(CommonError.Code.UndefinedError);
            }

            // Standby means the search finished; an RMDissconnect result from it is reported as
            // RMDisconnect, any other result as success.
            if (statusInfo.Value.Result == SearchTXResult.RMDissconnect) {
                return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
            }

            return TaskResultUtility.Create(TaskResultCode.Complete);
        }

        /// <summary>
        /// All three RmStatus conditions must hold, and they are checked in order: Setting On,
        /// IsLink, then SupportsWSVer5 on the version.
        /// </summary>
        private static bool CanSendSearchTX(IReceiverChannelStatus receiverChannelStatus) {
            return receiverChannelStatus.RmStatus.Setting == RMSetting.On
                && receiverChannelStatus.RmStatus.IsLink
                && receiverChannelStatus.RmStatus.Version.SupportsWSVer5();
        }

        private static readonly ILog Log
            = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
